// Stand-in for Unity's UnityEngine.Assertions (the real engine cannot be had here): the game only imports the namespace.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
