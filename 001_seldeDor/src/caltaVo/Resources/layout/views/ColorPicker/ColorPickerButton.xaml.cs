/*
 * Presents four color buttons and a "more" button. Bindable properties supply the four colors
 * (blue, red, green and yellow by default) and a border width. The constructor makes the view its
 * own binding context, so bindings in its markup resolve against these properties and the fixed
 * size values. A click on a color button raises Clicked_Color with that button's background color,
 * and the other handler forwards its click as Clicked_More.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.views.ColorPicker
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ColorPickerButton : ContentView
	{
		/// <summary>
		/// Carries the BackgroundColor read from the clicked button at the moment of the click.
		/// </summary>
		public event EventHandler<Color> Clicked_Color;
		public event EventHandler Clicked_More;

		/// <summary>
		/// Defaults to 1 when no value is set from markup.
		/// </summary>
		public static BindableProperty ButtonBorderWidthProperty = BindableProperty.Create(propertyName: "ButtonBorderWidth", returnType: typeof(int), declaringType: typeof(ColorPickerButton), defaultValue: 1,
			propertyChanged: (bindable, oldVal, newVal) =>
			{

			});

		public int ButtonBorderWidth
		{
			get { return (int)GetValue(ButtonBorderWidthProperty); }
			set { SetValue(ButtonBorderWidthProperty, value); }
		}

		public static BindableProperty ColorButtonOneProperty = BindableProperty.Create(propertyName: "ColorButtonOne", returnType: typeof(Color), declaringType: typeof(ColorPickerButton), defaultValue: Color.Blue,
			propertyChanged: (bindable, oldVal, newVal) =>
			{

			});

		public Color ColorButtonOne
		{
			get { return (Color)GetValue(ColorButtonOneProperty); }
			set { SetValue(ColorButtonOneProperty, value); }
		}

		public static BindableProperty ColorButtonTwoProperty = BindableProperty.Create(propertyName: "ColorButtonTwo", returnType: typeof(Color), declaringType: typeof(ColorPickerButton), defaultValue: Color.Red,
			propertyChanged: (bindable, oldVal, newVal) =>
			{

			});

		public Color ColorButtonTwo
		{
			get { return (Color)GetValue(ColorButtonTwoProperty); }
			set { SetValue(ColorButtonTwoProperty, value); }
		}

		public static BindableProperty ColorButtonThreeProperty = BindableProperty.Create(propertyName: "ColorButtonThree", returnType: typeof(Color), declaringType: typeof(ColorPickerButton), defaultValue: Color.Green,
			propertyChanged: (bindable, oldVal, newVal) =>
			{

			});

		public Color ColorButtonThree
		{
			get { return (Color)GetValue(ColorButtonThreeProperty); }
			set { SetValue(ColorButtonThreeProperty, value); }
		}

		public static BindableProperty ColorButtonFourProperty = BindableProperty.Create(propertyName: "ColorButtonFour", returnType: typeof(Color), declaringType: typeof(ColorPickerButton), defaultValue: Color.Yellow,
			propertyChanged: (bindable, oldVal, newVal) =>
			{

			});

		public Color ColorButtonFour
		{
			get { return (Color)GetValue(ColorButtonFourProperty); }
			set { SetValue(ColorButtonFourProperty, value); }
		}

		/// <summary>
		/// Half of BorderLength, so 70 / 2 gives 35. Integer division truncates, so a length of 71
		/// would also give 35.
		/// </summary>
		public int BorderRadius
		{
			get
			{
				return this.BorderLength / 2;
			}
		}

		/// <summary>
		/// Has only an initializer, so BorderRadius stays at 35 for the life of the view.
		/// </summary>
		public int BorderLength { get; } = 70;

		public ColorPickerButton()
		{
			InitializeComponent();

			// Bindings in the loaded content then read this control's properties instead of an
			// inherited context.
			this.BindingContext = this;
		}

		private void XAML_ColorButton_Clicked(object sender, EventArgs e)
		{
			// Takes the color from whichever button raised the click.
			Color color = (sender as Button).BackgroundColor;
			// Raised only when a subscriber is attached. The sender passed on is this view, not
			// the inner button.
			this.Clicked_Color?.Invoke(this, color);
		}

		private void XAML_ButtonMore_Clicked(object sender, EventArgs e)
		{
			// Forwards the original EventArgs unchanged, with this view as sender.
			this.Clicked_More?.Invoke(this, e);
		}
	}
}
