/*
 * A registration page that switches its prompts between product and service wording and, on
 * submit, registers a user with a single product or service entry. Submission first gets the
 * device location, then checks the required fields in order. It then posts the request as JSON and
 * shows either an error alert or a welcome alert, and closes the modal page on success. The error
 * string serror is written inside the background task and read once the task has been awaited.
 */
using System;

using static Garlatix.Models.Users;
using Garlatix.Xam.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewRegistroPage : ContentPage
    {
        public NewRegistroPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both radio-button handlers share CheckTextos, so the labels follow whichever option is
        /// selected.
        /// </summary>
        private void rbproduct_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            CheckTextos();
        }
        private void rbservice_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            CheckTextos();
        }

        /// <summary>
        /// Any IsChecked value other than true, including an unset one, falls through to the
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

        /// <summary>
        /// The handler is async void, so every failure has to be caught inside it and shown as an
        /// alert rather than thrown.
        /// </summary>
        private async void Ingresar_Clicked(object sender, EventArgs e)
        {
            string serror = "";
            try
            {
                await Task.Run(async () =>
                {

                    // GetLatLon yields "error@lat,lon", for example "@19.4,-99.1", which gives
                    // serror "" and slatlon "19.4,-99.1". A non-empty error part skips all
                    // validation and is shown as the alert message.
                    string[] sresult = (await Garlatix.Xam.Helpers.Utils.GetLatLon()).Split('@');
                    serror = sresult[0].Trim();
                    string slatlon = sresult[1].Trim();
                    if (serror == "")
                    {
                        // With "19.4,-99.1", slat takes the text before the comma ("19.4") and
                        // slon the rest ("-99.1").
                        string slat = slatlon.Substring(0, slatlon.IndexOf(","));
                        string slon = slatlon.Substring(slatlon.IndexOf(",") + 1, slatlon.Length - (slatlon.IndexOf(",") + 1));

                        // The fields are checked in order (name, mail, password, product/service),
                        // so only the first empty one reports its message.
                        if ((txtname.Text ?? "").Trim().Length > 0)
                        {
                            if ((txtmail.Text ?? "").Trim().Length > 0)
                            {
                                if ((txtpwd.Text ?? "").Trim().Length > 0)
                                {
                                    if ((txtprodservName.Text ?? "").Trim().Length > 0)
                                    {
                                        RegisterUser_Request _request = new RegisterUser_Request();
                                        _request.susername = txtname.Text.Trim();
                                        _request.semail = txtmail.Text.Trim();
                                        _request.spwd = txtpwd.Text.Trim();
                                        // Delivery type defaults to 1, with 2 for electronic and 3
                                        // for physical. If both radio buttons were checked, the
                                        // later check makes it 3.
                                        int litipoentrega = 1;
                                        if (rbelectronico.IsChecked == true) { litipoentrega = 2; }
                                        if (rbfisico.IsChecked == true) { litipoentrega = 3; }
                                        List<UserProductoServicio> _listProductos = new List<UserProductoServicio>();
                                        // Type 1 is product and 2 is service. The whole "lat,lon"
                                        // string is stored rather than the split parts.
                                        _listProductos.Add(new UserProductoServicio()
                                        {
                                            snameprodserv = txtprodservName.Text.Trim(),
                                            itipoprodserv = (rbproduct.IsChecked == true ? 1 : 2),
                                            itipoentrega = litipoentrega,
                                            slatlon = slatlon
                                        });
                                        _request.prodserv = _listProductos;
                                        string sresponse = "";
                                        // serror is cleared so that only what the HTTP helper
                                        // reports counts as a failure.
                                        serror = "";
                                        // The helper returns both the response body and any error
                                        // text through the ref arguments.
                                        HttpHelper.GenericHttpRequest("POST", GlobalVars.urlRegistro, Newtonsoft.Json.JsonConvert.SerializeObject(_request), ref sresponse, ref serror);
                                        if (sresponse != "")
                                        {
                                            RegisterUser_Response _response = Newtonsoft.Json.JsonConvert.DeserializeObject<RegisterUser_Response>(sresponse);
                                            // An empty errormessage means success, and serror
                                            // stays empty.
                                            if (_response.errormessage == "")
                                            {

                                            }
                                            else
                                            {
                                                serror = _response.errormessage;
                                            }
                                        }
                                        else
                                        {
                                            // An empty response with no error from the helper
                                            // still gets a generic server-error message.
                                            if (serror == "") { serror = "Ocurrio un error en el servidor"; }
                                        }
                                    }
                                    else { serror = "Debes capturar tu producto o servicio"; }
                                }
                                else { serror = "Debes capturar una contraseña"; }
                            }
                            else { serror = "Debes capturar un usuario"; }
                        }
                        else { serror = "Debes capturar tu nombre"; }
                    }
                });

                // An empty serror is treated as success, whichever path left it empty.
                if (serror != "")
                {
                    await DisplayAlert("Error", "Ha ocurrido un error " + Environment.NewLine + serror, "OK");
                }
                else
                {
                    await DisplayAlert("", "Tu usuario ha sido registrado" + Environment.NewLine + "Bienvenido a GARLATIX", "OK");
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception Ex)
            {
                // Exceptions from the background task surface here, such as a location string
                // without '@' making sresult[1] out of range.
                await DisplayAlert("Error", "Ha ocurrido un error " + Environment.NewLine + Ex.Message, "OK");
            }
        }
    }
}
