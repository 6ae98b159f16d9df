using System;
using System.Collections.Generic;
using System.Web;

namespace Garlatix.Models
{
    public class Mensajes
    {
        #region Clases
        #region Mensaje1
        public class Mensaje1_request
        {
            public String siduserfrom { get; set; }
            public String siduserto { get; set; }
            public String scovix { get; set; }
            public String stexto { get; set; }
            public String snameuserFrom { get; set; }
        }

        public class Mensaje1_response
        {
            /// <summary>
            /// Every response class in this file pairs success with errormessage, but nothing here
            /// ties them together, so a false flag with a null message can occur.
            /// </summary>
            public Boolean success { get; set; }
            public String errormessage { get; set; }
        }
        #endregion


        #region SolicitudPush

        public class SolicitudPush
        {
            public String message { get; set; }
            public String title { get; set; }
        }

        #endregion

        #region GetChatMessages
        public class GetChatMessages_Request
        {
            public String idsolicitudmessage { get; set; }
            public String siduser { get; set; }
        }

        public class GetChatMessages_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
            /// <summary>
            /// Null until assigned, because nothing in these classes initialises it.
            /// </summary>
            public List<ChatMessage_Item> messages { get; set; }
        }

        public class ChatMessage_Item
        {
            public String siduserfrom { get; set; }
            public String siduserto { get; set; }
            public String snameuserfrom { get; set; }
            public String snameuserto { get; set; }
            /// <summary>
            /// Kept as a String, so any date formatting and parsing happens outside these types.
            /// </summary>
            public String sfecha { get; set; }
            public String stexto { get; set; }
            /// <summary>
            /// Defaults to false when not set.
            /// </summary>
            public Boolean bisnew { get; set; }
        }
        #endregion

        #region PostChatMessages
        public class PosChatMessages_Request
        {
            public String idsolicitudmessage { get; set; }
            public String siduser { get; set; }
            public String stexto { get; set; }
        }

        public class PostChatMessages_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
        }
        #endregion
        #endregion
    }
}
