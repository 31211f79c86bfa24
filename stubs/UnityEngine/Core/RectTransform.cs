// Stand-in for Unity's UnityEngine.RectTransform (the real engine cannot be had here); its UI members are in UI/.
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
    }
}
