/*
 * Builds and maintains the opened-positions summary: one OpenedSummaryItem per currency id holding
 * the deal count, first-level and bonus-level buy and sell amounts, and weighted average prices.
 * BindOpenedSummaries resets the dictionary and replays each position through
 * AddUpdateOpenSummaryRecord as a new trade, and single trades can later go through that method
 * with a new or delete action. Amounts are scaled by percentage factors chosen from the dealer
 * policy and the position's user. Items are created through AddOpenedSummary and removed through
 * DeleteOpenedSummary, both of which rewrite the title with the entry count.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class OpenedSummaryPageViewModel : BasePageViewModel
    {
        #region Properties
        #region iOs
        /// <summary>
        /// Starts hidden; it is only stored and notified here.
        /// </summary>
        private bool _iOsSearchBarIsVisible = false;
        public bool iOsSearchBarIsVisible
        {
            get { return _iOsSearchBarIsVisible; }
            set
            {
                if (_iOsSearchBarIsVisible != value)
                {
                    this.SetProperty(ref _iOsSearchBarIsVisible, value, "iOsSearchBarIsVisible");
                }
            }
        }
        #endregion
        /// <summary>
        /// Keyed by currency id; AddOpenedSummary and DeleteOpenedSummary are the paths that add or
        /// remove entries.
        /// </summary>
        private ObservableConcurrentDictionary<long, OpenedSummaryItem> _openedSummaryDictionary;
        /// <summary>
        /// Totals item, rebuilt on each bind with CurrencyId -1 and never placed in the dictionary.
        /// </summary>
        private OpenedSummaryItem _openedSummaryTotals;
        public ICommand IsExpandedTapGestureRecognizerCommand { private set; get; }
        private string _TotalExpandIconSource = "expand_more.png";
        private bool _TotalIsVisible = true;
        #endregion

        public OpenedSummaryPageViewModel()
        {
            Title = "Opened Summary";
            IsExpandedTapGestureRecognizerCommand = new Command(HandleIsExpandedTapGestureRecognizerCommand);
        }
        public ObservableConcurrentDictionary<long, OpenedSummaryItem> OpenedSummaryDictionary
        {
            get { return _openedSummaryDictionary; }
            set
            {
                if (_openedSummaryDictionary != value)
                {
                    this.SetProperty(ref _openedSummaryDictionary, value, "OpenedSummaryDictionary");
                }
            }
        }

        public OpenedSummaryItem OpenedSummaryTotals
        {
            get { return _openedSummaryTotals; }
            set
            {
                if (_openedSummaryTotals != value)
                {
                    this.SetProperty(ref _openedSummaryTotals, value, "OpenedSummaryTotals");
                }
            }
        }

        public Boolean PercentageFeatureEnabled
        {
            get { return ApplicationManager.PercentageFeatureEnabled(); }
        }
        /// <summary>
        /// Full rebuild: whatever the dictionary held before is dropped rather than merged with the
        /// new positions.
        /// </summary>
        public void BindOpenedSummaries(DisposableList<OpenedSummary> items)
        {
            try
            {
                // Assigning null before the fresh instance makes each setter pass notify, so bound
                // views see the reset and then the empty collection.
                OpenedSummaryDictionary = null;
                OpenedSummaryDictionary = new ObservableConcurrentDictionary<long, OpenedSummaryItem>();
                OpenedSummaryTotals = null;
                OpenedSummaryTotals = new OpenedSummaryItem() { CurrencyId = -1 };
                // A null list leaves an empty dictionary, and UpdateTitle still runs and shows a
                // count of 0.
                if (items != null)
                {
                    foreach (OpenedSummary openedSummaryResults in items)
                    {
                        NewPosition_Enum posType = openedSummaryResults.PosTypeId;
                        Decimal openAmount = openedSummaryResults.PosOpenAmount;
                        Decimal openprice = openedSummaryResults.PosPrice;
                        Int64 currencyID = openedSummaryResults.PosCurrencyId;
                        Int64 userID = openedSummaryResults.OpenForId;

                        // Every position is treated as a new trade, so each one adds a deal and
                        // goes into the weighted average.
                        AddUpdateOpenSummaryRecord(userID, posType, currencyID, openAmount, openprice, TrxLogAction_Enum._New,true);
                    }
                }
                UpdateTitle();
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }
        /// <summary>
        /// Applies one trade to the entry for its currency: _New adds a deal and the amount,
        /// _Delete removes a deal and subtracts the amount, and any other action changes the
        /// amounts without touching the deal count. Silently does nothing when there is no user, no
        /// dictionary, no policy permission, an unknown currency, or a demo user.
        /// </summary>
        public void AddUpdateOpenSummaryRecord(Int64 userID,
                                               NewPosition_Enum posType,
                                               Int64 currencyID,
                                               Decimal openAmount,
                                               Decimal openprice,
                                               TrxLogAction_Enum TrxType
                                               ,Boolean FirstTime = false)
        {
            try
            {
                // BindOpenedSummaries creates the dictionary, so trades that arrive before the
                // first bind are dropped.
                if (ApplicationManager.appUser == null || OpenedSummaryDictionary == null)
                {
                    return;
                }
                if (!ApplicationManager.appUser.DealerGenericPolicy.CanSeeFloatingScreen)
                {
                    return;
                }
                if (!ApplicationManager.Scripts.ContainsKey(currencyID))
                {
                    return;
                }
                // Users missing from ApplicationManager.Users are not rejected here; they skip the
                // demo check and keep both factors at 1.
                if (ApplicationManager.Users.ContainsKey(userID))
                {
                    if (ApplicationManager.Users[userID].Demo)
                    {
                        return;
                    }
                }
                Decimal mainLevelFactor = 1;
                Decimal bonusLevelFactor = 1;
                if (ApplicationManager.Users.ContainsKey(userID))
                {
                    // The first policy flag that is set wins, and each level shifts the user's
                    // percentage pair down by one. Example: with CanControlPercentage2 and levels
                    // 80 and 50, a 1000 trade adds 800 to the first-level amount and 500 to the
                    // bonus amount.
                    if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1)
                    {
                        mainLevelFactor = 1;
                        bonusLevelFactor = ApplicationManager.Users[userID].PercentageLevel1 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2)
                    {
                        mainLevelFactor = ApplicationManager.Users[userID].PercentageLevel1 / 100;
                        bonusLevelFactor = ApplicationManager.Users[userID].PercentageLevel2 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3)
                    {
                        mainLevelFactor = ApplicationManager.Users[userID].PercentageLevel2 / 100;
                        bonusLevelFactor = ApplicationManager.Users[userID].PercentageLevel3 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4)
                    {
                        mainLevelFactor = ApplicationManager.Users[userID].PercentageLevel3 / 100;
                        bonusLevelFactor = ApplicationManager.Users[userID].PercentageLevel4 / 100;
                    }
                    else
                    {
                        // No control flag: the bonus side gets nothing and the first level uses
                        // PercentageLevel4 only when the percentage feature is on, otherwise the
                        // full amount.
                        mainLevelFactor = ApplicationManager.PercentageFeatureEnabled() ? ApplicationManager.Users[userID].PercentageLevel4 / 100 : 1;
                        bonusLevelFactor = 0;
                    }
                }
                if (OpenedSummaryDictionary.ContainsKey(currencyID))
                {
                    OpenedSummaryItem openedSummaryItem;
                    openedSummaryItem = OpenedSummaryDictionary[currencyID];
                    if (TrxType == TrxLogAction_Enum._New)
                    {
                        openedSummaryItem.Deals = openedSummaryItem.Deals + 1;
                    }
                    else if (TrxType == TrxLogAction_Enum._Delete)
                    {
                        openedSummaryItem.Deals = openedSummaryItem.Deals - 1;
                        // Negating the amount lets the same weighted-average and sum code below
                        // take the trade back out.
                        openAmount = -openAmount;
                    }
                    // Only the first-level amount feeds the average price; the bonus amount is
                    // summed on its own.
                    Decimal amoumtsFirstLevel = openAmount * mainLevelFactor;
                    Decimal avgPrice;
                    if (posType == NewPosition_Enum.Buy)
                    {
                        // A side that nets to exactly zero gets an average of 0 instead of
                        // dividing by zero.
                        if (((openedSummaryItem.BuyAmountsFirst + amoumtsFirstLevel)) == 0)
                        {
                            avgPrice = 0;

                        }
                        else
                        {
                            // Weighted average over first-level amounts. Example: 100 at 1.10 plus
                            // a new 50 at 1.20 gives (110 + 60) / 150 = 1.1333; deleting that 50
                            // again gives (170 - 60) / 100 = 1.10.
                            avgPrice = (((openedSummaryItem.BuyAmountsFirst * openedSummaryItem.BuyAvgPrice) + (amoumtsFirstLevel * openprice)) / ((openedSummaryItem.BuyAmountsFirst + amoumtsFirstLevel)));
                        }
                        openedSummaryItem.BuyAvgPrice = avgPrice;
                        openedSummaryItem.BuyAmountsFirst = openedSummaryItem.BuyAmountsFirst + amoumtsFirstLevel;
                        openedSummaryItem.BuyAmountsSB = openedSummaryItem.BuyAmountsSB + (openAmount * bonusLevelFactor);
                    }
                    else
                    {
                        if (((openedSummaryItem.SellAmountsFirst + amoumtsFirstLevel)) == 0)
                        {
                            avgPrice = 0;

                        }
                        else
                        {
                            avgPrice = (((openedSummaryItem.SellAmountsFirst * openedSummaryItem.SellAvgPrice) + (amoumtsFirstLevel * openprice)) / ((openedSummaryItem.SellAmountsFirst + amoumtsFirstLevel)));
                        }
                        openedSummaryItem.SellAvgPrice = avgPrice;
                        openedSummaryItem.SellAmountsFirst = openedSummaryItem.SellAmountsFirst + amoumtsFirstLevel;
                        openedSummaryItem.SellAmountsSB = openedSummaryItem.SellAmountsSB + (openAmount * bonusLevelFactor);
                    }

                    // The entry goes only when both first-level sides are zero or below, e.g. a
                    // single buy of 100 followed by its delete; the bonus amounts do not count
                    // here.
                    if (openedSummaryItem.SellAmountsFirst <= 0 & openedSummaryItem.BuyAmountsFirst <= 0)
                    {
                        DeleteOpenedSummary(currencyID);
                    }
                }
                else
                {
                    // A delete for a currency with no entry is ignored, so nothing below zero is
                    // created.
                    if (TrxType == TrxLogAction_Enum._New)
                    {
                        OpenedSummaryItem openedSummaryItem = new OpenedSummaryItem();
                        // New entries skip the weighted average: the trade's price becomes the
                        // side's average and the other side stays at its defaults.
                        Decimal amoumtsFirstLevel = openAmount * mainLevelFactor;
                        openedSummaryItem.CurrencyId = currencyID;
                        openedSummaryItem.Deals = openedSummaryItem.Deals + 1;
                        if (posType == NewPosition_Enum.Buy)
                        {
                            openedSummaryItem.BuyAmountsFirst = amoumtsFirstLevel;
                            openedSummaryItem.BuyAmountsSB = openAmount * bonusLevelFactor;
                            openedSummaryItem.BuyAvgPrice = openprice;
                        }
                        else
                        {
                            openedSummaryItem.SellAmountsFirst = amoumtsFirstLevel;
                            openedSummaryItem.SellAmountsSB = openAmount * bonusLevelFactor;
                            openedSummaryItem.SellAvgPrice = openprice;
                        }
                        AddOpenedSummary(openedSummaryItem);
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Adds only a currency not yet present, so a duplicate CurrencyId is ignored and the title
        /// is left as it was.
        /// </summary>
        public void AddOpenedSummary(OpenedSummaryItem openedSummary)
        {
            try
            {
                if (OpenedSummaryDictionary != null)
                {
                    if (!OpenedSummaryDictionary.ContainsKey(openedSummary.CurrencyId))
                    {

                        OpenedSummaryDictionary.Add(openedSummary.CurrencyId, openedSummary);

                        UpdateTitle();
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        /// <summary>
        /// Unknown ids are ignored; a found entry is disposed before removal, so it must not be
        /// used after this call.
        /// </summary>
        public void DeleteOpenedSummary(Int64 scriptId)
        {
            try
            {
                if (OpenedSummaryDictionary != null)
                {
                    if (OpenedSummaryDictionary.ContainsKey(scriptId))
                    {
                        OpenedSummaryDictionary[scriptId].Dispose();

                        OpenedSummaryDictionary.Remove(scriptId);

                        UpdateTitle();
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }
        /// <summary>
        /// Shows the entry count, e.g. "Opened Summary (3)"; with no dictionary the title is left
        /// unchanged.
        /// </summary>
        private void UpdateTitle()
        {
            try
            {
                if (OpenedSummaryDictionary != null)
                {
                    Title = String.Format("Opened Summary ({0})", OpenedSummaryDictionary.Count());
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }
        public string TotalExpandIconSource
        {
            get { return _TotalExpandIconSource; }
            set
            {
                if (_TotalExpandIconSource != value)
                {
                    this.SetProperty(ref _TotalExpandIconSource, value, "TotalExpandIconSource");
                }
            }
        }

        public bool TotalIsVisible
        {
            get { return _TotalIsVisible; }
            set
            {
                if (_TotalIsVisible != value)
                {
                    this.SetProperty(ref _TotalIsVisible, value, "TotalIsVisible");
                }
            }
        }
        /// <summary>
        /// Visibility flips first and the icon follows it: shown gives expand_more.png and hidden
        /// gives expand_less.png, the same pairing as the initial field values.
        /// </summary>
        private void HandleIsExpandedTapGestureRecognizerCommand(object obj)
        {
            try
            {
                TotalIsVisible = !TotalIsVisible;
                if (TotalIsVisible)
                {
                    TotalExpandIconSource = "expand_more.png";
                }
                else
                {
                    TotalExpandIconSource = "expand_less.png";
                }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }
    }
}
