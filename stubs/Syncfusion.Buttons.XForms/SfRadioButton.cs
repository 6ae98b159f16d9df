// Stand-in for Syncfusion's radio buttons (Syncfusion.Buttons.XForms), which NuGet does not serve:
// a group in which checking one button unchecks the others, and buttons that say when they change.
using System;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        public bool? IsChecked { get; set; }
    }

    public class SfRadioButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfRadioButton), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SfRadioButton)bindable).OnStateChanged((bool?)newValue));

        public SfRadioButton()
        {
            SyncfusionLicenseProvider.CheckLicense();
        }

        /// <summary>
        /// Text and the two colours are plain properties that nothing draws, where Syncfusion's are
        /// bindable properties shown by the control.
        /// </summary>
        public string Text { get; set; }
        public Color CheckedColor { get; set; }
        public Color UncheckedColor { get; set; }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        void OnStateChanged(bool? isChecked)
        {
            if (isChecked == true && Parent is SfRadioGroup group)
                group.UncheckOthers(this);
            StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = isChecked });
        }
    }

    public class SfRadioGroup : StackLayout
    {
        public SfRadioGroup()
        {
            SyncfusionLicenseProvider.CheckLicense();
        }

        internal void UncheckOthers(SfRadioButton checkedButton)
        {
            foreach (View child in Children)
            {
                if (child != checkedButton && child is SfRadioButton button && button.IsChecked == true)
                    button.IsChecked = false;
            }
        }
    }
}
