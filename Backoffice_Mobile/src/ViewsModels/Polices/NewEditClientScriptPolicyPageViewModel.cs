/*
 * Drives the page for adding or editing a client script policy. Shell navigation supplies IsAdd
 * and PolicyId. In edit mode, GetPolicyDetailsAsync loads every policy for that id and the first
 * one fills the form, and assigning ScriptsPolicyDetails rebuilds the parameter list through
 * PolicyBuilder. On submit, HandleSubmitCommand compares each edited row with the loaded policy,
 * collects the changed parameters, then either sends a create request or returns to the previous
 * page. The header check box pushes its state to every row, and most properties notify bindings
 * through SetAndNotify.
 */
using Backoffice_Mobile.BLL.Generices;
using Backoffice_Mobile.BLL.Models.Polices;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Results.Polices;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items.Policies;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Specifix;

namespace Backoffice_Mobile.ViewsModels.Polices
{
    /// <summary>
    /// Shell copies the IsAdd and PolicyId query parameters into the setters of the same names, and
    /// both setters only store the raw value.
    /// </summary>
    [QueryProperty(nameof(IsAdd), nameof(IsAdd))]
    [QueryProperty("PolicyId", "PolicyId")]
    public class NewEditClientScriptPolicyPageViewModel : BasePageViewModel
    {
        #region Members

        private BasePolicy _ScriptsPolicyDetails;
        private string _PolicyId;
        /// <summary>
        /// _PolicyIds holds the id of every policy loaded in edit mode, and isMultiUpdate is true
        /// when more than one came back.
        /// </summary>
        private List<long> _PolicyIds;
        private bool isMultiUpdate;
        private bool _IsAdd;
        private ObservableCollection<ClientScriptPolicyParameter> _ClientScriptPolicyParameters;
        private ObservableCollection<BasePolicyParameterItem> _PolicyDetails;
        private ObservableCollection<CommissionType_Enum> _OpenCommTypes;
        private ClientScriptPolicyParameter _SelectedPolicyParameter;
        private string _PolicyName;
        private bool _IsPolicyNameEnabled;
        private ObservableConcurrentDictionary<long, BasePolicy> _ParentGroups;
        private BasePolicy _ParentPolicy;
        private BasePolicy _SelectedParentPolicy;
        private bool _IsGroup;
        private bool _IsGroupVisible;
        private bool isHeaderChecked;

        #endregion

        #region Properties

        public ICommand SubmitCommand { get; private set; }

        /// <summary>
        /// Setting a policy does two things. It stores the policy as the baseline that
        /// HandleSubmitCommand diffs against. It also seeds a PolicyBuilder with the policy and
        /// runs the chained configuration calls, and the builder's Collection then replaces
        /// ClientScriptPolicyParameters as a new instance, so bindings see the change.
        /// </summary>
        BasePolicy ScriptsPolicyDetails
        {
            get => _ScriptsPolicyDetails;
            set
            {
                _ScriptsPolicyDetails = value;

                PolicyBuilder policyBuilder = PolicyBuilder.CreateBuilder(value);

                policyBuilder
                    .AddPolicyId()
                    .AddCurrecyId()
                    .AddLotSize()
                    .AddMinLotSize()
                    .AddMaxLotSize()
                    .AddTrailingStop()
                    .AddTakeProfit()
                    .AddSpreadGroupButton()
                    .AddSpreadGroupSelection()
                    .AddEliminateLoosingChain()
                    .AddLimitedOrderTypes()
                    .AddTradingType()
                    .AddAccountManagerId()
                    .AddManageVisibilty(false)
                    .AddManageEnable()
                    .AddHideLimitedOrders()
                    .AddMinimumStopLoss()
                    .AddMaxAccBalance()
                    .AddMaxBalance()
                    .AddCloseOnStopOut()
                    .AddMaximumAccPositionSize()
                    .AddMaximumPositionSize()
                    .AddOpenTradingForLimitOrders()
                    .AddPendingOrdersTrigger()
                    .AddPositionLimit()
                    .AddRemoveChargesFromStopOut()
                    .AddSettlementType()
                    .AddSettlementValue()
                    .AddStopLossSlippage()
                    .AddStopOutLevel()
                    .AddTitle()
                    .AddTrailingStopOption()
                    .AddWarningLevel()
                    .AddAllowNegativeBalance()
                    .AddMarginCall()
                    .AddEmailSettlement()
                    .AddMaxOpenTCFDMarketOrders();

                ClientScriptPolicyParameters = new ObservableCollection<ClientScriptPolicyParameter>(policyBuilder.Collection);

              
            }
        }

        /// <summary>
        /// Shell passes the id as a string, and it is handed unchanged to
        /// GetAllPoliciesByPolicyIdAsync.
        /// </summary>
        public string PolicyId
        {
            set
            {
                _PolicyId = value;
            }
        }

        public bool IsAdd
        {
            set
            {
                _IsAdd = value;
            }
        }

        #region Functions Region 

