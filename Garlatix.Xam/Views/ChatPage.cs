/*
 * Lets the user send chat messages about a request and keeps the chat view scrolled to the newest
 * message. Typing a message posts it as JSON to the server, tagged with the request id held in
 * GlobalVars and the user id saved in preferences. A behavior attached to the page watches the
 * view model's message collection and scrolls the chat control to each message as it is added.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garlatix.Models;
using static Garlatix.Models.Mensajes;
using static Garlatix.Models.Solicitudes;
using Garlatix.Xam.Helpers;
using Newtonsoft.Json;
using Syncfusion.XForms.Chat;
using Xamarin.Essentials;

namespace Garlatix.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        public ChatPage(Solcitudes_Item _item)
        {
            InitializeComponent();
            // The page shows the sfChat control as its whole content.
            this.Content = sfChat;
        }

        private async void sfChat_SendMessage(object sender, SendMessageEventArgs e)
        {
            // If no "iduser" preference has been saved, the user id is sent as an empty string.
            PosChatMessages_Request _request = new PosChatMessages_Request()
            {
                idsolicitudmessage = GlobalVars.pasoIdSolicitud,
                siduser = Preferences.Get("iduser", ""),
                stexto = e.Message.Text
            };

            string serror = "";

            string sresponse = "";

            // Sends the request as JSON on a worker thread; the server's reply comes back in
            // sresponse and the reason of a failure in serror, which the user is shown.
            await Task.Run(() => HttpHelper.GenericHttpRequest("POST", GlobalVars.urlPostChatMessages, JsonConvert.SerializeObject(_request), ref sresponse, ref serror));
            // An empty serror means no failure was reported; the reply in sresponse is not read
            // here.
            if (serror != "")
                await DisplayAlert("Error", serror, "OK");
        }
    }

    /// <summary>
    /// Attaching finds the page's chat control and view model by name and subscribes to message
    /// changes; detaching undoes this.
    /// </summary>
    public class ChatPageBehavior : Behavior<ChatPage>
    {
        SfChat sfChat;
        ViewModels.ChatViewModel viewModel;

        protected override void OnAttachedTo(ChatPage bindable)
        {
            this.sfChat = bindable.FindByName<SfChat>("sfChat");
            this.viewModel = bindable.FindByName<ViewModels.ChatViewModel>("viewModel");
            this.viewModel.Messages.CollectionChanged += Messages_CollectionChanged;
            base.OnAttachedTo(bindable);
        }

        private async void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions cause scrolling; removals, moves and resets are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Items are scrolled to in the order they were added, so after a batch the last
                // one is in view.
                foreach (object chatItem in e.NewItems)
                {
                    // delay to provide smooth scrolling of items
                    await Task.Delay(1);
                    this.sfChat.ScrollToMessage(chatItem);
                }
            }
        }

        protected override void OnDetachingFrom(ChatPage bindable)
        {
            // The handler is removed before the fields are cleared, because it uses sfChat.
            this.viewModel.Messages.CollectionChanged -= Messages_CollectionChanged;
            this.sfChat = null;
            this.viewModel = null;
            base.OnDetachingFrom(bindable);
        }
    }
}
