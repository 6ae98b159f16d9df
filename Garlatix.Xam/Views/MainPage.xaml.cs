/*
 * Runs the app's slide-out menu and the detail page shown beside it. The constructor reads the
 * stored user name, caches the map page and builds the visible list from MenuGroup.All. Tapping a
 * group header either toggles that group open or closed and rebuilds the list, or, for a group
 * with no items, navigates by its title. Selecting a sub-item navigates by its name. ProcessPage
 * and AddMessage share the MenuPages cache, so a page is created the first time its name is shown
 * and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Garlatix.Xam.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garlatix.Xam.Views
{
	[DesignTimeVisible(false)]
	public partial class MainPage : MasterDetailPage
	{
        /// <summary>
        /// Detail pages keyed by menu title or sub-item name, so switching back to a page keeps its
        /// navigation stack.
        /// </summary>
        Dictionary<string, NavigationPage> MenuPages = new Dictionary<string, NavigationPage>();
        /// <summary>
        /// Source groups that hold the Expanded state; _expandedGroups is the copy bound to the
        /// list.
        /// </summary>
        ObservableCollection<MenuGroup> _allGroups;
        ObservableCollection<MenuGroup> _expandedGroups;

		public MainPage()
		{
            InitializeComponent();
            // Falls back to "Usuario de prueba" when no "usrname" preference is stored.
            lblusuario.Text = Preferences.Get("usrname", "Usuario de prueba");
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            IsPresented = false;
            MasterBehavior = MasterBehavior.SplitOnLandscape;

            MenuPages.Add("Mapa", new NavigationPage(new HomePage()));

            _allGroups = MenuGroup.All;
            UpdateListContent();
        }

        void navigationDrawerList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                SubMenu menuItem = (SubMenu)e.SelectedItem;
                ProcessPage(menuItem.Name);
                // Clearing the selection lets the same item fire ItemSelected again on the next
                // tap.
                navigationDrawerList.SelectedItem = null;
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Defaults to the first group when a StackLayout sender has no gesture recognizer.
            int grupoIndex = 0;

            if (sender.GetType() == typeof(Button))
                grupoIndex = _expandedGroups.IndexOf((sender as Button).CommandParameter as MenuGroup);
            else
            {
                var stackSender = (StackLayout)sender;
                if (stackSender.GestureRecognizers.Count > 0)
                {
                    TapGestureRecognizer tapped = (TapGestureRecognizer)stackSender.GestureRecognizers[0];
                    grupoIndex = _expandedGroups.IndexOf(tapped.CommandParameter as MenuGroup);
                }
            }

            // The index comes from _expandedGroups but is used on _allGroups. This works because
            // UpdateListContent adds one copy per group in the same order. Groups with no
            // sub-items act as direct links.
            if (_allGroups[grupoIndex].Count > 0)
            {
                _allGroups[grupoIndex].Expanded = !_allGroups[grupoIndex].Expanded;
                UpdateListContent();
            }
            else
                ProcessPage(_allGroups[grupoIndex].Title);
        }

        /// <summary>
        /// Rebuilds a fresh list each time. For example, with A (2 items, expanded) and B (3 items,
        /// collapsed), A shows 2 rows and B shows none, but its MenuCount is still 3.
        /// </summary>
        void UpdateListContent()
        {
            _expandedGroups = new ObservableCollection<MenuGroup>();
            foreach (MenuGroup group in _allGroups)
            {
                MenuGroup groupmenu = new MenuGroup(group.Title, group.ShortName, group.Expanded);
                groupmenu.MenuCount = group.Count;
                if (group.Expanded)
                {
                    foreach (SubMenu item in group)
                        groupmenu.Add(item);
                }
                _expandedGroups.Add(groupmenu);
            }
            navigationDrawerList.ItemsSource = _expandedGroups;
        }
        /// <summary>
        /// Always returns true once the page is shown and the drawer is closed.
        /// </summary>
        public async Task<bool> ProcessPage(string smenuName)
        {
            if (!MenuPages.ContainsKey(smenuName))
                switch (smenuName)
                {
                    case "Mapa":
                        MenuPages.Add(smenuName, new NavigationPage(new HomePage()));
                        break;
                    case "Mis Productos / Servicios":
                        MenuPages.Add(smenuName, new NavigationPage(new MisProductoServiciosPage()));
                        break;
                    case "Enviadas":
                        MenuPages.Add(smenuName, new NavigationPage(new EnviadasPage()));
                        break;
                    case "Recibidas":
                        MenuPages.Add(smenuName, new NavigationPage(new RecibidasPage()));
                        break;
                    case "Mis Intercambios":
                        MenuPages.Add(smenuName, new NavigationPage(new TransaccionesPage()));
                        break;
                    case "Salir":
                        MenuPages.Add(smenuName, new NavigationPage(new LogoutPage()));
                        break;
                }

            var newPage = MenuPages[smenuName];
            // Skips reassigning Detail when the page is already shown; on Android it then waits
            // 100 ms before closing the drawer.
            if (newPage != null && Detail != newPage)
            {
                Detail = newPage;
                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(100);
            }

            IsPresented = false;
            return true;
        }
        /// <summary>
        /// Opens the received-messages page on the UI thread, using the same cache and steps as
        /// ProcessPage.
        /// </summary>
        public void AddMessage(string message)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var smenuName = "Recibidas";
                    if (!MenuPages.ContainsKey(smenuName))
                    {
                        MenuPages.Add(smenuName, new NavigationPage(new RecibidasPage()));
                    }

                    var newPage = MenuPages[smenuName];
                    if (newPage != null && Detail != newPage)
                    {
                        Detail = newPage;

                        if (Device.RuntimePlatform == Device.Android)
                            await Task.Delay(100);
                    }

                    IsPresented = false;
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
