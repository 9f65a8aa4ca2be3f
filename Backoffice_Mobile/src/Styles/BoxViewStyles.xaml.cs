/*
 * Code-behind for a XAML resource dictionary of BoxView styles, compiled ahead; the constructor
 * loads it via InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Backoffice_Mobile.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoxViewStyles : ResourceDictionary
    {
        public BoxViewStyles()
        {
            InitializeComponent();
        }
    }
}
