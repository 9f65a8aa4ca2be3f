/*
 * Builds in code the list cell for one open-history position. The commission row carries a second
 * bound label after its value, and the details close with a Parent row that stays outside the
 * percentage block.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class OpenHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Builds the list cell for an OpenHistoryItem.
        /// </summary>
        private object LoadOpenHistoryItemTemplate()
        {
            // ItemDescription is a micro label placed beside the ScriptName title.
            var header = ResultCell.Header("ScriptName", "ItemDescription",
                ResultCell.Line("Username", "Username : {0}"),
                ResultCell.Line("Account", "Account : {0}"));

            // The policy rate (" @(2%)") follows the commission value.
            var commissionRow = ResultCell.Row(ResultCell.Caption(this, "CommissionConverter", "Open {0}:"), "FormattedOpenCommission");
            // With no format given, the label shows FormattedPolicyOpenComm as bound, in micro
            // size.
            var policyCommission = ResultCell.Line("FormattedPolicyOpenComm");
            // Row centres its own labels vertically, so this one is set the same to stay on their
            // line.
            policyCommission.VerticalOptions = LayoutOptions.Center;
            // This label is added after Row has placed the caption and value, so it becomes the
            // third child. The value's EndAndExpand takes the spare width, which leaves this label
            // at the right edge, after the value.
            commissionRow.Children.Add(policyCommission);

            // Parent comes after the percentage block, so it stays visible when the percentage
            // feature is off.
            var details = ResultCell.Details(
                ResultCell.Row("Open Time:", "FormattedPosDate"),
                ResultCell.Row("Script Parent:", "ParentScriptName"),
                ResultCell.Row("Amount:", "FormattedOpenAmount"),
                ResultCell.Row("Closed Amount:", "FormattedCloseAmount"),
                ResultCell.Row("Price:", "FormattedPosPrice"),
                ResultCell.Row("Close Price:", "FormattedPosCurrentPrice"),
                ResultCell.Row(ResultCell.Caption(this, "PnLConverter", "Current {0}:"), "FormattedPosPnl"),
                ResultCell.Row("Value:", "FormattedPosValue"),
                commissionRow,
                ResultCell.Row("Method Type:", "MethodType"),
                ResultCell.Row("Comment:", "PosComment"),
                ResultCell.Row("Scripts Policy:", "ScrPolicy"),
                ResultCell.Row("Generic Policy:", "GenPolicy"),
                ResultCell.PercentageBlock(
                    ResultCell.Row("Percentage:", "Percentage")),
                ResultCell.Row("Parent:", "Parent"));

            // The page's own ViewCell_Tapped handles taps on the card.
            return ResultCell.Card(header, details, ViewCell_Tapped);
        }
    }
}
