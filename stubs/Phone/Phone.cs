// Stand-in for the phone that hosts the app: it does a platform's part for Xamarin.Forms (main
// thread, shown pages, Appearing and Disappearing, alerts), shows the app's screen as text, and
// takes taps and typing as commands, from standard input or from code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Garlatix.Xam;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Garlatix.Phone
{
    public sealed class Phone : IDisposable
    {
        public const string DefaultWebService = "http://127.0.0.1:5080/";

        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(100);
        static readonly TimeSpan LongQuiet = TimeSpan.FromSeconds(1);
        static int _httpInFlight;

        readonly MainThread _main = new MainThread();
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        List<Page> _shown = new List<Page>();
        App _app;

        static Phone()
        {
            // Requests the app has sent and not yet had answered: while any is open, the app is busy.
            ActivitySource.AddActivityListener(new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStarted = activity => Interlocked.Increment(ref _httpInFlight),
                ActivityStopped = activity => Interlocked.Decrement(ref _httpInFlight)
            });
        }

        /// <summary>
        /// Switches the phone on and starts the app: the web service's address is written into
        /// Preferences first, and the device's position is set when given.
        /// </summary>
        public Phone(string webService, string preferencesFile, Location location)
        {
            Preferences.FilePath = preferencesFile;
            Preferences.Set("webservice", webService);
            Geolocation.DeviceLocation = location;

            Device.PlatformServices = new PlatformServices(_main);
            Device.Info = new PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                lock (_alerts)
                    _alerts.Add(alert);
            });

            _main.Invoke(() => _app = new App());
            Settle();
        }

        /// <summary>
        /// Runs one command as the user would, waits for the app to settle, and answers what the
        /// screen then shows, after the command's own message if it has one.
        /// </summary>
        public string Do(string command)
        {
            string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string said;
            try
            {
                said = _main.Invoke(() => Run(verb, rest));
            }
            catch (Exception ex)
            {
                said = "¡La app falló! " + ex.GetType().Name + ": " + ex.Message;
            }
            Settle();
            string screen = _main.Invoke(Show);
            return said == "" ? screen : said + Environment.NewLine + screen;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<object, string>(_app, App.NotificationReceivedKey);
            _main.Stop();
        }

        string Run(string verb, string rest)
        {
            AlertArguments alert = OpenAlert();
            if (alert != null && verb != "answer" && verb != "show" && verb != "push")
                return "Hay una alerta abierta: respóndela con answer";
            switch (verb)
            {
                case "show":
                    return "";
                case "type":
                    string[] nameAndText = rest.Split(' ', 2);
                    var input = OnScreen().OfType<InputView>().FirstOrDefault(view => view.StyleId == nameAndText[0]);
                    if (input == null)
                        return NotOnScreen(nameAndText[0]);
                    input.Text = nameAndText.Length > 1 ? nameAndText[1] : "";
                    return "";
                case "tap":
                    Element target = OnScreen().FirstOrDefault(element =>
                        (element is Button button && (button.StyleId == rest || button.Text == rest))
                        || (element is SfRadioButton radio && (radio.StyleId == rest || radio.Text == rest)));
                    if (target is Button tapped)
                        tapped.SendClicked();
                    else if (target is SfRadioButton checkedRadio)
                        checkedRadio.IsChecked = true;
                    else
                        return NotOnScreen(rest);
                    return "";
                case "row":
                    return TapRow(rest);
                case "pin":
                    var map = OnScreen().OfType<Map>().FirstOrDefault();
                    if (map == null || !int.TryParse(rest, out int pin) || pin < 1 || pin > map.Pins.Count)
                        return NotOnScreen("pin " + rest);
                    map.Pins[pin - 1].SendInfoWindowClick();
                    return "";
                case "menu":
                    return TapMenu(rest);
                case "answer":
                    if (alert == null || (rest != alert.Accept && rest != alert.Cancel))
                        return NotOnScreen(rest);
                    lock (_alerts)
                        _alerts.Remove(alert);
                    alert.SetResult(rest == alert.Accept);
                    return "";
                case "back":
                    // The back button closes the page on top unless the page handles it itself.
                    Page top = OpenModal();
                    if (top == null || top.SendBackButtonPressed())
                        return "";
                    _app.MainPage.Navigation.PopModalAsync();
                    return "";
                case "push":
                    MessagingCenter.Send<object, string>(this, App.NotificationReceivedKey, rest);
                    return "";
                default:
                    return "Comandos: type NOMBRE TEXTO, tap NOMBRE, row LISTA N, pin N, menu [TEXTO], answer BOTÓN, back, push TEXTO, show, quit";
            }
        }

        string TapRow(string rest)
        {
            string[] listAndRow = rest.Split(' ');
            var list = OnScreen().OfType<ListView>().FirstOrDefault(view => view.StyleId == listAndRow[0] && !view.IsGroupingEnabled);
            if (list == null || listAndRow.Length < 2 || !int.TryParse(listAndRow[1], out int row) || row < 1 || row > list.TemplatedItems.Count)
                return NotOnScreen(rest);
            list.NotifyRowTapped(row - 1, list.TemplatedItems[row - 1]);
            return "";
        }

        // Opens the drawer, and taps the group header or item that reads text.
        string TapMenu(string text)
        {
            if (!(_app.MainPage is MasterDetailPage mainPage) || OpenModal() != null)
                return NotOnScreen("menú");
            mainPage.IsPresented = true;
            if (text == "")
                return "";
            var list = Screen.Descendants(mainPage.Master).OfType<ListView>().First();
            for (int g = 0; g < list.TemplatedItems.Count; g++)
            {
                var group = Screen.Group(list, g);
                if (Screen.RowText(group.HeaderContent) == text)
                {
                    var header = Screen.Descendants(((ViewCell)group.HeaderContent).View).OfType<View>()
                        .First(view => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                    header.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(header);
                    return "";
                }
                for (int i = 0; i < group.Count; i++)
                {
                    if (Screen.RowText(group[i]) == text)
                    {
                        list.NotifyRowTapped(g, i, group[i]);
                        return "";
                    }
                }
            }
            return NotOnScreen(text);
        }

        static string NotOnScreen(string name)
        {
            return "No hay \"" + name + "\" en la pantalla";
        }

        AlertArguments OpenAlert()
        {
            lock (_alerts)
                return _alerts.FirstOrDefault();
        }

        Page OpenModal()
        {
            return _app.MainPage.Navigation.ModalStack.LastOrDefault();
        }

        // The page that fills the screen: the top modal page, else MainPage, down to the page a
        // drawer or navigation page is showing.
        Page TopPage()
        {
            return ShownPages().Last();
        }

        // The pages on screen, outermost first and the page that fills the screen last.
        List<Page> ShownPages()
        {
            var pages = new List<Page>();
            Page page = OpenModal() ?? _app.MainPage;
            while (page != null)
            {
                pages.Add(page);
                if (page is MasterDetailPage masterDetail)
                {
                    pages.Add(masterDetail.Master);
                    page = masterDetail.Detail;
                }
                else
                    page = (page as NavigationPage)?.CurrentPage;
            }
            return pages;
        }

        // Raises Disappearing on the pages that left the screen and Appearing on those that came
        // on it, as a phone does; answers whether anything changed.
        bool UpdateShownPages()
        {
            List<Page> shown = ShownPages();
            if (shown.SequenceEqual(_shown))
                return false;
            foreach (Page gone in Enumerable.Reverse(_shown).Except(shown))
                gone.SendDisappearing();
            foreach (Page page in shown)
                page.IsPlatformEnabled = true;
            List<Page> before = _shown;
            _shown = shown;
            foreach (Page come in shown.Except(before))
                come.SendAppearing();
            return true;
        }

        // Waits until no handler is running, nothing is queued for the main thread or the thread
        // pool and no request is waiting for its answer, or only an alert waits for the user; then
        // updates the pages shown, and waits again while that starts more work.
        void Settle()
        {
            for (int round = 0; round < 20; round++)
            {
                var limit = Stopwatch.StartNew();
                while (limit.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(10);
                    if (!_main.IsIdle(Quiet) || Volatile.Read(ref _httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                        continue;
                    if (_main.Operations == 0 || OpenAlert() != null || _main.IsIdle(LongQuiet))
                        break;
                }
                if (!_main.Invoke(UpdateShownPages))
                    return;
            }
        }

        string Show()
        {
            var screen = new StringBuilder();
            foreach (string failure in _main.TakeFailures())
                screen.AppendLine("¡La app falló! " + failure);
            if (_app.MainPage is MasterDetailPage mainPage && mainPage.IsPresented && OpenModal() == null)
            {
                screen.AppendLine("== Menú ==");
                Screen.Write(screen, mainPage.Master, "  ");
            }
            Page page = TopPage();
            screen.AppendLine("== " + page.Title + " (" + page.GetType().Name + ") ==");
            Screen.Write(screen, page, "  ");
            AlertArguments alert = OpenAlert();
            if (alert != null)
            {
                screen.AppendLine("** Alerta: " + (string.IsNullOrEmpty(alert.Title) ? "" : alert.Title + ": ") + alert.Message);
                screen.AppendLine("   " + (alert.Accept != null ? "[" + alert.Accept + "] " : "") + "[" + alert.Cancel + "]");
            }
            return screen.ToString().TrimEnd();
        }

        IEnumerable<Element> OnScreen()
        {
            return Screen.Descendants(TopPage());
        }
    }
}
