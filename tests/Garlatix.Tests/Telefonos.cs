using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Garlatix.WebService;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xunit;
using static Garlatix.Models.Users;

// The app runs on one phone at a time, as Xamarin.Forms keeps its platform in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garlatix.Tests
{
    /// <summary>
    /// A web-service stand-in on a free port, and the phone that each user of a test picks up in
    /// turn, each with a Preferences file of its own.
    /// </summary>
    public sealed class Telefonos : IDisposable
    {
        public static readonly Location CDMX = new Location(19.4326, -99.1332);

        readonly WebApplication _servicio = ServicioWeb.Start("http://127.0.0.1:0").GetAwaiter().GetResult();
        readonly string _carpeta = Directory.CreateTempSubdirectory("garlatix").FullName;
        Phone.Phone _phone;

        public string Url => ServicioWeb.Address(_servicio);

        // Switches on the phone of a user (a new one the first time) and answers its first screen.
        public string Enciende(string usuario, Location ubicacion = null, string servicio = null)
        {
            _phone?.Dispose();
            _phone = new Phone.Phone(servicio ?? Url, Path.Combine(_carpeta, usuario + ".json"), ubicacion);
            return _phone.Do("show");
        }

        public string Do(params string[] comandos)
        {
            string pantalla = "";
            foreach (string comando in comandos)
                pantalla = _phone.Do(comando);
            return pantalla;
        }

        // Answers each open alert with its only button, and answers the screen then shown.
        public string Responde()
        {
            string pantalla = Do("show");
            while (pantalla.Contains("** Alerta"))
                pantalla = Do("answer OK");
            return pantalla;
        }

        // A user registered straight at the service, with one product at Mexico City.
        public void Registra(string nombre, string usuario, string pwd, string producto)
        {
            var request = new RegisterUser_Request
            {
                susername = nombre,
                semail = usuario,
                spwd = pwd,
                prodserv = new() { new UserProductoServicio { snameprodserv = producto, itipoprodserv = 1, itipoentrega = 1, slatlon = "19.4326,-99.1332" } }
            };
            using var client = new HttpClient();
            var response = client.PostAsync(Url + "api/Users/RegisterUser", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")).Result;
            Assert.Contains("\"success\":true", response.Content.ReadAsStringAsync().Result);
        }

        // Switches on the user's phone and signs in.
        public string Entra(string usuario, string pwd, Location ubicacion = null)
        {
            Enciende(usuario, ubicacion ?? CDMX);
            return Do("type txtuser " + usuario, "type txtpwd " + pwd, "tap Ingresar");
        }

        public void Dispose()
        {
            _phone?.Dispose();
            _servicio.DisposeAsync().AsTask().Wait();
            Directory.Delete(_carpeta, true);
        }
    }
}
