// Stand-in for the app's web service, which is not here: the same paths and JSON shapes
// (Garlatix.Models), its data kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using static Garlatix.Models.Maps;
using static Garlatix.Models.Mensajes;
using static Garlatix.Models.ProductosServicios;
using static Garlatix.Models.Solicitudes;
using static Garlatix.Models.Users;

namespace Garlatix.WebService
{
    public class Servicio
    {
        class Usuario
        {
            public string Id, Nombre, Email, Pwd, Token, IdDevice;
        }

        class Producto
        {
            public string Id, IdUser, Nombre, LatLon;
            public int Tipo, Entrega;
        }

        class Mensaje
        {
            public string From, To, Fecha, Texto;
            public bool Leido;
        }

        class Solicitud
        {
            public string Id, From, To, Fecha, Texto;
            public int Status;
            public List<Mensaje> Mensajes = new List<Mensaje>();
        }

        static readonly string[] Tipos = { "", "Producto", "Servicio" };
        static readonly string[] Entregas = { "", "A domicilio", "Electrónicamente o en línea", "En mi ubicación actual" };
        static readonly string[] Estados = { "", "Pendiente" };

        readonly object _lock = new object();
        readonly List<Usuario> _usuarios = new List<Usuario>();
        readonly List<Producto> _productos = new List<Producto>();
        readonly List<Solicitud> _solicitudes = new List<Solicitud>();
        int _ultimoId;

        string NuevoId() => (++_ultimoId).ToString();
        static string Ahora() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Usuario BuscaUsuario(string id) => _usuarios.FirstOrDefault(u => u.Id == id);

        public RegisterUser_Response RegisterUser(RegisterUser_Request request)
        {
            lock (_lock)
            {
                if (string.IsNullOrWhiteSpace(request.susername))
                    return new RegisterUser_Response { errormessage = "Falta tu nombre" };
                if (string.IsNullOrWhiteSpace(request.semail))
                    return new RegisterUser_Response { errormessage = "Falta el usuario" };
                if (string.IsNullOrWhiteSpace(request.spwd))
                    return new RegisterUser_Response { errormessage = "Falta la contraseña" };
                if (_usuarios.Any(u => u.Email == request.semail))
                    return new RegisterUser_Response { errormessage = "El usuario " + request.semail + " ya está registrado" };

                var usuario = new Usuario { Id = NuevoId(), Nombre = request.susername, Email = request.semail, Pwd = request.spwd };
                _usuarios.Add(usuario);
                foreach (UserProductoServicio prodserv in request.prodserv ?? new List<UserProductoServicio>())
                    AgregaProducto(usuario.Id, prodserv.snameprodserv, prodserv.itipoprodserv, prodserv.itipoentrega, prodserv.slatlon);
                return new RegisterUser_Response { success = true, errormessage = "", siduser = usuario.Id };
            }
        }

        public LoginUser_Response LoginUser(LoginUser_Request request)
        {
            lock (_lock)
            {
                Usuario usuario = _usuarios.FirstOrDefault(u => u.Email == request.semail && u.Pwd == request.spwd);
                if (usuario == null)
                    return new LoginUser_Response { errormessage = "Usuario o contraseña incorrectos" };
                usuario.Token = request.stoken;
                usuario.IdDevice = request.siddevice;
                return new LoginUser_Response { success = true, errormessage = "", siduser = usuario.Id, susername = usuario.Nombre };
            }
        }

        public Productos_Response Productos(Productos_Request request)
        {
            lock (_lock)
            {
                return new Productos_Response
                {
                    success = true,
                    errormessage = "",
                    productos = _productos.Where(p => p.IdUser == request.siduser).Select(p => new Productos_Items
                    {
                        idprodserv = p.Id,
                        siduser = p.IdUser,
                        snameprodserv = p.Nombre,
                        slatlon = p.LatLon,
                        descprodserv = "",
                        stipoprodserv = Texto(Tipos, p.Tipo),
                        stipoentrega = Texto(Entregas, p.Entrega)
                    }).ToList()
                };
            }
        }

        public NewProduct_response NewProduct(NewProduct_request request)
        {
            lock (_lock)
            {
                if (BuscaUsuario(request.siduser) == null)
                    return new NewProduct_response { errormessage = "El usuario no existe" };
                if (string.IsNullOrWhiteSpace(request.snameprodserv))
                    return new NewProduct_response { errormessage = "Falta el nombre del producto o servicio" };
                AgregaProducto(request.siduser, request.snameprodserv, request.itipoprodserv, request.itipoentrega, request.slatlon);
                return new NewProduct_response { success = true, errormessage = "" };
            }
        }

        public DeleteProduct_response DeleteProduct(DeleteProduct_request request)
        {
            lock (_lock)
            {
                if (_productos.RemoveAll(p => p.Id == request.idprodserv && p.IdUser == request.siduser) == 0)
                    return new DeleteProduct_response { errormessage = "El producto no existe" };
                return new DeleteProduct_response { success = true, errormessage = "" };
            }
        }

