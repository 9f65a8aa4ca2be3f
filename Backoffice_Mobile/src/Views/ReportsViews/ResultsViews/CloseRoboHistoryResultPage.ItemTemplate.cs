/*
 * Builds in code the list cell for one closed robo order. The header shows the position
 * description, with the currency name beside it and user and account lines below. The details
 * block holds sixteen rows and shows only while the item is expanded.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class CloseRoboHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Builds the list cell for a CloseRoboReportItem.
        /// </summary>
        private object LoadDataTemplate()
        {
            // CurrencyName is a micro label placed after the title in the same horizontal layout,
            // so it follows the description's width.
            var header = ResultCell.Header("PosDescription", "CurrencyName",
                ResultCell.Line("Username", "Username : {0}"),
                ResultCell.Line("Account", "Account : {0}"));

            // The two converter captions look in this page's Resources first and then in the
            // application's. A key found in neither makes the application dictionary's indexer
            // throw. This cell has no percentage block.
            var details = ResultCell.Details(
                ResultCell.Row("Accepted Close Position Id:", "AcceptedClosedPositionId"),
                ResultCell.Row("Open Position Id:", "OpenPositionId"),
                ResultCell.Row("Amount:", "ClosedAmountString"),
                ResultCell.Row("Requested Date:", "FormattedRequestedDate"),
                ResultCell.Row("Accepted Date:", "FormattedAcceptedDate"),
                ResultCell.Row("Requested Price:", "RequestedPriceString"),
                ResultCell.Row("Accepted Price:", "AcceptedPriceString"),
                ResultCell.Row("Ref Close Price:", "CloseRefCurrencyPriceString"),
                ResultCell.Row(ResultCell.Caption(this, "PnLConverter", "Total {0}:"), "CloseProfitString"),
                ResultCell.Row(ResultCell.Caption(this, "CommissionConverter", "Close {0}:"), "CloseCommissionString"),
                ResultCell.Row("Handling Mode:", "HandlingModeType"),
                ResultCell.Row("Handling Value:", "HandlingValue"),
                ResultCell.Row("Handling Markup:", "HandlingMarkup"),
                ResultCell.Row("Method Type:", "MethodType"),
                ResultCell.Row("IP Address:", "IpAddress"),
                ResultCell.Row("Comment:", "CloseComment"));

            // Because this method is an instance member, the page's own ViewCell_Tapped handles
            // the tap.
            return ResultCell.Card(header, details, ViewCell_Tapped);
        }
    }
}
