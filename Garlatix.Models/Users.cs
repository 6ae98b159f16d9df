using System;
using System.Collections.Generic;
using System.Web;

namespace Garlatix.Models
{
    public class Users
    {
        #region Clases
        #region RegisterUser
        public class RegisterUser_Request
        {
            public String susername { get; set; }
            public String semail { get; set; }
            public String spwd { get; set; }
            /// <summary>
            /// Each UserProductoServicio has the same int type codes, snameprodserv and slatlon as
            /// NewProduct_request, but no siduser.
            /// </summary>
            public List<UserProductoServicio> prodserv { get; set; }
        }

        public class UserProductoServicio
        {
            public int itipoprodserv { get; set; }
            public String snameprodserv { get; set; }
            public int itipoentrega { get; set; }
            public String slatlon { get; set; }
        }

        public class RegisterUser_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
            public String siduser { get; set; }
        }
        #endregion

        #region LoginUser
        public class LoginUser_Request
        {
            public String semail { get; set; }
            public String spwd { get; set; }
            /// <summary>
            /// stoken and siddevice are sent with the credentials on login, and nothing in these
            /// types requires them to be set.
            /// </summary>
            public String stoken { get; set; }
            public String siddevice { get; set; }
        }

        public class LoginUser_Response
        {
            public Boolean success { get; set; }
            public String errormessage { get; set; }
            /// <summary>
            /// LoginUser_Response adds susername alongside siduser, which RegisterUser_Response
            /// does not.
            /// </summary>
            public String siduser { get; set; }
            public String susername { get; set; }
        }
        #endregion
        #endregion
    }
}
