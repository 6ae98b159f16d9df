using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using Syncfusion.XForms.Chat;
using Xamarin.Essentials;
using static Garlatix.Models.Mensajes;

namespace Garlatix.Xam.ViewModels
{
    public class ChatViewModel
    {
        public ChatViewModel()
        {
            CurrentUser = new Author() { Name = Preferences.Get("usrname", "") };
            GetMessages();
        }

        public ObservableCollection<object> Messages { get; } = new ObservableCollection<object>();

        // The signed-in user: messages from this author are shown as the user's own.
        public Author CurrentUser { get; set; }

        /// <summary>
        /// Loads the conversation of the request GlobalVars.pasoIdSolicitud; Enviadas and Recibidas
        /// set it before they open the chat.
        /// </summary>
        void GetMessages()
        {
            string siduser = Preferences.Get("iduser", "");
            GetChatMessages_Request _request = new GetChatMessages_Request()
            {
                idsolicitudmessage = GlobalVars.pasoIdSolicitud,
                siduser = siduser
            };
            string sresponse = "", serror = "";
            HttpHelper.GenericHttpRequest("POST", GlobalVars.urlGetChatMessages, JsonConvert.SerializeObject(_request), ref sresponse, ref serror);
            if (sresponse == "")
                return;

            GetChatMessages_Response _response = JsonConvert.DeserializeObject<GetChatMessages_Response>(sresponse);
            // messages is only filled when success is true.
            if (!_response.success)
                return;
            foreach (ChatMessage_Item _item in _response.messages)
            {
                DateTime.TryParse(_item.sfecha, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _fecha);
                Messages.Add(new TextMessage()
                {
                    Author = _item.siduserfrom == siduser ? CurrentUser : new Author() { Name = _item.snameuserfrom },
                    Text = _item.stexto,
                    DateTime = _fecha
                });
            }
        }
    }
}
