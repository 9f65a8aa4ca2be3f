using Xamarin.Forms;

namespace Backoffice_Mobile.Helpers
{
    public static class StackLayoutManager
    {
        /// <summary>
        /// Fits a layout to the screen. Nothing happens before the layout or the screen size is
        /// known.
        /// </summary>
        public static void ResizeLayout(StackLayout layout, Size screenMetrics)
        {
            if (layout == null || screenMetrics.Width <= 0 || screenMetrics.Height <= 0)
            {
                return;
            }
            layout.WidthRequest = screenMetrics.Width;
            layout.HeightRequest = screenMetrics.Height;
        }
    }
}
