// Stand-in for Xamarin.Forms.Maps, which NuGet does not serve: a map with no tiles to draw. It keeps
// the pins that its ItemTemplate makes from ItemsSource and the region it was moved to, and lets the
// phone stand-in tap a pin's marker or info window.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            // Values are kept as given; Xamarin.Forms clamps latitude to ±90 and longitude to
            // ±180.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * 1000);
        }
    }

    public class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, radius);
        }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));

        public Position Position
        {
            get { return (Position)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;
        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        // What a platform's map calls when the user taps the marker or its info window.
        public void SendMarkerClick()
        {
            // Any HideInfoWindow a handler sets is dropped; Xamarin.Forms returns it to the
            // platform map.
            MarkerClicked?.Invoke(this, new PinClickedEventArgs());
        }

        public void SendInfoWindowClick()
        {
            InfoWindowClicked?.Invoke(this, new PinClickedEventArgs());
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).MakePins());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).MakePins());

        readonly List<Pin> _pins = new List<Pin>();

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public IList<Pin> Pins => _pins;
        public MapType MapType { get; set; }
        public bool HasZoomEnabled { get; set; }
        public bool IsShowingUser { get; set; }
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            // A null span is stored, where Xamarin.Forms throws.
            VisibleRegion = mapSpan;
        }

        void MakePins()
        {
            // Pins are remade only when ItemsSource or ItemTemplate is replaced; Xamarin.Forms
            // also follows changes to an observable ItemsSource.
            _pins.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (object item in ItemsSource)
            {
                var pin = (Pin)ItemTemplate.CreateContent();
                pin.BindingContext = item;
                _pins.Add(pin);
            }
        }
    }
}
