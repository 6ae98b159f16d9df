/*
 * Runs the login screen: it checks that the user and password fields are filled, posts them as
 * JSON with the saved token and device id on a background task, and reads the reply. On success it
 * saves the user id and name to preferences and replaces the app's main page. On any failure it
 * shows one alert. The fields are cleared each time the page appears.
 */
using static Garlatix.Models.Users;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
        private void NewRegister_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new NewRegistroPage());
        }

        private async void Ingresar_Clicked(object sender, EventArgs e)
        {
            string serror = "";
            // The user field is checked before the password, so when both are blank only the user
            // message is shown.
            if (txtuser.Text.Trim().Length > 0)
            {
                if (txtpwd.Text.Trim().Length > 0)
                {
                    LoginUser_Request _request = new LoginUser_Request();
                    _request.semail = txtuser.Text.Trim();
                    _request.spwd = txtpwd.Text.Trim();
                    // Both values fall back to an empty string when nothing has been stored under
                    // the key.
                    _request.stoken = Preferences.Get("stoken", "");
                    _request.siddevice = Preferences.Get("siddevice", "");
                    string sresponse = "";
                    serror = "";

                    overlay.IsVisible = true;

                    // The request and parsing run off the UI thread and report back only through
                    // the captured sresponse and serror locals, which are read after the await.
                    await System.Threading.Tasks.Task.Run(() => { 
                        HttpHelper.GenericHttpRequest("POST", GlobalVars.urlLogin, JsonConvert.SerializeObject(_request), ref sresponse, ref serror);

                        // An empty body counts as a failed call; the helper's error is kept if it
                        // set one, otherwise a generic message is used.
                        if (sresponse != "")
                        {
                            LoginUser_Response _response = JsonConvert.DeserializeObject<LoginUser_Response>(sresponse);

                            // An empty errormessage means success, and only then are the user
                            // preferences written.
                            if (_response.errormessage == "")
                            {
                                Preferences.Set("iduser", _response.siduser);
                                Preferences.Set("usrname", _response.susername);
                            }
                            else
                            {
                                serror = _response.errormessage;
                            }
                        }
                        else
                        {
                            if (serror == "")
                            {
                                serror = "Ha ocurrido un error en el servicio";
                            }
                        }
                    });

                    overlay.IsVisible = false;
                }
                else
                {
                    serror = "Debes capturar la contraseña";
                }

            }
            else
            {
                serror = "Debes capturar el usuario con el que te registraste";
            }


            // Any non-empty serror, from validation, the helper or the server, ends in an alert;
            // otherwise the new MainPage becomes the root.
            if(serror!="")
            {
                await DisplayAlert("", serror, "OK");
            }
            else
            {
                Application.Current.MainPage = new MainPage();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Laymail.ShowHint = false;
            Laypwd.ShowHint = false;
            txtuser.Text = "";
            txtpwd.Text = "";
            Laymail.ShowHint = true;
            Laypwd.ShowHint = true;
        }
    }
}
