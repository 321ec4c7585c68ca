using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LizenzView : ContentView
    {
        public static BindableProperty TitleProperty = BindableProperty.Create(propertyName: "Title", returnType: typeof(string),
                                                                                declaringType: typeof(LizenzView), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay,
                                                                                propertyChanged: (bindable, oldVal, newVal) => ((LizenzView)bindable).Update());
        /// <summary>
        /// Update runs only when a different list is assigned. Adding items to the list that is
        /// already set does not refresh the labels.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(List<string>),
                                                                                declaringType: typeof(LizenzView), defaultValue: new List<string>(), defaultBindingMode: BindingMode.TwoWay,
                                                                                propertyChanged: (bindable, oldVal, newVal) => ((LizenzView)bindable).Update());
        public static BindableProperty CopyrightProperty = BindableProperty.Create(propertyName: "Copyright", returnType: typeof(List<string>),
                                                                                    declaringType: typeof(LizenzView), defaultValue: new List<string>(), defaultBindingMode: BindingMode.TwoWay,
                                                                                    propertyChanged: (bindable, oldVal, newVal) => ((LizenzView)bindable).Update());

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public List<string> Text
        {
            get => (List<string>)GetValue(TextProperty);
            // Only code in the same assembly can assign this list through the property setter.
            internal set => SetValue(TextProperty, value);
        }

        public List<string> Copyright
        {
            get => (List<string>)GetValue(CopyrightProperty);
            internal set => SetValue(CopyrightProperty, value);
        }

        public LizenzView()
        {
            try
            {
                InitializeComponent();
                BindingContext = this;
            }
            catch (Exception ex)
            {
                // The new exception keeps only the message, with the view name in front. The
                // original exception is not attached as its inner exception.
                throw new Exception($"LizenzView {ex.Message}");
            }
        }

        private void Update()
        {
            XAML_StackLayout.Children.Clear();
            XAML_StackLayout.Children.Add(TitleLabel(Title));
            foreach (string copyright in Copyright)
                XAML_StackLayout.Children.Add(CopyrightLabel(copyright));
            foreach (string text in Text)
                XAML_StackLayout.Children.Add(TextLabel(text));
            // The empty label adds blank space after the last text line.
            XAML_StackLayout.Children.Add(new Label());
        }

        private static Label TitleLabel(string text)
        {
            return new Label()
            {
                Text = text,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold
            };
        }

        private static Label CopyrightLabel(string text)
        {
            return new Label()
            {
                Text = text
            };
        }

        private static Label TextLabel(string text)
        {
            return new Label()
            {
                Text = text
            };
        }
    }
}
