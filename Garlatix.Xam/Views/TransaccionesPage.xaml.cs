/*
 * Shows a page built entirely from its compiled XAML, with no code of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransaccionesPage : ContentPage
    {
        public TransaccionesPage()
        {
            InitializeComponent();
        }
    }
}
