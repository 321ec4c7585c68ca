/*
 * Shows a titled page that lists version strings as centred labels. Callers add them one by one as
 * text, or from a dictionary that is turned into "key(value)" lines. Each line becomes a new label
 * appended to InfoVersionStackLayout in call order. The page is its own binding context, so its
 * TextColor and AppInformationText properties are what its XAML bindings read.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caltaVo.Resources;

namespace caltaVo.Resources.layout.pages.infoPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionPage : ContentPage
    {
        /// <summary>
        /// The change callback is empty, so a new colour reaches only labels created after it is
        /// set.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor",
                                                                          typeof(Color),
                                                                          typeof(VersionPage),
                                                                          Color.Blue,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);
        public static BindableProperty AppInformationTextProperty = BindableProperty.Create("AppInformationText",
                                                                          typeof(string),
                                                                          typeof(VersionPage),
                                                                          string.Empty,
                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                          {
                                                                          },
                                                                          defaultBindingMode: BindingMode.OneWay);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string AppInformationText
        {
            get { return (string)GetValue(AppInformationTextProperty); }
            set { SetValue(AppInformationTextProperty, value); }
        }

        public VersionPage()
        {
            // Title is set before InitializeComponent, so a Title given in the XAML would replace
            // this one.
            Title = "Versionen";
            InitializeComponent();
            // With the page as its own context, bindings in its XAML resolve against TextColor and
            // AppInformationText.
            BindingContext = this;
        }

        public void AddPageVersion(string text)
        {
            InfoVersionStackLayout.Children.Add(GetVersionLabel(text));
        }

        private Label GetVersionLabel(string text)
        {
            // TextColor is read once, when the label is built. Later changes to the property leave
            // existing labels as they are.
            return new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Text = text,
                FontSize = 15,
                TextColor = TextColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// A null dictionary is skipped silently, and an empty one adds nothing. Lines follow the
        /// dictionary's enumeration order.
        /// </summary>
        public void AddPageVersion(Dictionary<string, string> dic)
        {
            if (dic == null)
            {
                return;
            }

            foreach (var keyValuePair in dic)
            {
                // No space is added, so key "Core" with value "1.2" becomes the label "Core(1.2)".
                AddPageVersion(keyValuePair.Key + "(" + keyValuePair.Value + ")");
            }
        }
    }
}
