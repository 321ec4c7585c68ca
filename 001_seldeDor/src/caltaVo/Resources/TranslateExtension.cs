/*
 * XAML markup extension that turns a key into a one-way binding on Translator.Instance's indexer,
 * so the shown text is read from that object.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }


        public TranslateExtension()
        {
            Text = string.Empty;
        }


        public TranslateExtension(string text)
        {
            Text = text;
        }


        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }



        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            // Text "Login" yields the path "[Login]", an indexer lookup; the default empty Text
            // yields "[]".
            return new Binding {
                Mode = BindingMode.OneWay,
                Path = "[" + Text + "]",
                Source = Translator.Instance
            };
        }
    }
}
