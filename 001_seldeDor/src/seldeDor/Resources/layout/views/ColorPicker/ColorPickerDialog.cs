using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.ColorPicker
{
    /// <summary>
    /// The settings for the ColorPickerDialog
    /// </summary>
    public class ColorDialogSettings : DialogSettings
    {
        /// <summary>
        /// The border color of the rectangle that shows the selected color
        /// </summary>
        public Color ColorPreviewBorderColor { get; set; }

        /// <summary>
        /// The text color for editors
        /// </summary>
        public Color EditorsColor { get; set; } = Color.White;

        /// <summary>
        /// The width of the color sliders
        /// </summary>
        public double SliderWidth { get; set; } = 256;

        /// <summary>
        /// The width of the numeric editors that represent ARGB values
        /// </summary>
        public double ARGBEditorsWidth { get; set; } = 65;

        /// <summary>
        /// The width of the editor that allows to specify the color in hexadecimal string format
        /// </summary>
        public double ColorEditorWidth { get; set; } = 120;

        /// <summary>
        /// If true, allows to specific a transparency value from 0 to 255 to the color.
        /// </summary>
        public bool EditAlfa { get; set; } = true;
    }
    /// <summary>
    /// A Dialog that allows the user to pick a color
    /// </summary>
    public class ColorPickerDialog : Dialog
    {
        /// <summary>
        /// This color is returned when the dialog is not confirmed, and the mixer starts from it.
        /// </summary>
        private Color originalColor;
        private ColorDialogSettings settings;

        private ColorPickerMixer colorEditor;

        /// <summary>
        /// Show the dialog and asynchronously retrieve the color selected by the user
        /// </summary>
        /// <param name="parent">Parent form</param>
        /// <param name="title">Title of the dialog</param>
        /// <param name="defaultColor">Default color</param>
        /// <param name="settings">Dialog settings</param>
        /// <returns>Task that returns a color</returns>
        public static async Task<Color> Show(Layout<View> parent, string title, Color defaultColor, ColorDialogSettings settings = null)
        {
            // A null settings argument becomes a default ColorDialogSettings, so BuildContent can
            // read settings without a null check.
            ColorPickerDialog dlg = new ColorPickerDialog() { Parent = parent, Title = title, originalColor = defaultColor, settings = settings ?? new ColorDialogSettings() };
            // The base Settings and the private field refer to the same object, so a change made
            // through one is seen through the other.
            dlg.Settings = dlg.settings;
            await dlg.Initialize();
            // Only a true result returns the mixer's color. Otherwise defaultColor comes back
            // unchanged, whatever the user changed in the dialog.
            if (await dlg.ShowDialog(parent))
                return dlg.colorEditor.Color;
            else
                return defaultColor;
        }
        /// <summary>
        /// Generate the dialog view
        /// </summary>
        /// <returns>The view</returns>
        protected override async Task<View> BuildContent()
        {
            // Each call replaces colorEditor, and Show reads whichever mixer was built last.
            // EditAlfa from the settings maps to the mixer's EditAlpha.
            colorEditor = new ColorPickerMixer() { TextColor = settings.TextColor,
                EditorsColor = settings.EditorsColor,
                ColorPreviewBorderColor = settings.ColorPreviewBorderColor, SliderWidth = settings.SliderWidth,
                ARGBEditorsWidth = settings.ARGBEditorsWidth,
                ColorEditorWidth = settings.ColorEditorWidth, EditAlpha = settings.EditAlfa };
            colorEditor.Color = originalColor;
           
            return colorEditor;
        }
    }
}
