/*
 * Lists the requests sent from the stored user and opens a chat for a tapped one. The constructor
 * and every OnAppearing call GetSolicitudes, which shows the overlay, posts a filter on a worker
 * task, then binds the returned list and hides the overlay. A tap highlights its row, stores the
 * item's id in GlobalVars and pushes a ChatPage modally.
 */
using static Garlatix.Models.Solicitudes;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnviadasPage : ContentPage
    {
        
        public EnviadasPage()
        {
            InitializeComponent();
            GetSolicitudes();
        }

        /// <summary>
        /// Being async void, callers cannot await it, so the constructor and OnAppearing each start
        /// a separate load.
        /// </summary>
        protected async void GetSolicitudes()
        {
            overlay.IsVisible = true;
            var _response = new Solcitudes_Response();            
            lvsolicitudes.ItemsSource = null;
            // Holds either the helper's error text or the "none found" message; any non-empty
            // value is shown in an alert before the list is bound.
            string serror = "";
            await Task.Run(() =>
            {
                
                string _responsejson = "";
                Solcitudes_Request _request = new Solcitudes_Request()
                {
                    idstatus = 0,
                    siduserfrom = Preferences.Get("iduser", ""),
                    siduserto = "",
                    isenviada = true
                };
                // Both ref arguments are filled by the helper: the raw JSON body and any error
                // text.
                HttpHelper.GenericHttpRequest("POST", GlobalVars.urlGetSolicitudes, JsonConvert.SerializeObject(_request), ref _responsejson, ref serror);
                if (_responsejson != "")
                {
                    _response = JsonConvert.DeserializeObject<Solcitudes_Response>(_responsejson);
                    if (_response != null)
                    {
                        // An empty list still gets bound below, so the user sees the alert and
                        // then an empty list.
                        if (_response.solicitudes.Count <= 0)
                        {
                            serror = "No se han encontrado solicitudes";
                        }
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

        /// <summary>
        /// Remembers the highlighted cell so only one row stays grey: tapping A then B turns A
        /// transparent and B Gainsboro.
        /// </summary>
        ViewCell _lastCell = null;



        private void VCell_Tapped(object sender, EventArgs e)
        {
            var _cell = (ViewCell)sender;
            if (_cell.View != null)
            {
                if (_lastCell != null)
                {
                    _lastCell.View.BackgroundColor = Color.Transparent;
                }
                _cell.View.BackgroundColor = Color.Gainsboro;
                _lastCell = _cell;
            }
        }

        private void lvsolicitudes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            overlay.IsVisible = true;
            var _item = (Solcitudes_Item)e.Item;
            if (_item != null)
            {
                // The overlay is left visible here; the next GetSolicitudes run is what hides it.
                GlobalVars.pasoIdSolicitud = _item.idsolicitud;
                overlay.IsVisible = true;
                Task.Run(() =>                
                {
                    // The overlay and navigation must be touched on the main thread, so both are
                    // marshalled back from the worker task.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        overlay.IsVisible = true;
                        Navigation.PushModalAsync(new ChatPage(_item));
                    });
                });                
            }            
        }
    }
}
