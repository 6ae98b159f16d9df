using System;
using System.Collections.Generic;
using System.Web;

namespace Garlatix.Models
{
    public class ProductosServicios
    {
        #region Clases

        #region Productos
        public class Productos_Request
        {
            public String siduser { get; set; }
        }

        public class Productos_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }

            /// <summary>
            /// Null until assigned.
            /// </summary>
            public List<Productos_Items> productos { get; set; }
        }

        public class Productos_Items
        {
            /// <summary>
            /// Same name and String type as the idprodserv in DeleteProduct_request.
            /// </summary>
            public String idprodserv { get; set; }
            public String siduser { get; set; }
            public String snameprodserv { get; set; }
            public String slatlon { get; set; }
            public String descprodserv { get; set; }

            public String stipoprodserv { get; set; }
            public String stipoentrega { get; set; }
        }
        #endregion

        #region NewProduct
        public class NewProduct_request
        {
            public String snameprodserv { get; set; }
            /// <summary>
            /// An int here, unlike the String stipoprodserv and stipoentrega on listed items, so
            /// these values default to 0 if never set.
            /// </summary>
            public int itipoprodserv { get; set; }
            public int itipoentrega { get; set; }
            
            public String slatlon { get; set; }
            public String siduser { get; set; }
        }

        public class NewProduct_response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
        }
        #endregion

        #region DeleteProduct
        public class DeleteProduct_request
        {
            public String idprodserv { get; set; }
            public String siduser { get; set; }
        }

        public class DeleteProduct_response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
        }
        #endregion
        #endregion
    }
}
