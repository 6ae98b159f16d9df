/*
 * Code-behind for a Xamarin.Forms page that only builds its XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiCuentaPage : ContentPage
    {
        public MiCuentaPage()
        {
            // Creates the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
