/*
 * A text-editing page with save and delete toolbar buttons that report back only through its Save
 * and Delte events. Saving copies the editor's text into ZALNOLIX_Text. If no name is set yet, a
 * popup asks for one first. The popup's OK handler rejects a null or empty name and any name in
 * ZALNOLIX_IrregularSaveNames, then stores the name and raises Save.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputTextPage : ContentPage {
        string zalnolix_name;
        string zalnolix_text;
        /// <summary>
        /// The setter also writes the editor, but the getter returns the stored field, so it can
        /// lag behind the user's typing until a save copies editor.Text back.
        /// </summary>
        public string ZALNOLIX_Text { get => zalnolix_text; set { zalnolix_text = value; editor.Text = zalnolix_text; } }
        public string ZALNOLIX_Name { get => zalnolix_name; set { zalnolix_name = value; } }
        
        /// <summary>
        /// Names the popup refuses, matched as exact strings; a null list skips this check.
        /// </summary>
        public List<string> ZALNOLIX_IrregularSaveNames { get; internal set; } = new List<string>();
        public InputTextPage () {
            InitializeComponent();
            this.BindingContext = this;

            ToolbarItem saveItem = new ToolbarItem();
            saveItem.IconImageSource = ImageSource.FromResource("caltaVo.Resources.Images.toolbar_save_white.png");
            // The command calls the handler with null sender and args, which the handlers ignore.
            saveItem.Command = new Command(() => { this.SaveItem_Clicked(null, null); });
            ToolbarItem deleteItem = new ToolbarItem();
            deleteItem.IconImageSource = ImageSource.FromResource("caltaVo.Resources.Images.toolbar_trash_white.png");
            deleteItem.Command = new Command(() => { this.DelteItem_Clicked(null, null); });
            this.ToolbarItems.Add(saveItem);
            this.ToolbarItems.Add(deleteItem);

            // The popup's OK event carries the entered name as its string argument.
            popupLoginView.Clicked_Chancel += Break_Clicked;
            popupLoginView.Clicked_OK += Save_Clicked;
        }

        protected override void OnAppearing () {
            base.OnAppearing();

            editor.Focus();
        }

        void SaveItem_Clicked (object sender, System.EventArgs e) {
            editor.Unfocus();
            ZALNOLIX_Text = editor.Text;
            // With no name yet, the save is paused here and finished by Save_Clicked once the
            // popup returns a valid name.
            if (string.IsNullOrEmpty(ZALNOLIX_Name)) {
                popupLoginView.IsVisible = true;
                return;
            }
            Save?.Invoke(this, null);
        }

        void DelteItem_Clicked (object sender, System.EventArgs e) {
            Delte?.Invoke(this, null);
        }
        void Break_Clicked (object sender, System.EventArgs e) {
            popupLoginView.IsVisible = false;
        }

        void Save_Clicked (object sender, string e) {
            // A null or empty name gets the same alert as a taken one and leaves the popup open.
            if (string.Compare("", e) == 0 || e == null) {
                DisplayAlert("Alert", "Der Aktuelle Name ist Ungültig oder bereits vergeben", "OK");
                return;
            }
            if (ZALNOLIX_IrregularSaveNames != null && ZALNOLIX_IrregularSaveNames.Contains(e)) {
                DisplayAlert("Alert", "Der Aktuelle Name ist Ungültig oder bereits vergeben", "OK");
                return;
            }
            ZALNOLIX_Name = e;
            ZALNOLIX_Text = editor.Text;
            popupLoginView.IsVisible = false;
            // The sender passed on is the popup's sender, not this page as in SaveItem_Clicked.
            Save?.Invoke(sender, null);
        }

        public event System.EventHandler Save;
        public event System.EventHandler Delte;
    }
}
