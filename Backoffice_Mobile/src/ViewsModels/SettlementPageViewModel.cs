/*
 * Holds the state of a settlement form. It covers user and script lists, the chosen settlement
 * type, position and base choices, and a date range with "from beginning" and "till now" switches.
 * It also has visibility flags for form sections and a three-step progress list. UserId, filled
 * from the Shell "UserId" query parameter through QueryPropertyAttribute, creates the close,
 * reopen and money-movement progress items. ClearFields and ClearProgressItems depend on those
 * items existing. Picking a settlement type clears the form unless clearingFields was raised just
 * before. BindUsers and BindScripts copy caller-supplied dictionaries into the bound properties,
 * and the submit command runs HandleSubmitCommand.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Syncfusion.XForms.ComboBox;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    [QueryPropertyAttribute("UserId", "UserId")]
    public partial class SettlementPageViewModel : BasePageViewModel
    {
        #region Fields

            #region Commands

                /// <summary>
                /// Created once in the constructor. The private setter keeps outside code from
                /// replacing the command.
                /// </summary>
                private ICommand _SubmitCommand;
                public ICommand SubmitCommand { get => _SubmitCommand; private set => _SubmitCommand = value; }
                
            #endregion

            #region Others
                private User _SelectedUser;
                Script _SelectedScript;
                private long _UserId;
                /// <summary>
                /// Each error message pairs with a HasError flag of the same area, so a view can
                /// bind both the text and the error state.
                /// </summary>
                private string _SelectedUserErrorText;
                private bool _SelectedUserHasError;
                private string _PositionTypeErrorText;
                private bool _PositionTypeHasError;
                private string _BaseErrorText;
                private bool _BaseHasError;
                /// <summary>
                /// Replaced whole by BindUsers and BindScripts, not edited in place, so views
                /// follow them through the property notifications.
                /// </summary>
                private ObservableConcurrentDictionary< long, User > _Users;
                private ObservableConcurrentDictionary< long, Script> _Scripts;

                /// <summary>
                /// Created by the UserId setter and put into SettlementInfoCollection, so work on
                /// their Details shows in the same objects the list holds. They stay null until
                /// UserId has been set.
                /// </summary>
                public SettlementProgressDetails CloseItem;
                public SettlementProgressDetails ReopenItem;
                public SettlementProgressDetails MoneyItem;
                private ObservableCollection< SettlementType > _SettlementTypes;
                private SettlementType _SelectedSettlementType;
                /// <summary>
                /// One-shot switch. When it is true, the next SelectedSettlementType assignment
                /// skips ClearFields and sets it back to false, so one type change can happen
                /// without wiping the form.
                /// </summary>
                private bool clearingFields = false;
                
                /// <summary>
                /// Both choices start as null, meaning nothing picked; ClearFields returns them to
                /// null.
                /// </summary>
                private SettlementPageViewModel.SettlementPosition _SettlementPositionType = null;
                private SettlementPageViewModel.SettlementBase _SettlementBaseType = null;
                private BindingList<SettlementPageViewModel.SettlementPosition > _SettlementPositionTypes;
                private BindingList<SettlementProgressDetails> _SettlementInfoCollection;
                private BindingList<SettlementPageViewModel.SettlementBase> _SettlementBaseTypes;
                /// <summary>
                /// These switches decide FromDateEnabled and ToDateEnabled: a checked switch
                /// disables the matching date.
                /// </summary>
                private bool _FromBeginningChecked;
                private bool _TillNowChecked;
                private DateTime _FromDate;
                private DateTime _ToDate;
                private bool _WithDemoAccounts;
                /// <summary>
                /// Visibility flags for form sections. Each is a stored value with its own
                /// notification and no link to the others.
                /// </summary>
                private bool _isScriptsVisible;
                private bool _isTypeVisible;
                private bool _isBaseVisible;
                private bool _isDatesVisible;
                private bool _SettlementInProgress;
                
            #endregion

        #endregion

        #region Properties

            #region Others

                public User SelectedUser
                {
                    get => _SelectedUser;
                    set
                    {
                        _SelectedUser = value;
                        Notify("SelectedUser");
                    }
                }
                public Script SelectedScript
                {
                    get => _SelectedScript;
                    set
                    {
                        _SelectedScript = value;
                        Notify("SelectedScript");
                    }
                }
                public string SelectedUserErrorText
                {
                    get => _SelectedUserErrorText;
                    set
                    {
                        _SelectedUserErrorText = value;
                        Notify("SelectedUserErrorText");
                    }
                }
                public bool SelectedUserHasError
                {
                    get => _SelectedUserHasError;
                    set
                    {
                        _SelectedUserHasError = value;
                        Notify("SelectedUserHasError");
                    }
                }
                public string PositionTypeErrorText
                {
                    get => _PositionTypeErrorText;
                    set
                    {
                        _PositionTypeErrorText = value;
                        Notify("PositionTypeErrorText");
                    }
                }
                public bool PositionTypeHasError
                {
                    get => _PositionTypeHasError;
                    set
                    {
                        _PositionTypeHasError = value;
                        Notify("PositionTypeHasError");
                    }
                }
                public string BaseErrorText
                {
                    get => _BaseErrorText;
                    set
                    {
                        _BaseErrorText = value;
                        Notify("BaseErrorText");
                    }
                }
                public bool BaseHasError
                {
                    get => _BaseHasError;
                    set
                    {
                        _BaseHasError = value;
                        Notify("BaseHasError");
                    }
                }

                public ObservableConcurrentDictionary< long, User > Users
                {
                    get => _Users;
                    set
                    {
                        _Users = value;
                        Notify("Users");
                    }
                }
                
                public ObservableConcurrentDictionary< long, Script > Scripts
                {
                    get => _Scripts;
                    set
                    {
                        _Scripts = value;
                        Notify("Scripts");
                    }
                }

            #endregion

        #endregion
        
        #region Constructors

            /// <summary>
            /// Only wires SubmitCommand. The user id, settlement types and lists come in later
            /// through UserId, FillSettlementTypes and the Bind methods.
            /// </summary>
            public SettlementPageViewModel() : base()
            {
                #region Commands Initialization
            
                    SubmitCommand = new Command(HandleSubmitCommand);

                #endregion
            }

        #endregion

        #region Methods

            #region SettlementTypes

            /// <summary>
            /// Builds the six settlement types in a fixed order and publishes them as a new
            /// collection. SettlementTypeId runs from "0" to "5" in the same order, so "3" is
            /// Change Balance, the fourth entry. Calling it again swaps in new objects and drops
            /// the old list.
            /// </summary>
            internal void FillSettlementTypes()
            {
                SettlementType operationSettlementType = new SettlementType();
                operationSettlementType.Id = Enums.SettlementType_Enum.SettlementTypeOperation;
                operationSettlementType.SettlementTypeId = "0";
                operationSettlementType.SettlementTypeDescription = "Operation";

                SettlementType transactionSettlementType = new SettlementType();
                transactionSettlementType.Id = Enums.SettlementType_Enum.SettlementTypeTransaction;
                transactionSettlementType.SettlementTypeId = "1";
                transactionSettlementType.SettlementTypeDescription = "Transaction";

                SettlementType alterEquitySettlementType = new SettlementType();
                alterEquitySettlementType.Id = Enums.SettlementType_Enum.AlterEquity;
                alterEquitySettlementType.SettlementTypeId = "2";
                alterEquitySettlementType.SettlementTypeDescription = "Alter Equity";

                SettlementType changeBalanceSettlementType = new SettlementType();
                changeBalanceSettlementType.Id = Enums.SettlementType_Enum.ChangeBalance;
                changeBalanceSettlementType.SettlementTypeId = "3";
                changeBalanceSettlementType.SettlementTypeDescription = "Change Balance";

                SettlementType resetOpenPricesSettlementType = new SettlementType();
                resetOpenPricesSettlementType.Id = Enums.SettlementType_Enum.ResetOpenPrices;
                resetOpenPricesSettlementType.SettlementTypeId = "4";
                resetOpenPricesSettlementType.SettlementTypeDescription = "Reset Open Prices/Equity";

                SettlementType scriptsSettlementType = new SettlementType();
                scriptsSettlementType.Id = Enums.SettlementType_Enum.Scripts;
                scriptsSettlementType.SettlementTypeId = "5";
                scriptsSettlementType.SettlementTypeDescription = "Scripts";


                // The order of the Add calls is the order of the list: Operation first, Scripts
                // last.
                SettlementTypes = new ObservableCollection<SettlementType>();
                SettlementTypes.Add(operationSettlementType);
                SettlementTypes.Add(transactionSettlementType);
                SettlementTypes.Add(alterEquitySettlementType);
                SettlementTypes.Add(changeBalanceSettlementType);
                SettlementTypes.Add(resetOpenPricesSettlementType);
                SettlementTypes.Add(scriptsSettlementType);
                            
            }
            public ObservableCollection<SettlementType> SettlementTypes
            {
                get
                {
                    return this._SettlementTypes;
                }
                set
                {
                    this._SettlementTypes = value;
                    this.Notify("SettlementTypes");
                }
            }
            public SettlementType SelectedSettlementType
            {
                get
                {
                    return this._SelectedSettlementType;
                }
                // Every assignment notifies and then either consumes the clearingFields switch or
                // resets the form.
                set
                {
                    this._SelectedSettlementType = value;
                    this.Notify("SelectedSettlementType");
                    // If clearingFields was raised, this assignment only lowers it. Otherwise each
                    // type change resets the form through ClearFields, including setting it to
                    // null or to the same value.
                    if (clearingFields == true)
                    {
                        clearingFields = false;
                    }
                    else
                    {
                        ClearFields();
                    }
                }
            }
            
        #endregion

            /// <summary>
            /// Narrows the given users by the page's filter switches and publishes the result as
            /// Users. If anything throws, Users keeps its earlier value and an alert shows the
            /// message.
            /// </summary>
            public void BindUsers(ObservableConcurrentDictionary<long, User> usersDic)
            {
                try
                {
                    List<User> displayedUsers = null;

                    // Only the first raised switch applies, checked in the order live, demo,
                    // active. With LiveChecked and ActiveChecked both true, inactive live users
                    // are still shown and active demo users are not.
                    if (LiveChecked)
                    {
                        displayedUsers = usersDic.Values.Where(x => x.UserTypeId == UserType.Live).ToList();
                    }
                    else if (DemoChecked)
                    {
                        displayedUsers = usersDic.Values.Where(x => x.UserTypeId == UserType.Demo).ToList();
                    }
                    else if (ActiveChecked)
                    {
                        displayedUsers = usersDic.Values.Where(x => x.IsActive == true).ToList();
                    }
                    else
                    {
                        displayedUsers = usersDic.Values.ToList();
                    }

                    // No match gives a new empty dictionary instead of keeping the previous users,
                    // so the view clears.
                    if (displayedUsers.Count >= 1)
                    {
                        // Keyed by user Id. Two users sharing an Id make ToDictionary throw, so
                        // the catch shows an alert and Users is left unchanged.
                        Users = new ObservableConcurrentDictionary<long, User>(displayedUsers.ToDictionary(kv => kv.Id, kv => kv));
                    }
                    else
                    {
                        Users = new ObservableConcurrentDictionary<long, User>();
                    }
                }
                catch (Exception ex)
                {
                    DisplayAlert("Bind Users Error", "Error : " + ex.Message, "Ok");
                }
            }

            /// <summary>
            /// Publishes a copy of the given scripts keyed by Id, with the values ordered by Id
            /// before the copy is built. Duplicate ids or a null argument end in the alert, and
            /// Scripts is left unchanged.
            /// </summary>
            public void BindScripts(ObservableConcurrentDictionary<long, Script> scriptsDic)
            {
                try
                {                    
                    Scripts = new ObservableConcurrentDictionary<long, Script>(scriptsDic.Values.OrderBy(x=>x.Id).ToDictionary(kv => kv.Id, kv => kv));
                }
                catch (Exception ex)
                {
                    DisplayAlert("Bind Scripts Error", "Error : " + ex.Message, "Ok");
                }
            }

            #region Page Data Setter

            /// <summary>
            /// Write-only. Each assignment builds three new progress items named from their enum
            /// descriptions. It also builds a new SettlementInfoCollection holding them in the
            /// order close, reopen, money movement, which replaces any earlier items.
            /// </summary>
            public long UserId
            {
                set
                {
                    _UserId = value;
                    CloseItem = new SettlementProgressDetails();
                    CloseItem.ID = Enums.SettlementProgress.CloseTrades;
                    CloseItem.Name = Utils.GetEnumDescription(Enums.SettlementProgress.CloseTrades);

                    ReopenItem = new SettlementProgressDetails();
                    ReopenItem.ID = Enums.SettlementProgress.Reopens;
                    ReopenItem.Name = Utils.GetEnumDescription(Enums.SettlementProgress.Reopens);

                    MoneyItem = new SettlementProgressDetails();
                    MoneyItem.ID = Enums.SettlementProgress.MoneyMovement;
                    MoneyItem.Name = Utils.GetEnumDescription(Enums.SettlementProgress.MoneyMovement);

                    SettlementInfoCollection = new BindingList<SettlementProgressDetails>();
                    SettlementInfoCollection.Add(CloseItem);
                    SettlementInfoCollection.Add(ReopenItem);
                    SettlementInfoCollection.Add(MoneyItem);                    
                }
            }



            /// <summary>
            /// Empties each item's Details but keeps the items in place. It needs UserId set first,
            /// since that setter creates CloseItem, ReopenItem and MoneyItem.
            /// </summary>
            public void ClearProgressItems()
            {
                CloseItem.Details.Clear();
                ReopenItem.Details.Clear();
                MoneyItem.Details.Clear();
            }

            /// <summary>
            /// Resets the user, the from-beginning switch, both dates and the position and base
            /// choices, then empties SettlementInfoCollection. Setting the dates to
            /// DateTime.MinValue also raises FromDateEnabled and ToDateEnabled notifications.
            /// SettlementInfoCollection is created by the UserId setter, so this relies on UserId
            /// having been set first.
            /// </summary>
            private void ClearFields()
            {
                this.SelectedUser = null;

                this.FromBeginningChecked = false;
                this.FromBeginningChecked = false;

                this.FromDate = DateTime.MinValue;
                this.FromDate = DateTime.MinValue;

                this.ToDate = DateTime.MinValue;
                this.ToDate = DateTime.MinValue;

                this.SettlementPositionType = null;
                this.SettlementBaseType = null;

                // Removes the three progress items from the list. CloseItem, ReopenItem and
                // MoneyItem still point at them, and a later UserId assignment builds a fresh
                // list.
                this.SettlementInfoCollection.Clear();
            }

            public SettlementPosition SettlementPositionType
            {
                get => _SettlementPositionType;
                set
                {
                    this._SettlementPositionType = value;
                    Notify("SettlementPositionType");
                }
            }
            public SettlementBase SettlementBaseType
            {
                get => _SettlementBaseType;
                set
                {
                    this._SettlementBaseType = value;
                    Notify("SettlementBaseType");
                }
            }
            /// <summary>
            /// BindingList raises its own ListChanged events for edits. The setter's notification
            /// covers only swapping in a whole new list.
            /// </summary>
            public BindingList<SettlementPageViewModel.SettlementPosition> SettlementPositionTypes
            {
                get => _SettlementPositionTypes;
                set
                {
                    this._SettlementPositionTypes = value;
                    Notify("SettlementPositionTypes");
                }
            }
            public BindingList<SettlementProgressDetails> SettlementInfoCollection
            {
                get => _SettlementInfoCollection;
                set
                {
                    this._SettlementInfoCollection = value;
                    Notify("SettlementInfoCollection");
                }
            }
            public BindingList<SettlementPageViewModel.SettlementBase> SettlementBaseTypes
            {
                get => _SettlementBaseTypes;
                set
                {
                    this._SettlementBaseTypes = value;
                    Notify("SettlementBaseTypes");
                }
            }
            /// <summary>
            /// Also announces FromDateEnabled, which is derived from this switch, so the from-date
            /// control enables or disables along with it.
            /// </summary>
            public bool FromBeginningChecked
            {
                get => _FromBeginningChecked;
                set
                {
                    this._FromBeginningChecked = value;                    
                    Notify("FromBeginningChecked");
                    Notify("FromDateEnabled");
                }
            }
            /// <summary>
            /// Also announces ToDateEnabled, which is derived from this switch.
            /// </summary>
            public bool TillNowChecked
            {
                get => _TillNowChecked;
                set
                {
                    this._TillNowChecked = value;                    
                    Notify("TillNowChecked");
                    Notify("ToDateEnabled");
                }
            }
            public DateTime FromDate
            {
                get => _FromDate;
                set
                {
                    this._FromDate = value;
                    Notify("FromDate");
                    Notify("FromDateEnabled");
                }
            }
            public DateTime ToDate
            {
                get => _ToDate;
                set
                {
                    this._ToDate = value;
                    Notify("ToDate");
                    Notify("ToDateEnabled");
                }
            }
            /// <summary>
            /// Read-only and worked out from FromBeginningChecked. It is notified from the
            /// FromDate setter and when the checkbox changes.
            /// </summary>
            public bool FromDateEnabled
            {
                // True exactly when FromBeginningChecked is false.
                get
                {
                    if (FromBeginningChecked == true)
                        return false;
                    else
                        return true;
                }
            }
            /// <summary>
            /// Read-only and worked out from TillNowChecked. It is notified from the ToDate
            /// setter and when the checkbox changes.
            /// </summary>
            public bool ToDateEnabled
            {
                get
                {
                    // True exactly when TillNowChecked is false.
                    if (TillNowChecked == true)
                        return false;
                    else
                        return true;
                }
            }
            /// <summary>
            /// Stored and announced only; no user filtering here reads it.
            /// </summary>
            public bool WithDemoAccounts
            {
                get => _WithDemoAccounts;
                set
                {
                    this._WithDemoAccounts = value;
                    Notify("WithDemoAccounts");
                }
            }
            /// <summary>
            /// The notification uses the lower-case property name exactly as declared, so binding
            /// paths must match that spelling.
            /// </summary>
            public bool isScriptsVisible
            {
                get
                {
                    return this._isScriptsVisible;
                }
                set
                {
                    this._isScriptsVisible = value;
                    this.Notify("isScriptsVisible");
                }
            }
            public bool isTypeVisible
            {
                get
                {
                    return this._isTypeVisible;
                }
                set
                {
                    this._isTypeVisible = value;
                    this.Notify("isTypeVisible");
                }
            }
            public bool isBaseVisible
            {
                get
                {
                    return this._isBaseVisible;
                }
                set
                {
                    this._isBaseVisible = value;
                    this.Notify("isBaseVisible");
                }
            }
            public bool isDatesVisible
            {
                get
                {
                    return this._isDatesVisible;
                }
                set
                {
                    this._isDatesVisible = value;
                    this.Notify("isDatesVisible");
                }
            }
            /// <summary>
            /// Stored and announced only; nothing in these setters blocks other changes while it is
            /// true.
            /// </summary>
            public bool SettlementInProgress
            {
                get
                {
                    return this._SettlementInProgress;
                }
                set
                {
                    this._SettlementInProgress = value;
                    this.Notify("SettlementInProgress");
                }
            }
            /// <summary>
            /// Pairs a NewPosition_Enum value with display text and is the item type of
            /// SettlementPositionTypes. Both properties stay settable after construction.
            /// </summary>
            public class SettlementPosition
            {
                #region constructors

                public SettlementPosition(Enums.NewPosition_Enum type, string description)
                {
                    Type = type;
                    Description = description;
                }

                #endregion

                #region private fields

                private Enums.NewPosition_Enum _Type;
                private string _Description;

                #endregion

                #region public properties

                public Enums.NewPosition_Enum Type { get => _Type; set => _Type = value; }
                public string Description { get => _Description; set => _Description = value; }

                #endregion

            }
            /// <summary>
            /// Pairs a SettlementBase_Enum value with display text and is the item type of
            /// SettlementBaseTypes. Both properties stay settable after construction.
            /// </summary>
            public class SettlementBase
            {
                #region constructors

                public SettlementBase(Enums.SettlementBase_Enum type, string description)
                {
                    Type = type;
                    Description = description;
                }

                #endregion

                #region private fields

                private Enums.SettlementBase_Enum _Type;
                private string _Description;

                #endregion

                #region public properties

                public Enums.SettlementBase_Enum Type { get => _Type; set => _Type = value; }
                public string Description { get => _Description; set => _Description = value; }

                #endregion

            }                        
            #endregion

        #endregion

    }
}
