using System;
using System.Collections.Generic;
using System.Web;

namespace Garlatix.Models
{
    public class Solicitudes
    {
        #region Clases

        #region Solicitudes
        public class Solcitudes_Request
        {
            public String siduserfrom { get; set; }
            public String siduserto { get; set; }
            /// <summary>
            /// As a non-nullable int and Boolean, idstatus and isenviada always have a value (0 and
            /// false when unset), so a request cannot leave them blank.
            /// </summary>
            public int idstatus { get; set; }
            public Boolean isenviada { get; set; }
        }

        public class Solcitudes_Response
        {
            public List<Solcitudes_Item> solicitudes { get; set; }
            public String errormessage { get; set; }
            public Boolean success { get; set; }
        }

        public class Solcitudes_Item
        {
            public String idsolicitud { get; set; }
            public String siduserfrom { get; set; }
            public String siduserto { get; set; }
            public String snameuserfrom { get; set; }
            public String snameuserto { get; set; }
            public int idstatus { get; set; }
            /// <summary>
            /// Each item carries both the numeric idstatus and an sstatus string.
            /// </summary>
            public String sstatus { get; set; }
            public Boolean isenviada { get; set; }
            public String fecharegistro { get; set; }
            public String stexto { get; set; }
        }
        #endregion

        #endregion
    }
}
