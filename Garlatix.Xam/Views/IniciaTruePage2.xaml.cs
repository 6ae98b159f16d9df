/*
 * Code-behind for a XAML-compiled content page whose constructor only builds the layout declared
 * in markup.
 */
using Garlatix.Models;
using Syncfusion.XForms.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IniciaTruePage2 : ContentPage
    {
        public IniciaTruePage2()
        {
            // Named XAML elements stay null until this call has run.
            InitializeComponent();

        }
    }
}
