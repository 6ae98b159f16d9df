/*
 * Drives the app as a user would, through text commands (type, tap, menu, row, pin, answer, push),
 * and asserts on the screen text each one returns: page names in parentheses, alerts starting with
 * "** Alerta", and numbered list rows. Users are registered directly at the service with Registra,
 * then signed in through the login page. Enciende and Entra dispose the previous phone and open
 * the one for the named user, so what one user sends reaches another through the service.
 */
using System;
using Xamarin.Essentials;
using Xunit;

namespace Garlatix.Tests
{
    /// <summary>
    /// One test a job, run as a user would on the phone stand-in against the web-service stand-in.
    /// </summary>
    public sealed class TrabajosTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with an empty service
        /// and a new temporary folder.
        /// </summary>
        readonly Telefonos t = new Telefonos();

        public void Dispose()
        {
            t.Dispose();
        }

        [Fact]
        public void Inicio_SinUsuarioMuestraLogin_ConUsuarioGuardadoMuestraMainPage()
        {
            Assert.Contains("(LoginPage)", t.Enciende("ana"));

            // Storing an id and a name before the same user's phone is restarted makes the next
            // start skip the login page, and the menu shows the stored name.
            Preferences.Set("iduser", "7");
            Preferences.Set("usrname", "Ana Gómez");
            Assert.Contains("(HomePage)", t.Enciende("ana", Telefonos.CDMX));
            Assert.Contains("Ana Gómez", t.Do("menu"));
        }

        [Fact]
        public void Entrar()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Enciende("ana", Telefonos.CDMX);

            // The alerts come in order: missing user, then missing password, then wrong password.
            // Each must be closed with "answer OK" before the next input.
            Assert.Contains("** Alerta: Debes capturar el usuario con el que te registraste", t.Do("tap Ingresar"));
            Assert.Contains("** Alerta: Debes capturar la contraseña", t.Do("answer OK", "type txtuser ana", "tap Ingresar"));
            Assert.Contains("** Alerta: Usuario o contraseña incorrectos", t.Do("answer OK", "type txtpwd mala", "tap Ingresar"));
            // A rejected sign-in stores no id. The accepted one below stores both the id and the
            // registered name.
            Assert.Equal("", Preferences.Get("iduser", ""));

