/*
 * Builds in code the list cell for one user-details row. The header shows the user description
 * with the formatted user type beside it, then username and account lines. The expanded details
 * list twenty-two rows of account settings and policy names, followed by a percentage row that
 * also needs PercentageFeatureEnabled to be true.
 */
using Xamarin.Forms;

namespace Backoffice_Mobile.Views.ReportsViews.ResultsViews
{
    public partial class UsersDetailsHistoryResultPage : ContentPage
    {
        /// <summary>
        /// Builds the list cell for a UserDetailsItem.
        /// </summary>
        private object LoadItemTemplate()
        {
            // The account line binds AccountId. Its format "Account : {0}" turns 1001 into
            // "Account : 1001".
            var header = ResultCell.Header("UserDescription", "FormattedUserType",
                ResultCell.Line("Username", "Username : {0}"),
                ResultCell.Line("AccountId", "Account : {0}"));

            // Every caption here is plain text, so this template needs no converter in the page's
            // or the application's resources.
            var details = ResultCell.Details(
                ResultCell.Row("Trading Type:", "FormattedTradingType"),
                ResultCell.Row("Open Date:", "FormattedOpenDate"),
                ResultCell.Row("Created By:", "FormattedCreatedById"),
                ResultCell.Row("Parent:", "Parent"),
                ResultCell.Row("Telephone Pass:", "TelephonePass"),
                ResultCell.Row("Mobile:", "Mobile"),
                ResultCell.Row("Email:", "Email"),
                ResultCell.Row("Country:", "Country"),
                ResultCell.Row("Generic Policy:", "GenericPolicyName"),
                ResultCell.Row("Scripts Policy:", "ScriptsPolicyName"),
                ResultCell.Row("Robo Dealer Policy:", "RoboDealerPolicyName"),
                ResultCell.Row("Account Copier Policy:", "AccountCopierPolicyName"),
                ResultCell.Row("Agent Commission Policy:", "AgentCommissionPolicyName"),
                ResultCell.Row("Block Frequent Trades (sec):", "BlockFrequentTradesSeconds"),
                ResultCell.Row("Ignore Liquidation:", "FormattedIgnoreliquidation"),
                ResultCell.Row("Demo:", "FormattedDemo"),
                ResultCell.Row("Multi Session:", "FormattedMultiSession"),
                ResultCell.Row("Validate Money Before Entry:", "FormattedValidateMoneyBeforeEntry"),
                ResultCell.Row("Validate Money Before Close:", "FormattedValidateMoneyBeforeClose"),
                ResultCell.Row("Locked:", "FormattedLocked"),
                ResultCell.Row("Terms Accepted:", "FormattedTermsAccepted"),
                ResultCell.Row("Terms Accepted Date:", "FormattedTermsAcceptedDate"),
                ResultCell.PercentageBlock(
                    ResultCell.Row("Percentage:", "Percentage")));

            // The page's own ViewCell_Tapped handles taps on the card.
            return ResultCell.Card(header, details, ViewCell_Tapped);
        }
    }
}
