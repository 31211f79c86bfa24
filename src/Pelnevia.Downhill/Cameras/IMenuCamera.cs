/*
 * Menu camera extending ICamera with indexed preview scrolling, zoom steps, workshop moves and an
 * overlay view.
 */
namespace Pelnevia.Downhill.Cameras
{
    public interface IMenuCamera : ICamera
    {
        void ScrollToPreview(int index, bool softScrolling);

        void ZoomInFromSplash();
		void ZoomIn();
        void ZoomOut();

        void GotoWorkshop();
        void ReturnFromWorkshop();
        void OverlayMenu();
    }
}