            Assert.Contains("(HomePage)", t.Do("answer OK", "type txtpwd secreto", "tap Ingresar"));
            Assert.NotEqual("", Preferences.Get("iduser", ""));
            Assert.Equal("Ana Gómez", Preferences.Get("usrname", ""));
        }

        [Fact]
        public void Registro()
        {
            t.Enciende("ana", Telefonos.CDMX);
            string pantalla = t.Do("tap Registrate", "tap Servicio");
            Assert.Contains("Ingresa el nombre de tu servicio", pantalla);
            Assert.Contains("Cómo entregas tu servicio?", pantalla);
            // Saving with every field empty reports the missing name.
            Assert.Contains("Debes capturar tu nombre", t.Do("tap Guardar"));

            // The delivery option "En mi ubicación actual" takes the phone's location, which is
            // CDMX here.
            pantalla = t.Do("answer OK", "type txtname Ana Gómez", "type txtmail ana", "type txtpwd secreto",
                "type txtprodservName Clases", "tap En mi ubicación actual", "tap Guardar");
            Assert.Contains("** Alerta: Tu usuario ha sido registrado", pantalla);
            Assert.Contains("(LoginPage)", t.Do("answer OK"));
            t.Do("type txtuser ana", "type txtpwd secreto", "tap Ingresar");
            // The row shows the product name, the delivery option and the kind (Servicio) as they
            // were chosen on the form.
            Assert.Contains("1. Clases | Entrega: En mi ubicación actual | Servicio", t.Do("menu Mis Productos / Servicios"));

            // Beto's phone is started with no location, so the save fails on the location even
            // though only the name was typed.
            t.Enciende("beto");
            Assert.Contains("No se pudo obtener tu ubicación", t.Do("tap Registrate", "type txtname Beto", "tap Guardar"));
        }

        [Fact]
        public void Menu()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Entra("ana", "secreto");

            // The first tap opens the Solicitudes group and shows its sub-items. The second tap
            // closes it again.
            string pantalla = t.Do("menu Solicitudes");
            Assert.Contains("Solicitudes <flecha_arriba.png>", pantalla);
            Assert.Contains("- Enviadas", pantalla);
            Assert.DoesNotContain("- Enviadas", t.Do("menu Solicitudes"));
            Assert.Contains("(TransaccionesPage)", t.Do("menu Mis Intercambios"));
            Assert.Contains("(EnviadasPage)", t.Do("menu Solicitudes", "menu Enviadas"));

            // Responde closes any alert left open so that the Salir tap reaches the menu. Signing
            // out clears the stored id.
            t.Responde();
            Assert.Contains("(LoginPage)", t.Do("menu Salir"));
            Assert.Equal("", Preferences.Get("iduser", ""));
        }

        [Fact]
        public void Mapa()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Registra("Carlos", "carlos", "pw", "Clases de matemáticas");
            t.Registra("Beto", "beto", "pw", "Pan");
            t.Entra("beto", "pw");

            // A failed search is shown, and then the overlay goes away.
            Preferences.Set("webservice", t.Url + "otro/");
            // With the service preference pointing at a wrong path, the search alert carries the
            // prefix "Error:".
            Assert.Contains("** Alerta: Error: El servicio respondió con el error 404", t.Do("type txtbuscar MAT", "tap Buscar"));
            // The preference is restored before the alert is closed, and the loading overlay must
            // be gone afterwards.
            Preferences.Set("webservice", t.Url);
            Assert.DoesNotContain("Cargando...", t.Do("answer OK"));

            // The search text MAT is still typed. It matches "Tomates" and "Clases de
            // matemáticas", but not Beto's own "Pan", so two pins come back, numbered in
            // registration order.
            string pantalla = t.Do("tap Buscar");
            Assert.Contains("Mapa: 2 pines", pantalla);
            Assert.Contains("1. Ana Gómez — Tomates", pantalla);
            Assert.Contains("2. Carlos — Clases de matemáticas", pantalla);

            pantalla = t.Do("pin 1");
            Assert.Contains("(IniciaTruePage1)", pantalla);
            Assert.Contains("Ana Gómez", pantalla);
            // Registra sends itipoentrega 1 and itipoprodserv 1, which show here as "A domicilio"
            // and "Producto".
            Assert.Contains("1. Tomates | Entrega: A domicilio | Producto", pantalla);
            Assert.Contains("Debes capturar el texto de tu solicitud", t.Do("tap Enviar solicitud"));
            // An empty request text is rejected first. Once the alert is closed and text is typed,
            // the request is sent.
            Assert.Contains("Tu solicitud ha sido enviada", t.Do("answer OK", "type txtTexto Te cambio pan por tomates", "tap Enviar solicitud"));

            t.Entra("ana", "secreto");
            // Ana sees the request among those she received, with Beto as sender.
            Assert.Contains("1. Te cambio pan por tomates | Beto", t.Do("menu Solicitudes", "menu Recibidas"));
        }

        [Fact]
        public void MisProductos()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Entra("ana", "secreto");
            t.Do("menu Mis Productos / Servicios", "tap Agregar");
            // A new product with no name is rejected.
            Assert.Contains("Debe teclear el nombre del producto", t.Do("tap Guardar"));

            string pantalla = t.Do("answer OK", "tap Servicio", "type txtprodservName Plomería", "tap Electrónicamente o en línea", "tap Guardar");
            Assert.Contains("El servicio ha sido registrado", pantalla);
            // The new service is listed after Tomates, as row 2.
            Assert.Contains("2. Plomería | Entrega: Electrónicamente o en línea | Servicio", t.Do("answer OK"));

            Assert.Contains("Desea eliminar el Producto Tomates?", t.Do("row lvproductos 1"));
            // Answering NO keeps the product. Answering SI deletes it, and Plomería then moves up
            // to row 1.
            Assert.Contains("1. Tomates", t.Do("answer NO"));
            Assert.Contains("El Producto Tomates ha sido eliminado", t.Do("row lvproductos 1", "answer SI"));
            pantalla = t.Do("answer OK");
            Assert.Contains("1. Plomería", pantalla);
            Assert.DoesNotContain("Tomates", pantalla);
        }

        [Fact]
        public void SolicitudesYChat()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Registra("Beto", "beto", "pw", "Pan");
            t.Entra("beto", "pw");
            // In one chain Beto searches, opens Ana's pin, sends the request and closes the
            // confirmation.
            t.Do("type txtbuscar Tomates", "tap Buscar", "pin 1", "type txtTexto Te cambio pan por tomates", "tap Enviar solicitud", "answer OK");

            Assert.Contains("1. Te cambio pan por tomates | Ana Gómez", t.Do("menu Solicitudes", "menu Enviadas"));
            // Opening a sent request shows the chat, with the request text as Beto's first
            // message.
            Assert.Contains("Beto: Te cambio pan por tomates", t.Do("row lvsolicitudes 1"));
            t.Do("type mensaje ¿Trato?", "tap Enviar");
            // Only the ¿Sigues? send goes to the wrong path. The checks below look at messages
            // sent before it and after it.
            Preferences.Set("webservice", t.Url + "otro/");
            Assert.Contains("** Alerta: Error: El servicio respondió con el error 404", t.Do("type mensaje ¿Sigues?", "tap Enviar"));

            t.Entra("ana", "secreto");
            Assert.Contains("1. Te cambio pan por tomates | Beto", t.Do("menu Solicitudes", "menu Recibidas"));
            string pantalla = t.Do("row lvsolicitudes 1");
            Assert.Contains("(ChatPage)", pantalla);
            Assert.Contains("Beto: Te cambio pan por tomates", pantalla);
            Assert.Contains("Beto: ¿Trato?", pantalla);
            // Ana's reply appears on her screen right after sending, and Beto sees it on his next
            // sign-in.
            Assert.Contains("Ana Gómez: Sí", t.Do("type mensaje Sí", "tap Enviar"));

            t.Entra("beto", "pw");
            Assert.Contains("Ana Gómez: Sí", t.Do("menu Solicitudes", "menu Enviadas", "row lvsolicitudes 1"));
        }

        [Fact]
        public void AvisoPush_ConMainPageAbreRecibidas()
        {
            t.Registra("Ana Gómez", "ana", "secreto", "Tomates");
            t.Enciende("ana", Telefonos.CDMX);
            // A push received before signing in leaves the login page in place. After signing in,
            // the same push opens the received requests.
            Assert.Contains("(LoginPage)", t.Do("push Beto te envió una solicitud"));

            t.Do("type txtuser ana", "type txtpwd secreto", "tap Ingresar");
            Assert.Contains("(RecibidasPage)", t.Do("push Beto te envió una solicitud"));
        }
    }
}