        /// <summary>
        /// To Get Details Of The Policy
        /// If It's Not Add
        /// </summary>
        async void GetPolicyDetailsAsync()
        {
            // In edit mode the server may return several policies for one id. All their ids are
            // kept, but only entry 0 fills the form, so a successful call needs at least one
            // policy in Model. For example, ids 7 and 9 give _PolicyIds [7, 9], isMultiUpdate true
            // and a form showing policy 7, with the name and group controls locked.
            if (!_IsAdd)
            {
                Row<ObservableCollection<BasePolicy>> policyResult =
                    await _PolicyClient.GetAllPoliciesByPolicyIdAsync(_PolicyId);

                policyResult.ServerErrorShowMessage();

                if (policyResult.Success)
                {
                    IEnumerable<BasePolicy> templatePolicies = policyResult.Model;
                    _PolicyIds = templatePolicies.Select(p => p.Id).ToList();
                    isMultiUpdate = templatePolicies.Count() > 1;
                    ScriptsPolicyDetails = policyResult.Model[0];
                    PolicyName = policyResult.Model[0].Name;
                    IsPolicyNameEnabled = false;
                    ParentPolicy = policyResult.Model[0].PolicyGroup;
                    SelectedParentPolicy = policyResult.Model[0].PolicyGroup;
                    // IsGroup is true only when the loaded policy's type index equals the Group
                    // member of PolicyType_Enum.
                    IsGroup = policyResult.Model[0].PolicyTypeIndex == (long)PolicyType_Enum.Group;

                    IsGroupVisible = false;
                }
            }
            else
            {
                // Add mode starts with an empty, editable name and shows the group toggle.
                PolicyName = string.Empty;
                IsPolicyNameEnabled = true;
                IsGroupVisible = true;
            }
        }

        /// <summary>
        /// Show Form Setting 
        /// If It's Not Add
        /// </summary>
        void ShowForm()
        {
            // ParentGroups is keyed by long, so this looks up the entry whose key is 0, not the
            // first item by position. Add-mode defaults are set first, then edit mode locks the
            // name and hides the group option again, matching GetPolicyDetailsAsync.
            SelectedParentPolicy = ParentGroups[0];
            IsGroup = false;
            IsGroupVisible = true;
            IsPolicyNameEnabled = true;
            if (!_IsAdd)
            {
                IsGroupVisible = false;
                IsPolicyNameEnabled = false;
            }
        }

        /// <summary>
        /// Fills The Open Comm Types
        /// </summary>
        void FillOpenCommTypes()
        {
            // Only two commission types are offered here: lots-based and turnover-based.
            OpenCommTypes = new ObservableCollection<CommissionType_Enum>
            {
                CommissionType_Enum.BasedOnLots,
                CommissionType_Enum.BasedOnTurnOver
            };
        }

        #endregion


        public ObservableCollection<ClientScriptPolicyParameter> ClientScriptPolicyParameters
        {
            get => _ClientScriptPolicyParameters;
            set => SetAndNotify(ref _ClientScriptPolicyParameters, value);
        }

        public ObservableCollection<BasePolicyParameterItem> PolicyDetails
        {
            get => _PolicyDetails;
            set => SetAndNotify(ref _PolicyDetails, value);
        }

public ObservableCollection<CommissionType_Enum> OpenCommTypes
        {
            get => _OpenCommTypes;
            set => SetAndNotify(ref _OpenCommTypes, value);
        }

        public ClientScriptPolicyParameter SelectedPolicyParameter
        {
            get => _SelectedPolicyParameter;
            set => _SelectedPolicyParameter = value;
        }

        #region Functions Region 

        public void FillParams()
        {
        }

        void FillDataGrid()
        {        
        }
        #endregion

        public string PolicyName
        {
            get => _PolicyName;
            set => SetAndNotify(ref _PolicyName, value);
        }

        public bool IsPolicyNameEnabled
        {
            get => _IsPolicyNameEnabled;
            set => SetAndNotify(ref _IsPolicyNameEnabled, value);
        }

        #region Functions Region 

        void FillParentGroups()
        {
        }
        #endregion

        public ObservableConcurrentDictionary<long, BasePolicy> ParentGroups
        {
            get => _ParentGroups;
            set => SetAndNotify(ref _ParentGroups, value);
        }

        public BasePolicy ParentPolicy
        {
            get => _ParentPolicy;
            set => SetAndNotify(ref _ParentPolicy, value);
        }

        public BasePolicy SelectedParentPolicy
        {
            get => _SelectedParentPolicy;
            set => SetAndNotify(ref _SelectedParentPolicy, value);
        }

        public bool IsGroup
        {
            get => _IsGroup;
            set => SetAndNotify(ref _IsGroup, value);
        }

