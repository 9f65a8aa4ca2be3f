/*
 * Filters a ListView by currency name as the user types into a Xamarin.Forms search handler. On
 * each query change it reads the closed-summary dictionary from the shared view model locator and
 * replaces the list's ItemsSource with the matching values, or with every value once the text is
 * cleared.
 */
using System;
using System.Linq;
using Backoffice_Mobile.Classes;
using Backoffice_Mobile.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Views
{
    public partial class ClosedSummaryPage : ContentPage
    {

        public class CustomeSearchHandler : SearchHandler
        {
            /// <summary>
            /// Set once by the constructor; its ItemsSource is the only state this handler changes.
            /// </summary>
            private readonly ListView list;

            public CustomeSearchHandler(ListView list)
            {
                this.list = list;
            }

            protected override void OnQueryChanged(string oldValue, string newValue)
            {
                try
                {
                    base.OnQueryChanged(oldValue, newValue);

                    // A null old value with no new text makes the method return before filtering,
                    // leaving ItemsSource untouched; the first letter typed filters.
                    if (oldValue == null && string.IsNullOrEmpty(newValue))
                    {
                        return;
                    }

                    // With a null or empty dictionary, ItemsSource is not reassigned, so the list
                    // keeps whatever it showed before.
                    if (ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary != null && ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Count() > 0)
                    {
                        if (!string.IsNullOrEmpty(newValue))
                        {
                            // Lowering both sides makes the match case-insensitive, so typing "eu"
                            // matches a currency named "Euro".
                            list.ItemsSource = ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Values
                                .Where(x => x.CurrencyName.ToLower().Contains(newValue.ToLower()))
                                .ToList();
                        }
                        else
                        {
                            list.ItemsSource = ApplicationManager.viewModelLocator.ClosedSummaryViewModel.ClosedSummaryDictionary.Values;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup or filtering goes to the central handler, and
                    // ItemsSource keeps its previous value.
                    ApplicationManager.HandleException(ex, "Empty");
                }
            }
        }
    }
}
