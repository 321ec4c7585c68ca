/*
 * A popup view for choosing drawing settings: a color picked by name, a line-stroke item, and
 * whether strokes are drawn as lines or arrows. It uses itself as binding context, so XAML
 * bindings read and write its properties directly. Two toggle buttons are kept opposite to each
 * other, and each change recomputes LineMode. Setting SelectedcolorItem looks the name up and
 * pushes the color into the picker entry, which SelectedColor reads and writes. Ok and Chancel let
 * the host react to the two buttons and read the chosen values.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using seldeDor.Resources.layout.util.SkiaSharp;
using seldeDor.Resources.layout.views.ColorPicker;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpSkiaSharpSettings : ContentView
    {
        /// <summary>
        /// The color names are copied from the dictionary keys once, when the view is constructed.
        /// </summary>
        List<String> colorItems = new List<string>(ColorPickerUtils.GetColorDictionary.Keys);
        string selectedcolorItem = String.Empty;
        string selectedLineStorke = String.Empty;
        List<String> linestrokeItems = new List<string>();

        public PopUpSkiaSharpSettings()
        {
            // Set before InitializeComponent so bindings declared in XAML find this instance as
            // they are created.
            BindingContext = this;

            InitializeComponent();

            // first ArrowButton is cklicked
            // then LineButton is unckeck
            ArrowButton.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Checked")
                {
                    // The mirrored handler on LineButton then sets ArrowButton to the value it
                    // already holds.
                    LineButton.Checked = !ArrowButton.Checked;
                    SetLineMode();
                }
            };

            // first LineButton is cklicked
            // then ArrowButton is unckeck
            LineButton.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "Checked")
                {
                    ArrowButton.Checked = !LineButton.Checked;
                    SetLineMode();
                }
            };

            // Takes the initial mode from the buttons' starting states; if neither is checked,
            // LineMode keeps its default.
            SetLineMode();

            this.PropertyChanged += (s, a) =>
            {
                // if at PopUpSkiaSharpSettings Properties has changed
                if (a.PropertyName == "SelectedcolorItem")
                {
                    // if properties SelectedcolorItem is null
                    if (selectedcolorItem == null) return;

                    // set selected Color by his name
                    Color color;
                    // An unknown name leaves color at its default value, which is still assigned
                    // to the entry below.
                    ColorPickerUtils.GetColorDictionary.TryGetValue(SelectedcolorItem, out color);

                    // set picker_Entry color to return color
                    ColorPicker_Entry.Color = color;
                }
            };
        }

        public event EventHandler Ok;
        public event EventHandler Chancel;

        /// <summary>
        /// Has no backing field; the value lives in the picker entry.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                return ColorPicker_Entry.Color;
            }
            set
            {
                ColorPicker_Entry.Color = value;
                OnPropertyChanged(nameof(SelectedColor));
            }
        }

        public string SelectedcolorItem
        {
            get
            {
                return selectedcolorItem;
            }
            set
            {
                selectedcolorItem = value;
                OnPropertyChanged(nameof(SelectedcolorItem));
            }
        }

        public string SelectedLineStorke
        {
            get
            {
                return selectedLineStorke;
            }
            set
            {
                selectedLineStorke = value;
                OnPropertyChanged(nameof(SelectedLineStorke));
            }
        }

        public List<string> ColorItems
        {
            get
            {
                return colorItems;
            }
            internal set
            {
                colorItems = value;
                OnPropertyChanged(nameof(ColorItems));
            }
        }

        public List<string> LineStrokeItems
        {
            get
            {
                return linestrokeItems;
            }
            internal set
            {
                linestrokeItems = value;
                OnPropertyChanged(nameof(LineStrokeItems));
            }
        }

        // If OK is clicked, the Ok event is raised
        private void OK_Clicked(object sender, EventArgs e)
        {
            Ok(this, null);
        }

        // if Cancel is clicked, only the Chancel event is raised
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (Chancel != null)
                Chancel(this, null);
        }

        /// <summary>
        /// If both buttons are checked, Line wins; if neither is, LineMode is left as it was.
        /// </summary>
        private void SetLineMode()
        {
            if (LineButton.Checked)
            {
                LineMode = LineMode.Line;
            }
            else if (ArrowButton.Checked)
            {
                LineMode = LineMode.Arrow;
            }
        }

        /// <summary>
        /// Within this class it is set only by SetLineMode, and setting it raises no property
        /// change.
        /// </summary>
        public LineMode LineMode { get; set; }
    }
}
