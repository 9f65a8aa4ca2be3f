/*
 * Shows the open history report as a list of rows that expand when tapped. The constructor builds
 * the layout in code, then binds the list to the shared open history view model data and puts the
 * row count in the page title.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Converters;
using Backoffice_Mobile.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenHistoryResultPage : ContentPage
	{
        private ListView OpenHistoryReportListView;

		public OpenHistoryResultPage ()
		{
			// Must run before the next line, because it creates the list view that receives the
			// items source.
			InitializeComponent ();

			OpenHistoryReportListView.ItemsSource = ApplicationManager.viewModelLocator.OpenHistoryViewModel.Data;
			// The count is read once here, so the title does not change if the data changes later.
			Title = $"Open History Report ({ApplicationManager.viewModelLocator.OpenHistoryViewModel.Data.Count})";
		}
        
        void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // On iOS, a cell whose content changed size is re-measured so that uneven row
                // heights update.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    (sender as ViewCell)?.ForceUpdateSize();
                }
            }
            catch (System.Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try 
            {
                // If the tapped item is not an OpenHistoryItem, the cast gives null; the resulting
                // exception is caught and passed to the shared handler.
                var tappedItem = e.Item as OpenHistoryItem;
                tappedItem.IsExpanded = !tappedItem.IsExpanded;
            }
            catch (System.Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Registers the PnL and commission converters, then places the connection view above the
        /// list.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("PnLConverter", new PnLConverter());
            resources.Add("CommissionConverter", new CommissionConverter());
            Resources = resources;

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var layout = new StackLayout();
            layout.Children.Add(new ConnectionViewPage());

            OpenHistoryReportListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(LoadOpenHistoryItemTemplate)
            };
            OpenHistoryReportListView.ItemTapped += ListView_ItemTapped;

            layout.Children.Add(OpenHistoryReportListView);
            Content = layout;
        }
    }
}
