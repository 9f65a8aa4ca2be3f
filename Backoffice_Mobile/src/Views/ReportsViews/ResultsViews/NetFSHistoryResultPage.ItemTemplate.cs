/*
 * Builds in code the list cell for one net financial-standings row. The header shows the name,
 * username and parent. The expanded details open with the account count, list the money and
 * commission rows, and end with a percentage block.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class NetFSHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Builds the list cell for a NetFinancialStandingsReportItem. The item keeps its summed
        /// BR/SB credit and equity in its own decimals (the inherited ...BRString/...SBString read
        /// the base values), so those rows bind the decimals with the money format (N2).
        /// </summary>
        private object CreateReportItemCell()
        {
            // No text goes beside the title, so the header grid has three rows.
            var header = ResultCell.Header("Name", null,
                ResultCell.Line("Username", "Username : {0}"),
                ResultCell.Line("Parent", "Parent : {0}"));

            // Unlike the FSHistoryResultPage cell, this one has no liquidation, margin-level or
            // tele-pass rows. Its four BR/SB credit and equity rows pass "{0:N2}", which formats
            // with the current culture's separators. For example, 1234.5 shows as 1,234.50 under
            // an English culture.
            var details = ResultCell.Details(
                ResultCell.Row("Accounts:", "Count"),
                ResultCell.Row("Balance:", "BalanceString"),
                ResultCell.Row(ResultCell.Caption(this, "PnLConverter", "Current {0}:"), "CurrentPLString"),
                ResultCell.Row(ResultCell.Caption(this, "CreditConverter", "{0}:"), "CreditString"),
                ResultCell.Row(ResultCell.Caption(this, "EquityConverter", "{0}:"), "EquityString"),
                ResultCell.Row("Assets Value:", "AssetsValueString"),
                ResultCell.Row(ResultCell.Caption(this, "UsedMarginConverter", "{0}:"), "UsedMarginString"),
                ResultCell.Row(ResultCell.Caption(this, "FreeMarginConverter", "{0}:"), "FreeMarginString"),
                ResultCell.Row(ResultCell.Caption(this, "CommissionConverter", "Total Open {0}:"), "TotalOpenCommissionString"),
                ResultCell.Row(ResultCell.Caption(this, "CommissionConverter", "Total Close {0}:"), "TotalCloseCommissionString"),
                ResultCell.Row(ResultCell.Caption(this, "PnLConverter", "Total Close {0}:"), "TotalCloseProfitString"),
                ResultCell.PercentageBlock(
                    ResultCell.Row("Percentage:", "Percentage"),
                    ResultCell.Row(ResultCell.Caption(this, "CreditConverter", "{0} (BR):"), "CreditBR", "{0:N2}"),
                    ResultCell.Row(ResultCell.Caption(this, "CreditConverter", "{0} (SB):"), "CreditSB", "{0:N2}"),
                    ResultCell.Row(ResultCell.Caption(this, "EquityConverter", "{0} (BR):"), "EquityBR", "{0:N2}"),
                    ResultCell.Row(ResultCell.Caption(this, "EquityConverter", "{0} (SB):"), "EquitySB", "{0:N2}"),
                    ResultCell.Row("Assets Value (BR):", "AssetsValueBRString"),
                    ResultCell.Row("Assets Value (SB):", "AssetsValueSBString")));

            // The page's own ViewCell_Tapped handles taps on the card.
            return ResultCell.Card(header, details, ViewCell_Tapped);
        }
    }
}
