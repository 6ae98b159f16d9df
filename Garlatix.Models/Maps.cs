/*
 * Defines the request and response shapes for a search: Buscar_Request carries a siduser and a
 * text string, and Buscar_Response returns a success flag, an error message and a list of PinItem
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Garlatix.Models
{
    public class Maps
    {
        #region Constructor
        public Maps()
        {
        }
        #endregion

        #region Clases


        #region Buscar

        public class Buscar_Request
        {
            public String siduser { get; set; }
            public String stexto { get; set; }
        }


        public class Buscar_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }

            /// <summary>
            /// Null until assigned, since no constructor here creates an empty list.
            /// </summary>
            public List<PinItem> pins { get; set; }
        }

        public class PinItem
        {
            public String slat { get; set; }
            /// <summary>
            /// slat and slon are two separate strings, whereas product items elsewhere hold a
            /// single slatlon string.
            /// </summary>
            public String slon { get; set; }
            public String Name { get; set; }
            public String ProdServ { get; set; }
            public String siduser { get; set; }
        }
        #endregion
        #endregion
    }
}
