/*
 * Keeps a per-currency summary of closed positions for a page, with volume-weighted average open,
 * close and reference close prices on separate buy and sell sides. BindClosedSummaries replaces
 * the dictionary and feeds every row through AddUpdateClosedSummaryRecord, which also takes later
 * incremental new or delete updates. That method scales each amount by two percentages chosen from
 * the signed-in dealer's policy. It then either merges the amount into an existing entry or
 * creates one through AddClosedSummary, and drops the entry through DeleteClosedSummary once both
 * sides reach zero or below. Updates are ignored until BindClosedSummaries has created the
 * dictionary, and each add or remove refreshes the entry count shown in Title.
 */
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Util;
using Backoffice_Mobile.Classes;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Backoffice_Mobile.ViewsModels
{
    public class ClosedSummaryPageViewModel : BasePageViewModel
    {
        private bool _iOsSearchBarIsVisible;

		/// <summary>
		/// Keyed by currency id, with at most one item per currency; merged amounts and averages
		/// accumulate in place on the stored item rather than replacing it.
		/// </summary>
		private ObservableConcurrentDictionary<long, ClosedSummaryItem> _closedSummaryDictionary;

        private ClosedSummaryItem _closedSummaryTotals;

        public bool iOsSearchBarIsVisible
		{
			get
			{
				return _iOsSearchBarIsVisible;
			}
			set
			{
				// SetProperty is reached only when the value actually differs; the other
				// properties below use the same guard.
				if (_iOsSearchBarIsVisible != value)
				{
					SetProperty(ref _iOsSearchBarIsVisible, value, "iOsSearchBarIsVisible");
				}
			}
		}

        public ICommand IsExpandedTapGestureRecognizerCommand { get; private set; }

		/// <summary>
		/// The initial icon matches the initial TotalIsVisible of true, and the tap handler keeps
		/// the two paired the same way.
		/// </summary>
		private string _TotalExpandIconSource = "expand_more.png";

		private bool _TotalIsVisible = true;

		public ClosedSummaryPageViewModel()
		{
			Title = "Closed Summary";

            IsExpandedTapGestureRecognizerCommand = new Command(HandleIsExpandedTapGestureRecognizerCommand);

		}

        public ObservableConcurrentDictionary<long, ClosedSummaryItem> ClosedSummaryDictionary
        {
            get { return _closedSummaryDictionary; }
            set
            {
                if (_closedSummaryDictionary != value)
                {
                    SetProperty(ref _closedSummaryDictionary, value, "ClosedSummaryDictionary");
                }
            }
        }

        public ClosedSummaryItem ClosedSummaryTotals
        {
            get { return _closedSummaryTotals; }
            set
            {
                if (_closedSummaryTotals != value)
                {
                    SetProperty(ref _closedSummaryTotals, value, "ClosedSummaryTotals");
                }
            }
        }

        /// <summary>
        /// Read through to ApplicationManager on every get, so it is never cached here and raises
        /// no change notification of its own.
        /// </summary>
        public bool PercentageFeatureEnabled
        {
            get
            {
                return ApplicationManager.PercentageFeatureEnabled();
            }
        }

        public void BindClosedSummaries(DisposableList<ClosedSummary> items)
        {
            try
            {
                // Replacing the dictionary with a new instance discards all earlier entries, so a
                // rebind starts from empty rather than merging.
                ClosedSummaryDictionary = null;
                ClosedSummaryDictionary = new ObservableConcurrentDictionary<long, ClosedSummaryItem>();
                ClosedSummaryTotals = null;
                // Totals are reset to a fresh item with CurrencyId -1; nothing in this class adds
                // to it afterwards.
                ClosedSummaryTotals = new ClosedSummaryItem { CurrencyId = -1 };

                if (items != null)
                {
                    foreach (ClosedSummary cp in items)
                    {
                        NewPosition_Enum NT = cp.PosTypeId;
                        decimal closeAmount = cp.CloseAmount;
                        decimal openprice = cp.PosPrice;
                        decimal closeprice = cp.ClosePrice;
                        // A missing reference close price counts as 0, which pulls that side's
                        // weighted reference average toward zero by the row's share of the amount.
                        decimal refcloseprice = cp.CloseRefCurrencyPrice.HasValue ? cp.CloseRefCurrencyPrice.Value : 0;
                        long currencyID = cp.PosCurrencyId;
                        long userID = cp.CloseForId;

                        // Every bound row is treated as a new transaction, so each one adds 1 to
                        // Deals for its currency.
                        AddUpdateClosedSummaryRecord(userID, NT, currencyID, closeAmount, openprice, closeprice, refcloseprice,TrxLogAction_Enum._New ,true);
                    }


                }

                // Runs even when items is null, leaving the title as "Closed Summary (0)".
                UpdateTitle();
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }

        }

        /// <summary>
        /// Returns without change when there is no app user, the dictionary is not bound yet, the
        /// policy hides the settled screen, the currency is not in Scripts, or the user is a demo
        /// user.
        /// </summary>
        public void AddUpdateClosedSummaryRecord(long userID, NewPosition_Enum posType, long currencyID, decimal closeAmount, decimal openprice, decimal closeprice, decimal refcloseprice, TrxLogAction_Enum TrxType, bool Firsttime = false)
        {
            try
            {
                if (ApplicationManager.appUser == null || ClosedSummaryDictionary == null)
                    return;
                if (ApplicationManager.appUser.DealerGenericPolicy.CanSeeSettledScreen == false)
                    return;
                if (!ApplicationManager.Scripts.ContainsKey(currencyID))
                {
                    return;
                }
                if (ApplicationManager.Users.ContainsKey(userID) && ApplicationManager.Users[userID].Demo)
                {
                    return;
                }

                // Users missing from ApplicationManager.Users keep both factors at 1, so their
                // full amount goes into both the First and SB totals.
                decimal Percentage1 = 1;
                decimal Percentage2 = 1;
                // The first policy flag that is set decides the factors, checked in order 1 to 4,
                // and each uses a pair of adjacent percentage levels divided by 100.
                if (ApplicationManager.Users.ContainsKey(userID))
                {
                    if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage1)
                    {
                        Percentage1 = 1;
                        Percentage2 = ApplicationManager.Users[userID].PercentageLevel1 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage2)
                    {
                        Percentage1 = ApplicationManager.Users[userID].PercentageLevel1 / 100;
                        Percentage2 = ApplicationManager.Users[userID].PercentageLevel2 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage3)
                    {
                        Percentage1 = ApplicationManager.Users[userID].PercentageLevel2 / 100;
                        Percentage2 = ApplicationManager.Users[userID].PercentageLevel3 / 100;
                    }
                    else if (ApplicationManager.appUser.DealerGenericPolicy.CanControlPercentage4)
                    {
                        Percentage1 = ApplicationManager.Users[userID].PercentageLevel3 / 100;
                        Percentage2 = ApplicationManager.Users[userID].PercentageLevel4 / 100;
                    }
                    else
                    {
                        // With no control flag, only Percentage1 is scaled, by level 4 when the
                        // feature is enabled and otherwise 1, while Percentage2 of 0 leaves SB
                        // totals unchanged.
                        Percentage1 = ApplicationManager.PercentageFeatureEnabled() == true ? ApplicationManager.Users[userID].PercentageLevel4 / 100 : 1;
                        Percentage2 = 0;
                    }
                }

                if (ClosedSummaryDictionary.ContainsKey(currencyID))
                {
                    decimal newOpenPrice;
                    decimal newClosePrice;
                    decimal newRefClosePrice;


                    ClosedSummaryItem existingItem = ClosedSummaryDictionary[currencyID];

                    // Only _New and _Delete move Deals. A delete also negates the amount so that
                    // the same formulas subtract its earlier contribution, and any other action
                    // merges its amount without changing Deals.
                    if (TrxType == TrxLogAction_Enum._New)
                        existingItem.Deals += 1;

                    if (TrxType == TrxLogAction_Enum._Delete)
                    {
                        existingItem.Deals -= 1;
                        closeAmount = -closeAmount;
                    }

                    // Only the Percentage1-scaled amount weights the averages; the Percentage2
                    // share feeds the SB totals alone.
                    decimal closeAmountAfterP1 = closeAmount * Percentage1;


                    if (posType == NewPosition_Enum.Buy)
                    {
                        // A combined amount of zero would divide by zero, so all three averages
                        // reset to 0 instead.
                        if (existingItem.BuyAmountsFirst + closeAmountAfterP1 == 0)
                        {
                            newOpenPrice = 0;
                            newClosePrice = 0;
                            newRefClosePrice = 0;
                        }
                        else
                        {
                            // Example: 100 at an average of 10 plus 50 at 13 gives (1000 + 650) /
                            // 150 = 11. A later delete of that 50 gives (150 × 11 − 650) / 100 =
                            // 10, which restores the earlier average.
                            newOpenPrice = (existingItem.BuyAmountsFirst * existingItem.BuyOpenAvgPrice + closeAmountAfterP1 * openprice) / (existingItem.BuyAmountsFirst + closeAmountAfterP1);
                            newClosePrice = (existingItem.BuyAmountsFirst * existingItem.BuyCloseAvgPrice + closeAmountAfterP1 * closeprice) / (existingItem.BuyAmountsFirst + closeAmountAfterP1);
                            newRefClosePrice = (existingItem.BuyAmountsFirst * existingItem.RefBuyCloseAvgPrice + closeAmountAfterP1 * refcloseprice) / (existingItem.BuyAmountsFirst + closeAmountAfterP1);
                        }


                        existingItem.BuyOpenAvgPrice = newOpenPrice;
                        existingItem.BuyCloseAvgPrice = newClosePrice;
                        existingItem.RefBuyCloseAvgPrice = newRefClosePrice;
                        existingItem.BuyAmountsFirst += closeAmountAfterP1;
                        // SB totals are plain running sums and are not used in any average.
                        existingItem.BuyAmountsSB += closeAmount * Percentage2;

                    }
                    else
                    {
                        if (existingItem.SellAmountsFirst + closeAmountAfterP1 == 0)
                        {
                            newOpenPrice = 0;
                            newClosePrice = 0;
                            newRefClosePrice = 0;
                        }
                        else
                        {
                            newOpenPrice = (existingItem.SellAmountsFirst * existingItem.SellOpenAvgPrice + closeAmountAfterP1 * openprice) / (existingItem.SellAmountsFirst + closeAmountAfterP1);
                            newClosePrice = (existingItem.SellAmountsFirst * existingItem.SellCloseAvgPrice + closeAmountAfterP1 * closeprice) / (existingItem.SellAmountsFirst + closeAmountAfterP1);
                            newRefClosePrice = (existingItem.SellAmountsFirst * existingItem.RefSellCloseAvgPrice + closeAmountAfterP1 * refcloseprice) / (existingItem.SellAmountsFirst + closeAmountAfterP1);
                        }

                        existingItem.SellOpenAvgPrice = newOpenPrice;
                        existingItem.SellCloseAvgPrice = newClosePrice;
                        existingItem.RefSellCloseAvgPrice = newRefClosePrice;
                        existingItem.SellAmountsFirst += closeAmountAfterP1;
                        existingItem.SellAmountsSB += closeAmount * Percentage2;
                    }
                    // The entry is dropped only when both First sides are zero or below, for
                    // example after deleting its only deal; SB totals and Deals play no part in
                    // this check.
                    if (existingItem.SellAmountsFirst <= 0 && existingItem.BuyAmountsFirst <= 0)
                    {
                        DeleteClosedSummary(currencyID);
                    }
                }
                else
                {
                    // A currency with no entry is only created by a new transaction, so a delete
                    // for an absent currency is ignored.
                    if (TrxType == TrxLogAction_Enum._New)
                    {
                        ClosedSummaryItem newPosItem = new ClosedSummaryItem();
                        decimal amountTemp = closeAmount * Percentage1;

                        newPosItem.CurrencyId = currencyID;
                        newPosItem.Deals += 1;
                        if (posType == NewPosition_Enum.Buy)
                        {
                            newPosItem.BuyAmountsFirst = amountTemp;
                            newPosItem.BuyAmountsSB += closeAmount * Percentage2;
                            // As the only contribution so far, the row's prices become the
                            // averages directly.
                            newPosItem.BuyOpenAvgPrice = openprice;
                            newPosItem.BuyCloseAvgPrice = closeprice;
                            newPosItem.RefBuyCloseAvgPrice = refcloseprice;
                        }
                        else
                        {
                            newPosItem.SellAmountsFirst = amountTemp;
                            newPosItem.SellAmountsSB += closeAmount * Percentage2;
                            newPosItem.SellOpenAvgPrice = openprice;
                            newPosItem.SellCloseAvgPrice = closeprice;
                            newPosItem.RefSellCloseAvgPrice = refcloseprice;

                        }

                        // AddClosedSummary also refreshes the title count.
                        AddClosedSummary(newPosItem);
                    }
                }

              
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }

        }


        /// <summary>
        /// Adds only when no entry exists for the currency, so an existing item is never replaced
        /// and the title is left unchanged. A null argument throws, and the exception goes to
        /// HandleException.
        /// </summary>
        public void AddClosedSummary(ClosedSummaryItem closeSummary)
        {
            try
            {
                if (ClosedSummaryDictionary != null)
                    if (!ClosedSummaryDictionary.ContainsKey(closeSummary.CurrencyId))
                    {
                        ClosedSummaryDictionary.Add(closeSummary.CurrencyId, closeSummary);
                        UpdateTitle();
                    }
            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e);
            }
        }

        public void DeleteClosedSummary(long scriptId)
        {
            try
            {
                if (ClosedSummaryDictionary != null)
                {
                    if (ClosedSummaryDictionary.ContainsKey(scriptId))
                    {
                        // The item is disposed while it can still be reached by its key, then
                        // removed.
                        ClosedSummaryDictionary[scriptId].Dispose();
                        ClosedSummaryDictionary.Remove(scriptId);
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
        /// The title shows how many currencies have entries, not how many deals they hold.
        /// </summary>
        private void UpdateTitle()
        {
            try
            {
                if (ClosedSummaryDictionary != null)
                {
                    Title = string.Format("Closed Summary ({0})", ClosedSummaryDictionary.Count());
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
					SetProperty(ref _TotalExpandIconSource, value, "TotalExpandIconSource");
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
					SetProperty(ref _TotalIsVisible, value, "TotalIsVisible");
				}
			}
		}


        /// <summary>
        /// Flips TotalIsVisible and picks expand_more when visible and expand_less when collapsed.
        /// Unlike the other handlers, exceptions here are only written to the console.
        /// </summary>
        void HandleIsExpandedTapGestureRecognizerCommand(object obj)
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
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }



    }
}
