/*
 * Shows a chosen user's name and product list, and lets the signed-in user send that user a text
 * request. The constructor starts the product load without awaiting it, so the page appears while
 * a POST runs on a worker thread behind a visible overlay. The send handler posts a message from
 * the stored user to the chosen user and closes the modal page when no error comes back. Tapped
 * cells are highlighted one at a time.
 */
using static Garlatix.Models.Mensajes;
using static Garlatix.Models.ProductosServicios;
using static Garlatix.Models.Users;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using Syncfusion.XForms.TextInputLayout;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IniciaTruePage1 : ContentPage
    {
        public IniciaTruePage1()
        {
            InitializeComponent();

            lblnombre.Text = GlobalVars.pasoNombreUser;
            txtTexto.Text = "";
             
            GetProductos();
            
        }

        /// <summary>
        /// Requests the products of GlobalVars.pasoIdUser. The helper fills sresult or serror
        /// through ref. An empty product list is turned into an error text, so the alert reports it
        /// before the list is bound.
        /// </summary>
        protected async void GetProductos()
        {
            overlay.IsVisible = true;

            Productos_Response _response = new Productos_Response();
            // Clearing the source first keeps old items from showing while the new load runs.
            lvproductos.ItemsSource = null;

            string serror = "";

            await Task.Run(()=>
            {
                string sresult = "";

                Productos_Request _request = new Productos_Request() { siduser = GlobalVars.pasoIdUser };

                HttpHelper.GenericHttpRequest("POST", GlobalVars.urlGetProductos, JsonConvert.SerializeObject(_request), ref sresult, ref serror);
                if (sresult != "")
                {
                    _response = JsonConvert.DeserializeObject<Productos_Response>(sresult);
                    if (_response != null)
                    {
                        if (_response.productos.Count <= 0)
                            serror = "No se han encontrado productos";
                    }
                }
            }
            );

            // The alert is awaited, so the overlay stays up until it is dismissed.
            if (serror != "")
            {
                await DisplayAlert("", serror, "OK");
            }

            lvproductos.ItemsSource = _response.productos;

            overlay.IsVisible = false;
        }

        private async void Ingresar_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;

            if (txtTexto.Text.Trim().Length > 0)
            {
                Mensaje1_request mreq = new Mensaje1_request();
                mreq.scovix = "";
                mreq.stexto = txtTexto.Text.Trim();
                // The sender's id and name come from stored preferences, and the recipient is the
                // page's chosen user. A missing name falls back to a generic label.
                mreq.siduserfrom = Preferences.Get("iduser", "");
                mreq.siduserto = GlobalVars.pasoIdUser;
                mreq.snameuserFrom = Preferences.Get("usrname", "Un usuario");

                string sresult = "", serror = "";
                // The request runs on a worker thread so the UI thread can draw the overlay set above.
                await Task.Run(() => HttpHelper.GenericHttpRequest("POST", GlobalVars.urlMensaje1, JsonConvert.SerializeObject(mreq), ref sresult, ref serror));

                // Success is judged only by an empty error text, not by the response body.
                if (serror == "")
                {
                    DisplayAlert("", "Tu solicitud ha sido enviada", "OK");

                    Navigation.PopModalAsync();
                }
                else
                    DisplayAlert("Error", serror, "OK");
            }
            else
                DisplayAlert("", "Debes capturar el texto de tu solicitud", "OK");

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Remembers the highlighted cell so the next tap can reset it, which keeps a single row
        /// highlighted.
        /// </summary>
        private ViewCell _lastCell = null;
        private void VCell_Tapped(object sender, EventArgs e)
        {
            var vcell = (ViewCell)sender;
            if (vcell.View != null)
            {
                if (_lastCell != null)
                    _lastCell.View.BackgroundColor = Color.Transparent;

                vcell.View.BackgroundColor = Color.Gainsboro;
                _lastCell = vcell;
            }
        }
    }
}
