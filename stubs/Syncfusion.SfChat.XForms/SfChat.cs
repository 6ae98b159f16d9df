// Stand-in for Syncfusion's chat control (Syncfusion.SfChat.XForms), which NuGet does not serve:
// it keeps the bound messages and the current user, and has a composer of its own, an entry and a
// send button, that adds the typed text as a message from the current user.
using System;
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Chat
{
    public enum MessageShape
    {
        RoundedRectangle,
        Rectangle,
        DualTearDrop,
        TearDrop
    }

    public class Author
    {
        public string Name { get; set; }
    }

    public class TextMessage
    {
        public Author Author { get; set; }
        public string Text { get; set; }
        public DateTime DateTime { get; set; }
    }

    public class SendMessageEventArgs : EventArgs
    {
        public TextMessage Message { get; set; }
    }

    public class SfChat : ContentView
    {
        public static readonly BindableProperty MessagesProperty = BindableProperty.Create(nameof(Messages), typeof(IList), typeof(SfChat), null);
        public static readonly BindableProperty CurrentUserProperty = BindableProperty.Create(nameof(CurrentUser), typeof(Author), typeof(SfChat), null);

        // The message last scrolled to: a phone would bring it into view.
        object _messageInView;
        readonly Entry _editor = new Entry { StyleId = "mensaje", Placeholder = "Escribe un mensaje" };

        public SfChat()
        {
            SyncfusionLicenseProvider.CheckLicense();
            var sendButton = new Button { Text = "Enviar" };
            sendButton.Clicked += (sender, e) => Send();
            Content = new StackLayout { Children = { _editor, sendButton } };
        }

        public IList Messages
        {
            get { return (IList)GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }

        public Author CurrentUser
        {
            get { return (Author)GetValue(CurrentUserProperty); }
            set { SetValue(CurrentUserProperty, value); }
        }

        public bool ShowTimeBreak { get; set; }
        public bool ShowIncomingMessageTimestamp { get; set; }
        public bool ShowOutgoingMessageTimestamp { get; set; }
        public string IncomingMessageTimestampFormat { get; set; }
        public string OutgoingMessageTimestampFormat { get; set; }
        public MessageShape MessageShape { get; set; }


        public event EventHandler<SendMessageEventArgs> SendMessage;

        public void ScrollToMessage(object message)
        {
            _messageInView = message;
        }

        void Send()
        {
            if (string.IsNullOrWhiteSpace(_editor.Text))
                return;
            var message = new TextMessage { Author = CurrentUser, Text = _editor.Text, DateTime = DateTime.Now };
            Messages?.Add(message);
            SendMessage?.Invoke(this, new SendMessageEventArgs { Message = message });
            _editor.Text = "";
        }
    }
}