        public bool IsGroupVisible
        {
            get => _IsGroupVisible;
            set => SetAndNotify(ref _IsGroupVisible, value);
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Public Ctor For This View Model
        /// </summary>
        public NewEditClientScriptPolicyPageViewModel()
        {
        }

        /// <summary>
        /// When Pressing On [Submit] Button
        /// </summary>
        /// <param name="obj"></param>
        async void HandleSubmitCommand(object obj)
        {
            // Correct The Data ;) 
            Dictionary<PolicyParameter_Enum, string> PolicyChanges = new Dictionary<PolicyParameter_Enum, string>();
            // Each row is compared with the loaded policy's value for the same key.
            // ScriptsPolicyDetails is null in add mode, so oldValue is null there and every row
            // counts as a change. A row whose Value equals DontChangeParameterTag is reset to the
            // old value and left out of the changes. Row values must be non-null because Equals is
            // called on them, and keys must be unique because Dictionary.Add throws on a repeat.
            // Example: with old "100", a row of "150" records key → "150", and a row of "100"
            // records nothing.
            foreach (var policy in PolicyDetails)
            {
                var oldValue = ScriptsPolicyDetails?.GetStringProperty(policy.Key);
                if (policy.Value.Equals(KnownWords.DontChangeParameterTag))
                {
                    policy.Value = oldValue;
                    continue;
                }

                if (!(policy.Value.Equals(oldValue)))
                {
                    PolicyChanges.Add(policy.Key, policy.Value);
                }
            }
            // The description to submit comes from the first available source: the loaded parent
            // policy, else the selected parent, else null. It is recorded as DESCRIPTION only when
            // it differs from the current policy's description. So with no parent and a loaded
            // description "A", the change becomes DESCRIPTION → null. Dictionary.Add throws if a
            // row already added DESCRIPTION.
            string value = ScriptsPolicyDetails?.Description;
            string Description = "";

            var description = _ParentPolicy;

            if (description != null)
            {
                Description = description.Description;

                if (Description != value)
                {
                    PolicyChanges.Add(PolicyParameter_Enum.DESCRIPTION, Description);
                }
            }
            else
            {
                if (_SelectedParentPolicy != null)
                {
                    Description = _SelectedParentPolicy.Description;

                    if (Description != value)
                    {
                        PolicyChanges.Add(PolicyParameter_Enum.DESCRIPTION, Description);
                    }

                }
                else
                {
                    Description = null;

                    if (Description != value)
                    {
                        PolicyChanges.Add(PolicyParameter_Enum.DESCRIPTION, Description);
                    }
                }
            }

            // Group policies also record POLICYTYPE, set to KnownWords.PolicyGroupId as text.
            if (IsGroup)
            {
                PolicyChanges.Add(PolicyParameter_Enum.POLICYTYPE, KnownWords.PolicyGroupId.ToString());
            }

            // Create mode sends a model with fixed type, spread group and broker commission
            // values. SelectedParentPolicy must be set, since its Id is read without a null check.
            // Detail rows are found by comparing enum names as text between the row keys and
            // ClientScriptPolicyParameter_Enum, so a parameter with no matching row is sent as
            // null.
            if (_IsAdd)
            {
                CreateClientScriptPolicyModel setModel = new CreateClientScriptPolicyModel
                {
                    PolicyType = CurrencyType_Enum.ClientScript.ToString(),
                    SpreadGroupType = TradingType_Enum.Rfq.ToString(),
                    IsBrokerCommission = "True",
                    Name = PolicyName,
                    PolicyGroup = SelectedParentPolicy.Id.ToString(),
                    AccountManagerId = PolicyDetails.FirstOrDefault(p => p.Key.ToString() == ClientScriptPolicyParameter_Enum.ACCMGRID.ToString())?.Value,
                    AllowNegativeBalance = PolicyDetails.FirstOrDefault(p => p.Key.ToString() == ClientScriptPolicyParameter_Enum.ALLOWNEGATIVEBAL.ToString())?.Value,
                    CloseOnStopOut = PolicyDetails.FirstOrDefault(p => p.Key.ToString() == ClientScriptPolicyParameter_Enum.CLOSEONSTOPOUT.ToString())?.Value,
                    DescriptionFromParent = PolicyDetails.FirstOrDefault(p => p.Key.ToString() == ClientScriptPolicyParameter_Enum.DESCRIPTION.ToString())?.Value
                };

                // Sending Request ;) 
                Row<CreateClientScriptsPolicyResult> creationRes = await _PolicyClient.CreateClientScriptsPolicy(setModel);

                // Handle When Creation Error Happened ;) 
                creationRes.ServerErrorShowMessage();

                // The page closes only when creation succeeds; on failure it stays open.
                if (creationRes.Success)
                {
                    await Navigation.GoBackAsync();
                }
            }
            else
            {
                // In edit mode the page closes only when at least one change was collected; with
                // none it stays open.
                if (PolicyChanges.Any())
                {
                    await Navigation.GoBackAsync();
                }
            }
        }

        #endregion Supporting

        public bool IsHeaderChecked
        {
            set
            {
                // Rows are updated only when the header value actually changes, so setting the
                // same value again leaves individually toggled rows as they are.
                if (isHeaderChecked != value)
                {
                    isHeaderChecked = value;

                    foreach (BasePolicyParameterItem item in PolicyDetails)
                    {
                        item.IsChecked = value;
                    }
                }
            }
        }
    }

}
