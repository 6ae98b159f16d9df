/*
 * Logs out as soon as it is built: overwrites the stored iduser preference, then makes a new login
 * page the app's main page.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoutPage : ContentPage
    {
        public LogoutPage()
        {
            InitializeComponent();

            Preferences.Set("iduser", "");
            Navigation.PopToRootAsync();
            // Assigning MainPage replaces the whole current page hierarchy, so the login page
            // becomes the new root.
            Application.Current.MainPage = new LoginPage();
        }
    }
}
