/*
 * Loads the requests addressed to the user id stored in preferences and shows them in a list,
 * reloading each time the page appears. While a load runs, an overlay is shown. The blocking HTTP
 * call runs on a worker thread, and the UI is updated after the await. Tapping an item stores its
 * id in a global and opens a modal chat page for it. Tapping a cell highlights it and clears the
 * cell highlighted before, which is tracked in _lastCell.
 */
using static Garlatix.Models.Solicitudes;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecibidasPage : ContentPage
    {
        /// <summary>
        /// Cell currently highlighted, so the next tap can reset its background to transparent.
        /// </summary>
        ViewCell _lastCell = null;


        public RecibidasPage()
        {
            InitializeComponent();

            GetSolicitudes(); 

        }
 
        protected async void GetSolicitudes()
        {
            overlay.IsVisible = true;

            Solcitudes_Response _response = new Solcitudes_Response();
            // Empties the list while the new load is in flight.
            lvsolicitudes.ItemsSource = null;

            string serror = "";

            // The request blocks, so it runs off the UI thread; _response and serror are captured
            // and read only after the await.
            await Task.Run(() =>
            {
                string respuesta = "";

                // isenviada false with siduserto set to the stored user asks for received rather
                // than sent requests.
                Solcitudes_Request _request = new Solcitudes_Request() { idstatus = 0, isenviada = false, siduserfrom = "", siduserto = Preferences.Get("iduser", "") };

                HttpHelper.GenericHttpRequest("POST", GlobalVars.urlGetSolicitudes, JsonConvert.SerializeObject(_request), ref respuesta, ref serror);

                // On an empty reply, _response stays the fresh instance from before and serror
                // keeps whatever HttpHelper wrote.
                if (respuesta != "")
                {
                    _response = JsonConvert.DeserializeObject<Solcitudes_Response>(respuesta);
                    if (_response != null)
                    {
                        // An empty list is shown as an alert message.
                        if (_response.solicitudes.Count == 0)
                            serror = "No se han encontrado solicitudes";
                    }
                }
            });

            if (serror != "")
            {
                await DisplayAlert("", serror, "OK");
            }

            lvsolicitudes.ItemsSource = _response.solicitudes;

            overlay.IsVisible = false;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            GetSolicitudes();
        }


        private void lvsolicitudes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Solcitudes_Item;

            if (item != null)
            {
                Garlatix.Xam.Helpers.GlobalVars.pasoIdSolicitud = item.idsolicitud;

                overlay.IsVisible = true;

                Task.Run(() =>
                {
                     // The overlay and PushModalAsync have to be touched on the main thread.
                     Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        overlay.IsVisible = true;
                        await Navigation.PushModalAsync(new ChatPage(item));
                    });
                });
            }
        }





        private void VCell_Tapped(object sender, EventArgs e)
        {
            var theSender = ((ViewCell)sender);

            if (theSender.View != null)
            {
                if (_lastCell != null)
                {
                    _lastCell.View.BackgroundColor = Color.Transparent;
                }

                theSender.View.BackgroundColor = Color.Gainsboro;

                // Remembered so the next tap can clear this highlight.
                _lastCell = theSender;
            }
        }



    }

}
