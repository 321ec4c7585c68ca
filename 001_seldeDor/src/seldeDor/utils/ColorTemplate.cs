using Xamarin.Forms;

namespace seldeDor.utils
{
    /// <summary>
    /// The five colours of the app, from MainColor stepping toward white (FifthColor). Every
    /// change raises PropertyChanged, which CaltaVoSettings passes on as "Colors".
    /// </summary>
    public class ColorTemplate : NotifyPropertyChanged
    {
        public ColorTemplate()
        {
            ChangeColorAutoCalculate(Color.FromHex("#08296B"));
        }

        private Color mainColor;
        public Color MainColor
        {
            get => mainColor;
            set
            {
                mainColor = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(AndroidStatusBarColor));
            }
        }

        private Color secondaryColor;
        public Color SecondaryColor
        {
            get => secondaryColor;
            set
            {
                secondaryColor = value;
                OnPropertyChanged();
            }
        }

        private Color thirdColor;
        public Color ThirdColor
        {
            get => thirdColor;
            set
            {
                thirdColor = value;
                OnPropertyChanged();
            }
        }

        private Color fourthColor;
        public Color FourthColor
        {
            get => fourthColor;
            set
            {
                fourthColor = value;
                OnPropertyChanged();
            }
        }

        private Color fifthColor;
        public Color FifthColor
        {
            get => fifthColor;
            set
            {
                fifthColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The Android status bar shows a darker shade of MainColor.
        /// </summary>
        public Color AndroidStatusBarColor
        {
            get => new Color(MainColor.R * 0.8, MainColor.G * 0.8, MainColor.B * 0.8, MainColor.A);
        }

        /// <summary>
        /// The side menu groups are drawn with dark text on the light list, so they take the light
        /// FourthColor.
        /// </summary>
        public Color GetSideMenuColor()
        {
            return FourthColor;
        }

        /// <summary>
        /// Takes over the five colours of the other template.
        /// </summary>
        public void ChangeColor(ColorTemplate other)
        {
            MainColor = other.MainColor;
            SecondaryColor = other.SecondaryColor;
            ThirdColor = other.ThirdColor;
            FourthColor = other.FourthColor;
            FifthColor = other.FifthColor;
        }

        /// <summary>
        /// Sets MainColor and derives the other four by stepping toward white by 3/15, 7/15, 11/15
        /// and 15/15, e.g. #08296B gives #395489, #7B8DB0, #BDC6D8, #FFFFFF.
        /// </summary>
        public void ChangeColorAutoCalculate(Color main)
        {
            MainColor = main;
            SecondaryColor = TowardWhite(main, 3.0 / 15);
            ThirdColor = TowardWhite(main, 7.0 / 15);
            FourthColor = TowardWhite(main, 11.0 / 15);
            FifthColor = TowardWhite(main, 1.0);
        }

        private static Color TowardWhite(Color color, double share)
        {
            return new Color(color.R + (1 - color.R) * share, color.G + (1 - color.G) * share, color.B + (1 - color.B) * share, color.A);
        }
    }
}
