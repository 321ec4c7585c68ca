/*
 * Shows a machine value as a bar chart drawn inside a web view, with a slider and label for
 * editing that value. Each bindable property change, and each finished page load of the web view,
 * calls Load. Load builds a tick list from the range and the optional borders, picks a color from
 * the border thresholds, and passes the serialized request to the page's inputData script
 * function. CurrentValue, MinValue and MaxValue first push the new value into the slider, and
 * dragging the slider writes back into CurrentValue, which runs the same update path again.
 */
using seldeDor.ErrorManagment;
using seldeDor.JSON;
using seldeDor.Resources.layout.views.custom;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MachineTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachineStatusTemplateBarChartView : ContentView
    {
        /// <summary>
        /// A change moves the slider and label first and then redraws the chart, and TwoWay mode
        /// lets bound sources receive values the user sets by dragging.
        /// </summary>
        public static BindableProperty CurrentValueProperty = BindableProperty.Create("CurrentValue", typeof(int), typeof(MachineStatusTemplateBarChartView), 0, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).UpdateCurrentValue((int)newVal); ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int CurrentValue { 
            get
            {
                return (int)GetValue(CurrentValueProperty);
            }
            set 
            {
                SetValue(CurrentValueProperty, value);
            }
        }

        /// <summary>
        /// A new minimum changes the slider range, then CurrentValue is applied again so the slider
        /// position matches the bound value inside the new range.
        /// </summary>
        public static BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(int), typeof(MachineStatusTemplateBarChartView), 0, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).UpdateMinimumValue((int)newVal); ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int MinValue
        {
            get
            {
                return (int)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        /// <summary>
        /// With the defaults of 0 and 100, the slider and chart start on a 0 to 100 range until
        /// MinValue or MaxValue is bound.
        /// </summary>
        public static BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(int), typeof(MachineStatusTemplateBarChartView), 100, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).UpdateMaximumValue((int)newVal); ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int MaxValue
        {
            get
            {
                return (int)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// The four border properties are nullable, and null means no threshold: that border adds
        /// no tick and is skipped by CurrentColor.
        /// </summary>
        public static BindableProperty CriticalBottomBorderProperty = BindableProperty.Create("CriticalBottomBorder", typeof(int?), typeof(MachineStatusTemplateBarChartView), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => {  ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int? CriticalBottomBorder
        {
            get
            {
                return (int?)GetValue(CriticalBottomBorderProperty);
            }
            set
            {
                SetValue(CriticalBottomBorderProperty, value);
            }
        }

        public static BindableProperty CriticalTopBorderProperty = BindableProperty.Create("CriticalTopBorder", typeof(int?), typeof(MachineStatusTemplateBarChartView), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int? CriticalTopBorder
        {
            get
            {
                return (int?)GetValue(CriticalTopBorderProperty);
            }
            set
            {
                SetValue(CriticalTopBorderProperty, value);
            }
        }

        public static BindableProperty WarningBottomBorderProperty = BindableProperty.Create("WarningBottomBorder", typeof(int?), typeof(MachineStatusTemplateBarChartView), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int? WarningBottomBorder
        {
            get
            {
                return (int?)GetValue(WarningBottomBorderProperty);
            }
            set
            {
                SetValue(WarningBottomBorderProperty, value);
            }
        }

        public static BindableProperty WarningTopBorderProperty = BindableProperty.Create("WarningTopBorder", typeof(int?), typeof(MachineStatusTemplateBarChartView), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public int? WarningTopBorder
        {
            get
            {
                return (int?)GetValue(WarningTopBorderProperty);
            }
            set
            {
                SetValue(WarningTopBorderProperty, value);
            }
        }

        /// <summary>
        /// When nothing is bound, this default text is sent to the chart as the machine name.
        /// </summary>
        public static BindableProperty MachineNameProperty = BindableProperty.Create("MachineName", typeof(string), typeof(MachineStatusTemplateBarChartView), "Ist: ", BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public string MachineName
        {
            get
            {
                return (string)GetValue(MachineNameProperty);
            }
            set
            {
                SetValue(MachineNameProperty, value);
            }
        }

        /// <summary>
        /// The three colors reach the chart only through CurrentColor, so changing one redraws with
        /// the newly chosen color.
        /// </summary>
        public static BindableProperty NormalColorProperty = BindableProperty.Create("NormalColor", typeof(Color), typeof(MachineStatusTemplateBarChartView), Color.Green, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public Color NormalColor
        {
            get
            {
                return (Color)GetValue(NormalColorProperty);
            }
            set
            {
                SetValue(NormalColorProperty, value);
            }
        }

        public static BindableProperty WarningColorProperty = BindableProperty.Create("WarningColor", typeof(Color), typeof(MachineStatusTemplateBarChartView), Color.Yellow, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public Color WarningColor
        {
            get
            {
                return (Color)GetValue(WarningColorProperty);
            }
            set
            {
                SetValue(WarningColorProperty, value);
            }
        }

        public static BindableProperty CriticalColorProperty = BindableProperty.Create("CriticalColor", typeof(Color), typeof(MachineStatusTemplateBarChartView), Color.Red, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => { ((MachineStatusTemplateBarChartView)bindable).Load(); });
        public Color CriticalColor
        {
            get
            {
                return (Color)GetValue(CriticalColorProperty);
            }
            set
            {
                SetValue(CriticalColorProperty, value);
            }
        }

        public MachineStatusTemplateBarChartView()
        {
            InitializeComponent();
            // Load runs again on every finished page, so the chart gets the current values after
            // each load of the web content.
            XAML_WebView.PageFinished += (sender, url) => Load();
        }

        #region Methods
        public void Load()
        {
            // Ticks keep insertion order (minimum, critical bottom, warning bottom, warning top,
            // critical top, maximum) and are neither sorted nor deduplicated. For example, min 0,
            // critical bottom 10, warning top 80 and max 100 give [0, 10, 80, 100].
            List<int> ticks = new List<int>() { MinValue };
            if (CriticalBottomBorder != null)
            {
                ticks.Add(CriticalBottomBorder.Value);
            }
            if (WarningBottomBorder != null)
            {
                ticks.Add(WarningBottomBorder.Value);
            }
            if (WarningTopBorder != null)
            {
                ticks.Add(WarningTopBorder.Value);
            }
            if(CriticalTopBorder != null)
            {
                ticks.Add(CriticalTopBorder.Value);
            }
            ticks.Add(MaxValue);

            // Errors from building the request or calling the script are logged and not rethrown,
            // so a property change that triggers Load does not throw from here.
            try
            {
                JSON_JavaScriptMachineBarChartRequest request = new JSON_JavaScriptMachineBarChartRequest()
                {
                    CurrentValue = CurrentValue,
                    MachineName = MachineName,
                    Ticks = ticks.ToArray(),
                    ColorValue = CurrentColor()
                };

                // The request's JSON text is handed to the page's inputData function.
                XAML_WebView.JavaScriptEvaluateAktion("inputData", request.JSONContent);
            }
            catch(Exception e)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e.Message);
            }
        }

        /// <summary>
        /// The label shows the raw value, while the slider's Value is limited to its Minimum to
        /// Maximum range. A value outside that range can therefore leave the slider and the label
        /// out of step.
        /// </summary>
        private void UpdateCurrentValue(int value)
        {
            XAML_SollSlider.Value = value;
            XAML_SollLabel.Text = value.ToString();
        }

        /// <summary>
        /// Changing Minimum can move the slider's Value, so CurrentValue is assigned again to
        /// restore the bound position.
        /// </summary>
        private void UpdateMinimumValue(int value)
        {
            XAML_SollSlider.Minimum = value;
            XAML_SollSlider.Value = CurrentValue;
        }

        /// <summary>
        /// As with the minimum, CurrentValue is reapplied because changing Maximum can shift the
        /// slider's Value.
        /// </summary>
        private void UpdateMaximumValue(int value)
        {
            XAML_SollSlider.Maximum = value;
            XAML_SollSlider.Value = CurrentValue;
        }

        /// <summary>
        /// Convert.ToInt32 rounds the slider's double half to even, so 42.5 becomes 42 and 43.5
        /// becomes 44. If the rounded value equals the current one, no property change fires, which
        /// is why the label is set explicitly here.
        /// </summary>
        private void XAML_SollSlider_DragCompleted(object sender, EventArgs e)
        {
            CurrentValue = Convert.ToInt32(XAML_SollSlider.Value);
            XAML_SollLabel.Text = CurrentValue.ToString();
        }

        /// <summary>
        /// Critical borders are checked before warning borders, and bottom before top, and the
        /// first match wins. The comparisons are strict, so a value exactly on a border keeps the
        /// milder color. With critical bottom 10 and warning bottom 20, a value of 5 gives
        /// CriticalColor, 15 gives WarningColor, and 20 gives NormalColor.
        /// </summary>
        public Color CurrentColor()
        {
            Color color = NormalColor;

            if (CriticalBottomBorder != null && CriticalBottomBorder > CurrentValue)
            {
                color = CriticalColor;
            }
            else if (CriticalTopBorder != null && CriticalTopBorder < CurrentValue)
            {
                color = CriticalColor;
            }
            else if (WarningBottomBorder != null && WarningBottomBorder > CurrentValue)
            {
                color = WarningColor;
            }
            else if (WarningTopBorder != null && WarningTopBorder < CurrentValue)
            {
                color = WarningColor;
            }


            return color;
        }

        #endregion
    }
}
