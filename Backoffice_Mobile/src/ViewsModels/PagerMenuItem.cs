/*
 * Pairs a tab title with the view displayed under it in a pager.
 */
using System;
using System.Collections.Concurrent;
namespace Backoffice_Mobile.ViewsModels
{
    public class PagerMenuItem : BaseModel
    {
        public String Title { get; set; }
        public Xamarin.Forms.ContentView View { get; set; }
    }
}
