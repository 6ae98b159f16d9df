/*
 * Shows the current user's products and services in a list and lets the user delete one by tapping
 * it. Loading and deleting each post a JSON request through HttpHelper inside Task.Run, then
 * return to the UI thread to show any error and update the list. An overlay stays visible while a
 * request runs. GetProductos shows and hides it, and the delete handler hides it itself only when
 * it does not reload. The list loads on construction, each time the page appears, and after a
 * successful delete.
 */
using static Garlatix.Models.ProductosServicios;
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
    public partial class MisProductoServiciosPage : ContentPage
    {
        /// <summary>
        /// Holds the last highlighted cell so the next tap can reset its background.
        /// </summary>
        ViewCell _lastCell = null;
        
        public MisProductoServiciosPage()
        {
            InitializeComponent();
            GetProductos();
        }

        /// <summary>
        /// The list is cleared before the request, so an error still leaves whatever _response
        /// holds bound afterwards.
        /// </summary>
        protected async void GetProductos()
        {
            overlay.IsVisible = true;
            Productos_Response _response = new Productos_Response();
            lvproductos.ItemsSource = null;
            string serror = string.Empty;

            // serror and _response are captured by the lambda, so values set on the background
            // thread are read after the await.
            await Task.Run(() =>
            {
                string _res = string.Empty;
                // The user id comes from Preferences, with an empty string when no "iduser" key is
                // stored.
                Productos_Request _request = new Productos_Request { siduser = Preferences.Get("iduser", "") };

                HttpHelper.GenericHttpRequest("POST", GlobalVars.urlGetProductos, JsonConvert.SerializeObject(_request), ref _res, ref serror);
                // An empty reply skips deserializing, leaving the freshly constructed
                // Productos_Response in place.
                if (_res != "")
                {
                    _response = JsonConvert.DeserializeObject<Productos_Response>(_res);
                    if (_response != null)
                    {
                        if (_response.productos.Count <= 0)
                        {
                            serror = "No se han encontrado productos";
                        }
                    }
                }
            });


            // A load error and an empty product list both show one alert before binding.
            if (serror != "")
            {
                await DisplayAlert("", serror, "OK");
            }
            lvproductos.ItemsSource = _response.productos;

            overlay.IsVisible = false;
        }

        /// <summary>
        /// Reloading here refreshes the list when the page comes back into view, such as after the
        /// modal AddProductoPage is closed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetProductos();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new AddProductoPage());
        }

        /// <summary>
        /// Only one cell is highlighted at a time: the previous one goes Transparent before the
        /// tapped one turns Gainsboro.
        /// </summary>
        void VCell_Tapped(object sender, EventArgs e)
        {
            var viewcell = (ViewCell)sender;
            if (viewcell.View != null)
            {
                if (_lastCell != null)
                {
                    _lastCell.View.BackgroundColor = Color.Transparent;
                }

                viewcell.View.BackgroundColor = Color.Gainsboro;
                _lastCell = viewcell;
            }
        }

        private async void lvproductos_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var _item = (Productos_Items)e.Item;
            if (_item != null)
            {
                string serror = "";

                string smessageAlert = "Desea eliminar el " + _item.stipoprodserv + " " + _item.snameprodserv + "?";
                // DisplayAlert returns true for "SI", so nothing is sent when the user answers
                // "NO".
                bool result = await DisplayAlert("", smessageAlert, "SI", "NO");
                if (result)
                {
                    overlay.IsVisible = true;

                    await Task.Run(async () =>
                    {
                        DeleteProduct_request _request = new DeleteProduct_request
                        {
                            idprodserv = _item.idprodserv,
                            siduser = _item.siduser
                        };

                        string sresponse = "";
                        HttpHelper.GenericHttpRequest("POST", GlobalVars.urlDeleteProduct, JsonConvert.SerializeObject(_request), ref sresponse, ref serror);

                        // A transport error in serror skips parsing, and otherwise a false success
                        // flag copies the server's errormessage into serror.
                        if (serror == "")
                        {
                            DeleteProduct_response _response = JsonConvert.DeserializeObject<DeleteProduct_response>(sresponse);
                            if (!_response.success)
                            {
                                serror = _response.errormessage;
                            }
                        }
                    });

                    if(serror!="")
                    {
                        await DisplayAlert("Error", serror, "OK");
                    } else
                    {
                        await DisplayAlert("", "El " +_item.stipoprodserv + " " + _item.snameprodserv  + " ha sido eliminado" , "OK");
                        // Reloads so the deleted item leaves the list; GetProductos hides the overlay
                        // when the list is loaded.
                        GetProductos();
                        // Returning here leaves the overlay visible until GetProductos finishes
                        // and hides it.
                        return;
                    }
                }
            }

            // Reached on "NO", a delete error, or a null item, all of which hide the overlay.
            overlay.IsVisible = false;
        }
    }
}
