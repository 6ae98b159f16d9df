/*
 * Lets the user register a product or a service at their current location. The radio buttons
 * switch the prompt texts between the product and service wording. Saving checks that a name was
 * typed and gets the location, then builds a request with the type, delivery mode and stored user
 * id. It posts that request as JSON and shows the outcome, closing this modal page on success. An
 * overlay stays visible while the save runs.
 */
using System;
using static Garlatix.Models.ProductosServicios;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProductoPage : ContentPage
    {
        public AddProductoPage()
        {
            InitializeComponent();
        }

        private void rbservice_StateChanged(object sender, StateChangedEventArgs e)
        {
            CheckTextos();
        }

        private void rbproduct_StateChanged(object sender, StateChangedEventArgs e)
        {
            CheckTextos();
        }

        /// <summary>
        /// Only rbproduct is read, so any state other than checked, including null, shows the
        /// service wording.
        /// </summary>
        private void CheckTextos()
        {
            if (rbproduct.IsChecked == true)
            {
                lblingresa.Text = "Ingresa el nombre de tu producto";
                lblhow.Text = "Cómo entregas tu producto?";
                txtprodservName.Placeholder = "Fruta y Verdura";
            }
            else
            {
                lblingresa.Text = "Ingresa el nombre de tu servicio";
                lblhow.Text = "Cómo entregas tu servicio?";
                txtprodservName.Placeholder = "Plomería";
            }
        }

        async private void Guardar_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            // A null name is treated as empty, and a name of only spaces is rejected.
            if ((txtprodservName.Text ?? "").Trim().Length > 0)
            {
                string serror = "";
                // The location result has the form "error@latlon". Any non-empty text before the
                // '@' stops the save and is shown as the alert.
                var sresult = (await Utils.GetLatLon()).Split('@');
                serror = sresult[0].Trim();
                var slatlon = sresult[1].Trim();
                if (serror != "")
                {
                    await DisplayAlert("Error", serror, "OK");
                }
                else 
                {
                    //se obtiene el tipo de entrega:
                    int litipoentrega = 1;
                    // Delivery defaults to 1. Electronic gives 2 and physical gives 3. Physical is
                    // tested last, so it wins if both are checked.
                    if (rbelectronico.IsChecked == true)
                    {
                        litipoentrega = 2;
                    }
                    if (rbfisico.IsChecked == true)
                    {
                        litipoentrega = 3;
                    }
                    // The product/service type is 1 for a product and 2 for a service. The user id
                    // is an empty string when none is stored.
                    NewProduct_request _request = new NewProduct_request
                    {
                        snameprodserv = txtprodservName.Text.Trim(),
                        slatlon = slatlon,
                        itipoprodserv = (rbproduct.IsChecked == true) ? 1: 2,
                        itipoentrega = litipoentrega,
                        siduser = Preferences.Get("iduser", "")
                    };
                    string sresponse = "";
                    // This clears the location error so that any message shown below comes only
                    // from the HTTP call.
                    serror = "";
                    HttpHelper.GenericHttpRequest("POST", GlobalVars.urlNewProduct, JsonConvert.SerializeObject(_request), ref sresponse, ref serror);
                    // An empty response body counts as a failed request, and the error that the
                    // request filled in is displayed.
                    if (sresponse != "")
                    {
                        NewProduct_response _response = JsonConvert.DeserializeObject<NewProduct_response>(sresponse);
                        // An empty errormessage from the server means the product was saved.
                        if (_response.errormessage == "")
                        {
                            string stypeprod = "servicio";
                            if (_request.itipoprodserv == 1) { stypeprod = "producto"; }
                            await DisplayAlert("", $"El {stypeprod} ha sido registrado", "OK");
                            await Navigation.PopModalAsync();
                        }
                        else
                        {
                            await DisplayAlert("", _response.errormessage, "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("", serror, "OK");
                    }
                }
            }
            else 
            {
                await DisplayAlert("", "Debe teclear el nombre del producto", "OK");
            }
            overlay.IsVisible = false;
        }
    }
}
