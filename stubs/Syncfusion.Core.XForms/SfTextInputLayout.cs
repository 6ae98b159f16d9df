// Stand-in for Syncfusion's text input layout (Syncfusion.Core.XForms), which NuGet does not
// serve: a ContentView that holds its Entry or Editor and keeps the hint and look it is given.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    public class SfTextInputLayout : ContentView
    {
        public SfTextInputLayout()
        {
            SyncfusionLicenseProvider.CheckLicense();
        }

        public string Hint { get; set; }
        public bool ShowHint { get; set; } = true;
        public ContainerType ContainerType { get; set; }
        public Color FocusedColor { get; set; }
        public bool ShowHelperText { get; set; } = true;
        public bool IsHintAlwaysFloated { get; set; }
        public double OutlineCornerRadius { get; set; }
        public bool EnablePasswordVisibilityToggle { get; set; }
    }
}
