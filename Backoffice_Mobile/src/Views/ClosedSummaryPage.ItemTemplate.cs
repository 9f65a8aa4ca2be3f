/*
 * Builds in code the list cell for one closed-summary item. ResultCell.Header makes the header
 * grid, and ResultCell.Details makes the block that shows only while the item's IsExpanded is
 * true. ResultCell.Card puts both in a frame and wires the tap. LoadDataTemplate reads root both
 * for the converter captions and for the tap handler, so a null root throws a
 * NullReferenceException at the first Caption call.
 */
using Backoffice_Mobile.Views.ReportsViews.ResultsViews;
using Xamarin.Forms;

namespace Backoffice_Mobile.Views
{
    public partial class ClosedSummaryPage : ContentPage
    {
        /// <summary>
        /// Builds the list cell for a ClosedSummaryItem. The page sets root before the template is
        /// used, so the cell can reach the page's converters and its ViewCell_Tapped handler.
        /// </summary>
        private sealed class ItemTemplateLoader
        {
            /// <summary>
            /// Each converter caption looks up its key in root's Resources first and falls back to
            /// the application's. Root's ViewCell_Tapped becomes the Tapped handler of every built
            /// cell.
            /// </summary>
            internal ClosedSummaryPage root;
            internal object[] parentValues;

            /// <summary>
            /// Each call builds new labels, layouts and a new ViewCell, so no two cells share a
            /// control.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The null argument leaves no text beside CurrencyName. The two lines go into grid
                // rows 1 and 2, and both icons span all three rows.
                var header = ResultCell.Header("CurrencyName", null,
                    ResultCell.Line("DealsString", "Deals : {0}"),
                    ResultCell.Line("NetAmountsString", "Net Amount : {0}"));

                // The four BR/SB rows sit in a PercentageBlock, so they show only while
                // PercentageFeatureEnabled is true, and only inside expanded details. The P&L
                // captions put the converter's output in place of {0}, for example "Buy {0}:".
                var details = ResultCell.Details(
                    ResultCell.Row("Buy Amount:", "BuyAmountsString"),
                    ResultCell.Row("Sell Amount:", "SellAmountsString"),
                    ResultCell.Row("Buy Open Avg Price:", "BuyOpenAvgPriceString"),
                    ResultCell.Row("Sell Open Avg Price:", "SellOpenAvgPriceString"),
                    ResultCell.Row("Buy Close Avg Price:", "BuyCloseAvgPriceString"),
                    ResultCell.Row("Sell Close Avg Price:", "SellCloseAvgPriceString"),
                    ResultCell.Row("Ref Buy Close Avg Price:", "RefBuyCloseAvgPriceString"),
                    ResultCell.Row("Ref Sell Close Avg Price:", "RefSellCloseAvgPriceString"),
                    ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Buy {0}:"), "BuyPnLString"),
                    ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Sell {0}:"), "SellPnLString"),
                    ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Net {0}:"), "PnLString"),
                    ResultCell.PercentageBlock(
                        ResultCell.Row("Net Amount (BR):", "NetAmountBRString"),
                        ResultCell.Row("Net Amount (SB):", "NetAmountSBString"),
                        ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Net {0} (BR):"), "NetPLBRString"),
                        ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Net {0} (SB):"), "NetPLSBString")));

                // Tapping the card raises the cell's Tapped, which runs root.ViewCell_Tapped.
                return ResultCell.Card(header, details, root.ViewCell_Tapped);
            }
        }
    }
}
