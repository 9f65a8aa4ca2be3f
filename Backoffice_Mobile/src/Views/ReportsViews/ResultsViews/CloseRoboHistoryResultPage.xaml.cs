/*
 * Builds a page that shows the close-robo history view model's Data in a list below a connection
 * view. Tapping an item flips its IsExpanded flag, and the title shows how many items there are.
 */
using System;

using Backoffice_Mobile.Classes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ListView = Xamarin.Forms.ListView;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseRoboHistoryResultPage : ContentPage
    {
        private ListView CloseRoboReportListView;

        public CloseRoboHistoryResultPage()
        {
            InitializeComponent();

            // InitializeComponent must run first, because it creates CloseRoboReportListView,
            // which is null until then.
            CloseRoboReportListView.ItemsSource = ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.Data;
            
            // Count is read only once here, so the title does not follow later changes to Data.
            Title = $"Close Robo Report ({ApplicationManager.viewModelLocator.CloseRoboHistoryViewModel.Data.Count})";
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            try
            {
                // On iOS the tapped cell is asked to re-measure so its uneven row height can
                // change.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ViewCell)sender)?.ForceUpdateSize();
                }
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // An item of any other type makes this cast throw, and HandleException receives
                // that exception.
                var item = (Items.CloseRoboReportItem)e.Item;

                item.IsExpanded = !item.IsExpanded;
            }
            catch (Exception exception)
            {
                ApplicationManager.HandleException(exception, "Empty");
            }
        }

        /// <summary>
        /// Registers the converters as page resources and builds the list with uneven rows, so a
        /// row's height can vary with its content.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "PnLConverter", new Converters.PnLConverter() },
                { "CommissionConverter", new Converters.CommissionConverter() }
            };

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var layout = new StackLayout();
            layout.Children.Add(new ConnectionViewPage());

            CloseRoboReportListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            CloseRoboReportListView.ItemTapped += ListView_ItemTapped;
            layout.Children.Add(CloseRoboReportListView);

            Content = layout;
        }
    }
}
