/*
 * Shows a hybrid map centred on the device's position and searches for pins to show on it. When
 * the page is built, it asks Utils.GetLatLon for an "error@lat,lon" string and either moves the
 * map to a 10 km region around that point or shows the error. The search button posts the stored
 * user id and the trimmed search text to GlobalVars.urlBuscaMapa on a worker thread. It turns the
 * returned pins into MapsModel entries, loads them into HomePageViewModel and rebinds the page.
 * Tapping a pin's info window copies its ClassId and Label into GlobalVars and opens
 * IniciaTruePage1 modally.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading.Tasks;
using static Garlatix.Models.Maps;
using Garlatix.Xam.Helpers;
using Garlatix.Xam.Models;
using Garlatix.Xam.ViewModels;
using Newtonsoft.Json;
using Syncfusion.XForms.Chat;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            txtbuscar.Text = "";
            // This is async void, so the constructor returns before the map is centred, and any
            // error alert appears later.
            _GetPosition();
        }

        protected async void _GetPosition()
        {
            map.MapType = Xamarin.Forms.Maps.MapType.Hybrid;
            string sresult = await Utils.GetLatLon();
            // The result must contain an '@'. For example, "@-12.05,-77.04" gives an empty error
            // part and the coordinate part "-12.05,-77.04".
            string[] aresult = sresult.Split('@');
            string serror = aresult[0].Trim();
            string slatlon = aresult[1].Trim();
            if (serror != "")
            {
                await DisplayAlert("Error", serror, "OK");
            }
            else
            {
                // The split happens at the first comma, so "-12.05,-77.04" gives slat "-12.05" and
                // slon "-77.04".
                string slat = slatlon.Substring(0, slatlon.IndexOf(","));
                string slon = slatlon.Substring((slatlon.IndexOf(",") + 1), (slatlon.Length - (slatlon.IndexOf(",") + 1)));
                var _position = new Position(Convert.ToDouble(slat), Convert.ToDouble(slon));
                map.MoveToRegion(MapSpan.FromCenterAndRadius(_position, Distance.FromKilometers(10)));
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            Buscar_Request _request = new Buscar_Request()
            {
                siduser = Preferences.Get("iduser", ""),
                stexto = txtbuscar.Text.Trim(),

            };
            string serror = "";
            string sresponse = "";
            Buscar_Response _response = new Buscar_Response()
            {
                success = false,
                errormessage = ""
            };

            // The request runs on the thread pool so the UI thread stays free while the overlay is
            // shown. The captured locals receive the results through ref.
            await Task.Run(() =>
            {
                HttpHelper.GenericHttpRequest("POST", GlobalVars.urlBuscaMapa, JsonConvert.SerializeObject(_request), ref sresponse, ref serror);

                // A failed request leaves sresponse empty and _response as the unsuccessful one above.
                if (sresponse != "")
                    _response = JsonConvert.DeserializeObject<Buscar_Response>(sresponse);
            });

            // The alert does not stop the method; the overlay is still hidden at the end.
            if (serror != "")
                await DisplayAlert("Error", serror, "OK");

            if (_response.success)
            {
                // A successful search with no pins keeps the current binding context and its pins.
                if (_response.pins.Count > 0)
                {
                    List<MapsModel> _locations = new List<MapsModel>();
                    for (int listep = 0; listep < _response.pins.Count; listep++)
                    {
                        _locations.Add(new MapsModel()
                        {
                            siduser = _response.pins[listep].siduser,
                            Name = _response.pins[listep].Name,
                            ProdServ = _response.pins[listep].ProdServ,
                            Position = new Position(Convert.ToDouble(_response.pins[listep].slat), Convert.ToDouble(_response.pins[listep].slon))
                        });
                    }
                    // LoadLocations is called on the type, so the list is in place before the new
                    // view model is created and bound.
                    HomePageViewModel.LoadLocations(_locations);
                    BindingContext = new HomePageViewModel();
                }
            }
            overlay.IsVisible = false;
        }

        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
        }


        private void Pin_InfoWindowClicked(object sender, PinClickedEventArgs e) 
        {
            GlobalVars.pasoIdUser = ((Pin)sender).ClassId;
            GlobalVars.pasoNombreUser=((Pin)sender).Label;
            // The navigation is not awaited.
            Navigation.PushModalAsync(new IniciaTruePage1());
        }





        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
