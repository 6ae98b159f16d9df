using Xamarin.Forms.Maps;

namespace Garlatix.Xam.Models
{
    /// <summary>
    /// A place found on the map: who offers it, their name, the product or service, and where.
    /// </summary>
    public class MapsModel
    {
        public string siduser { get; set; }
        public string Name { get; set; }
        public string ProdServ { get; set; }
        public Position Position { get; set; }
    }
}
