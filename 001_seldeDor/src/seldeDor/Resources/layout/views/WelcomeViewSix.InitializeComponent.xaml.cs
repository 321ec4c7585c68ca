/*
 * Builds the view's layout in code and sets it as Content: a background image beneath a carousel
 * with social buttons, tile and round-button grids sharing the middle row, then a footer image,
 * all bound to binding-context properties.
 */
using CarouselView.FormsPlugin.Abstractions;
using caltaVo.Resources.layout.views.custom;
using seldeDor.Resources.layout.converter;
using FFImageLoading.Forms;
using Plugin.FirebasePushNotification;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.views
{
    public partial class WelcomeViewSix : ContentView
    {
        /// <summary>
        /// The elements InitializeComponent builds in code; the handlers it wires are in the other
        /// parts of this partial class.
        /// </summary>
        private Grid OuterGrid, StartRow, KachelGrid, ButtonGrid, EndeRow;
        private CachedImage BackgroundBild;
        /// <summary>
        /// Shown only while IsMediaEnded is true, spanning both StartRow columns.
        /// </summary>
        private CarouselViewControl StartBild;
        /// <summary>
        /// Created with zero or fixed widths; a zero-width column hides whatever sits in it without
        /// removing the element.
        /// </summary>
        private ColumnDefinition XAML_SocialMedia, XAML_KachelColumn1, XAML_KachelColumn2, XAML_KachelColumn3;
        private ColumnDefinition XAML_ButtonRow0Column1, XAML_ButtonRow0Column2, XAML_ButtonRow0Column3;
        private ColumnDefinition XAML_ButtonRow1Column1, XAML_ButtonRow1Column2, XAML_ButtonRow1Column3;
        private StackLayout SocialMediaGrid, SocialMedia1, SocialMedia2, SocialMedia3;
        private StackLayout SocialMediaQuerGrid, SocialMediaQuer1, SocialMediaQuer2, SocialMediaQuer3;
        private Button XAML_Button_Social1, XAML_Button_Social2, XAML_Button_Social3;
        private Button XAML_Button_Social_Quer1, XAML_Button_Social_Quer2, XAML_Button_Social_Quer3;
        private Button XAML_Kachel1, XAML_Kachel2, XAML_Kachel4, XAML_Kachel5;
        /// <summary>
        /// All six share XAML_Button_Clicked and differ only by their Tag, 1 to 6.
        /// </summary>
        private CustomCircleImageButton XAML_Button1, XAML_Button2, XAML_Button3, XAML_Button4, XAML_Button5, XAML_Button6;

        private void InitializeComponent()
        {
            const string errorPlaceholder = "resource://caltaVo.Resources.Images.tabbar_exclamationsolid_red.png?assembly=caltaVo";
            double platformColumnSpacing = Device.RuntimePlatform == Device.iOS ? 10 : 0;
            double mediumFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button));

            OuterGrid = new Grid
            {
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                RowSpacing = 0,
                Resources = new ResourceDictionary { { "inverter", new NegateBooleanConverter() } }
            };

            // Background image
            BackgroundBild = new CachedImage
            {
                Opacity = 0.3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                CacheDuration = TimeSpan.Zero
            };
            Grid.SetRow(BackgroundBild, 0);
            Grid.SetColumn(BackgroundBild, 0);
            Grid.SetRowSpan(BackgroundBild, 3);
            Grid.SetColumnSpan(BackgroundBild, 1);
            BackgroundBild.SetBinding(CachedImage.SourceProperty, "HeaderImage");
            BackgroundBild.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(errorPlaceholder));
            OuterGrid.Children.Add(BackgroundBild);

            // Start row with carousel and social media
            StartRow = new Grid { RowSpacing = 0 };
            Grid.SetRow(StartRow, 0);
            StartRow.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            StartRow.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            StartRow.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            StartRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8.5, GridUnitType.Star) });
            XAML_SocialMedia = new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) };
            StartRow.ColumnDefinitions.Add(XAML_SocialMedia);

            StartBild = new CarouselViewControl();
            Grid.SetRow(StartBild, 0);
            Grid.SetColumn(StartBild, 0);
            Grid.SetRowSpan(StartBild, 3);
            Grid.SetColumnSpan(StartBild, 2);
            StartBild.PositionSelected += StartBild_PositionSelected;
            StartBild.SetBinding(VisualElement.IsVisibleProperty, "IsMediaEnded");
            StartBild.SetValue(CarouselViewControl.ItemTemplateProperty, new DataTemplate(LoadDataTemplate));
            StartRow.Children.Add(StartBild);

            SocialMediaGrid = new StackLayout
            {
                Spacing = 3,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(SocialMediaGrid, 1);
            SocialMediaGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSocialMedia");

            SocialMedia1 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMedia1, 0);
            SocialMedia1.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocial1Visible");
            XAML_Button_Social1 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social1.SetBinding(Button.ImageSourceProperty, "ButtonSocial1Image");
            XAML_Button_Social1.Clicked += XAML_Button_Social1_Clicked;
            SocialMedia1.Children.Add(XAML_Button_Social1);
            SocialMediaGrid.Children.Add(SocialMedia1);

            SocialMedia2 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMedia2, 1);
            SocialMedia2.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocial2Visible");
            XAML_Button_Social2 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social2.SetBinding(Button.ImageSourceProperty, "ButtonSocial2Image");
            XAML_Button_Social2.Clicked += XAML_Button_Social2_Clicked;
            SocialMedia2.Children.Add(XAML_Button_Social2);
            SocialMediaGrid.Children.Add(SocialMedia2);

            SocialMedia3 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMedia3, 2);
            SocialMedia3.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocial3Visible");
            XAML_Button_Social3 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social3.SetBinding(Button.ImageSourceProperty, "ButtonSocial3Image");
            XAML_Button_Social3.Clicked += XAML_Button_Social3_Clicked;
            SocialMedia3.Children.Add(XAML_Button_Social3);
            SocialMediaGrid.Children.Add(SocialMedia3);

            StartRow.Children.Add(SocialMediaGrid);
            OuterGrid.Children.Add(StartRow);

            // Tile grid
            KachelGrid = new Grid
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                ColumnSpacing = platformColumnSpacing
            };
            Grid.SetRow(KachelGrid, 1);
            KachelGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            KachelGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            XAML_KachelColumn1 = new ColumnDefinition { Width = GridLength.Star };
            XAML_KachelColumn2 = new ColumnDefinition { Width = GridLength.Star };
            XAML_KachelColumn3 = new ColumnDefinition { Width = new GridLength(0) };
            KachelGrid.ColumnDefinitions.Add(XAML_KachelColumn1);
            KachelGrid.ColumnDefinitions.Add(XAML_KachelColumn2);
            KachelGrid.ColumnDefinitions.Add(XAML_KachelColumn3);

            StackLayout kachel1Layout = new StackLayout { Spacing = 0, Margin = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(kachel1Layout, 0);
            Grid.SetColumn(kachel1Layout, 0);
            XAML_Kachel1 = new Button
            {
                BackgroundColor = Color.FromHex("#227922"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = mediumFontSize,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 1, 1, 1)
            };
            XAML_Kachel1.SetBinding(Button.PaddingProperty, "ButtonPadding");
            XAML_Kachel1.SetBinding(VisualElement.IsVisibleProperty, "IsButton1Visible");
            XAML_Kachel1.Clicked += XAML_Button1_Clicked;
            XAML_Kachel1.SetBinding(Button.TextProperty, "Button1Text");
            kachel1Layout.Children.Add(XAML_Kachel1);
            KachelGrid.Children.Add(kachel1Layout);

            StackLayout kachel2Layout = new StackLayout { Spacing = 0, Margin = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(kachel2Layout, 0);
            Grid.SetColumn(kachel2Layout, 1);
            XAML_Kachel2 = new Button
            {
                BackgroundColor = Color.FromHex("#FFD700"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = mediumFontSize,
                FontAttributes = FontAttributes.Bold,
                Text = "Saison 19/20",
                Margin = new Thickness(1, 1, 0, 1)
            };
            XAML_Kachel2.SetBinding(Button.PaddingProperty, "ButtonPadding");
            XAML_Kachel2.SetBinding(VisualElement.IsVisibleProperty, "IsButton2Visible");
            XAML_Kachel2.Clicked += XAML_Button2_Clicked;
            kachel2Layout.Children.Add(XAML_Kachel2);
            KachelGrid.Children.Add(kachel2Layout);

            StackLayout kachel4Layout = new StackLayout { Spacing = 0, Margin = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(kachel4Layout, 1);
            Grid.SetColumn(kachel4Layout, 0);
            XAML_Kachel4 = new Button
            {
                BackgroundColor = Color.FromHex("#FFD700"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = mediumFontSize,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 1, 1, 1)
            };
            XAML_Kachel4.SetBinding(Button.PaddingProperty, "ButtonPadding");
            XAML_Kachel4.SetBinding(VisualElement.IsVisibleProperty, "IsButton4Visible");
            XAML_Kachel4.Clicked += XAML_Button4_Clicked;
            XAML_Kachel4.SetBinding(Button.TextProperty, "Button4Text");
            kachel4Layout.Children.Add(XAML_Kachel4);
            KachelGrid.Children.Add(kachel4Layout);

            StackLayout kachel5Layout = new StackLayout { Spacing = 0, Margin = new Thickness(0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(kachel5Layout, 1);
            Grid.SetColumn(kachel5Layout, 1);
            XAML_Kachel5 = new Button
            {
                BackgroundColor = Color.FromHex("#009B31"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = mediumFontSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Margin = new Thickness(1, 1, 0, 1)
            };
            XAML_Kachel5.SetBinding(Button.PaddingProperty, "ButtonPadding");
            XAML_Kachel5.SetBinding(VisualElement.IsVisibleProperty, "IsButton5Visible");
            XAML_Kachel5.Clicked += XAML_Button5_Clicked;
            XAML_Kachel5.SetBinding(Button.TextProperty, "Button5Text");
            kachel5Layout.Children.Add(XAML_Kachel5);
            KachelGrid.Children.Add(kachel5Layout);

            OuterGrid.Children.Add(KachelGrid);

            // Round image buttons
            ButtonGrid = new Grid
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 10,
                Margin = new Thickness(0, 20, 0, 0),
                ColumnSpacing = platformColumnSpacing
            };
            Grid.SetRow(ButtonGrid, 1);
            ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Grid buttonRow0 = new Grid();
            Grid.SetRow(buttonRow0, 0);
            XAML_ButtonRow0Column1 = new ColumnDefinition { Width = new GridLength(0) };
            XAML_ButtonRow0Column2 = new ColumnDefinition { Width = new GridLength(0) };
            XAML_ButtonRow0Column3 = new ColumnDefinition { Width = new GridLength(0) };
            buttonRow0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonRow0.ColumnDefinitions.Add(XAML_ButtonRow0Column1);
            buttonRow0.ColumnDefinitions.Add(XAML_ButtonRow0Column2);
            buttonRow0.ColumnDefinitions.Add(XAML_ButtonRow0Column3);
            buttonRow0.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            XAML_Button1 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(XAML_Button1, 0);
            Grid.SetColumn(XAML_Button1, 1);
            XAML_Button1.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button1.SetBinding(VisualElement.IsVisibleProperty, "IsButton1Visible");
            XAML_Button1.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button1BackgroundColor");
            XAML_Button1.SetBinding(CustomCircleImageButton.ImageProperty, "Button1Image");
            XAML_Button1.SetBinding(CustomCircleImageButton.TextProperty, "Button1Text");
            XAML_Button1.SetValue(CustomCircleImageButton.TagProperty, 1);
            XAML_Button1.Clicked += XAML_Button_Clicked;
            buttonRow0.Children.Add(XAML_Button1);

            XAML_Button2 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(XAML_Button2, 0);
            Grid.SetColumn(XAML_Button2, 2);
            XAML_Button2.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button2.SetBinding(VisualElement.IsVisibleProperty, "IsButton2Visible");
            XAML_Button2.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button2BackgroundColor");
            XAML_Button2.SetBinding(CustomCircleImageButton.ImageProperty, "Button2Image");
            XAML_Button2.SetBinding(CustomCircleImageButton.TextProperty, "Button2Text");
            XAML_Button2.SetValue(CustomCircleImageButton.TagProperty, 2);
            XAML_Button2.Clicked += XAML_Button_Clicked;
            buttonRow0.Children.Add(XAML_Button2);

            XAML_Button3 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(XAML_Button3, 0);
            Grid.SetColumn(XAML_Button3, 3);
            XAML_Button3.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button3.SetBinding(VisualElement.IsVisibleProperty, "IsButton3Visible");
            XAML_Button3.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button3BackgroundColor");
            XAML_Button3.SetBinding(CustomCircleImageButton.ImageProperty, "Button3Image");
            XAML_Button3.SetBinding(CustomCircleImageButton.TextProperty, "Button3Text");
            XAML_Button3.SetValue(CustomCircleImageButton.TagProperty, 3);
            XAML_Button3.Clicked += XAML_Button_Clicked;
            buttonRow0.Children.Add(XAML_Button3);

            ButtonGrid.Children.Add(buttonRow0);

            Grid buttonRow1 = new Grid();
            Grid.SetRow(buttonRow1, 1);
            XAML_ButtonRow1Column1 = new ColumnDefinition { Width = new GridLength(0) };
            XAML_ButtonRow1Column2 = new ColumnDefinition { Width = new GridLength(0) };
            XAML_ButtonRow1Column3 = new ColumnDefinition { Width = new GridLength(0) };
            buttonRow1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonRow1.ColumnDefinitions.Add(XAML_ButtonRow1Column1);
            buttonRow1.ColumnDefinitions.Add(XAML_ButtonRow1Column2);
            buttonRow1.ColumnDefinitions.Add(XAML_ButtonRow1Column3);
            buttonRow1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            XAML_Button4 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetColumn(XAML_Button4, 1);
            XAML_Button4.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button4.SetBinding(VisualElement.IsVisibleProperty, "IsButton4Visible");
            XAML_Button4.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button4BackgroundColor");
            XAML_Button4.SetBinding(CustomCircleImageButton.ImageProperty, "Button4Image");
            XAML_Button4.SetBinding(CustomCircleImageButton.TextProperty, "Button4Text");
            XAML_Button4.SetValue(CustomCircleImageButton.TagProperty, 4);
            XAML_Button4.Clicked += XAML_Button_Clicked;
            buttonRow1.Children.Add(XAML_Button4);

            XAML_Button5 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetColumn(XAML_Button5, 2);
            XAML_Button5.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button5.SetBinding(VisualElement.IsVisibleProperty, "IsButton5Visible");
            XAML_Button5.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button5BackgroundColor");
            XAML_Button5.SetBinding(CustomCircleImageButton.ImageProperty, "Button5Image");
            XAML_Button5.SetBinding(CustomCircleImageButton.TextProperty, "Button5Text");
            XAML_Button5.SetValue(CustomCircleImageButton.TagProperty, 5);
            XAML_Button5.Clicked += XAML_Button_Clicked;
            buttonRow1.Children.Add(XAML_Button5);

            XAML_Button6 = new CustomCircleImageButton { VerticalOptions = LayoutOptions.Start };
            Grid.SetColumn(XAML_Button6, 3);
            XAML_Button6.SetBinding(CustomCircleImageButton.BorderRadiusProperty, "BorderRadius");
            XAML_Button6.SetBinding(VisualElement.IsVisibleProperty, "IsButton6Visible");
            XAML_Button6.SetBinding(CustomCircleImageButton.ButtonBackgroundColorProperty, "Button6BackgroundColor");
            XAML_Button6.SetBinding(CustomCircleImageButton.ImageProperty, "Button6Image");
            XAML_Button6.SetBinding(CustomCircleImageButton.TextProperty, "Button6Text");
            XAML_Button6.SetValue(CustomCircleImageButton.TagProperty, 6);
            XAML_Button6.Clicked += XAML_Button_Clicked;
            buttonRow1.Children.Add(XAML_Button6);

            ButtonGrid.Children.Add(buttonRow1);

            // Horizontal social media bar
            SocialMediaQuerGrid = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Padding = new Thickness(5) };
            SocialMediaQuerGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSocialMedia");

            SocialMediaQuer1 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMediaQuer1, 0);
            SocialMediaQuer1.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocialQuer1Visible");
            XAML_Button_Social_Quer1 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social_Quer1.SetBinding(Button.ImageSourceProperty, "ButtonSocial1Image");
            XAML_Button_Social_Quer1.Clicked += XAML_Button_SocialQuer1_Clicked;
            SocialMediaQuer1.Children.Add(XAML_Button_Social_Quer1);
            SocialMediaQuerGrid.Children.Add(SocialMediaQuer1);

            SocialMediaQuer2 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMediaQuer2, 1);
            SocialMediaQuer2.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocialQuer2Visible");
            XAML_Button_Social_Quer2 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social_Quer2.SetBinding(Button.ImageSourceProperty, "ButtonSocial2Image");
            XAML_Button_Social_Quer2.Clicked += XAML_Button_SocialQuer2_Clicked;
            SocialMediaQuer2.Children.Add(XAML_Button_Social_Quer2);
            SocialMediaQuerGrid.Children.Add(SocialMediaQuer2);

            SocialMediaQuer3 = new StackLayout { BackgroundColor = Color.FromHex("#55FFFFFF"), Spacing = 0, Padding = new Thickness(0), Margin = new Thickness(0) };
            Grid.SetRow(SocialMediaQuer3, 2);
            SocialMediaQuer3.SetBinding(VisualElement.IsVisibleProperty, "IsButtonSocialQuer3Visible");
            XAML_Button_Social_Quer3 = new Button { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            XAML_Button_Social_Quer3.SetBinding(Button.ImageSourceProperty, "ButtonSocial3Image");
            XAML_Button_Social_Quer3.Clicked += XAML_Button_SocialQuer3_Clicked;
            SocialMediaQuer3.Children.Add(XAML_Button_Social_Quer3);
            SocialMediaQuerGrid.Children.Add(SocialMediaQuer3);

            ButtonGrid.Children.Add(SocialMediaQuerGrid);
            OuterGrid.Children.Add(ButtonGrid);

            // Footer
            EndeRow = new Grid
            {
                IsVisible = true,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(EndeRow, 2);
            CachedImage footerImage = new CachedImage
            {
                IsVisible = true,
                CacheDuration = TimeSpan.FromDays(30),
                Aspect = Aspect.AspectFit
            };
            footerImage.SetBinding(CachedImage.SourceProperty, "FooterImage");
            footerImage.SetValue(CachedImage.ErrorPlaceholderProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(errorPlaceholder));
            EndeRow.Children.Add(footerImage);
            OuterGrid.Children.Add(EndeRow);

            Content = OuterGrid;
        }
    }
}
