/*
 * Builds an imprint page in code: a scrolling stack of labels, with bold German headings and texts
 * bound by property name to the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using seldeDor.Resources.layout.util;




namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Impressum : ContentPage
    {

      /// <summary>
      /// Labels appear in call order, and a label given neither text nor a path stays empty,
      /// serving as a blank spacer line.
      /// </summary>
      private void InitializeComponent()
        {
         StackLayout stack = new StackLayout
         {
            Spacing = 0,
            Margin = new Thickness(5, 5, 5, 5)
         };

         void addLabel(string text, string path, bool bold)
         {
            Label label = new Label();
            if (text != null)
               label.Text = text;
            if (path != null)
               label.SetBinding(Label.TextProperty, path);
            if (bold)
               label.FontAttributes = FontAttributes.Bold;
            label.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            label.VerticalOptions = LayoutOptions.Start;
            label.HorizontalOptions = LayoutOptions.Start;
            stack.Children.Add(label);
         }

         addLabel("Angaben gem. § 5 TMG:", null, true);
         addLabel(null, null, false);

         addLabel("Firma", null, true);
         addLabel(null, "Company", false);
         addLabel(null, "OwnerShort", false);
         addLabel(null, "Street", false);
         addLabel(null, "Country", false);
         addLabel(null, null, false);

         addLabel("Kontakt", null, true);
         addLabel(null, "Phone", false);
         addLabel(null, "Fax", false);
         addLabel(null, "Email", false);
         addLabel(null, null, false);

         addLabel("Handelsregister", null, true);
         addLabel(null, "Owner", false);
         addLabel(null, "TradeRegister", false);
         addLabel(null, "TradeRegisterID", false);
         addLabel(null, "SalesTaxID", false);
         addLabel(null, "CompanySeat", false);
         addLabel(null, null, false);
         addLabel(null, "Guideline", false);
         addLabel(null, null, false);

         addLabel(null, "PrivacyTitle", true);
         addLabel(null, "Privacy1", false);
         addLabel(null, null, false);
         addLabel(null, "Privacy2", false);
         addLabel(null, null, false);
         addLabel(null, "Privacy3", false);
         addLabel(null, null, false);
         addLabel(null, "Privacy4", false);
         addLabel(null, null, false);
         addLabel(null, "Privacy5", false);
         addLabel(null, null, false);

         addLabel(null, "Disclaimer", true);
         addLabel(null, "DisclaimerTitle1", true);
         addLabel(null, "Disclaimer1", false);
         addLabel(null, null, false);
         addLabel(null, "DisclaimerTitle2", true);
         addLabel(null, "Disclaimer2", false);
         addLabel(null, null, false);
         addLabel(null, "DisclaimerTitle3", true);
         addLabel(null, "Disclaimer3", false);
         addLabel(null, null, false);
         addLabel(null, "DisclaimerTitle4", true);
         addLabel(null, "Disclaimer4", false);
         addLabel(null, null, false);

         ScrollView scroll = new ScrollView
         {
            Content = stack
         };

         Content = scroll;
        }


    }
}
