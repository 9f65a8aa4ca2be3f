/*
 * Filters a page's ListView of opened summary entries by currency name as the search query
 * changes, reading entries from the shared OpenedSummaryViewModel dictionary and replacing the
 * list's ItemsSource on each change.
 */
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    public partial class OpenedSummaryPage : ContentPage
    {
        // SearchHanlder just provide some basic properties like Query, SearchBoxVisibility, ClearButton...
        public class CustomeSearchHandler : SearchHandler
        {
            /// <summary>
            /// The list whose ItemsSource is swapped on every query change.
            /// </summary>
            private readonly ListView list;

            public CustomeSearchHandler(ListView list)
            {
                this.list = list;
            }

            /// <summary>
            /// Search functionality
            /// </summary>
            protected override void OnQueryChanged(
                                    string oldValue, 
                                    string newValue
            )
            {
                try
                {
                    base.OnQueryChanged(oldValue, newValue);

                    // A null old value means the query has never been set, so a first change to no
                    // text leaves the list untouched; the first letter typed filters it.
                    if (oldValue == null && string.IsNullOrEmpty(newValue))
                        return;

                    // With a null or empty dictionary the ItemsSource is left as it was.
                    if (
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary != null && 
                        ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Count() > 0
                    )
                    {
                        // Matching is case-insensitive substring: both sides are lowered, so "eur"
                        // matches "Euro"; a non-empty query yields a new List, while an empty one
                        // restores the dictionary's full Values.
                        if (!string.IsNullOrEmpty(newValue))
                            list.ItemsSource = ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Values
                                                    .Where(
                                                        x => x.CurrencyName.ToLower().Contains(newValue.ToLower())
                                                    ).ToList();
                        else
                            list.ItemsSource = ApplicationManager.viewModelLocator.OpenedSummaryViewModel.OpenedSummaryDictionary.Values;
                    }
                }
                catch(Exception e)
                {
                    // Any exception thrown while filtering is passed to HandleException instead of
                    // leaving the handler.
                    ApplicationManager.HandleException(e, "Empty");
                }
            }
        }
    }
}
