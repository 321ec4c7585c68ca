using System.Threading.Tasks;
using Xamarin.Forms;

namespace seldeDor.Resources.layout.views.ColorPicker
{
    /// <summary>
    /// The settings every dialog shares.
    /// </summary>
    public class DialogSettings
    {
        /// <summary>
        /// The colour of the dialog's texts.
        /// </summary>
        public Color TextColor { get; set; } = Color.White;
    }

    /// <summary>
    /// A modal dialog laid over a parent layout: a dimmed background, the title, the content a
    /// subclass builds, and OK and Cancel buttons.
    /// </summary>
    public abstract class Dialog : Grid
    {
        private TaskCompletionSource<bool> result;

        public string Title { get; set; }

        protected DialogSettings Settings { get; set; } = new DialogSettings();

        /// <summary>
        /// Builds the dialog; must run before ShowDialog.
        /// </summary>
        protected async Task Initialize()
        {
            BackgroundColor = Color.FromHex("#C0808080");
            var okButton = new Button { Text = "OK", TextColor = Settings.TextColor };
            var cancelButton = new Button { Text = "Cancel", TextColor = Settings.TextColor };
            okButton.Clicked += (sender, e) => result?.TrySetResult(true);
            cancelButton.Clicked += (sender, e) => result?.TrySetResult(false);

            var stack = new StackLayout { Padding = new Thickness(10) };
            stack.Children.Add(new Label { Text = Title, TextColor = Settings.TextColor, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center });
            stack.Children.Add(await BuildContent());
            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 30 };
            buttons.Children.Add(cancelButton);
            buttons.Children.Add(okButton);
            stack.Children.Add(buttons);

            Children.Add(new Frame
            {
                CornerRadius = 10,
                Padding = 0,
                BackgroundColor = Color.FromHex("#303030"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = stack
            });
        }

        /// <summary>
        /// Lays the dialog over the parent and waits for OK (true) or Cancel (false); the dialog
        /// is then removed again.
        /// </summary>
        protected async Task<bool> ShowDialog(Layout<View> parent)
        {
            result = new TaskCompletionSource<bool>();
            if (parent is Grid grid)
            {
                Grid.SetRowSpan(this, System.Math.Max(1, grid.RowDefinitions.Count));
                Grid.SetColumnSpan(this, System.Math.Max(1, grid.ColumnDefinitions.Count));
            }
            else if (parent is AbsoluteLayout)
            {
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
            }
            // The caller may have set Parent already (ColorPickerDialog.Show does); Forms refuses
            // to add a view whose Parent is the layout it is added to.
            Parent = null;
            parent.Children.Add(this);
            bool ok = await result.Task;
            parent.Children.Remove(this);
            return ok;
        }

        protected abstract Task<View> BuildContent();
    }
}
