using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Garlatix.Xam.Models
{
    public class SubMenu
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A group of the drawer menu; its items are the SubMenus it holds.
    /// </summary>
    public class MenuGroup : ObservableCollection<SubMenu>
    {
        bool _expanded;

        public MenuGroup(string title, string shortName, bool expanded = false)
        {
            Title = title;
            ShortName = shortName;
            _expanded = expanded;
        }

        public string Title { get; set; }
        public string ShortName { get; set; }
        public int MenuCount { get; set; }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon)));
                }
            }
        }

        // The arrow beside the group's title: up while it is open, down while it is closed.
        public string StateIcon => Expanded ? "flecha_arriba.png" : "flecha_abajo.png";

        /// <summary>
        /// The drawer's groups, each named as MainPage.ProcessPage knows its page. A group without
        /// items opens the page of its title.
        /// </summary>
        public static ObservableCollection<MenuGroup> All => new ObservableCollection<MenuGroup>()
        {
            new MenuGroup("Mapa", "M"),
            new MenuGroup("Mis Productos / Servicios", "P"),
            new MenuGroup("Solicitudes", "S")
            {
                new SubMenu() { Name = "Enviadas" },
                new SubMenu() { Name = "Recibidas" }
            },
            new MenuGroup("Mis Intercambios", "I"),
            new MenuGroup("Salir", "X")
        };
    }
}
