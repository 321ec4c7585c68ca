/*
 * A popup view lets the user choose between a line and an arrow and set a line width, then raises
 * Ok or Chancel so the caller can read LineMode and LineWidth. PropertyChanged handlers keep the
 * two toggle buttons opposite to each other and feed the result into LineMode. The slider holds a
 * tenth of the stored width.
 */
using seldeDor.Resources.layout.util.SkiaSharp;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpLineModeSettings : ContentView
    {
        public event EventHandler Ok;
        public event EventHandler Chancel;


        private LineMode lineMode;
        public LineMode LineMode { 
            
            get => lineMode; 
            
            set
            {
                // Values other than Line or Arrow leave the buttons as they are but are still
                // stored.
                if (value == LineMode.Line)
                {
                    ArrowButton.Checked = false;
                    LineButton.Checked = true;
                }
                else if(value == LineMode.Arrow)
                {
                    ArrowButton.Checked = true;
                    LineButton.Checked = false;
                }

                lineMode = value;
            }
        }

        private double lineWidth = 0;
        public double LineWidth
        {
            get => lineWidth;
            set
            {
                SetLineWidth(value);

                // A width of 30 puts the slider at 3, and the slider handler maps 3 back to 30.
                SliderLineWidth.Value = value / 10;
            }
        }

        public PopUpLineModeSettings()
        {
            InitializeComponent();

            ArrowButton.PropertyChanged += (sender, args) => {
                if(args.PropertyName == "Checked")
                {
                    LineButton.Checked = !ArrowButton.Checked;
                    SetLineMode();
                }
            };

            LineButton.PropertyChanged += (sender, args) => {
                if (args.PropertyName == "Checked")
                {
                    ArrowButton.Checked = !LineButton.Checked;
                    SetLineMode();
                }
            };

            // Line mode is the starting selection.
            LineButton.Checked = true;
        }

        private void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            // Both events pass null args, so handlers read the chosen values from the sender.
            if (Chancel != null)
                Chancel(this, null);
        }

        private void ButtonOK_Clicked(object sender, EventArgs e)
        {
            if (Ok != null)
                Ok(this, null);
        }

        private void SliderLineHeight_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // A slider value of 2.5 becomes a width of 25.
            if (e.NewValue != e.OldValue)
            {
                SetLineWidth(e.NewValue * 10);
            }
        }

        private void SetLineWidth(double value)
        {
            this.lineWidth = value;

            // The label shows the full width, not the slider's tenth.
            SliderLabel.Text = lineWidth.ToString();
        }

        private void SetLineMode()
        {
            // Line wins if both buttons are checked. If neither is checked, LineMode keeps its old
            // value.
            if (LineButton.Checked)
            {
                LineMode = LineMode.Line;
            }
            else if(ArrowButton.Checked)
            {
                LineMode = LineMode.Arrow;
            }
        }
    }
}
