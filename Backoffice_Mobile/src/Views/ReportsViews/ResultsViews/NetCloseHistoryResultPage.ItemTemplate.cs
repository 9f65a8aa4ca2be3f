/*
 * Builds, in code, the list cell for one net-close history item: a padded, rounded frame holding a
 * three-row header grid and a details section that shows only while the bound item's IsExpanded is
 * true. Every label and image binds by property name to the cell's binding context, so the item
 * must expose those names. Colors and converters come from FindStaticResource, which checks the
 * page's own resources before the application's. Tapping the cell calls the page's ViewCell_Tapped
 * handler.
 */
using Xamarin.Forms;


namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class NetCloseHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new, separate view tree and returns it as object. The local functions
        /// below capture microSize, so every small caption and value shares one font size.
        /// </summary>
        internal object LoadDataTemplate()
        {
            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            // Fixed-text caption; DetailRow applies its font, color and alignment afterwards.
            Label CaptionLabel(string text)
            {
                return new Label { Text = text };
            }

            // The caption text comes from the binding rather than a literal: the value at the
            // "Dummy" path goes through the converter, and the result is placed into stringFormat.
            // For example, a converter result of "PnL" with "Total {0}:" gives "Total PnL:". The
            // cast throws if the resource under converterKey is not an IValueConverter.
            Label ConvertedCaptionLabel(string converterKey, string stringFormat)
            {
                var caption = new Label();
                caption.SetBinding(Label.TextProperty, new Binding(
                    "Dummy",
                    converter: (IValueConverter)FindStaticResource(converterKey),
                    stringFormat: stringFormat));
                return caption;
            }

            // Changes the caption it is given instead of copying it, so each caption label must go
            // into only one row. The value label uses EndAndExpand so it takes the remaining width
            // and sits at the right edge.
            StackLayout DetailRow(Label caption, string valuePath)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };

                caption.FontSize = microSize;
                caption.TextColor = (Color)FindStaticResource("TextPrimaryColor");
                caption.VerticalOptions = LayoutOptions.Center;
                caption.HorizontalOptions = LayoutOptions.Start;
                row.Children.Add(caption);

                var value = new Label
                {
                    FontSize = microSize,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                value.SetBinding(Label.TextProperty, valuePath);
                row.Children.Add(value);

                return row;
            }

            var viewCell = new ViewCell();
            // Each new cell subscribes the same page handler, so taps on any row reach that one
            // method.
            viewCell.Tapped += ViewCell_Tapped;

            var outerLayout = new StackLayout { Padding = new Thickness(5.0) };

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5f
            };

            var cardLayout = new StackLayout();

            // Column 0 holds the icon and column 1 the text, both sized to content; the star
            // column 2 takes the leftover width so the expand icon is pushed to the far end.
            var root = new Grid { ColumnSpacing = 10.0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var image = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 0);
            // Spanning all three rows centres the icon against the whole header, not only the
            // first line.
            Grid.SetRowSpan(image, 3);
            image.SetBinding(Image.SourceProperty, "IconSource");
            root.Children.Add(image);

            var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(headerLayout, 0);
            Grid.SetColumn(headerLayout, 1);

            var scriptNameLabel = new Label
            {
                TextColor = (Color)FindStaticResource("TextPrimaryColor"),
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label))
            };
            scriptNameLabel.SetBinding(Label.TextProperty, "ScriptName");
            headerLayout.Children.Add(scriptNameLabel);

            var posTypeLabel = new Label { FontSize = microSize };
            posTypeLabel.SetBinding(Label.TextProperty, "PosType");
            headerLayout.Children.Add(posTypeLabel);
            root.Children.Add(headerLayout);

            var usernameLabel = new Label { FontSize = microSize };
            Grid.SetRow(usernameLabel, 1);
            Grid.SetColumn(usernameLabel, 1);
            // With Username "abc", the label reads "Username : abc"; Account below follows the
            // same pattern.
            usernameLabel.SetBinding(Label.TextProperty, new Binding("Username", stringFormat: "Username : {0}"));
            root.Children.Add(usernameLabel);

            var accountLabel = new Label { FontSize = microSize };
            Grid.SetRow(accountLabel, 2);
            Grid.SetColumn(accountLabel, 1);
            accountLabel.SetBinding(Label.TextProperty, new Binding("Account", stringFormat: "Account : {0}"));
            root.Children.Add(accountLabel);

            var expandImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(expandImage, 0);
            Grid.SetColumn(expandImage, 2);
            Grid.SetRowSpan(expandImage, 3);
            expandImage.SetBinding(Image.SourceProperty, "ExpandIconSource");
            root.Children.Add(expandImage);

            cardLayout.Children.Add(root);

            var detailsLayout = new StackLayout { Margin = new Thickness(5.0) };
            // The whole details block shows or hides with the item's IsExpanded. The view updates
            // only if the item raises property-change notifications.
            detailsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsExpanded");

            detailsLayout.Children.Add(DetailRow(CaptionLabel("Script Parent:"), "ParentScriptName"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Amount:"), "FormattedCloseAmount"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Open Price:"), "FormattedOpenPrice"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Close Price:"), "FormattedClosePrice"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Ref Close Price:"), "FormattedCloseRefCurrencyPrice"));
            // The two commission rows below share one converter and differ only in their
            // "Open"/"Close" prefix.
            detailsLayout.Children.Add(DetailRow(ConvertedCaptionLabel("PnLConverter", "Total {0}:"), "FormattedCloseProfit"));
            detailsLayout.Children.Add(DetailRow(ConvertedCaptionLabel("CommissionConverter", "Open {0}:"), "FormattedOpenCommission"));
            detailsLayout.Children.Add(DetailRow(ConvertedCaptionLabel("CommissionConverter", "Close {0}:"), "FormattedCloseCommission"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Scripts Policy:"), "ScrPolicy"));
            detailsLayout.Children.Add(DetailRow(CaptionLabel("Generic Policy:"), "GenPolicy"));

            var percentageRow = DetailRow(CaptionLabel("Percentage:"), "Percentage");
            // This row has its own visibility binding, so even when the item is expanded it stays
            // hidden unless PercentageFeatureEnabled is true.
            percentageRow.SetBinding(VisualElement.IsVisibleProperty, "PercentageFeatureEnabled");
            detailsLayout.Children.Add(percentageRow);

            detailsLayout.Children.Add(DetailRow(CaptionLabel("Parent:"), "Parent"));

            cardLayout.Children.Add(detailsLayout);
            frame.Content = cardLayout;
            outerLayout.Children.Add(frame);
            viewCell.View = outerLayout;
            return viewCell;
        }

        private object FindStaticResource(string key)
        {
            // Page-level resources win over application ones with the same key, and a null
            // Resources skips straight to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // If the key is absent here too, the dictionary indexer throws instead of returning
            // null.
            return Application.Current.Resources[key];
        }
    }
}
