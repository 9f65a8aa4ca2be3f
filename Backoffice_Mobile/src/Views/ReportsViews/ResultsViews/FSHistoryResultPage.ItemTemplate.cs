/*
 * Builds in code the list cell for one financial-standings row, reaching the converters and the
 * tap handler through root. The header shows the name, with username and parent lines below. The
 * details block, visible while IsExpanded is true, lists balance, margin, commission and
 * liquidation rows. It ends with a seven-row percentage block that also needs
 * PercentageFeatureEnabled to be true.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class FSHistoryResultPage : ContentPage
    {
        private sealed partial class ReportItemTemplate
        {
            /// <summary>
            /// Builds the list cell for a FinancialStandingsReportItem; the BR/SB rows and the
            /// percentage show only while the percentage feature is enabled.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // With null beside the title, the title layout holds only the Name label, and the
                // grid has three rows.
                var header = ResultCell.Header("Name", null,
                    ResultCell.Line("Username", "Username : {0}"),
                    ResultCell.Line("Parent", "Parent : {0}"));

                // A caption such as "{0}:" has no fixed words, so the whole label is the
                // converter's output plus a colon. Each Caption call looks its key up again and
                // makes its own label, so one converter key can serve several rows.
                var details = ResultCell.Details(
                    ResultCell.Row("Balance:", "BalanceString"),
                    ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Current {0}:"), "CurrentPLString"),
                    ResultCell.Row(ResultCell.Caption(root, "CreditConverter", "{0}:"), "CreditString"),
                    ResultCell.Row(ResultCell.Caption(root, "EquityConverter", "{0}:"), "EquityString"),
                    ResultCell.Row("Assets Value:", "AssetsValueString"),
                    ResultCell.Row(ResultCell.Caption(root, "UsedMarginConverter", "{0}:"), "UsedMarginString"),
                    ResultCell.Row(ResultCell.Caption(root, "FreeMarginConverter", "{0}:"), "FreeMarginString"),
                    ResultCell.Row("Margin Level:", "MarginLevelString"),
                    ResultCell.Row(ResultCell.Caption(root, "CommissionConverter", "Total Open {0}:"), "TotalOpenCommissionString"),
                    ResultCell.Row(ResultCell.Caption(root, "CommissionConverter", "Total Close {0}:"), "TotalCloseCommissionString"),
                    ResultCell.Row(ResultCell.Caption(root, "PnLConverter", "Total Close {0}:"), "TotalCloseProfitString"),
                    ResultCell.Row("Liquidation Type:", "LiquidationType"),
                    ResultCell.Row("Liquidation Point:", "LiquidationPoint"),
                    ResultCell.Row("Ignore Liquidation:", "StringIgnoreLiquidation"),
                    ResultCell.Row("Auto Liquidation:", "StringAutoLiquidation"),
                    ResultCell.Row("Liquidated:", "StringLiquidated"),
                    ResultCell.Row("Client Tele Pass:", "ClientTelePass"),
                    ResultCell.PercentageBlock(
                        ResultCell.Row("Percentage:", "Percentage"),
                        ResultCell.Row(ResultCell.Caption(root, "CreditConverter", "{0} (BR):"), "CreditBRString"),
                        ResultCell.Row(ResultCell.Caption(root, "CreditConverter", "{0} (SB):"), "CreditSBString"),
                        ResultCell.Row(ResultCell.Caption(root, "EquityConverter", "{0} (BR):"), "EquityBRString"),
                        ResultCell.Row(ResultCell.Caption(root, "EquityConverter", "{0} (SB):"), "EquitySBString"),
                        ResultCell.Row("Assets Value (BR):", "AssetsValueBRString"),
                        ResultCell.Row("Assets Value (SB):", "AssetsValueSBString")));

                // The handler comes from root, not from this nested class, so taps reach the page.
                return ResultCell.Card(header, details, root.ViewCell_Tapped);
            }
        }
    }
}
