using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using static Garlatix.Models.Maps;
using static Garlatix.Models.Mensajes;
using static Garlatix.Models.ProductosServicios;
using static Garlatix.Models.Solicitudes;
using static Garlatix.Models.Users;

namespace Garlatix.WebService
{
    /// <summary>
    /// Serves a Servicio's ten paths on the given address (127.0.0.1; port 0 takes a free one).
    /// </summary>
    public static class ServicioWeb
    {
        public static async Task<WebApplication> Start(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var servicio = new Servicio();

            Map<RegisterUser_Request>(app, "api/Users/RegisterUser", servicio.RegisterUser);
            Map<LoginUser_Request>(app, "api/Users/LoginUser", servicio.LoginUser);
            Map<Productos_Request>(app, "api/ProductosServicios/Productos", servicio.Productos);
            Map<NewProduct_request>(app, "api/ProductosServicios/NewProduct", servicio.NewProduct);
            Map<DeleteProduct_request>(app, "api/ProductosServicios/DeleteProduct", servicio.DeleteProduct);
            Map<Buscar_Request>(app, "api/Maps/Buscar", servicio.Buscar);
            Map<Mensaje1_request>(app, "api/Mensajes/Mensaje1", servicio.Mensaje1);
            Map<Solcitudes_Request>(app, "api/Solicitudes/Solicitudes", servicio.Solicitudes);
            Map<GetChatMessages_Request>(app, "api/Mensajes/GetChatMessages", servicio.GetChatMessages);
            Map<PosChatMessages_Request>(app, "api/Mensajes/PostChatMessages", servicio.PostChatMessages);

            await app.StartAsync();
            return app;
        }

        // The address the service listens on, with the port it was given.
        public static string Address(WebApplication app)
        {
            return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";
        }

        static void Map<TRequest>(WebApplication app, string path, Func<TRequest, object> handler)
        {
            app.MapPost("/" + path, async (HttpContext context) =>
            {
                string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                TRequest request = JsonConvert.DeserializeObject<TRequest>(body);
                if (request == null)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                context.Response.ContentType = "application/json; charset=utf-8";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(handler(request)));
            });
        }
    }
}
