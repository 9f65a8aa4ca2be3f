/*
 * Backs a page that either creates a client or edits an existing one. ShowForm fills the country
 * and trading-type lists and the policy node collections. It then sets which fields can be edited,
 * and in edit mode loads the user record into the bound properties. Form state lives in underscore
 * backing fields written through setter-only properties via SetProperty, and the AllowedFunctions
 * privilege list decides which policy trees and switches appear. The lookup lists must be filled
 * before a record loads, because GetUserForUpdate matches trading type, country and policies
 * against them by Id. SubmitCommand validates the fields, fills a CreateUpdateUserModel, calls
 * ClientBLL to add or update, and closes the page on success.
 */
using Backoffice_Mobile.BLL.Models;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Backoffice_Mobile.Views;
using Syncfusion.ListView.XForms.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    /// <summary>
    /// Shell navigation query parameters named UserId and IsAdd are copied into the matching
    /// properties. This is how the page learns from its route whether it is adding a client and
    /// which user it is editing.
    /// </summary>
    [QueryProperty("UserId", "UserId")]
    [QueryProperty("IsAdd", "IsAdd")]
    public class NewEditClientPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Parent user of the loaded client. GetUserForUpdate is its only writer and stores 0 when
        /// the record has no parent. HandleSubmitCommand sends it as ParentUserID only when it is
        /// positive, otherwise null.
        /// </summary>
        long ParentId;

        /// <summary>
        /// Values produced by GenerateMandetoryFields. At submit they stand in for Username and
        /// Password when those fields are empty, and they stay null if that method has not run.
        /// </summary>
        string generatedUsername, generatedPassword;
        /// <summary>
        /// The record last returned by GetUserByID in edit mode, kept after its values have been
        /// copied into the form properties.
        /// </summary>
        GetUserByIDResult getUserByIDResult;
        ICommand acr;


        #region SubmitCommand
        /// <summary>
        /// The constructor wires this to HandleSubmitCommand, and the private setter keeps the
        /// binding from being replaced from outside.
        /// </summary>
        public ICommand SubmitCommand { get; private set; }
        #endregion

        #region HeaderText
        string _HeaderText;
        /// <summary>
        /// In add mode this shows the add-client resource text; in edit mode GetUserForUpdate
        /// builds it from the loaded record's id, names and username.
        /// </summary>
        public string HeaderText { set => SetProperty(ref _HeaderText, value); }
        #endregion

        #region UserId
        long _UserId;
        /// <summary>
        /// Set from the UserId query parameter. GetUserForUpdate fetches this user, and an update
        /// copies it into the model's UserID; an add never reads it.
        /// </summary>
        public long UserId { set => SetProperty(ref _UserId, value); }
        #endregion

        #region UserTradingType
        TradingType _UserTradingType;
        /// <summary>
        /// The chosen trading type. ShowForm and GetUserForUpdate assign it from the TradingTypes
        /// list by Id, and submit stops when it is null before reading its IsCopier flag and Id.
        /// </summary>
        public TradingType UserTradingType { set => SetProperty(ref _UserTradingType, value); }
        #endregion

        #region UserCountry
        string _UserCountry;
        public string UserCountry { set => SetProperty(ref _UserCountry, value); }
        #endregion

        #region GenPolicyTreeNodes
        /// <summary>
        /// The policy node lists are rebuilt by the Fill…Nodes methods. GetUserForUpdate searches
        /// them by Id to preselect the client's current policy, so they must be filled before it
        /// runs.
        /// </summary>
        ObservableCollection<TreeNodeItem> _GenPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> GenPolicyTreeNodes
        {
            set => SetProperty(ref _GenPolicyTreeNodes, value);
        }
        #endregion

        #region ScriptPolicyTreeNodes
        ObservableCollection<TreeNodeItem> _ScriptPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> ScriptPolicyTreeNodes
        {
            set => SetProperty(ref _ScriptPolicyTreeNodes, value);
        }
        #endregion

        #region RoboPolicyTreeNodes

        ObservableCollection<TreeNodeItem> _RoboPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> RoboPolicyTreeNodes
        { set => SetProperty(ref _RoboPolicyTreeNodes, value); }
        #endregion

        #region CopierPolicyTreeNodes

        ObservableCollection<TreeNodeItem> _CopierPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> CopierPolicyTreeNodes
        { set => SetProperty(ref _CopierPolicyTreeNodes, value); }
        #endregion

        #region AgentPolicyTreeNodes
        ObservableCollection<TreeNodeItem> _AgentPolicyTreeNodes;
        public ObservableCollection<TreeNodeItem> AgentPolicyTreeNodes
        {
            set => SetProperty(ref _AgentPolicyTreeNodes, value);
        }
        #endregion

        #region TradingTypes 
        ObservableCollection<TradingType> _TradingTypes;
        public ObservableCollection<TradingType> TradingTypes { set => SetProperty(ref _TradingTypes, value); }
        #endregion

        #region CopierAccountsIds
        /// <summary>
        /// Comma-separated account IDs. At submit the text is split on commas for
        /// CheckCopierAccExist and, when that passes, forwarded unchanged as CopierAccountIDValue.
        /// </summary>
        string _CopierAccountsIds;
        public string CopierAccountsIds { set => SetProperty(ref _CopierAccountsIds, value); }
        #endregion

        #region AgentAccountId 
        string _AgentAccountId;
        /// <summary>
        /// Required at submit. In edit mode it comes from ParentIDValue, where a missing value
        /// becomes the text "0", which passes the empty check.
        /// </summary>
        public string AgentAccountId { set => SetProperty(ref _AgentAccountId, value); }
        #endregion

        #region Countries
        ObservableCollection<Country> _Countries;
        /// <summary>
        /// Filled by FillCountries. Submit and GetUserForUpdate use this list to translate between
        /// CountryName and CountryID.
        /// </summary>
        public ObservableCollection<Country> Countries { set => SetProperty(ref _Countries, value); }
        #endregion

        #region IsAdd
        bool _IsAdd;
        /// <summary>
        /// Set from the IsAdd query parameter. It chooses the add or edit branches in ShowForm and
        /// HandleSubmitCommand, and turns on the account-existence check at submit.
        /// </summary>
        public bool IsAdd { set => SetProperty(ref _IsAdd, value); }
        #endregion


        #region SelectedAgentPolicy
        TreeNodeItem _SelectedAgentPolicy;
        public TreeNodeItem SelectedAgentPolicy
        {
            set => SetProperty(ref _SelectedAgentPolicy, value);
        }
        #endregion

        #region <AgentPolicyLabel>
        string _AgentPolicyLabel;
        public string AgentPolicyLabel { set => SetProperty(ref _AgentPolicyLabel, value); }
        #endregion

        #region SelectedCopierPolicy
        TreeNodeItem _SelectedCopierPolicy;
        /// <summary>
        /// The selected policy nodes. Submit sends each one's Id, and treats a null node or an Id
        /// of 0 as no policy.
        /// </summary>
        public TreeNodeItem SelectedCopierPolicy { set => SetProperty(ref _SelectedCopierPolicy, value); }
        #endregion

        #region CopierPolicyLabel
        string _CopierPolicyLabel;
        /// <summary>
        /// Policy labels are filled only in edit mode, from the matching policy's name in its
        /// source list; they stay null when no policy matches.
        /// </summary>
        public string CopierPolicyLabel { set => SetProperty(ref _CopierPolicyLabel, value); }
        #endregion

        #region SelectedRoboPolicy
        TreeNodeItem _SelectedRoboPolicy;
        public TreeNodeItem SelectedRoboPolicy { set => SetProperty(ref _SelectedRoboPolicy, value); }
        #endregion

        #region RoboPolicyLabel
        string _RoboPolicyLabel;
        public string RoboPolicyLabel { set => SetProperty(ref _RoboPolicyLabel, value); }
        #endregion

        #region SelectedGenPolicy
        TreeNodeItem _SelectedGenPolicy;
        public TreeNodeItem SelectedGenPolicy { set => SetProperty(ref _SelectedGenPolicy, value); }
        #endregion

        #region GenPolicyLabel
        string _GenPolicyLabel;
        public string GenPolicyLabel { set => SetProperty(ref _GenPolicyLabel, value); }
        #endregion

        #region SelectedScriptsPolicy
        TreeNodeItem _SelectedScriptsPolicy;
        public TreeNodeItem SelectedScriptsPolicy { set => SetProperty(ref _SelectedScriptsPolicy, value); }
        #endregion

        #region ScriptsPolicyLabel
        string _ScriptsPolicyLabel;
        public string ScriptsPolicyLabel { set => SetProperty(ref _ScriptsPolicyLabel, value); }
        #endregion

        #region IsPolicesEnabled
        bool _IsPolicesEnabled;
        /// <summary>
        /// Set true by AddNoPrivNodes, and in add mode set to IsAgentPolicyTreeVisible.
        /// </summary>
        public bool IsPolicesEnabled { set => SetProperty(ref _IsPolicesEnabled, value); }
        #endregion

        #region IsCountryEnabled
        bool _IsCountryEnabled;
        public bool IsCountryEnabled { set => SetProperty(ref _IsCountryEnabled, value); }
        #endregion

        #region IsTradingTypesEnabled
        bool _IsTradingTypesEnabled;
        public bool IsTradingTypesEnabled { set => SetProperty(ref _IsTradingTypesEnabled, value); }
        #endregion

        #region IsAccountIdEnabled
        bool _IsAccountIdEnabled;
        public bool IsAccountIdEnabled { set => SetProperty(ref _IsAccountIdEnabled, value); }
        #endregion

        #region IsAccountIdVisible
        bool _IsAccountIdVisible;
        public bool IsAccountIdVisible { set => SetProperty(ref _IsAccountIdVisible, value); }
        #endregion

        #region IsFirstNameEnabled
        bool _IsFirstNameEnabled;
        /// <summary>
        /// Add mode enables this flag. Edit mode derives it in CheckCanUpdateAllFields, and the
        /// other contact and currency fields copy its value.
        /// </summary>
        public bool IsFirstNameEnabled { set => SetProperty(ref _IsFirstNameEnabled, value); }
        #endregion

        #region IsLastNameEnabled
        bool _IsLastNameEnabled;
        public bool IsLastNameEnabled { set => SetProperty(ref _IsLastNameEnabled, value); }
        #endregion

        #region IsUsernameEnabled
        bool _IsUsernameEnabled;
        public bool IsUsernameEnabled { set => SetProperty(ref _IsUsernameEnabled, value); }
        #endregion

        #region IsEmailEnabled
        bool _IsEmailEnabled;
        public bool IsEmailEnabled { set => SetProperty(ref _IsEmailEnabled, value); }
        #endregion

        #region IsMobileEnabled
        bool _IsMobileEnabled;
        public bool IsMobileEnabled { set => SetProperty(ref _IsMobileEnabled, value); }
        #endregion

        #region IsTelePassEnabled
        bool _IsTelePassEnabled;
        public bool IsTelePassEnabled { set => SetProperty(ref _IsTelePassEnabled, value); }
        #endregion

        #region IsAddressEnabled
        bool _IsAddressEnabled;
        public bool IsAddressEnabled { set => SetProperty(ref _IsAddressEnabled, value); }
        #endregion

        #region IsCurrencySignEnabled
        bool _IsCurrencySignEnabled;
        public bool IsCurrencySignEnabled { set => SetProperty(ref _IsCurrencySignEnabled, value); }
        #endregion

        #region FirstName
        string _FirstName;
        /// <summary>
        /// Required at submit. GenerateMandetoryFields fills it with the generated username when it
        /// is empty.
        /// </summary>
        public string FirstName { set => SetProperty(ref _FirstName, value); }
        #endregion

        #region LastName
        string _LastName;
        public string LastName { set => SetProperty(ref _LastName, value); }
        #endregion

        #region Username
        string _Username;
        public string Username { set => SetProperty(ref _Username, value); }
        #endregion

        #region Mobile
        string _Mobile;
        public string Mobile { set => SetProperty(ref _Mobile, value); }
        #endregion

        #region Email
        string _Email;
        public string Email { set => SetProperty(ref _Email, value); }
        #endregion

        #region TelePass
        string _TelePass;
        public string TelePass { set => SetProperty(ref _TelePass, value); }
        #endregion

        #region Address
        string _Address;
        public string Address { set => SetProperty(ref _Address, value); }
        #endregion

        #region Password
        string _Password;
        /// <summary>
        /// Edit mode shows the stored password from the record. Left empty, submit sends the
        /// generated password instead.
        /// </summary>
        public string Password { set => SetProperty(ref _Password, value); }
        #endregion

        #region CurrencySign
        string _CurrencySign;
        public string CurrencySign { set => SetProperty(ref _CurrencySign, value); }
        #endregion

        #region SecoundPassword
        string _SecoundPassword;
        /// <summary>
        /// Loaded from the record's FullAccessCode, and sent back as both FullAccessCode and
        /// SecondPassword.
        /// </summary>
        public string SecoundPassword { set => SetProperty(ref _SecoundPassword, value); }
        #endregion

        #region AccountID
        string _AccountID;
        /// <summary>
        /// Optional at submit. When adding with a value, the server is asked whether it already
        /// exists, and an empty value is sent as null. Edit mode shows AccountIDValue or, failing
        /// that, the user's own ID.
        /// </summary>
        public string AccountID { set => SetProperty(ref _AccountID, value); }
        #endregion


        #region FirstNameErrorText
        string _FirstNameErrorText;
        /// <summary>
        /// HandleSubmitCommand sets each HasError and ErrorText pair when its check fails. Only the
        /// first-name, agent-account and country pairs are cleared again once their checks pass.
        /// </summary>
        public string FirstNameErrorText { set => SetProperty(ref _FirstNameErrorText, value); }
        #endregion

        #region FirstNameHasError
        bool _FirstNameHasError;
        public bool FirstNameHasError { set => SetProperty(ref _FirstNameHasError, value); }
        #endregion

        #region AgentAccountErrorText
        string _AgentAccountErrorText;
        public string AgentAccountErrorText { set => SetProperty(ref _AgentAccountErrorText, value); }
        #endregion

        #region AgentAccountHasError
        bool _AgentAccountHasError;
        public bool AgentAccountHasError { set => SetProperty(ref _AgentAccountHasError, value); }
        #endregion

        #region CopierAccountsErrorText
        string _CopierAccountsErrorText;
        public string CopierAccountsErrorText { set => SetProperty(ref _CopierAccountsErrorText, value); }
        #endregion

        #region CopierAccountsHasError
        bool _CopierAccountsHasError;
        public bool CopierAccountsHasError { set => SetProperty(ref _CopierAccountsHasError, value); }
        #endregion

        #region CountryErrorText
        string _CountryErrorText;
        public string CountryErrorText { set => SetProperty(ref _CountryErrorText, value); }
        #endregion

        #region CountryHasError
        bool _CountryHasError;
        public bool CountryHasError { set => SetProperty(ref _CountryHasError, value); }
        #endregion

        #region AccountIdErrorText
        string _AccountIdErrorText;
        public string AccountIdErrorText { set => SetProperty(ref _AccountIdErrorText, value); }
        #endregion

        #region AccountIdHasError
        bool _AccountIdHasError;
        public bool AccountIdHasError { set => SetProperty(ref _AccountIdHasError, value); }
        #endregion

        #region IsWhiteLabelVisible
        bool _IsWhiteLabelVisible;
        public bool IsWhiteLabelVisible { set => SetProperty(ref _IsWhiteLabelVisible, value); }
        #endregion

        #region IsWhiteLabel 
        bool _IsWhiteLabel;
        /// <summary>
        /// Sent as WhiteLabelMenu, alongside MaxUsers, which is sent as WhiteLabelMaxUsers.
        /// </summary>
        public bool IsWhiteLabel { set => SetProperty(ref _IsWhiteLabel, value); }
        #endregion

        #region MaxUsers
        long _MaxUsers;
        public long MaxUsers { set => SetProperty(ref _MaxUsers, value); }
        #endregion

        #region BlockFrequentTradesSeconds
        long _BlockFrequentTradesSeconds;
        public long BlockFrequentTradesSeconds { set => SetProperty(ref _BlockFrequentTradesSeconds, value); }
        #endregion

        #region IsBlockFrequentTradesSecondsEnabled
        bool _IsBlockFrequentTradesSecondsEnabled;
        public bool IsBlockFrequentTradesSecondsEnabled { set => SetProperty(ref _IsBlockFrequentTradesSecondsEnabled, value); }
        #endregion

        #region IsOfficeChecked
        bool _IsOfficeChecked;
        public bool IsOfficeChecked
        {
            set
            {
                // Comparing before SetProperty means CheckOfficeThings runs only on a real change,
                // so setting true twice recomputes the office switches once. The assignments in
                // CheckCanUpdateAllFields, ShowForm and GetUserForUpdate therefore also recompute
                // those switches whenever they flip the value.
                if (_IsOfficeChecked != value)
                {
                    SetProperty(ref _IsOfficeChecked, value);
                    CheckOfficeThings();
                }
            }
        }
        #endregion

        #region IsPercentageEnabled
        bool _IsPercentageEnabled;
        /// <summary>
        /// Read by the IsPercentageOneVisible and IsPercentageTwoVisible getters.
        /// HandleWhiteLabelVisibility and the add branch of ShowForm set it.
        /// </summary>
        public bool IsPercentageEnabled { set => SetProperty(ref _IsPercentageEnabled, value); }
        #endregion

        #region IsCreditLoanPercentageEnabled
        bool _IsCreditLoanPercentageEnabled;
        /// <summary>
        /// Written by ShowForm, HandleWhiteLabelVisibility and CheckCanUpdateAllFields, so
        /// whichever of them runs last decides the value.
        /// </summary>
        public bool IsCreditLoanPercentageEnabled
        {
            set
            {
                SetProperty(ref _IsCreditLoanPercentageEnabled, value);
            }
        }
        #endregion



        #region IsYesNoPropEnabled
        bool _IsYesNoPropEnabled;
        /// <summary>
        /// Only CheckOfficeThings sets this, and only to true when the client is an office client;
        /// nothing in this class turns it off.
        /// </summary>
        public bool IsYesNoPropEnabled { set => SetProperty(ref _IsYesNoPropEnabled, value); }
        #endregion


        #region IsSecoundPasswordEnabled
        bool _IsSecoundPasswordEnabled;
        public bool IsSecoundPasswordEnabled { set => SetProperty(ref _IsSecoundPasswordEnabled, value); }
        #endregion

        #region IsAccountPrefixEnabled
        bool _IsAccountPrefixEnabled;
        public bool IsAccountPrefixEnabled { set => SetProperty(ref _IsAccountPrefixEnabled, value); }
        #endregion

        #region PercOne
        decimal _PercOne;
        /// <summary>
        /// Each of the four fee percentages is capped at submit by the matching ParentFeePercentage
        /// of the logged-in user. The comparison is strict, so a value equal to the cap is
        /// accepted.
        /// </summary>
        public decimal PercOne
        {
            set => SetProperty(ref _PercOne, value);
        }
        #endregion

        #region PercOneHasError
        bool _PercOneHasError;
        public bool PercOneHasError
        {
            set => SetProperty(ref _PercOneHasError, value);
        }
        #endregion

        #region PercOneErrorText
        string _PercOneErrorText;
        public string PercOneErrorText { set => SetProperty(ref _PercOneErrorText, value); }
        #endregion



        #region PercTwo
        decimal _PercTwo;
        public decimal PercTwo { set => SetProperty(ref _PercTwo, value); }
        #endregion

        #region PercTwoHasError
        bool _PercTwoHasError;
        public bool PercTwoHasError
        {
            set => SetProperty(ref _PercTwoHasError, value);
        }
        #endregion

        #region PercTwoErrorText
        string _PercTwoErrorText;
        public string PercTwoErrorText { set => SetProperty(ref _PercTwoErrorText, value); }
        #endregion



        #region PercThree
        decimal _PercThree;
        public decimal PercThree { set => SetProperty(ref _PercThree, value); }
        #endregion

        #region PercThreeHasError
        bool _PercThreeHasError;
        public bool PercThreeHasError
        {
            set => SetProperty(ref _PercThreeHasError, value);
        }
        #endregion

        #region PercThreeErrorText
        string _PercThreeErrorText;
        public string PercThreeErrorText { set => SetProperty(ref _PercThreeErrorText, value); }
        #endregion


        #region PercFour
        decimal _PercFour;
        public decimal PercFour { set => SetProperty(ref _PercFour, value); }
        #endregion

        #region PercFourHasError
        bool _PercFourHasError;
        public bool PercFourHasError
        {
            set => SetProperty(ref _PercFourHasError, value);
        }
        #endregion

        #region PercFourErrorText
        string _PercFourErrorText;
        public string PercFourErrorText { set => SetProperty(ref _PercFourErrorText, value); }
        #endregion


        #region CreditLoanPercentage
        decimal _CreditLoanPercentage;
        /// <summary>
        /// Sent to the model as entered, with no cap check like the one the fee percentages get.
        /// </summary>
        public decimal CreditLoanPercentage
        {
            set => SetProperty(ref _CreditLoanPercentage, value);
        }
        #endregion


        #region IsLocked
        bool _IsLocked;
        /// <summary>
        /// Loaded from the record's IsActive and sent back as the model's IsActive, so this switch
        /// maps to that field in both directions.
        /// </summary>
        public bool IsLocked { set => SetProperty(ref _IsLocked, value); }
        #endregion

        #region IsIgnoreLiquidation
        bool _IsIgnoreLiquidation;
        public bool IsIgnoreLiquidation { set => SetProperty(ref _IsIgnoreLiquidation, value); }
        #endregion

        #region IsForceChangePassword
        bool _IsForceChangePassword;
        public bool IsForceChangePassword { set => SetProperty(ref _IsForceChangePassword, value); }
        #endregion

        #region IsDemo
        bool _IsDemo;
        public bool IsDemo { set => SetProperty(ref _IsDemo, value); }
        #endregion

        #region IsMultiSession
        bool _IsMultiSession;
        public bool IsMultiSession { set => SetProperty(ref _IsMultiSession, value); }
        #endregion

        #region IsValidateMoneyBeforeEntryOrder
        bool _IsValidateMoneyBeforeEntryOrder;
        public bool IsValidateMoneyBeforeEntryOrder
        {
            set => SetProperty(ref _IsValidateMoneyBeforeEntryOrder, value);
        }
        #endregion

        #region IsValidateMoneyBeforeClose
        bool _IsValidateMoneyBeforeClose;
        public bool IsValidateMoneyBeforeClose { set => SetProperty(ref _IsValidateMoneyBeforeClose, value); }
        #endregion

        #region IsClientPriceExecution
        bool _IsClientPriceExecution;
        public bool IsClientPriceExecution { set => SetProperty(ref _IsClientPriceExecution, value); }
        #endregion

        #region IsCanTransferMoney 
        bool _IsCanTransferMoney;
        public bool IsCanTransferMoney { set => SetProperty(ref _IsCanTransferMoney, value); }
        #endregion



        #region IsCanTransferPosition
        bool _IsCanTransferPosition;
        public bool IsCanTransferPosition { set => SetProperty(ref _IsCanTransferPosition, value); }
        #endregion


        #region IsCloseOnly
        bool _IsCloseOnly;
        public bool IsCloseOnly { set => SetProperty(ref _IsCloseOnly, value); }
        #endregion

        #region IsNoSellatLoss
        bool _IsNoSellatLoss;
        public bool IsNoSellatLoss { set => SetProperty(ref _IsNoSellatLoss, value); }
        #endregion

        #region IsEnableCashDelivery 
        bool _IsEnableCashDelivery;
        public bool IsEnableCashDelivery { set => SetProperty(ref _IsEnableCashDelivery, value); }
        #endregion

        #region AccountPrefix 
        string _AccountPrefix;
        /// <summary>
        /// Sent as UserAccountPrefix, with an empty value sent as null.
        /// </summary>
        public string AccountPrefix { set => SetProperty(ref _AccountPrefix, value); }
        #endregion

        #region Visibility Properties

        #region IsRoboPolicyTreeVisible
        /// <summary>
        /// Computed on every read: true when the edit or view robo-policy privilege is present,
        /// false when AllowedFunctions is null.
        /// </summary>
        public bool IsRoboPolicyTreeVisible
        {
            get
            {
                return AllowedFunctions != null ?
                    AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditRoboPolicy || z.FuncID == (int)EPrivilige.ViewRoboPolicy)) : false;
            }
        }
        #endregion

        #region IsCopierPolicyTreeVisible
        /// <summary>
        /// Holders of robo privileges also see the copier tree. For example, a user with only
        /// ViewRoboPolicy sees both the robo and the copier trees.
        /// </summary>
        public bool IsCopierPolicyTreeVisible
        {
            get
            {
                return AllowedFunctions != null ?
                    (AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditCopierPolicy || z.FuncID == (int)EPrivilige.ViewCopierPolicy))
                || AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditRoboPolicy || z.FuncID == (int)EPrivilige.ViewRoboPolicy)))
                    : false;
            }
        }
        #endregion

        #region IsAgentPolicyTreeVisible
        /// <summary>
        /// The widest of the three trees: any agent, copier or robo edit or view privilege shows
        /// it. ShowForm also uses it to decide whether the no-policy entries are added.
        /// </summary>
        public bool IsAgentPolicyTreeVisible
        {
            get
            {
                return AllowedFunctions != null ?
                    (AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditAgentPolicy || z.FuncID == (int)EPrivilige.ViewAgentPolicy)) ||
                AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditCopierPolicy || z.FuncID == (int)EPrivilige.ViewCopierPolicy)) ||
                AllowedFunctions.Any(z => (z.FuncID == (int)EPrivilige.EditRoboPolicy || z.FuncID == (int)EPrivilige.ViewRoboPolicy)))
                    : false;
            }
        }
        #endregion

        #region IsCheckDemoEnabled
        bool _IsCheckDemoVisible;
        /// <summary>
        /// Set in CheckOfficeThings from the UpdateClientDemo privilege, and only when the
        /// logged-in user is not demo.
        /// </summary>
        public bool IsCheckDemoEnabled { set => SetProperty(ref _IsCheckDemoVisible, value); }
        #endregion

        #region IsCheckOfficeEnabled
        bool _IsCheckOfficeEnabled;
        public bool IsCheckOfficeEnabled { set => SetProperty(ref _IsCheckOfficeEnabled, value); }
        #endregion

        #region IsMultiSessionEnabled
        bool _IsMultiSessionEnabled;
        public bool IsMultiSessionEnabled { set => SetProperty(ref _IsMultiSessionEnabled, value); }
        #endregion

        #region IsClientPriceExecutionEnabled
        bool _IsClientPriceExecutionEnabled;
        public bool IsClientPriceExecutionEnabled { set => SetProperty(ref _IsClientPriceExecutionEnabled, value); }
        #endregion

        #region IsCanTransferMoneyVisible
        bool _IsCanTransferMoneyVisible;
        public bool IsCanTransferMoneyVisible { set => SetProperty(ref _IsCanTransferMoneyVisible, value); }
        #endregion

        #region IsCanTransferPositionVisible
        bool _IsCanTransferPositionVisible;
        public bool IsCanTransferPositionVisible { set => SetProperty(ref _IsCanTransferPositionVisible, value); }
        #endregion

        #region IsCloseOnlyVisible
        bool _IsCloseOnlyVisible;
        public bool IsCloseOnlyVisible { set => SetProperty(ref _IsCloseOnlyVisible, value); }
        #endregion

        #region IsNoSellatLossVisible
        bool _IsNoSellatLossVisible;
        public bool IsNoSellatLossVisible { set => SetProperty(ref _IsNoSellatLossVisible, value); }
        #endregion

        #region IsSecoundPassVisible
        bool _IsSecoundPassVisible;
        public bool IsSecoundPassVisible { set => SetProperty(ref _IsSecoundPassVisible, value); }
        #endregion

        #region IsPercentageOneVisible
        /// <summary>
        /// Percentages one and two need both their white-label fee privilege and
        /// IsPercentageEnabled. Three and four need only their privilege, so they stay visible when
        /// HandleWhiteLabelVisibility turns percentages off.
        /// </summary>
        public bool IsPercentageOneVisible
        {
            get
            {
                return AllowedFunctions != null ?
                   _IsPercentageEnabled && AllowedFunctions.Any(z => z.FuncID == (int)ESpecialPrivilige.WhiteLabelFeePercentage1) : false;
            }
        }
        #endregion

        #region IsPercentageTwoVisible
        public bool IsPercentageTwoVisible
        {
            get
            {
                return AllowedFunctions != null ?
                   _IsPercentageEnabled && AllowedFunctions.Any(z => z.FuncID == (int)ESpecialPrivilige.WhiteLabelFeePercentage2) : false;
            }
        }
        #endregion

        #region IsPercentageThreeVisible
        public bool IsPercentageThreeVisible
        {
            get
            {
                return AllowedFunctions != null ?
                    AllowedFunctions.Any(z => z.FuncID == (int)ESpecialPrivilige.WhiteLabelFeePercentage3) : false;
            }
        }
        #endregion

        #region IsPercentageFourVisible
        public bool IsPercentageFourVisible
        {
            get
            {
                return AllowedFunctions != null ?
                    AllowedFunctions.Any(z => z.FuncID == (int)ESpecialPrivilige.WhiteLabelFeePercentage4) : false;
            }
        }
        #endregion

        #region IsPercentageShareGroupVisible
        /// <summary>
        /// True when any of the four percentage fields would be shown, so the whole group can be
        /// hidden when none is.
        /// </summary>
        public bool IsPercentageShareGroupVisible
        {
            get
            {
                return IsPercentageOneVisible || IsPercentageTwoVisible || IsPercentageThreeVisible || IsPercentageFourVisible;
            }
        }
        #endregion
        #endregion


        #region NewEditClientPageViewModel
        public NewEditClientPageViewModel()
        {
            // Only the command is wired here; ShowForm builds the lists and field state later.
            SubmitCommand = new Command(HandleSubmitCommand);

        }
        #endregion

        #region Private Functions

        #region HandleSubmitCommand
        /// <summary>
        /// Validation stops at the first failing check and leaves the page open with that field's
        /// error set. The order is first name, agent account, trading type, copier accounts,
        /// country, the four fee percentages and, when adding, the account ID.
        /// </summary>
        async void HandleSubmitCommand(object obj)
        {
            // The model is filled step by step as checks pass, so an early return simply drops it.
            var model = new CreateUpdateUserModel();

            if (_FirstName.IsNullOrEmpty())
            {
                FirstNameHasError = true;
                FirstNameErrorText = "The first name cannot be empty.";
                return;
            }
            FirstNameHasError = false;
            FirstNameErrorText = "";
            model.FirstName = _FirstName;


            if (_AgentAccountId.IsNullOrEmpty())
            {
                AgentAccountHasError = true;
                AgentAccountErrorText = "The agent account id cannot be empty.";
                return;
            }
            AgentAccountHasError = false;
            AgentAccountErrorText = "";
            model.AgentAccountIDValue = _AgentAccountId;

            // Returning here guarantees that the IsCopier and Id reads further down never meet a
            // null trading type.
            if (_UserTradingType.IsNull())
            {
                AccountIdHasError = true;
                AccountIdErrorText = "The account id selection cannot be empty.";
                return;
            }

            // Copier account IDs are checked and forwarded only when the chosen type does not set
            // IsCopier and the text is non-empty. With the Copier type selected,
            // CopierAccountIDValue is left unset.
            if (!_UserTradingType.IsCopier)
            {
                if (!_CopierAccountsIds.IsEmptyOrNull())
                {
                    // Split(',') does not trim, so "101, 102" hands "101" and " 102" to
                    // CheckCopierAccExist.
                    if (CheckCopierAccExist(_CopierAccountsIds.Split(',')))
                    {
                        model.CopierAccountIDValue = _CopierAccountsIds;
                    }
                    else
                    {
                        CopierAccountsHasError = true;
                        CopierAccountsErrorText = "One or more of the accounts you entered doesn't exist";
                        return;
                    }

                }
            }

            // Country holds the picked CountryName as a string; it is matched back to an ID a few
            // lines below.
            if (Country.IsNullOrEmpty())
            {
                CountryHasError = true;
                CountryErrorText = "The country selection cannot be empty.";
                return;
            }
            CountryHasError = false;
            CountryErrorText = "";


            // The client is placed in the logged-in user's company. TradingTypeID is the Id from
            // FillTradingTypes, for example 2 for Copier.
            model.SubsidiaryID = LoggedInUser.CurrentUser.CompanyId;
            model.TradingTypeID = _UserTradingType.Id;

            // Looks up the entry by name: "Italy" yields the entry with CountryID 2.
            var cntn = _Countries.FirstOrDefault(z => z.CountryName == Country);


            model.Email = _Email;
            model.Address = _Address;
            model.Mobile = _Mobile;
            model.TelePass = _TelePass;

            model.BlockFrequentTradesSeconds = _BlockFrequentTradesSeconds;
            model.CountryId = cntn.CountryID;
            model.CreditLoanPercentage = _CreditLoanPercentage;
            model.CurrencySign = _CurrencySign;
            model.EnableCashDelivery = _IsEnableCashDelivery;
            model.FeePercentageOne = _PercOne;
            // Worked case: with a parent cap of 10, a PercOne of 12.5 stops here with a message
            // quoting 10, while exactly 10 moves on to the next check.
            if (model.FeePercentageOne > LoggedInUser.CurrentUser.ParentFeePercentageOne)
            {
                PercOneHasError = true;
                PercOneErrorText = $"The given percentage cannot be more than your percentage which is { LoggedInUser.CurrentUser.ParentFeePercentageOne}";
                return;
            }

            model.FeePercentageTwo = _PercTwo;
            if (model.FeePercentageTwo > LoggedInUser.CurrentUser.ParentFeePercentageTwo)
            {
                PercTwoHasError = true;
                PercTwoErrorText = $"The given percentage cannot be more than your percentage which is { LoggedInUser.CurrentUser.ParentFeePercentageTwo}";
                return;
            }
            model.FeePercentageThree = _PercThree;
            if (model.FeePercentageThree > LoggedInUser.CurrentUser.ParentFeePercentageThree)
            {
                PercThreeHasError = true;
                PercThreeErrorText = $"The given percentage cannot be more than your percentage which is { LoggedInUser.CurrentUser.ParentFeePercentageThree}";
                return;
            }

            model.FeePercentageFour = _PercFour;
            if (model.FeePercentageFour > LoggedInUser.CurrentUser.ParentFeePercentageFour)
            {
                PercFourHasError = true;
                PercFourErrorText = $"The given percentage cannot be more than your percentage which is { LoggedInUser.CurrentUser.ParentFeePercentageFour}";
                return;
            }


            // The second password goes into FullAccessCode here and into SecondPassword further
            // down.
            model.FullAccessCode = _SecoundPassword;
            // A policy id is sent as null when no node is selected or the node's Id is 0. The
            // no-policy node from AddNoPrivNodes has Id -1 and is sent as -1.
            model.GenPolicyIdValue = _SelectedGenPolicy == null || _SelectedGenPolicy.Id == 0 ? default(long?) : _SelectedGenPolicy.Id;
            model.IsActive = _IsLocked;
            model.IsCanTransferMoney = _IsCanTransferMoney;
            model.IsCanTransferPosition = _IsCanTransferPosition;
            model.IsClientPriceExecution = _IsClientPriceExecution;
            model.IsCloseOnly = _IsCloseOnly;
            model.IsDemo = _IsDemo;
            model.IsForceChangePassword = _IsForceChangePassword;
            model.IsIgnoreLiquidation = _IsIgnoreLiquidation;
            model.IsMultiSession = _IsMultiSession;
            model.IsNoSellatLoss = _IsNoSellatLoss;
            model.IsOffice = _IsOfficeChecked;

            // The existence check runs only when adding and an account ID was typed; an update
            // sends the ID without it.
            if (_IsAdd && !_AccountID.IsEmptyOrNull())
            {
                var accCheckResult = await new BLL.Concrete.ClientBLL().CheckAccountExist(_AccountID, Token);
                // A found account stops submission before Successful is looked at. Only when the
                // account is not reported as existing does a failed call show the server's
                // ErrorDesc.
                if (accCheckResult.IsAccountExist)
                {
                    AccountIdHasError = true;
                    AccountIdErrorText = $"Account ID Exist!";
                    return;
                }
                else
                {
                    if (!accCheckResult.Successful)
                    {

                        AccountIdHasError = true;
                        AccountIdErrorText = accCheckResult.Error.ErrorDesc;
                        return;
                    }
                }
            }

            // An empty account ID or prefix is sent as null rather than as an empty string.
            model.UserAccountIDValue = _AccountID.IsEmptyOrNull() ? null : _AccountID;
            model.UserAccountPrefix = _AccountPrefix.IsNullOrEmpty() ? null : _AccountPrefix;

            model.RoboPolicyId = _SelectedRoboPolicy == null || _SelectedRoboPolicy.Id == 0 ? default(long?) : _SelectedRoboPolicy.Id;
            model.CopierPolicyIdValue = _SelectedCopierPolicy == null || _SelectedCopierPolicy.Id == 0 ? default(long?) : _SelectedCopierPolicy.Id;
            model.Currency = LoggedInUser.CurrentUser.CurrencySign;
            // Only a positive ParentId is sent; the 0 stored for a record with no parent becomes
            // null.
            model.ParentUserID = ParentId > 0 ? ParentId : default(long?);
            model.ScriptsPolicyIdValue = _SelectedScriptsPolicy == null || _SelectedScriptsPolicy.Id == 0 ? default(long?) : _SelectedScriptsPolicy.Id;

            model.SecondPassword = _SecoundPassword;
            // Two-factor and global trading base price are always sent as false, since the form
            // has no fields for them.
            model.TwoFactorEnabled = false;
            model.UseGlobalTradingBasePrice = false;
            model.ValidateMoneyBeforeClose = _IsValidateMoneyBeforeClose;
            model.ValidateMoneyBeforeEntryOrder = _IsValidateMoneyBeforeEntryOrder;
            model.WhiteLabelMaxUsers = _MaxUsers;
            model.WhiteLabelMenu = _IsWhiteLabel;
            // An empty password or username falls back to the generated value, so once
            // GenerateMandetoryFields has run a client can be created without typing either.
            model.Password = _Password.IsNullOrEmpty() ? generatedPassword : _Password;
            model.Username = _Username.IsNullOrEmpty() ? generatedUsername : _Username;


            // Adding and updating use separate ClientBLL calls. A false result returns without
            // closing, which keeps the entered values for another attempt.
            if (_IsAdd)
            {
                if (!await new BLL.Concrete.ClientBLL().AddClient(model, Token))
                {
                    return;
                }

            }
            else
            {
                // UserID is set only for an update, and comes from the UserId query parameter.
                model.UserID = _UserId;
                if (!await new BLL.Concrete.ClientBLL().UpdateClient(model, Token))
                {
                    return;
                }
            }



            // Reached only after the add or update call reports success.
            await CloseControllerAsync();

        }

        #endregion

        #region GenerateMandetoryFields
        /// <summary>
        /// Produces a username and a password through StringHelpers and keeps both for submit.
        /// Username and FirstName are filled only when empty, and FirstName also receives the
        /// generated username. Password is never put into the form, so the generated password is
        /// used only at submit when the password field is still empty.
        /// </summary>
        void GenerateMandetoryFields()
        {

            generatedUsername = StringHelpers.GenerateClientUsername();
            if (_Username.IsEmptyOrNull())
                Username = generatedUsername;


            generatedPassword = StringHelpers.GenerateClientPassword();

            if (_FirstName.IsEmptyOrNull())
                FirstName = generatedUsername;
        }
        #endregion

        #region FillCountries
        /// <summary>
        /// Builds a fixed list of 13 countries with IDs 0 to 12, the same IDs submit sends as
        /// CountryId. GetUserForUpdate skips a CountryId of 0, which is the ID given here to
        /// France.
        /// </summary>
        void FillCountries()
        {
            Countries = new ObservableCollection<Country>(new Country[] {
            new Country { CountryName = "France", CountryID = 0 } ,
            new Country { CountryName = "Germany", CountryID = 1 } ,
            new Country { CountryName = "Italy", CountryID = 2 },
            new Country { CountryName = "SouthAfrica", CountryID = 3 },
            new Country { CountryName = "UK", CountryID = 4 } ,
            new Country { CountryName = "USA", CountryID = 5 } ,
            new Country { CountryName = "Spain", CountryID = 6 } ,
            new Country { CountryName = "Portugal", CountryID = 7 } ,
            new Country { CountryName = "Brazil", CountryID = 8 },
            new Country { CountryName = "Greese", CountryID = 9 },
            new Country { CountryName = "Dubai", CountryID = 10 } ,
            new Country { CountryName = "Cyprus", CountryID = 11 } ,
            new Country { CountryName = "China", CountryID = 12 }
        });



        }

        #endregion

        #region FillTradingTypes
        /// <summary>
        /// Builds eight trading types with Ids 0 to 8, with no entry for 5. Only the Copier entry
        /// sets IsCopier, which decides whether submit validates copier accounts. Each call creates
        /// new instances, which is why ShowForm picks UserTradingType again by Id afterwards.
        /// </summary>
        void FillTradingTypes()
        {
            TradingTypes = new ObservableCollection<TradingType>(new TradingType[] {
            new TradingType { Name = "Demo", Id = 0 , IsDemo=true, IsReal=false } ,
            new TradingType { Name = "Real", Id = 1 , IsDemo=false, IsReal=true} ,
            new TradingType { Name = "Copier", Id = 2, IsCopier=true , IsDemo=false, IsReal=true} ,
            new TradingType { Name = "CopyingFromMe", Id = 3 , IsDemo=false, IsReal=true} ,
            new TradingType { Name = "VIP", Id = 4 , IsDemo=false, IsReal=true } ,
            new TradingType { Name = "WhiteLabel", Id = 6, IsDemo=false, IsReal=true } ,
            new TradingType { Name = "Champ", Id = 7 , IsDemo=false, IsReal=true} ,
            new TradingType { Name = "Robo", Id = 8 , IsDemo=false, IsReal=true } ,
        });
        }
        #endregion

        #region FillAgentPolicesNodes
        /// <summary>
        /// Turns each agent policy into a node, copying its id, name, creation date, subsidiary,
        /// user and flags, and collects the nodes under a temporary parent. The parent's children
        /// are then published as a new collection. Nothing happens without an agent-tree privilege,
        /// and AgentPolicyTreeNodes is left unchanged when AgentPolicies is null.
        /// </summary>
        void FillAgentPolicesNodes()
        {
            if (IsAgentPolicyTreeVisible == false) return;

            var node = new TreeNodeItem();
            if (AgentPolicies.IsNotNull())
            {
                AgentPolicies.ForEach(r => node.Children.Add(new TreeNodeItem
                {
                    Id = r.BasePolicyID,
                    BasePolicyName = r.PolicyName,
                    CreationDate = r.CreationDate,
                    SubsidiaryId = r.SubsidiaryId,
                    UserID = r.UserID.GetValueOrDefault(),
                    IsActive = r.IsActive,
                    IsDefault = r.IsDefault,
                    IsDefaultForUser = r.IsDefaultForUser,
                    IsSystemDefault = r.IsSystemDefault,
                    IsUsedForSubsidiary = r.IsUsedForSubsidiary
                }));
                AgentPolicyTreeNodes = new ObservableCollection<TreeNodeItem>(node.Children);
            }


        }
        #endregion

        #region FillCopierPolicesNodes
        /// <summary>
        /// Copier nodes carry only the policy Id; GetUserForUpdate takes the label names from
        /// CopierPolicies instead. The method returns early without a copier-tree privilege, and
        /// then CopierPolicyTreeNodes is not rebuilt.
        /// </summary>
        void FillCopierPolicesNodes()
        {
            if (IsCopierPolicyTreeVisible == false) return;

            var node = new TreeNodeItem();

            if (CopierPolicies.IsNotNull())
            {

                CopierPolicies.ForEach(r => node.Children.Add(new TreeNodeItem
                {
                    Id = r.CopierPolicyID
                }));
                CopierPolicyTreeNodes = new ObservableCollection<TreeNodeItem>(node.Children);
            }

        }
        #endregion

        #region FillRoboPolicesNodes
        /// <summary>
        /// Follows the same pattern as the copier nodes, gated by the robo-tree privilege and
        /// keeping only RoboPolicyID.
        /// </summary>
        void FillRoboPolicesNodes()
        {
            if (IsRoboPolicyTreeVisible == false) return;

            var node = new TreeNodeItem();

            if (RoboPolicies.IsNotNull())
            {
                RoboPolicies.ForEach(r => node.Children.Add(new TreeNodeItem
                {
                    Id = r.RoboPolicyID
                }));
                RoboPolicyTreeNodes = new ObservableCollection<TreeNodeItem>(node.Children);
            }

        }
        #endregion

        #region FillClientScriptsPolicesNodes
        /// <summary>
        /// Script nodes are built whenever ScriptsPolicies is not null, with no privilege check.
        /// </summary>
        void FillClientScriptsPolicesNodes()
        {

            var node = new TreeNodeItem();

            if (ScriptsPolicies.IsNotNull())
            {
                ScriptsPolicies.ForEach(r => node.Children.Add(new TreeNodeItem
                {
                    Id = r.ScriptsPolicyId
                }));
                ScriptPolicyTreeNodes = new ObservableCollection<TreeNodeItem>(node.Children);
            }
        }
        #endregion

        #region FillGenericPolicesNodes
        /// <summary>
        /// Generic policy nodes are also built whenever GenericPolicies is not null.
        /// GetUserForUpdate preselects from them through GenPolicyIdValue.
        /// </summary>
        void FillGenericPolicesNodes()
        {
            var node = new TreeNodeItem();

            if (GenericPolicies.IsNotNull())
            {
                GenericPolicies.ForEach(r => node.Children.Add(new TreeNodeItem
                {
                    Id = r.GenericPolicyID
                }));
                GenPolicyTreeNodes = new ObservableCollection<TreeNodeItem>(node.Children);
            }
        }

        #endregion

        #region GetUserForUpdate
        /// <summary>
        /// Fetches the edited user and copies the record into the form properties, with Loading
        /// raised meanwhile. ShowForm does not wait for it, so ShowForm's later statements may run
        /// before the record arrives, and values such as IsOfficeChecked are then overwritten here.
        /// </summary>
        async void GetUserForUpdate()
        {
            Loading = true;
            var res = await new BLL.Concrete.ClientBLL().GetUserByID(_UserId, (Token));

            // On failure only the loading flag is cleared; the form keeps whatever values it
            // already had.
            if (!res.Successful)
            {
                Loading = false;
                return;
            }
            getUserByIDResult = res.Content;

            // Example: user 42 with first name First, last name Last and username u1 gives the
            // header "42: First Last ( u1 )".
            HeaderText = $"{_UserId}: {getUserByIDResult.FirstName} {getUserByIDResult.LastName} ( {getUserByIDResult.Username} )";
            UserStatus = getUserByIDResult.IsActive ? AppResources.active : AppResources.notActive;
            // A null ParentUserID is stored as 0, which submit turns back into a null
            // ParentUserID.
            ParentId = (getUserByIDResult.ParentUserID.IsNull()) ? 0 : getUserByIDResult.ParentUserID.GetValueOrDefault();
            FirstName = getUserByIDResult.FirstName;
            LastName = getUserByIDResult.LastName;
            Username = getUserByIDResult.Username;
            Mobile = getUserByIDResult.Mobile;
            Email = getUserByIDResult.Email;
            TelePass = getUserByIDResult.TelePass;
            Address = getUserByIDResult.Address;
            Password = getUserByIDResult.Password;
            CurrencySign = getUserByIDResult.CurrencySign;
            SecoundPassword = getUserByIDResult.FullAccessCode;

            // A TradingTypeID of null or 0 leaves the current selection in place, so the Demo
            // type, whose Id is 0, is not selected here.
            if (!getUserByIDResult.TradingTypeID.IsNullOrZero())
                UserTradingType = _TradingTypes.FirstOrDefault(z => z.Id == getUserByIDResult.TradingTypeID);

            // Falls back to the user's own ID when AccountIDValue is null or 0: with
            // AccountIDValue missing and an ID of 42, the field shows "42".
            if (!getUserByIDResult.AccountIDValue.IsNullOrZero())
                AccountID = getUserByIDResult.AccountIDValue.ToString();
            else
                AccountID = getUserByIDResult.ID.ToString();

            if (!getUserByIDResult.CountryId.IsNullOrZero())
                Country = _Countries.FirstOrDefault(z => z.CountryID == getUserByIDResult.CountryId).CountryName;


            // GetValueOrDefault turns a missing ParentIDValue into "0".
            AgentAccountId = getUserByIDResult.ParentIDValue.GetValueOrDefault().ToString();

            #region Agent Policy
            // Each policy block runs only for a non-zero id. It selects the node with that Id from
            // the lists the Fill…Nodes methods built, and through ?. it leaves the label null when
            // no source policy matches.
            if (!getUserByIDResult.GenPolicyIdValue.IsNullOrZero())
            {
                SelectedGenPolicy = _GenPolicyTreeNodes.FirstOrDefault(r => r.Id == getUserByIDResult.GenPolicyIdValue);
                GenPolicyLabel = AgentPolicies.FirstOrDefault(r => r.BasePolicyID
                                                                   == getUserByIDResult.GenPolicyIdValue)?.PolicyName;
            }
            #endregion

            #region Copier Policy
            if (!getUserByIDResult.CopierPolicyIdValue.IsNullOrZero())
            {
                SelectedCopierPolicy = _CopierPolicyTreeNodes.FirstOrDefault(r => r.Id == getUserByIDResult.CopierPolicyIdValue);
                CopierPolicyLabel = CopierPolicies.FirstOrDefault(r => r.CopierPolicyID == getUserByIDResult.CopierPolicyIdValue)?.CopierPolicyName;
            }
            #endregion

            #region Robo Policy
            if (!getUserByIDResult.RoboPolicyId.IsNullOrZero())
            {
                SelectedRoboPolicy = _RoboPolicyTreeNodes.FirstOrDefault(r => r.Id == getUserByIDResult.RoboPolicyId);
                RoboPolicyLabel = RoboPolicies.FirstOrDefault(r => r.RoboPolicyID == getUserByIDResult.RoboPolicyId)?.RoboPolicyName;
            }
            #endregion

            #region Script Policy
            if (!getUserByIDResult.ScriptsPolicyIdValue.IsNullOrZero())
            {
                SelectedScriptsPolicy = _ScriptPolicyTreeNodes.FirstOrDefault(r => r.Id == getUserByIDResult.ScriptsPolicyIdValue);
                ScriptsPolicyLabel = ScriptsPolicies.FirstOrDefault(r => r.ScriptsPolicyId == getUserByIDResult.ScriptsPolicyIdValue)?.ScriptsPolicyName;
            }
            #endregion

            // Assigning IsOfficeChecked here reruns CheckOfficeThings whenever the loaded value
            // differs from the current one.
            IsOfficeChecked = getUserByIDResult.IsOffice;
            IsDemo = getUserByIDResult.IsDemo;
            IsMultiSession = getUserByIDResult.IsMultiSession;
            IsClientPriceExecution = getUserByIDResult.IsClientPriceExecution;
            IsCanTransferMoney = getUserByIDResult.IsCanTransferMoney;
            IsCanTransferPosition = getUserByIDResult.IsCanTransferPosition;
            IsCloseOnly = getUserByIDResult.IsCloseOnly;
            IsNoSellatLoss = getUserByIDResult.IsNoSellatLoss;
            IsEnableCashDelivery = getUserByIDResult.EnableCashDelivery;
            AccountPrefix = getUserByIDResult.UserAccountPrefix;
            BlockFrequentTradesSeconds = getUserByIDResult.BlockFrequentTradesSeconds;
            CreditLoanPercentage = getUserByIDResult.CreditLoanPercentage;
            // Writes the logged-in user's currency onto the stored result object, not onto a form
            // property; submit reads that same source directly for model.Currency.
            getUserByIDResult.Currency = LoggedInUser.CurrentUser.CurrencySign;
            IsValidateMoneyBeforeEntryOrder = getUserByIDResult.ValidateMoneyBeforeEntryOrder;
            IsValidateMoneyBeforeClose = getUserByIDResult.ValidateMoneyBeforeClose;
            MaxUsers = getUserByIDResult.WhiteLabelMaxUsers;
            IsWhiteLabel = getUserByIDResult.WhiteLabelMenu;
            PercOne = getUserByIDResult.FeePercentageOne;
            PercTwo = getUserByIDResult.FeePercentageTwo;
            PercThree = getUserByIDResult.FeePercentageThree;
            PercFour = getUserByIDResult.FeePercentageFour;
            IsLocked = getUserByIDResult.IsActive;
            IsIgnoreLiquidation = getUserByIDResult.IgnoreLiquidation;
            // These fixed-field messages are set without raising the matching HasError flags.
            CountryErrorText = "The selected country cannot be changed";
            AccountIdErrorText = "The entered Account Id cannot be changed";
            AgentAccountErrorText = "The entered agent account id cannot be changed";

            Loading = false;

            await Task.CompletedTask;
        }
        #endregion

        #region AddNoPrivNodes
        /// <summary>
        /// Adds a no-policy entry with id -1 to each policy source list, checking first so repeated
        /// calls add it only once. The generic entry follows the agent list's check, so it is added
        /// only when AgentPolicies lacks its -1 entry. This must run before the Fill…Nodes methods
        /// for the entries to appear as nodes.
        /// </summary>
        void AddNoPrivNodes()
        {
            if (!AgentPolicies.Any(r => r.BasePolicyID == -1))
            {
                AgentPolicies.Add(new BasePolicy { BasePolicyID = -1, PolicyName = AppResources.noPolicy });
                GenericPolicies.Add(new GenericPolicy { GenericPolicyID = -1, GenericPolicyName = AppResources.noPolicy });
            }
            if (!CopierPolicies.Any(r => r.CopierPolicyID == -1))
                CopierPolicies.Add(new CopierPolicy { CopierPolicyID = -1, CopierPolicyName = AppResources.noPolicy });

            if (!RoboPolicies.Any(r => r.RoboPolicyID == -1))
                RoboPolicies.Add(new RoboPolicy { RoboPolicyID = -1, RoboPolicyName = AppResources.noPolicy });

            if (!ScriptsPolicies.Any(r => r.ScriptsPolicyId == -1))
                ScriptsPolicies.Add(new ScriptsPolicy { ScriptsPolicyId = -1, ScriptsPolicyName = AppResources.noPolicy });

            // ShowForm calls this method only when the agent tree is visible, so the policy
            // pickers are enabled only for users holding some policy privilege.
            IsPolicesEnabled = true;
        }
        #endregion

        #region ShowForm
        /// <summary>
        /// Prepares the page in a fixed order: lookup lists, then the no-policy entries, then the
        /// policy nodes, so that later selections by Id find their items. Add mode enables every
        /// input field, while edit mode narrows them by privilege and loads the record. The lines
        /// after the branches override values set earlier, such as IsCloseOnlyVisible and
        /// IsSecoundPasswordEnabled.
        /// </summary>
        void ShowForm()
        {

            FillCountries();
            FillTradingTypes();
            if (IsAgentPolicyTreeVisible)
                AddNoPrivNodes();

            // The incoming SelectedTradingType is matched by Id into the freshly built list.
            if (SelectedTradingType.IsNotNull())
                UserTradingType = _TradingTypes.FirstOrDefault(z => z.Id == SelectedTradingType.Id);


            FillAgentPolicesNodes();
            FillCopierPolicesNodes();
            FillRoboPolicesNodes();
            FillClientScriptsPolicesNodes();
            FillGenericPolicesNodes();
            // Runs before the add branch, which then sets IsPercentageEnabled and
            // IsCreditLoanPercentageEnabled to true whatever this computed.
            HandleWhiteLabelVisibility();

            if (SelectedCountry != null)
                Country = SelectedCountry;


            if (_IsAdd)
            {
                HeaderText = AppResources.addClient;

                IsPolicesEnabled = IsAgentPolicyTreeVisible;
                IsCountryEnabled = true;
                IsTradingTypesEnabled = true;
                IsAccountIdEnabled = true;
                IsFirstNameEnabled = true;
                IsLastNameEnabled = true;
                IsUsernameEnabled = true;
                IsEmailEnabled = true;
                IsMobileEnabled = true;
                IsTelePassEnabled = true;
                IsAddressEnabled = true;
                IsAccountIdVisible = true;
                IsCurrencySignEnabled = true;
                // Setting false reruns CheckOfficeThings only if the value was true; the explicit
                // call after the branch covers the unchanged case.
                IsOfficeChecked = false;
                IsPercentageEnabled = true;
                IsCreditLoanPercentageEnabled = true;
            }
            else
            {

                IsAccountIdVisible = false;

                // Replaces the current trading type with the instance of equal Id from the list
                // just built, before the record load can change it again.
                UserTradingType = _TradingTypes.FirstOrDefault(z => z.Id == _UserTradingType.Id);
                CheckCanUpdateAllFields();

                GetUserForUpdate();
            }
            CheckOfficeThings();
            // These four values come from the logged-in user and overwrite the privilege-based
            // values CheckOfficeThings may have just set. In edit mode, a later IsOfficeChecked
            // change from GetUserForUpdate can set them again.
            IsCloseOnlyVisible = LoggedInUser.CurrentUser.CanSeeCloseOnly;
            IsNoSellatLossVisible = LoggedInUser.CurrentUser.CanSeeNoSellatLoss;
            IsSecoundPasswordEnabled = LoggedInUser.CurrentUser.IsRealAdmin;
            IsSecoundPassVisible = LoggedInUser.CurrentUser.CanSeeFullAccessCode;
        }
        #endregion

        #region ControlPercentageVisibility
        void ControlPercentageVisibility()
        {
        }
        #endregion

        #region CheckCanUpdateAllFields
        /// <summary>
        /// In edit mode, full editing needs the UpdateClientUseGlobalTrading privilege and a
        /// non-demo SelectedTradingType, and the name fields also need UpdateClientFusername. A
        /// user holding both privileges who edits a real client gets every contact field enabled;
        /// without UpdateClientFusername they all stay disabled. IsOfficeChecked takes the same
        /// flag, which reruns CheckOfficeThings when it flips.
        /// </summary>
        void CheckCanUpdateAllFields()
        {
            SecoundPasswordEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientUseGlobalTrading && _SelectedTradingType.IsDemo == false);
            IsFirstNameEnabled = SecoundPasswordEnabled && AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientFusername);
            IsLastNameEnabled = _IsFirstNameEnabled;
            IsUsernameEnabled = _IsFirstNameEnabled;
            IsEmailEnabled = _IsFirstNameEnabled;
            IsMobileEnabled = _IsFirstNameEnabled;
            IsTelePassEnabled = _IsFirstNameEnabled;
            IsAddressEnabled = _IsFirstNameEnabled;
            IsCurrencySignEnabled = _IsFirstNameEnabled;
            IsOfficeChecked = _IsFirstNameEnabled;
            // Credit-loan editing depends only on the selected trading type not being demo.
            IsCreditLoanPercentageEnabled = _SelectedTradingType.IsDemo == false;
        }
        #endregion

        #region HandleWhiteLabelVisibility
        /// <summary>
        /// Percentages are enabled when the logged-in user has the white-label menu or the client
        /// is marked as office; an office client also gets the credit-loan percentage disabled.
        /// With neither, IsPercentageEnabled is false, which hides percentage fields one and two.
        /// </summary>
        void HandleWhiteLabelVisibility()
        {
            IsWhiteLabelVisible = LoggedInUser.CurrentUser.IsWhiteLabelMenu;

            if (_IsWhiteLabelVisible || _IsOfficeChecked)
            {
                IsPercentageEnabled = true;
                if (_IsOfficeChecked)
                    IsCreditLoanPercentageEnabled = false;
            }
            else
            {
                IsPercentageEnabled = false;
            }
        }
        #endregion

        #region CheckOfficeThings
        /// <summary>
        /// For an office client, the yes/no properties are enabled and the second password follows
        /// IsRealAdmin. Otherwise, each switch follows its UpdateClient privilege, but only when
        /// the logged-in user is not demo; a demo user keeps the earlier switch values.
        /// </summary>
        void CheckOfficeThings()
        {
            if (_IsOfficeChecked)
            {
                IsYesNoPropEnabled = true;
                IsSecoundPasswordEnabled = LoggedInUser.CurrentUser.IsRealAdmin;
            }
            else
            {
                if (!LoggedInUser.CurrentUser.IsDemo)
                {

                    IsCheckOfficeEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientOffice);
                    IsCheckDemoEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientDemo);
                    IsMultiSessionEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientMultiSession);
                    IsClientPriceExecutionEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientClientPriceExecute);
                    IsCanTransferMoneyVisible = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientCanTransferMoney);
                    IsCanTransferPositionVisible = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientCanTransferPosition);
                    IsCloseOnlyVisible = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientCloseOnly);
                    IsNoSellatLossVisible = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientNoSellatLoss);
                    IsSecoundPassVisible = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientFullAccessCode);
                }
                // Outside the demo check, so for a non-office client the second password follows
                // UpdateClientFullAccessCode even when the logged-in user is demo.
                IsSecoundPasswordEnabled = AllowedFunctions.Any(z => z.FuncID == (int)EProperties.UpdateClientFullAccessCode);

            }
        }
        #endregion

        #endregion
    }
}
