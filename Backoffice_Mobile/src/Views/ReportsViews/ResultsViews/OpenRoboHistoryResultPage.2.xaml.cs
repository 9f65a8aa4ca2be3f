/*
 * Shows a list of sent trade results, each as an expandable card, or a single tappable placeholder
 * when none were sent. The parameterless constructor installs a template that builds result cards
 * through CreateResultCell. The records constructor runs after it, filters the data and, when
 * nothing was sent, swaps in a simpler template. Each card's header and detail rows are built in
 * code and bound by property name to the item, and the detail section shows only while the item's
 * IsExpanded is true. Colours and the commission converter come from resources, looked up on the
 * page before the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoSuggestBox = dotMorten.Xamarin.Forms.AutoSuggestBox;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Backoffice_Mobile.Controllers;
using Backoffice_Mobile.Services;
using Backoffice_Mobile.ViewModels;
using Backoffice_Mobile.Helpers;
using Backoffice_Mobile.Converters;
using Backoffice_Mobile.EventArguments;
using Backoffice_Mobile.Behaviors;
using Backoffice_Mobile.Models;
using Backoffice_Mobile.Exceptions;
using Backoffice_Mobile.Extensions.XamarinForms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenRoboHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Used on its own, this constructor leaves the list with its result template set but no
        /// items source.
        /// </summary>
        public OpenRoboHistoryResultPage()
        {
            InitializeComponent();
            // The template calls CreateResultCell for every cell it produces, so each row gets its
            // own controls, bindings and Tapped handler.
            listView.ItemTemplate = new DataTemplate(CreateResultCell);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the list already has the result
        /// template before items are set. A null records argument makes Where throw.
        /// </summary>
        public OpenRoboHistoryResultPage(IEnumerable<OpenTradeResult> records) : this()
        {
            // ToList materialises the filter once, so Count and the items source read the same
            // list. Records with Sent false are never shown.
            var sentRecords = records.Where(opr => opr.Sent).ToList();

            if (sentRecords.Count > 0)
            {
                listView.ItemsSource = sentRecords;
            }
            else
            {
                HistoryResultModel noHistoryRecord;
                noHistoryRecord = new HistoryResultModel()
                {
                    Title = "There's no history result."
                };
                // The lambda is only stored on the model here, so building the placeholder does
                // not navigate.
                noHistoryRecord.Action = () =>
                {
                    Navigation.PopAsync();
                };
                // With no sent records, the list holds one placeholder whose Action pops this
                // page. It is rendered with a cell that shows its Title.
                listView.ItemTemplate = new DataTemplate(() =>
                {
                    var titleLabel = new Label();
                    titleLabel.SetBinding(Label.TextProperty, "Title");
                    var placeholderCell = new ViewCell { View = titleLabel };
                    placeholderCell.Tapped += ViewCell_Tapped;
                    return placeholderCell;
                });
                // The template is replaced before this assignment, so the placeholder is rendered
                // with the title-only cell rather than the result card.
                listView.ItemsSource = new List<HistoryResultModel> { noHistoryRecord };
            }
        }

        /// <summary>
        /// Builds one result card: a three-row header grid above a detail stack. Resources are
        /// looked up on every call, so a missing key fails when a cell is created, not when the
        /// page is constructed.
        /// </summary>
        private ViewCell CreateResultCell()
        {
            var textPrimaryColor = (Color)FindResource("TextPrimaryColor");
            var microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            // Column 0 holds the icon and column 1 the title, username and account rows. The star
            // column 2 takes the remaining width for the expand icon.
            var headerGrid = new Grid { ColumnSpacing = 10 };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            icon.SetBinding(Image.SourceProperty, "IconSource");
            headerGrid.Children.Add(icon, 0, 0);
            // Spanning all three rows centres the icon against the whole header instead of only
            // the title row.
            Grid.SetRowSpan(icon, 3);

            var descriptionLabel = new Label
            {
                TextColor = textPrimaryColor,
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label))
            };
            descriptionLabel.SetBinding(Label.TextProperty, "PosDescription");

            var currencyLabel = new Label { FontSize = microSize };
            currencyLabel.SetBinding(Label.TextProperty, "CurrencyName");

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { descriptionLabel, currencyLabel }
            };
            headerGrid.Children.Add(titleLayout, 1, 0);

            var usernameLabel = new Label { FontSize = microSize };
            // The format wraps the bound value, so a Username of "abc" displays as "Username :
            // abc".
            usernameLabel.SetBinding(Label.TextProperty, "Username", stringFormat: "Username : {0}");
            headerGrid.Children.Add(usernameLabel, 1, 1);

            var accountLabel = new Label { FontSize = microSize };
            accountLabel.SetBinding(Label.TextProperty, "Account", stringFormat: "Account : {0}");
            headerGrid.Children.Add(accountLabel, 1, 2);

            var expandIcon = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            expandIcon.SetBinding(Image.SourceProperty, "ExpandIconSource");
            // With End alignment inside the star column, the expand icon sits at the right edge of
            // the card.
            headerGrid.Children.Add(expandIcon, 2, 0);
            Grid.SetRowSpan(expandIcon, 3);

            var detailsLayout = new StackLayout { Margin = new Thickness(5) };
            // The details stay hidden until the bound item's IsExpanded is true, so a collapsed
            // card shows only the header.
            detailsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsExpanded");

            detailsLayout.Children.Add(CreateDetailRow("Accepted Open Position Id:", "AcceptedOpenPositionId", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Amount:", "AmountString", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Requested Date:", "FormattedRequestedDate", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Accepted Date:", "FormattedAcceptedDate", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Requested Price:", "RequestedPriceString", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Accepted Price:", "AcceptedPriceString", textPrimaryColor, microSize));

            var commissionTitleLabel = CreateTitleLabel(textPrimaryColor, microSize);
            // The label text is whatever CommissionConverter returns for the "Dummy" path, placed
            // into "Open {0}:". If the converter returned X, the label would read "Open X:".
            commissionTitleLabel.SetBinding(Label.TextProperty, new Binding("Dummy",
                converter: (IValueConverter)FindResource("CommissionConverter"),
                stringFormat: "Open {0}:"));
            // This row uses the Label overload because its title is bound rather than fixed text.
            detailsLayout.Children.Add(CreateDetailRow(commissionTitleLabel, "OpenCommissionString", microSize));

            detailsLayout.Children.Add(CreateDetailRow("Handling Mode:", "HandlingModeType", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Handling Value:", "HandlingValue", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Handling Markup:", "HandlingMarkup", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Method Type:", "MethodType", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("IP Address:", "IpAddress", textPrimaryColor, microSize));
            detailsLayout.Children.Add(CreateDetailRow("Comment:", "Comment", textPrimaryColor, microSize));

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Content = new StackLayout
                {
                    Children = { headerGrid, detailsLayout }
                }
            };

            var cell = new ViewCell
            {
                View = new StackLayout
                {
                    Padding = new Thickness(5),
                    Children = { frame }
                }
            };
            // The placeholder cell attaches the same handler, so ViewCell_Tapped receives taps
            // from both kinds of item.
            cell.Tapped += ViewCell_Tapped;
            return cell;
        }

        /// <summary>
        /// Shared style for row titles: start-aligned and vertically centred, with the caller's
        /// colour and size.
        /// </summary>
        private static Label CreateTitleLabel(Color textColor, double fontSize)
        {
            return new Label
            {
                FontSize = fontSize,
                TextColor = textColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
        }

        /// <summary>
        /// Fixed-text variant. It only sets the title and forwards to the Label overload, so both
        /// overloads produce the same row layout.
        /// </summary>
        private static StackLayout CreateDetailRow(string title, string valuePath, Color textColor, double fontSize)
        {
            var titleLabel = CreateTitleLabel(textColor, fontSize);
            titleLabel.Text = title;
            return CreateDetailRow(titleLabel, valuePath, fontSize);
        }

        /// <summary>
        /// EndAndExpand lets the value label take the spare width and pushes its text to the right,
        /// keeping titles and values in two visual columns.
        /// </summary>
        private static StackLayout CreateDetailRow(Label titleLabel, string valuePath, double fontSize)
        {
            var valueLabel = new Label
            {
                FontSize = fontSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The path is resolved against the cell's bound item, so each detail row shows that
            // item's property of the given name.
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { titleLabel, valueLabel }
            };
        }

        /// <summary>
        /// Page-level resources win over application-level ones with the same key. If the page
        /// dictionary lacks the key, the application dictionary's indexer is used, and a key
        /// missing there too throws instead of returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
