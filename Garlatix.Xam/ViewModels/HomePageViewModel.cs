using System.Collections.Generic;
using System.Collections.ObjectModel;
using Garlatix.Xam.Models;

namespace Garlatix.Xam.ViewModels
{
    public class HomePageViewModel
    {
        static List<MapsModel> _locations = new List<MapsModel>();

        // The places of the last search, shown by the next view model created.
        public static void LoadLocations(List<MapsModel> locations)
        {
            _locations = locations;
        }

        public ObservableCollection<MapsModel> Locations { get; } = new ObservableCollection<MapsModel>(_locations);
    }
}
