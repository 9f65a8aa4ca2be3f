/*
 * Builds in code the DataTemplate for this page's result rows. Each row is a ViewCell holding a
 * padded, rounded Frame. The frame shows a header grid (an icon, the script name with its position
 * type, the username, the account and an expand icon) and, under it, a stack of label pairs that
 * appears only while the row's item reports IsExpanded. Every value comes from a binding path on
 * the cell's BindingContext. Tapping a cell runs the page's ViewCell_Tapped handler. The colour
 * and converter resources are looked up each time a cell is built, not when the template is
 * returned.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Backoffice_Mobile.Converters;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class NetOpenHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Returns the template without building any views. The list calls the factory lambda
        /// whenever it needs a new cell, and each call builds its own view tree, so no two rows
        /// share controls.
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
            // Runs once per cell the template creates. The Application.Current.Resources lookups
            // inside it happen here, so a missing key or a resource of the wrong type fails when a
            // row is built, not when LoadDataTemplate is called.
            var dataTemplateLoads = new DataTemplate(() =>
            {
                // The padding of 5 on the outer stack leaves a gap around each frame, which
                // separates one card from the next.
                StackLayout root = new StackLayout();
                root.Padding = 5;

                // The shadow is turned off, so the card edge comes only from the frame's outline
                // and its corner radius of 5.
                Frame _frame = new Frame { HasShadow = false, CornerRadius = 5 };
                // Holds the header grid first and the detail stack second, so the details always
                // render below the header.
                StackLayout _childstacklayout = new StackLayout() { };
                
                ////HEADER BLOCK
                Grid _header = new Grid()
                {
                    ColumnSpacing = 10,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    }
                };
                // The header grid above has three Auto rows and columns sized Auto, Auto and Star.
                // The Star column takes whatever width the first two leave, which is how the
                // expand icon gets pushed to the right edge.
                Image _posMatchTypeIconImage = new Image()
                {
                    HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center
                };
                // Image.Source takes the item's IconSource path. BindingMode.Default uses the
                // property's own default mode, and no value is written back.
                _posMatchTypeIconImage.SetBinding(Image.SourceProperty, new Binding("IconSource", BindingMode.Default));
                _header.Children.Add(_posMatchTypeIconImage, 0, 0);
                // Added at column 0, row 0, then spanned over all three rows, so the icon stays
                // centred against the three text lines instead of lining up with the first one.
                Grid.SetRowSpan(_posMatchTypeIconImage, 3);

                // A horizontal stack lets the position type sit right after the script name on row
                // 0 while sharing a single grid cell.
                StackLayout _scriptNameLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                // The indexer needs a TextPrimaryColor entry in the application resources, and the
                // cast to Color needs that entry to be a Color. If either fails, an exception is
                // thrown while the cell is being built.
                Label _scriptNameLabel = new Label()
                {
                    TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label))
                };
                _scriptNameLabel.SetBinding(Label.TextProperty, new Binding("ScriptName", BindingMode.Default));
                _scriptNameLayout.Children.Add(_scriptNameLabel);
                // Micro size sets the position type smaller than the Subtitle-sized script name
                // beside it.
                Label _posTypeLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
                _posTypeLabel.SetBinding(Label.TextProperty, new Binding("PosType", BindingMode.Default));
                _scriptNameLayout.Children.Add(_posTypeLabel);

                _header.Children.Add(_scriptNameLayout, 1, 0);

                Label _usernameLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
                // StringFormat wraps the bound value. For example, a Username of "jdoe" displays
                // as "Username : jdoe".
                _usernameLabel.SetBinding(Label.TextProperty, new Binding("Username", BindingMode.Default) { StringFormat = "Username : {0}" });
                _header.Children.Add(_usernameLabel, 1, 1);

                Label _accountLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
                // Row 2 in column 1, below the username, uses the same prefixing pattern. An
                // Account of 42 displays as "Account : 42".
                _accountLabel.SetBinding(Label.TextProperty, new Binding("Account", BindingMode.Default) { StringFormat = "Account : {0}" });
                _header.Children.Add(_accountLabel, 1, 2);

                Image _expandIconImage = new Image()
                {
                    HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center
                };
                // The icon's source is bound per item through ExpandIconSource, so it can follow
                // the item's own expanded state.
                _expandIconImage.SetBinding(Image.SourceProperty, new Binding("ExpandIconSource", BindingMode.Default));
                _header.Children.Add(_expandIconImage, 2, 0);
                // Column 2 is the Star column. HorizontalOptions.End places the icon at that
                // column's right edge, and the span over three rows centres it vertically against
                // the whole header.
                Grid.SetRowSpan(_expandIconImage, 3);

                _childstacklayout.Children.Add(_header);

                /////EXPANDED BLOCK

                StackLayout _detailstacklayout = new StackLayout() { };
                // IsVisibleProperty is the static VisualElement property that the page inherits,
                // applied here to the detail stack. The whole block shows only while the item's
                // IsExpanded is true. Toggling it changes the row only if the item raises a
                // property-changed notification for IsExpanded.
                _detailstacklayout.SetBinding(IsVisibleProperty, new Binding("IsExpanded", BindingMode.Default));
                // The margin indents the details slightly inside the frame, apart from the header.
                _detailstacklayout.Margin = 5;

                StackLayout _parentScriptLayout = new StackLayout() {Orientation = StackOrientation.Horizontal};
                // Every detail row follows the same pattern: a primary-coloured caption with Start
                // alignment, then a value label with EndAndExpand. The value label takes the
                // leftover width and its text sits at the right edge, which lines the values up in
                // a right-hand column.
                Label _parentScriptLabel = new Label() {Text="Script Parent:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _parentScriptLayout.Children.Add(_parentScriptLabel);
                Label _parentScriptNameLabel = new Label() {FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _parentScriptNameLabel.SetBinding(Label.TextProperty, new Binding("ParentScriptName", BindingMode.Default));
                _parentScriptLayout.Children.Add(_parentScriptNameLabel);
                _detailstacklayout.Children.Add(_parentScriptLayout);

                StackLayout _openAmountLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _openAmountLabelPlaceHolder = new Label() { Text = "Amount:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _openAmountLayout.Children.Add(_openAmountLabelPlaceHolder);
                Label _openAmountLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // The label binds to a string the item has already formatted, so no StringFormat
                // or converter is applied here.
                _openAmountLabel.SetBinding(Label.TextProperty, new Binding("FormattedOpenAmount", BindingMode.Default));
                _openAmountLayout.Children.Add(_openAmountLabel);
                _detailstacklayout.Children.Add(_openAmountLayout);

                StackLayout _closeAmountLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _closeAmountLabelPlaceHolder = new Label() { Text = "Closed Amount:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _closeAmountLayout.Children.Add(_closeAmountLabelPlaceHolder);
                Label _closeAmountLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _closeAmountLabel.SetBinding(Label.TextProperty, new Binding("FormattedCloseAmount", BindingMode.Default));
                _closeAmountLayout.Children.Add(_closeAmountLabel);
                _detailstacklayout.Children.Add(_closeAmountLayout);

                StackLayout _openPriceLayout = new StackLayout(){ Orientation = StackOrientation.Horizontal };
                Label _openPriceLabelPlaceHolder = new Label() { Text = "Price:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _openPriceLayout.Children.Add(_openPriceLabelPlaceHolder);
                Label _openPriceLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // The "Price:" caption shows FormattedPosPrice, and the "Close Price:" row below
                // shows FormattedPosCurrentPrice.
                _openPriceLabel.SetBinding(Label.TextProperty, new Binding("FormattedPosPrice", BindingMode.Default));
                _openPriceLayout.Children.Add(_openPriceLabel);
                _detailstacklayout.Children.Add(_openPriceLayout);

                StackLayout _closePriceLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _closePriceLabelPlaceHolder = new Label() { Text = "Close Price:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _closePriceLayout.Children.Add(_closePriceLabelPlaceHolder);
                Label _closePriceLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _closePriceLabel.SetBinding(Label.TextProperty, new Binding("FormattedPosCurrentPrice", BindingMode.Default));
                _closePriceLayout.Children.Add(_closePriceLabel);
                _detailstacklayout.Children.Add(_closePriceLayout);

                StackLayout _pnlLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _pnlLabelPlaceHolder = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                // This caption is not fixed text. The value at path Dummy goes through the
                // PnLConverter resource first, then StringFormat wraps the result. If the
                // converter returns "X", the caption reads "Current X:". The resource must exist
                // and be a PnLConverter, or the cast throws.
                _pnlLabelPlaceHolder.SetBinding(Label.TextProperty, new Binding("Dummy", BindingMode.Default) { Converter = (Converters.PnLConverter)Application.Current.Resources["PnLConverter"], StringFormat="Current {0}:" });
                _pnlLayout.Children.Add(_pnlLabelPlaceHolder);
                Label _pnlLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _pnlLabel.SetBinding(Label.TextProperty, new Binding("FormattedPosPnl", BindingMode.Default));
                _pnlLayout.Children.Add(_pnlLabel);
                _detailstacklayout.Children.Add(_pnlLayout);

                StackLayout _valueLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _valueLabelPlaceHolder = new Label() { Text = "Value:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _valueLayout.Children.Add(_valueLabelPlaceHolder);
                Label _valueLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // The value shown is the item's FormattedPosValue string.
                _valueLabel.SetBinding(Label.TextProperty, new Binding("FormattedPosValue", BindingMode.Default));
                _valueLayout.Children.Add(_valueLabel);
                _detailstacklayout.Children.Add(_valueLayout);

                StackLayout _openCommissionLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _openCommissionLabelPlaceHolder = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                // Same two-step caption as the P&L row, using the CommissionConverter resource and
                // the "Open {0}:" format. If that converter returns "X", the caption reads "Open
                // X:".
                _openCommissionLabelPlaceHolder.SetBinding(Label.TextProperty, new Binding("Dummy", BindingMode.Default) { Converter = (Converters.CommissionConverter)Application.Current.Resources["CommissionConverter"], StringFormat = "Open {0}:" });
                _openCommissionLayout.Children.Add(_openCommissionLabelPlaceHolder);
                Label _openCommissionLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _openCommissionLabel.SetBinding(Label.TextProperty, new Binding("FormattedOpenCommission", BindingMode.Default));
                _openCommissionLayout.Children.Add(_openCommissionLabel);
                _detailstacklayout.Children.Add(_openCommissionLayout);

                StackLayout _scriptPolicyLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _scriptPolicyLabelPlaceHolder = new Label() { Text = "Scripts Policy:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _scriptPolicyLayout.Children.Add(_scriptPolicyLabelPlaceHolder);
                Label _scriptPolicyLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // Binds to ScrPolicy, and the next row binds to GenPolicy, both shown as they come
                // without formatting.
                _scriptPolicyLabel.SetBinding(Label.TextProperty, new Binding("ScrPolicy", BindingMode.Default));
                _scriptPolicyLayout.Children.Add(_scriptPolicyLabel);
                _detailstacklayout.Children.Add(_scriptPolicyLayout);


                StackLayout _genericPolicyLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _genericPolicyLabelPlaceHolder = new Label() { Text = "Generic Policy:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _genericPolicyLayout.Children.Add(_genericPolicyLabelPlaceHolder);
                Label _genericPolicyLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                _genericPolicyLabel.SetBinding(Label.TextProperty, new Binding("GenPolicy", BindingMode.Default));
                _genericPolicyLayout.Children.Add(_genericPolicyLabel);
                _detailstacklayout.Children.Add(_genericPolicyLayout);

                StackLayout _percentagelayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                // This row has its own visibility binding inside the already conditional detail
                // stack. It appears only when both IsExpanded and PercentageFeatureEnabled are
                // true, and a hidden row takes no space in the stack.
                _percentagelayout.SetBinding(IsVisibleProperty, new Binding("PercentageFeatureEnabled", BindingMode.Default));

                Label _percentageLabelPlaceholder = new Label() { Text = "Percentage:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _percentagelayout.Children.Add(_percentageLabelPlaceholder);
                Label _percentageLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // Percentage is shown as it comes, without a StringFormat. Any % sign or rounding
                // has to come from the item's value.
                _percentageLabel.SetBinding(Label.TextProperty, new Binding("Percentage", BindingMode.Default));
                _percentagelayout.Children.Add(_percentageLabel);
                _detailstacklayout.Children.Add(_percentagelayout);

                StackLayout _parentLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Label _parentLabelPlaceHolder = new Label() { Text = "Parent:", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = (Color)Application.Current.Resources["TextPrimaryColor"], VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
                _parentLayout.Children.Add(_parentLabelPlaceHolder);
                Label _parentLabel = new Label() { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.EndAndExpand };
                // Parent is a separate path from the ParentScriptName shown in the first detail
                // row. The two rows can show different values.
                _parentLabel.SetBinding(Label.TextProperty, new Binding("Parent", BindingMode.Default));
                _parentLayout.Children.Add(_parentLabel);
                _detailstacklayout.Children.Add(_parentLayout);
                
                // Added after the header, so the expandable block sits under it inside the same
                // frame.
                _childstacklayout.Children.Add(_detailstacklayout);

                // The frame has one child, the header and detail stack, and the padded root wraps
                // the frame.
                _frame.Content = _childstacklayout;
                root.Children.Add(_frame);

                ViewCell view = new ViewCell();
                // Each cell subscribes the page's own ViewCell_Tapped, so every row tap goes to
                // this page instance. The subscription lives as long as the cell does.
                view.Tapped += ViewCell_Tapped;
                // The ViewCell is what the list expects from the template, and its View is the
                // padded root built above.
                view.View = root;

                return view;
            });
            // The same template instance can be assigned to the list's ItemTemplate. Cells are
            // produced only when the list calls the factory.
            return dataTemplateLoads;
        }
    }
}
