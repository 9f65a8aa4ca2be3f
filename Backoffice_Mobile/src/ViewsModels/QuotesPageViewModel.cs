/*
 * Keeps the quotes screen's two keyed collections of ScriptItem rows. One holds every script of
 * type ScriptType_Enum.Script, and the other holds only the rows the user marked visible.
 * BindQuotes rebuilds the full set from ApplicationManager.Scripts using the comma-separated
 * visible-id preference, then calls BindVisibleQuotes to derive the visible set from it. NewQuote,
 * NewScript and DeleteScript then change that state in place as updates arrive: NewQuote edits
 * prices on existing rows, NewScript adds a row to the full set only, and DeleteScript removes an
 * id from both. BindQuotes has to run first, because the other methods skip the full set while
 * ScriptItems is null.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Backoffice_Mobile.BLL.Results;
using Backoffice_Mobile.BLL.Reflections;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.BLL.Extensions;
using static Backoffice_Mobile.Classes.Enums;
using Backoffice_Mobile.Items;
using System;

namespace Backoffice_Mobile.ViewsModels
{
    public class QuotesPageViewModel : BasePageViewModel
    {
        private bool _iOsSearchBarIsVisible;
        /// <summary>
        /// Every Script-type row keyed by script id; it is the source the visible set is filtered
        /// from and the target of live price updates.
        /// </summary>
        private ObservableConcurrentDictionary<long, ScriptItem> _ScriptItems;
        /// <summary>
        /// Subset of ScriptItems whose IsVisible is true. BindVisibleQuotes replaces it with a new
        /// dictionary each time, and DeleteScript is the only method that edits it in place.
        /// </summary>
        private ObservableConcurrentDictionary<long, ScriptItem> _VisibleScriptItems;

        public bool iOsSearchBarIsVisible
        {
            get { return _iOsSearchBarIsVisible; }
            set
            {
                if (_iOsSearchBarIsVisible != value)
                {
                    SetProperty(ref _iOsSearchBarIsVisible, value);
                }
            }
        }

        public ObservableConcurrentDictionary<long, ScriptItem> ScriptItems
        {
            get { return _ScriptItems; }
            set
            {
                // The guard skips SetProperty when the same instance is assigned again; BindQuotes
                // assigns null first, so each rebuild passes this check twice.
                if (_ScriptItems != value)
                {
                    SetProperty(ref _ScriptItems, value);
                }
            }
        }

        public ObservableConcurrentDictionary<long, ScriptItem> VisibleScriptItems
        {
            get { return _VisibleScriptItems; }
            set
            {
                if (_VisibleScriptItems != value)
                {
                    SetProperty(ref _VisibleScriptItems, value);
                }
            }
        }

        public QuotesPageViewModel()
        {
            Title = "Quotes";
        }

        internal void BindQuotes()
        {
            try
            {
                // Null means the preference was never stored, and then every script counts as
                // visible.
                List<string> visibleIds = null;
                if (ApplicationManager.ContainsKey(PreferenceKeys.VisibleScriptsKey))
                {
                    // The stored value is a list of ids compared as strings, and only the whole
                    // value is trimmed. The ids must therefore sit directly around the commas to
                    // match; for example "11,12" marks scripts 11 and 12 as visible.
                    visibleIds = ApplicationManager.GetPreference(PreferenceKeys.VisibleScriptsKey).Trim().Split(',').ToList();
                }
                // Setting null first makes the setter run twice, once to drop the old dictionary
                // and once to publish the new one.
                ScriptItems = null;
                // Rows are built only for ScriptType_Enum.Script entries and keyed by Id. Each
                // row's Time comes from the script's own Time formatted with
                // Format_Enum.FromServer, unlike the AppNow stamp that NewQuote writes.
                ScriptItems =
                    ApplicationManager.Scripts.Values.Where(x => x.CurrencyTypeId == ScriptType_Enum.Script)
                        .Select(x => new ScriptItem()
                        {
                            Script = x,
                            Id = x.Id,
                            Name = x.Name,
                            DecimalDigits = x.DecimalDigits,
                            Bid = x.Bid,
                            Ask = x.Ask,
                            High = x.High,
                            Low = x.Low,
                            Time = ApplicationManager.FormatSystemDateTime(x.Time, DateTimeFormat_Enum.TimeOnly, Format_Enum.FromServer, false,
                                false),
                            IsVisible = (visibleIds == null || (visibleIds.Contains($"{x.Id}")))
                        }).ToObservableConcurrentDictionary<long, ScriptItem>(x => x.Id);
                // The visible set is filtered from the rows just built, so this call has to follow
                // the assignment above.
                BindVisibleQuotes();
            }
            catch (Exception ex)
            {
                // Failures go to ApplicationManager.HandleException and are not rethrown, so
                // ScriptItems stays null if building the rows failed after it was cleared.
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
        internal void BindVisibleQuotes()
        {
            try
            {
                // With no full set there is nothing to filter, and VisibleScriptItems keeps
                // whatever it held before.
                if (ScriptItems != null)
                {
                    //Bind on visible elements
                    VisibleScriptItems = null;
                    // Filters on each row's current IsVisible; for example, rows 11 (visible) and
                    // 12 (hidden) yield a dictionary holding only 11.
                    VisibleScriptItems =
                       ScriptItems.Values.Where(x => x.IsVisible)
                        .ToObservableConcurrentDictionary<long, ScriptItem>(x => x.Id);
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Applies one live price update to the existing row with the same id, and ignores unknown
        /// ids and a null ScriptItems. Unlike the other methods it has no try/catch, so exceptions
        /// reach the caller.
        /// </summary>
        internal void NewQuote(QuoteRef quoteRef)
        {
            if (ScriptItems != null)
            {
                ScriptItems.TryGetValue(quoteRef.ID, out ScriptItem scriptItem);
                if (scriptItem != null)
                {
                    // Only positive values that differ from the row are applied, so a zero or
                    // negative field leaves the row untouched. For example, Bid 0 and Ask 1.25
                    // against a row with Ask 1.20 changes only Ask.
                    if (quoteRef.Bid > 0 && quoteRef.Bid != scriptItem.Bid)
                    {
                        scriptItem.Bid = quoteRef.Bid;
                        // Only bid or ask changes restamp Time, using ApplicationManager.AppNow()
                        // with Format_Enum.Same; the High and Low changes below leave Time as it
                        // was.
                        scriptItem.Time = ApplicationManager.FormatSystemDateTime(ApplicationManager.AppNow(), DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, true, false);
                    }
                    if (quoteRef.Ask > 0 && quoteRef.Ask != scriptItem.Ask)
                    {
                        scriptItem.Ask = quoteRef.Ask;
                        scriptItem.Time = ApplicationManager.FormatSystemDateTime(ApplicationManager.AppNow(), DateTimeFormat_Enum.TimeOnly, Format_Enum.Same, true, false);
                    }
                    if (quoteRef.High > 0 && quoteRef.High != scriptItem.High)
                    {
                        scriptItem.High = quoteRef.High;
                    }
                    if (quoteRef.Low > 0 && quoteRef.Low != scriptItem.Low)
                    {
                        scriptItem.Low = quoteRef.Low;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row for a new Script-type script to ScriptItems only; VisibleScriptItems gains it
        /// the next time BindVisibleQuotes runs.
        /// </summary>
        internal void NewScript(Script _ref)
        {
            try
            {
                if (ScriptItems != null && _ref != null && _ref.CurrencyTypeId == ScriptType_Enum.Script)
                {
                    // Script is read from ApplicationManager.Scripts by the same id, while every
                    // other field is copied from _ref. IsVisible re-reads the preference with the
                    // same rule as BindQuotes, and any exception here goes to HandleException.
                    ScriptItems.Add(_ref.Id, new ScriptItem()
                    {
                        Script = ApplicationManager.Scripts[_ref.Id],
                        Id = _ref.Id,
                        Name = _ref.Name,
                        DecimalDigits = _ref.DecimalDigits,
                        Bid = _ref.Bid,
                        Ask = _ref.Ask,
                        High = _ref.High,
                        Low = _ref.Low,
                        Time = ApplicationManager.FormatSystemDateTime(_ref.Time, DateTimeFormat_Enum.TimeOnly, Format_Enum.FromServer, false,
                                false),
                        IsVisible = (!ApplicationManager.ContainsKey(PreferenceKeys.VisibleScriptsKey) || ApplicationManager.GetPreference(PreferenceKeys.VisibleScriptsKey).Trim().Split(',').Contains($"{_ref.Id}"))
                    });
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }

        /// <summary>
        /// Removes an id from both collections, disposing the entry before each removal. Each
        /// collection is checked separately, so an id present in only one is still removed from it.
        /// </summary>
        internal void DeleteScript(long affectedId)
        {
            try
            {
                if (ScriptItems != null && ScriptItems.ContainsKey(affectedId))
                {
                    ScriptItems[affectedId].Dispose();
                    ScriptItems.Remove(affectedId);
                }
                if (VisibleScriptItems != null && VisibleScriptItems.ContainsKey(affectedId))
                {
                    VisibleScriptItems[affectedId].Dispose();
                    VisibleScriptItems.Remove(affectedId);
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.HandleException(ex, "Empty");
            }
        }
    }
}
