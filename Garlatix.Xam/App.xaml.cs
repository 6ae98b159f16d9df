/*
 * Sets up the app at launch. It registers the Syncfusion license, loads the XAML, seeds default
 * preferences, listens for notification messages, then chooses the first page by whether a stored
 * user id exists. The seeding runs before the iduser check, so that key always exists by then.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garlatix.Xam.Views;
using Syncfusion.Licensing;
using Xamarin.Essentials;

namespace Garlatix.Xam
{
    public partial class App : Application
    {
        /// <summary>
        /// Senders and this subscription must use the same message name; otherwise the subscription
        /// never receives the message.
        /// </summary>
        public const string NotificationReceivedKey = "NotificationReceived";

        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();

            InicializaEssentials();

            // A phone's notification receiver hands each push notice to shared code through
            // MessagingCenter, with the message text; it opens Recibidas when MainPage is shown.
            MessagingCenter.Subscribe<object, string>(this, NotificationReceivedKey, (sender, message) =>
            {
                // While the root is LoginPage, the message is dropped rather than queued.
                if (MainPage is Views.MainPage _mainPage)
                {
                    _mainPage.AddMessage(message);
                }
            });

            // An empty iduser, which is the seeded default, means no one is logged in, so
            // LoginPage is shown.
            if (Preferences.Get("iduser", "") != "")
            {
                Application.Current.MainPage = new MainPage();
            }
            else
            {
                MainPage = new LoginPage();
            }
        }

        protected void InicializaEssentials()
        {
            // Each default is written only when its key is absent, so saved values survive later
            // launches.
            if (!Preferences.ContainsKey("iduser"))
            {
                Preferences.Set("iduser", "");
            }
            if (!Preferences.ContainsKey("webservice"))
            {
                Preferences.Set("webservice", "http://192.168.100.104/");
            }
            if (!Preferences.ContainsKey("usrname"))
            {
                Preferences.Set("usrname", "Usuario de Prueba");
            }
        }

        /// <summary>
        /// All startup work happens in the constructor, so these lifecycle hooks add nothing yet.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
