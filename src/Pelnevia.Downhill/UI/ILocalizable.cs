/*
 * UI element that receives a localization key through SetID.
 */
namespace Pelnevia.Downhill.UI {
    public interface ILocalizable {
        void SetID(string key);
    }
}