        public Buscar_Response Buscar(Buscar_Request request)
        {
            lock (_lock)
            {
                string stexto = request.stexto ?? "";
                return new Buscar_Response
                {
                    success = true,
                    errormessage = "",
                    pins = _productos.Where(p => p.Nombre.IndexOf(stexto, StringComparison.OrdinalIgnoreCase) >= 0).Select(p => new PinItem
                    {
                        slat = (p.LatLon ?? "").Split(',')[0],
                        slon = (p.LatLon ?? "").Split(',').ElementAtOrDefault(1) ?? "",
                        Name = BuscaUsuario(p.IdUser).Nombre,
                        ProdServ = p.Nombre,
                        siduser = p.IdUser
                    }).ToList()
                };
            }
        }

        public Mensaje1_response Mensaje1(Mensaje1_request request)
        {
            lock (_lock)
            {
                if (BuscaUsuario(request.siduserfrom) == null || BuscaUsuario(request.siduserto) == null)
                    return new Mensaje1_response { errormessage = "El usuario no existe" };
                var solicitud = new Solicitud { Id = NuevoId(), From = request.siduserfrom, To = request.siduserto, Fecha = Ahora(), Texto = request.stexto, Status = 1 };
                solicitud.Mensajes.Add(new Mensaje { From = solicitud.From, To = solicitud.To, Fecha = solicitud.Fecha, Texto = request.stexto });
                _solicitudes.Add(solicitud);
                return new Mensaje1_response { success = true, errormessage = "" };
            }
        }

        public Solcitudes_Response Solicitudes(Solcitudes_Request request)
        {
            lock (_lock)
            {
                return new Solcitudes_Response
                {
                    success = true,
                    errormessage = "",
                    solicitudes = _solicitudes
                        .Where(s => request.isenviada ? s.From == request.siduserfrom : s.To == request.siduserto)
                        .Where(s => request.idstatus == 0 || s.Status == request.idstatus)
                        .Select(s => new Solcitudes_Item
                        {
                            idsolicitud = s.Id,
                            siduserfrom = s.From,
                            siduserto = s.To,
                            snameuserfrom = BuscaUsuario(s.From).Nombre,
                            snameuserto = BuscaUsuario(s.To).Nombre,
                            idstatus = s.Status,
                            sstatus = Texto(Estados, s.Status),
                            isenviada = request.isenviada,
                            fecharegistro = s.Fecha,
                            stexto = s.Texto
                        }).ToList()
                };
            }
        }

        public GetChatMessages_Response GetChatMessages(GetChatMessages_Request request)
        {
            lock (_lock)
            {
                Solicitud solicitud = _solicitudes.FirstOrDefault(s => s.Id == request.idsolicitudmessage);
                if (solicitud == null || (solicitud.From != request.siduser && solicitud.To != request.siduser))
                    return new GetChatMessages_Response { errormessage = "No participas en esa solicitud", messages = new List<ChatMessage_Item>() };

                var messages = new List<ChatMessage_Item>();
                foreach (Mensaje mensaje in solicitud.Mensajes)
                {
                    bool esNuevo = mensaje.To == request.siduser && !mensaje.Leido;
                    if (mensaje.To == request.siduser)
                        mensaje.Leido = true;
                    messages.Add(new ChatMessage_Item
                    {
                        siduserfrom = mensaje.From,
                        siduserto = mensaje.To,
                        snameuserfrom = BuscaUsuario(mensaje.From).Nombre,
                        snameuserto = BuscaUsuario(mensaje.To).Nombre,
                        sfecha = mensaje.Fecha,
                        stexto = mensaje.Texto,
                        bisnew = esNuevo
                    });
                }
                return new GetChatMessages_Response { success = true, errormessage = "", messages = messages };
            }
        }

        public PostChatMessages_Response PostChatMessages(PosChatMessages_Request request)
        {
            lock (_lock)
            {
                Solicitud solicitud = _solicitudes.FirstOrDefault(s => s.Id == request.idsolicitudmessage);
                if (solicitud == null || (solicitud.From != request.siduser && solicitud.To != request.siduser))
                    return new PostChatMessages_Response { errormessage = "No participas en esa solicitud" };
                string to = solicitud.From == request.siduser ? solicitud.To : solicitud.From;
                solicitud.Mensajes.Add(new Mensaje { From = request.siduser, To = to, Fecha = Ahora(), Texto = request.stexto });
                return new PostChatMessages_Response { success = true, errormessage = "" };
            }
        }

        void AgregaProducto(string idUser, string nombre, int tipo, int entrega, string latlon)
        {
            _productos.Add(new Producto { Id = NuevoId(), IdUser = idUser, Nombre = nombre, Tipo = tipo, Entrega = entrega, LatLon = latlon });
        }

        static string Texto(string[] textos, int valor) => valor > 0 && valor < textos.Length ? textos[valor] : "";
    }
}
