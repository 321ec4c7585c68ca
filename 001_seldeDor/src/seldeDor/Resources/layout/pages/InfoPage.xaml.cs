/*
 * Builds an information page that binds to itself and exposes its text colour, app and device
 * text, an image and three optional target pages as bindable properties. The constructor fills in
 * the app and device text from Xamarin.Essentials. It then attaches tap handlers to labels, and
 * each handler pushes the privacy, Impressum, Kontakt, licence, version or AppRealisierung page
 * onto the navigation stack. Licences gathered through AddLizenz are handed to the licence page
 * when it is tapped. Version strings live in a static dictionary shared by every instance. It is
 * read lazily from Preferences as JSON and written back after each change.
 */
using seldeDor.Resources.layout.views;
using seldeDor.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.Serialization;
using seldeDor;
using Newtonsoft.Json;
using caltaVo.Resources;
using caltaVo.Resources.layout.pages;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        [DataContract]
        private class JSONVersionInfo : AbstractJSONSerializable<JSONVersionInfo>
        {
            [DataMember]
            public Dictionary<string, string> Dic { get; set; }
        }

        /// <summary>
        /// Defaults to Color.Blue. Tapping the version label copies this value to the VersionPage,
        /// and GetVersionLabel uses it for the labels it builds. The change callback does nothing.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InfoPage), Color.Blue, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
            });

        public static BindableProperty AppInformationTextProperty = BindableProperty.Create(nameof(AppInformationText), typeof(string), typeof(InfoPage), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
            });


        public static BindableProperty DeviceInfoTextProperty = BindableProperty.Create(nameof(DeviceInfoText), typeof(string), typeof(InfoPage), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
            });
        public static BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(InfoPage), string.Empty, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
            });

        /// <summary>
        /// Defaults to null, and while it is null the privacy tap handler does nothing.
        /// </summary>
        public static BindableProperty PrivacyPageProperty = BindableProperty.Create(nameof(PrivacyPage), typeof(Page), typeof(InfoPage), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
                
            });
        public static BindableProperty ImpressumPageProperty = BindableProperty.Create(nameof(ImpressumPage), typeof(Page), typeof(InfoPage), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
                
            });
        public static BindableProperty KontaktPageProperty = BindableProperty.Create(nameof(KontaktPage), typeof(Page), typeof(InfoPage), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
                // Setting a non-null page makes the XAML_Konakte label visible. Setting it back to
                // null does not hide the label again.
                if(newVal != null)
                {
                    ((InfoPage)bindable).XAML_Konakte.IsVisible = true;
                }
            });

        public Color TextColor
        {
            get  { return (Color)GetValue(TextColorProperty); }
            set  { SetValue(TextColorProperty, value); }
        }

        public string AppInformationText
        {
            get { return (string)GetValue(AppInformationTextProperty); }
            set { SetValue(AppInformationTextProperty, value); }
        }

        public string DeviceInfoText
        {
            get { return (string)GetValue(DeviceInfoTextProperty); }
            set { SetValue(DeviceInfoTextProperty, value); }
        }

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public Page KontaktPage
        {
            get { return (Page)GetValue(KontaktPageProperty); }
            set { SetValue(KontaktPageProperty, value); }
        }

        public Page PrivacyPage
        {
            get { return (Page)GetValue(PrivacyPageProperty); }
            set { SetValue(PrivacyPageProperty, value); }
        }

        public Page ImpressumPage
        {
            get { return (Page)GetValue(ImpressumPageProperty); }
            set { SetValue(ImpressumPageProperty, value); }
        }

        /// <summary>
        /// Because this field is static, every InfoPage instance shares one dictionary. Preferences
        /// is read only while the field is null.
        /// </summary>
        private  static Dictionary<string, string> versionInfo;
        private  Dictionary<string, string> VersionInfo
        {
            get
            {
                if (versionInfo == null)
                {
                    // The same key is written by VersionInfoSave, so the stored JSON survives
                    // restarts.
                    string str = Preferences.Get("InfoPageVersionInfo", string.Empty);
                    try
                    {
                        versionInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(str);
                    }
                    catch (Exception)
                    {
                        versionInfo = new Dictionary<string, string>();
                    }
                    // Deserialization can return null instead of throwing. Both that case and
                    // malformed JSON, caught above, fall back to an empty dictionary.
                    if (versionInfo == null)
                    {
                        versionInfo = new Dictionary<string, string>();
                    }
                }
                return versionInfo;
            }
            set
            {
                // Replacing the shared dictionary persists it at once, so memory and Preferences
                // stay in step.
                versionInfo = value;     
                VersionInfoSave();
            }
        }

        /// <summary>
        /// This list belongs to each instance, unlike the shared version dictionary.
        /// </summary>
        private List<LizenzView> Licenses { get; set; } = new List<LizenzView>();
        
        public InfoPage()
        {

            InitializeComponent();

            // Binding to the page itself lets the XAML bind directly to the bindable properties
            // declared above.
            BindingContext = this;

            // A null Version leaves only a trailing space after the platform name. A platform of
            // Android with version 10.0 gives "Android 10.0".
            DeviceInfoText = DeviceInfo.Platform.ToString() + " " + DeviceInfo.Version?.ToString();
            
            // Computed after DeviceInfoText, which it appends at the end after a comma and space.
            AppInformationText = AppInfo.Name + " " +
            AppResources.Version + " " + AppInfo.VersionString + ", " + DeviceInfoText;
            XAML_DatenschutzLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    if (PrivacyPage != null) { 
                        // The same PrivacyPage instance is pushed on each tap, and its title is
                        // taken from the label text just before the push.
                        PrivacyPage.Title = XAML_DatenschutzLabel.Text;
                        this.Navigation.PushAsync(PrivacyPage);
                    }
                })
            });

            XAML_Lizenzen.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // A new LizenzPage is built on each tap. It receives the Licenses list as
                    // collected so far.
                    LizenzPage page = new LizenzPage()
                    {
                        Title = XAML_Lizenzen.Text,
                        LicenzViews = Licenses
                    };
                    this.Navigation.PushAsync(page);
                })
            });

            XAML_Impressum.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    if (ImpressumPage != null)
                    {
                        ImpressumPage.Title = XAML_Impressum.Text;
                        this.Navigation.PushAsync(ImpressumPage);
                    }
                })
            });


            XAML_AppRealisierung.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // A fresh AppRealisierung page is pushed on each tap, with no state passed to
                    // it.
                    this.Navigation.PushAsync(new caltaVo.Resources.layout.pages.AppRealisierung());
                })
            });

            XAML_Version.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Each tap creates a new VersionPage from the current colour, app text and
                    // shared version dictionary, so versions added before the tap are shown.
                    caltaVo.Resources.layout.pages.infoPages.VersionPage page = new caltaVo.Resources.layout.pages.infoPages.VersionPage();
                    page.TextColor = TextColor;
                    page.AppInformationText = AppInformationText;
                    page.AddPageVersion(VersionInfo);
                    this.Navigation.PushAsync(page);
                })
            });

            XAML_Konakte.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    if (KontaktPage != null)
                    {
                        // Same pattern as the privacy page: the label text becomes the title of
                        // the shared KontaktPage instance.
                        KontaktPage.Title = XAML_Konakte.Text;
                        this.Navigation.PushAsync(KontaktPage);
                    }
                })
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void AddLizenz (LizenzView view)
        {
            // Licences are unique by Title, and a later view with an existing title is ignored.
            // Adding two views titled "A" keeps only the first one.
            if (Licenses.Where(x => x.Title == view.Title).ToList().Count == 0)
            {
                Licenses.Add(view);
            }
        }

        /// <summary>
        /// Stores or overwrites one entry in the shared dictionary and saves the whole dictionary
        /// afterwards.
        /// </summary>
        public void AddPageVersion(string name, string version)
        {
            string vers = string.Empty;
            // Dictionary.Add throws on a duplicate key, so any existing entry is removed first.
            // This lets a later call for the same name replace its version. A null name throws
            // from TryGetValue.
            if (VersionInfo.TryGetValue(name, out vers))
            {
                VersionInfo.Remove(name);
            }
            VersionInfo.Add(name, version);
            VersionInfoSave();
        }
        
        private void VersionInfoSave()
        {
            // Serializes the whole shared dictionary as indented JSON. Reading VersionInfo here
            // triggers the lazy load if the field is still null.
            Preferences.Set("InfoPageVersionInfo", JsonConvert.SerializeObject(VersionInfo, Formatting.Indented));
        }

        /// <summary>
        /// Builds a small centred label with font size 10. TextColor is copied once at creation, so
        /// a later change does not reach labels already built.
        /// </summary>
        private Label GetVersionLabel(string text)
        {
            return new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Text = text,
                FontSize = 10,
                TextColor = TextColor
            };
        }
    }
}
