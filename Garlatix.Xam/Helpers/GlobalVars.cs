using Xamarin.Essentials;

namespace Garlatix.Xam.Helpers
{
    public static class GlobalVars
    {
        // Each address is read when it is used, so a changed "webservice" setting takes effect at
        // once.
        public static string urlLogin => Preferences.Get("webservice", "") + "api/Users/LoginUser";
        public static string urlRegistro => Preferences.Get("webservice", "") + "api/Users/RegisterUser";
        public static string urlBuscaMapa => Preferences.Get("webservice", "") + "api/Maps/Buscar";
        public static string urlGetProductos => Preferences.Get("webservice", "") + "api/ProductosServicios/Productos";
        public static string urlNewProduct => Preferences.Get("webservice", "") + "api/ProductosServicios/NewProduct";
        public static string urlDeleteProduct => Preferences.Get("webservice", "") + "api/ProductosServicios/DeleteProduct";
        public static string urlGetSolicitudes => Preferences.Get("webservice", "") + "api/Solicitudes/Solicitudes";
        public static string urlMensaje1 => Preferences.Get("webservice", "") + "api/Mensajes/Mensaje1";
        public static string urlGetChatMessages => Preferences.Get("webservice", "") + "api/Mensajes/GetChatMessages";
        public static string urlPostChatMessages => Preferences.Get("webservice", "") + "api/Mensajes/PostChatMessages";

        // Values handed from one page to the next: the provider chosen on the map and the request
        // whose chat is opened.
        public static string pasoIdUser = "";
        public static string pasoNombreUser = "";
        public static string pasoIdSolicitud = "";
    }
}
