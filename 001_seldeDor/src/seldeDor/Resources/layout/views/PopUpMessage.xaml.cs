/*
 * A reusable pop-up card with a title, a message and an OK button, whose look is driven by three
 * bindable properties. Setting Title, Message or MainColor, from code or through a binding, runs a
 * property-changed callback that copies the new value straight onto the named XAML elements.
 * Tapping OK only raises ButtonOKClicked, so showing and hiding the pop-up is left to whoever
 * hosts it.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpMessage : ContentView
    {
        /// <summary>
        /// Raised on every OK tap with this view as sender; subscribers decide what happens next,
        /// since the click handler does nothing else.
        /// </summary>
        public event EventHandler ButtonOKClicked;

        /// <summary>
        /// The callback runs only when the value actually changes, so the empty default is never
        /// pushed into the label: the title label keeps its XAML text until Title is set to
        /// something different, and assigning the same string twice updates it only once.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(propertyName: "Title", 
                                                                                        returnType: typeof(string),
                                                                                        declaringType: typeof(PopUpMessage),
                                                                                        defaultValue: string.Empty, 
                                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                                        validateValue: null,
                                                                                        propertyChanged: (bindable, oldVal, newVal) => 
                                                                                        { 
                                                                                            ((PopUpMessage)bindable).XAML_TitleLable.Text = (string)newVal;
                                                                                        },
                                                                                        propertyChanging: null,
                                                                                        coerceValue: null,
                                                                                        defaultValueCreator: null);

        /// <summary>
        /// Bindings write through SetValue directly and skip this CLR setter, so any extra logic
        /// added here would not run for bound values; keep it a plain wrapper.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Same pattern as Title: each change is copied into the message label, and the empty
        /// default is never applied to it.
        /// </summary>
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(propertyName: "Message",
                                                                                          returnType: typeof(string),
                                                                                          declaringType: typeof(PopUpMessage),
                                                                                          defaultValue: string.Empty,
                                                                                          defaultBindingMode: BindingMode.TwoWay,
                                                                                          validateValue: null,
                                                                                          propertyChanged: (bindable, oldVal, newVal) => 
                                                                                          { 
                                                                                              ((PopUpMessage)bindable).XAML_MessageLabel.Text = (string)newVal;
                                                                                          },
                                                                                          propertyChanging: null,
                                                                                          coerceValue: null,
                                                                                          defaultValueCreator: null);
        /// <summary>
        /// Plain wrapper over MessageProperty, for the same reason as Title.
        /// </summary>
        public string Message
        {
            get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value);
        }

        /// <summary>
        /// One colour drives three elements at once: the text of both labels and the OK button's
        /// background. Black is the default, but like the other properties it reaches the elements
        /// only after a differing value is set.
        /// </summary>
        public static readonly BindableProperty MainColorProperty = BindableProperty.Create(propertyName: "MainColor",
                                                                                          returnType: typeof(Color),
                                                                                          declaringType: typeof(PopUpMessage),
                                                                                          defaultValue: Color.Black,
                                                                                          defaultBindingMode: BindingMode.TwoWay,
                                                                                          validateValue: null,
                                                                                          propertyChanged: (bindable, oldVal, newVal) =>
                                                                                          {
                                                                                              ((PopUpMessage)bindable).XAML_TitleLable.TextColor = (Color)newVal;
                                                                                              ((PopUpMessage)bindable).XAML_MessageLabel.TextColor = (Color)newVal;
                                                                                              ((PopUpMessage)bindable).XAML_ButtonOK.BackgroundColor = (Color)newVal;
                                                                                          },
                                                                                          propertyChanging: null,
                                                                                          coerceValue: null,
                                                                                          defaultValueCreator: null);
        /// <summary>
        /// Plain wrapper over MainColorProperty; bound colours bypass it.
        /// </summary>
        public Color MainColor
        {
            get => (Color)GetValue(MainColorProperty); set => SetValue(MainColorProperty, value);
        }

        /// <summary>
        /// InitializeComponent creates the named labels and button that every property callback
        /// dereferences, so it has to run before any property can be assigned.
        /// </summary>
        public PopUpMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the OK button's click to ButtonOKClicked; with no subscribers the
        /// null-conditional call makes the tap a no-op.
        /// </summary>
        void ButtonOK_Clicked(object sender, EventArgs e)
        {
            // Passes null as the EventArgs, so handlers must not read their second argument.
            ButtonOKClicked?.Invoke(this, null);
        }
    }
}
