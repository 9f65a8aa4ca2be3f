/*
 * Code-behind for a grouped list of opened orders. It picks item and group header templates per
 * platform, forwards search text to the OpenedSummaryViewModel, and opens an edit/delete modal
 * when a cell is tapped. The modal gets the view model's SelectedItem and UserRole, so it works on
 * whichever item the view model has selected at tap time.
 */
using System;
using Backoffice_Desktop.Entities;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Views.SubViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenedSummaryPage : ContentPage
    {
        #region Constructor
        public OpenedSummaryPage()
        {
            InitializeComponent();

            #region WorkaroundForStaticResourceCrash
            // Both mobile platforms share one pair of templates and UWP uses the desktop pair.
            // Group headers are swapped together with item templates, so rows and headers match.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    OpenedOrdersListView.ItemTemplate = (DataTemplate)Resources["OpenedOrdersListViewMobileTemplate"];
                    OpenedOrdersListView.GroupHeaderTemplate = (DataTemplate)Resources["OpenedOrdersListViewMobileGroupHeaderTemplate"];
                    break;
                case Device.UWP:
                    OpenedOrdersListView.ItemTemplate = (DataTemplate)Resources["OpenedOrdersListViewDesktopTemplate"];
                    OpenedOrdersListView.GroupHeaderTemplate = (DataTemplate)Resources["OpenedOrdersListViewDesktopGroupHeaderTemplate"];
                    break;
                default:
                    break;
            }
            #endregion
        }
        #endregion

        #region Event Handlers
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Highlights the tapped cell in light grey, then opens EditDeleteActions as a modal
            // page for the view model's selected item and the user's role.
            View objItemsListView = ((ViewCell)sender).View;
            objItemsListView.BackgroundColor = Color.FromHex("#eeeeee");

            Navigation.PushModalAsync(new EditDeleteActions(((OpenedSummaryViewModel)BindingContext).SelectedItem, ((OpenedSummaryViewModel)BindingContext).UserRole));
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((OpenedSummaryViewModel)BindingContext).Filter(e.NewTextValue);
        }
        #endregion

        #region Helpers
        public class CustomeSearchHandler : SearchHandler
        {
            /// <summary>
            /// Sets up how results are displayed: FullName is the display member, and the template
            /// shows a 12-point InstrumentName label.
            /// </summary>
            public CustomeSearchHandler(ListView list)
            {
                ShowsResults = true;
                Placeholder = "Search here...";
                DisplayMemberPath = "FullName";

                ItemTemplate = new DataTemplate(() => {
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(10, 0, 10, 0);

                    Label lbl1 = new Label();
                    lbl1.VerticalOptions = LayoutOptions.StartAndExpand;
                    lbl1.HorizontalOptions = LayoutOptions.Start;
                    lbl1.FontSize = 12;
                    lbl1.SetBinding(Label.TextProperty, new Binding("InstrumentName"));
                    grid.Children.Add(lbl1);

                    return grid;
                });
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
            }
        }
        #endregion
    }
}
