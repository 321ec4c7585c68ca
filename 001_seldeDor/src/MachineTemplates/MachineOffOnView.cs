/*
 * Shows one machine as a horizontal row of its name, a round indicator and an on/off text. Setting
 * MachineName copies the new text straight into the name label. Setting MachineStatus runs
 * ShowStatus, which repaints the indicator and the text from the current value. The constructor
 * calls ShowStatus once, so the default off state is drawn before any binding arrives.
 */
using Xamarin.Forms;

namespace MachineTemplates
{
    /// <summary>
    /// One machine row: its name and a round indicator, green while the machine is on and red
    /// while it is off.
    /// </summary>
    public class MachineOffOnView : ContentView
    {
        /// <summary>
        /// The callback writes into nameLabel, which field initializers create before the
        /// constructor body runs, so the label exists before any value can be set.
        /// </summary>
        public static readonly BindableProperty MachineNameProperty = BindableProperty.Create(nameof(MachineName), typeof(string), typeof(MachineOffOnView), string.Empty,
            propertyChanged: (bindable, oldVal, newVal) => ((MachineOffOnView)bindable).nameLabel.Text = (string)newVal);

        public string MachineName
        {
            get => (string)GetValue(MachineNameProperty);
            set => SetValue(MachineNameProperty, value);
        }

        public static readonly BindableProperty MachineStatusProperty = BindableProperty.Create(nameof(MachineStatus), typeof(bool), typeof(MachineOffOnView), false,
            propertyChanged: (bindable, oldVal, newVal) => ((MachineOffOnView)bindable).ShowStatus());

        public bool MachineStatus
        {
            get => (bool)GetValue(MachineStatusProperty);
            set => SetValue(MachineStatusProperty, value);
        }

        private readonly Label nameLabel = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// A CornerRadius of half the 20-unit size turns the box into a circle.
        /// </summary>
        private readonly BoxView indicator = new BoxView { WidthRequest = 20, HeightRequest = 20, CornerRadius = 10, VerticalOptions = LayoutOptions.Center };
        private readonly Label statusLabel = new Label { VerticalTextAlignment = TextAlignment.Center };

        public MachineOffOnView()
        {
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5),
                Children = { nameLabel, indicator, statusLabel }
            };
            // The status callback fires only when the value changes, so without this call a view
            // that stays at the default false would keep its indicator unpainted and its status
            // text empty.
            ShowStatus();
        }

        private void ShowStatus()
        {
            indicator.Color = MachineStatus ? Color.Green : Color.Red;
            // The two texts are literals, not resource strings.
            statusLabel.Text = MachineStatus ? "An" : "Aus";
        }
    }
}
