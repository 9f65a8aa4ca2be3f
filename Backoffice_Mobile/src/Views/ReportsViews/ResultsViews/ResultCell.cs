using System;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    /// <summary>
    /// Small builders shared by the code-built item templates of the result pages. They give every
    /// card the look of NetCloseHistoryResultPage: a header grid, then a details block that is
    /// shown only while the item's IsExpanded is true.
    /// </summary>
    internal static class ResultCell
    {
        private static double MicroSize
        {
            get { return Device.GetNamedSize(NamedSize.Micro, typeof(Label)); }
        }

        private static Color CaptionColor
        {
            get { return (Color)Application.Current.Resources["TextPrimaryColor"]; }
        }

        /// <summary>
        /// Puts the header and the details into the padded, shadowless frame of a cell and wires
        /// the cell's Tapped to the page handler.
        /// </summary>
        internal static ViewCell Card(Grid header, StackLayout details, EventHandler tapped)
        {
            var cardLayout = new StackLayout();
            cardLayout.Children.Add(header);
            cardLayout.Children.Add(details);

            var frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5f,
                Content = cardLayout
            };

            var outerLayout = new StackLayout { Padding = new Thickness(5.0) };
            outerLayout.Children.Add(frame);

            var viewCell = new ViewCell { View = outerLayout };
            viewCell.Tapped += tapped;
            return viewCell;
        }

        /// <summary>
        /// Header grid: the item icon, the title (with an optional micro text beside it), one
        /// micro line per extra row, and the expand icon on the right. Both icons span all rows.
        /// </summary>
        internal static Grid Header(string titlePath, string besideTitlePath, params View[] lines)
        {
            int rowCount = lines.Length + 1;

            var header = new Grid { ColumnSpacing = 10.0 };
            for (int i = 0; i < rowCount; i++)
            {
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var image = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            image.SetBinding(Image.SourceProperty, "IconSource");
            header.Children.Add(image, 0, 0);
            Grid.SetRowSpan(image, rowCount);

            var titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var titleLabel = new Label
            {
                TextColor = CaptionColor,
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label))
            };
            titleLabel.SetBinding(Label.TextProperty, titlePath);
            titleLayout.Children.Add(titleLabel);
            if (besideTitlePath != null)
            {
                titleLayout.Children.Add(Line(besideTitlePath));
            }
            header.Children.Add(titleLayout, 1, 0);

            for (int i = 0; i < lines.Length; i++)
            {
                header.Children.Add(lines[i], 1, i + 1);
            }

            var expandImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            expandImage.SetBinding(Image.SourceProperty, "ExpandIconSource");
            header.Children.Add(expandImage, 2, 0);
            Grid.SetRowSpan(expandImage, rowCount);

            return header;
        }

        /// <summary>
        /// A micro label bound to the item, e.g. Line("Username", "Username : {0}").
        /// </summary>
        internal static Label Line(string path, string stringFormat = null)
        {
            var label = new Label { FontSize = MicroSize };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }

        /// <summary>
        /// The details block, visible only while the item's IsExpanded is true.
        /// </summary>
        internal static StackLayout Details(params View[] rows)
        {
            var details = new StackLayout { Margin = new Thickness(5.0) };
            details.SetBinding(VisualElement.IsVisibleProperty, "IsExpanded");
            foreach (var row in rows)
            {
                details.Children.Add(row);
            }
            return details;
        }

        /// <summary>
        /// A block of rows shown only while the item's PercentageFeatureEnabled is true.
        /// </summary>
        internal static StackLayout PercentageBlock(params View[] rows)
        {
            var block = new StackLayout();
            block.SetBinding(VisualElement.IsVisibleProperty, "PercentageFeatureEnabled");
            foreach (var row in rows)
            {
                block.Children.Add(row);
            }
            return block;
        }

        internal static Label Caption(string text)
        {
            var caption = NewCaption();
            caption.Text = text;
            return caption;
        }

        /// <summary>
        /// A caption whose wording comes from a converter in the page's resources (or the
        /// application's), bound on "Dummy", e.g. ("PnLConverter", "Total {0}:").
        /// </summary>
        internal static Label Caption(VisualElement page, string converterKey, string stringFormat)
        {
            if (page.Resources == null || !page.Resources.TryGetValue(converterKey, out object converter))
            {
                converter = Application.Current.Resources[converterKey];
            }

            var caption = NewCaption();
            caption.SetBinding(Label.TextProperty, new Binding(
                "Dummy",
                converter: (IValueConverter)converter,
                stringFormat: stringFormat));
            return caption;
        }

        internal static StackLayout Row(string caption, string valuePath, string stringFormat = null)
        {
            return Row(Caption(caption), valuePath, stringFormat);
        }

        /// <summary>
        /// A caption on the left and the bound value pushed to the right edge.
        /// </summary>
        internal static StackLayout Row(Label caption, string valuePath, string stringFormat = null)
        {
            var value = new Label
            {
                FontSize = MicroSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: stringFormat));

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(caption);
            row.Children.Add(value);
            return row;
        }

        private static Label NewCaption()
        {
            return new Label
            {
                FontSize = MicroSize,
                TextColor = CaptionColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
        }
    }
}
