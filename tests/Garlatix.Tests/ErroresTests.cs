/*
 * Checks that signing in shows an alert giving the reason when the service cannot be used: first
 * when nothing listens at the address, then when the service answers with HTTP 404. xUnit builds a
 * new instance for each test and disposes it afterwards, so each run gets its own Telefonos.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Garlatix.Tests
{
    /// <summary>
    /// The failures of the web service that the pages show to the user.
    /// </summary>
    public sealed class ErroresTests : IDisposable
    {
        readonly Telefonos t = new Telefonos();

        public void Dispose()
        {
            t.Dispose();
        }

        [Fact]
        public void Entrar_SinServicioOConUnErrorDelServicio_MuestraLaRazon()
        {
            // Port 0 makes the system pick a free port, and stopping the listener at once leaves
            // that port without a listener, so the connection is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int puertoCerrado = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            t.Enciende("ana", Telefonos.CDMX, "http://127.0.0.1:" + puertoCerrado + "/");
            Assert.Contains("** Alerta: No se pudo conectar con el servicio", t.Do("type txtuser ana", "type txtpwd secreto", "tap Ingresar"));

            // The running service, reached under an extra path segment, answers 404 to the sign-in
            // call.
            t.Enciende("ana", Telefonos.CDMX, t.Url + "otro/");
            Assert.Contains("** Alerta: El servicio respondió con el error 404", t.Do("type txtuser ana", "type txtpwd secreto", "tap Ingresar"));
        }
    }
}
