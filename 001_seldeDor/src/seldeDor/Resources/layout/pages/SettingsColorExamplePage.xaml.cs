/*
 * Lets the user preview and pick one of three preset five-colour schemes. Each button handler
 * passes its preset to ChangeColor, which paints five grid cells from the main to the fifth
 * colour. ChangeColor then hands the same preset to the shared settings colour object, which the
 * constructor also reads from when the page opens.
 */
using System;
using seldeDor.utils;
using caltaVo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsColorExamplePage : ContentPage
    {
        /// <summary>
        /// Each preset steps from its main colour toward white, so the fifth colour is always
        /// #FFFFFF; red runs FF0000, FF3333, FF7777, FFBBBB.
        /// </summary>
        ColorTemplate ColorTemplateRed = new ColorTemplate()
        {
            MainColor = Color.FromHex("#FF0000"),
            SecondaryColor = Color.FromHex("#FF3333"),
            ThirdColor = Color.FromHex("#FF7777"),
            FourthColor = Color.FromHex("#FFBBBB"),
            FifthColor = Color.FromHex("#FFFFFF")
        };

        ColorTemplate ColorTemplateBlue = new ColorTemplate()
        {
            MainColor = Color.FromHex("#08296B"),
            SecondaryColor = Color.FromHex("#395489"),
            ThirdColor = Color.FromHex("#7B8DB0"),
            FourthColor = Color.FromHex("#BDC6D8"),
            FifthColor = Color.FromHex("#FFFFFF")
        };

        ColorTemplate ColorTemplateGreen = new ColorTemplate()
        {
            MainColor = Color.FromHex("#186321"),
            SecondaryColor = Color.FromHex("#46824D"),
            ThirdColor = Color.FromHex("#84AC89"),
            FourthColor = Color.FromHex("#C1D5C4"),
            FifthColor = Color.FromHex("#FFFFFF")
        };

        public SettingsColorExamplePage()
        {
            // Must run before ChangeColor, because the XAML_GridPos cells are only assigned here.
            InitializeComponent();
            // Opening the page shows the app-wide colour scheme as it is.
            ChangeColor(CaltaVo.Settings.Colors);
        }

        private void ChangeColor(ColorTemplate color)
        {
            // Cells 0 to 4 match the template's colours in order.
            XAML_GridPos0.BackgroundColor = color.MainColor;
            XAML_GridPos1.BackgroundColor = color.SecondaryColor;
            XAML_GridPos2.BackgroundColor = color.ThirdColor;
            XAML_GridPos3.BackgroundColor = color.FourthColor;
            XAML_GridPos4.BackgroundColor= color.FifthColor;

            // When called from the constructor, this passes the settings object to its own
            // ChangeColor.
            CaltaVo.Settings.Colors.ChangeColor(color);
        }

        /// <summary>
        /// The handlers ignore sender and event arguments; each button is tied to one fixed preset.
        /// </summary>
        void XAML_ButtonRed_Clicked(System.Object sender, System.EventArgs e)
        {
            ChangeColor(ColorTemplateRed);
        }

        void XAML_ButtonBlue_Clicked(System.Object sender, System.EventArgs e)
        {
            ChangeColor(ColorTemplateBlue);
        }

        void XAML_ButtonGreen_Clicked(System.Object sender, System.EventArgs e)
        {
            ChangeColor(ColorTemplateGreen);
        }
    }
}
