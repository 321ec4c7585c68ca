/*
 * Runs a welcome screen with a header image slider, header video, footer image and up to six menu
 * buttons, and switches between it, six embedded web views and pushed pages. The bindable
 * properties pass their values into the XAML_WelcomeViewSix view, and the menu item properties
 * also set up the matching button in SetViewItem. Button clicks, side menu selections and back
 * presses all lead to OpenView, which first hides everything through CloseView and then shows the
 * target chosen by index. The hasAppearedOnce flag keeps the slider from starting before the first
 * appearance and keeps OnAppearing from reopening the welcome view after it.
 */
using CarouselView.FormsPlugin.Abstractions;
using caltaVo.Resources.layout.util;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using seldeDor.Resources.layout.pages;
using seldeDor.Resources.layout.views;
using caltaVo.Resources.layout.views;
using seldeDor.Connection.Network;
using System.Linq;

namespace caltaVo.Resources.layout.pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WelcomePage : ContentPage
	{
		//lokal only
		readonly int speedSlider = 8;
		/// <summary>
		/// Static, so every instance of this page shares one network manager; the HeaderVideo
		/// callback can only reach static members and checks connectivity through it.
		/// </summary>
		static readonly INetworkManager networkManager = new NetworkManager();
		#region properties

		/// <summary>
		/// Each new list replaces the view's list. The slider restarts only if the welcome view is
		/// showing and the page has already appeared, so a list bound before the first appearance
		/// does not start it early.
		/// </summary>
		public static BindableProperty HeaderImageListProperty = BindableProperty.Create(  //property to bind to 
		nameof(HeaderImageList),
		typeof(ObservableCollection<ZalnolixImage>),
		typeof(WelcomePage),
		new ObservableCollection<ZalnolixImage>(), BindingMode.TwoWay, null, propertyChanged: (bindable, oldVal, newVal) =>
		{
			WelcomePage welcomePage = (WelcomePage)bindable;
			welcomePage.XAML_WelcomeViewSix.HeaderImageList = (ObservableCollection<ZalnolixImage>)newVal;
			if (welcomePage.XAML_WelcomeViewSix.IsVisible && welcomePage.hasAppearedOnce)
			{
				welcomePage.XAML_WelcomeViewSix.StartAutoSlider(welcomePage.speedSlider);
			}
		});

		public static BindableProperty HeaderVideoProperty = BindableProperty.Create(  //property to bind to 
			   nameof(HeaderVideo),
			   typeof(string),
			   typeof(WelcomePage),
			   null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			   {
				   // Null or empty values are ignored. Offline, the media counts as ended and all
				   // three social buttons are shown.
				   if (!string.IsNullOrEmpty((string)newVal))
				   {
					   var thisView = ((WelcomePage)bindable).XAML_WelcomeViewSix;
					   // When online, the video is passed on and IsMediaEnded is reset to false,
					   // so a new video counts as not yet played.
					   if (networkManager.InternetAvailable)
					   {
						   thisView.HeaderVideo = (string)newVal;
						   thisView.IsMediaEnded = false;
					   }
					   else
					   {
						   thisView.IsMediaEnded = true;
						   thisView.IsButtonSocial1Visible = true;
						   thisView.IsButtonSocial2Visible = true;
						   thisView.IsButtonSocial3Visible = true;
					   }
				   }
			   });

		public static BindableProperty FooterImageProperty = BindableProperty.Create(  //property to bind to 
				 nameof(FooterImage),
				 typeof(string),
				 typeof(WelcomePage),
				 null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
				 {
					 var thisView = ((WelcomePage)bindable).XAML_WelcomeViewSix;
					 thisView.FooterImage = (string)newVal;
				 });

		/// <summary>
		/// The six menu item properties work the same way: on change, the callback reads the new
		/// value back through the property and passes it to SetViewItem with its fixed position 1
		/// to 6. Setting one to null hides that button.
		/// </summary>
		public static BindableProperty MenuItem1Property = BindableProperty.Create( //property get Menu Item 1
			nameof(MenuItem1),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem1;
				((WelcomePage)bindable).SetViewItem(thisItem, 1);
			});

		public static BindableProperty MenuItem2Property = BindableProperty.Create( //property get Menu Item 2
			nameof(MenuItem2),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem2;
				((WelcomePage)bindable).SetViewItem(thisItem, 2);
			});

		public static BindableProperty MenuItem3Property = BindableProperty.Create( //property get Menu Item 3
			nameof(MenuItem3),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem3;
				((WelcomePage)bindable).SetViewItem(thisItem, 3);
			});

		public static BindableProperty MenuItem4Property = BindableProperty.Create( //property get Menu Item 4
			nameof(MenuItem4),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem4;
				((WelcomePage)bindable).SetViewItem(thisItem, 4);
			});

		public static BindableProperty MenuItem5Property = BindableProperty.Create( //property get Menu Item 5
			nameof(MenuItem5),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem5;
				((WelcomePage)bindable).SetViewItem(thisItem, 5);
			});

		public static BindableProperty MenuItem6Property = BindableProperty.Create( //property get Menu Item 6
			nameof(MenuItem6),
			typeof(ZenmeDorMenuItem),
			typeof(WelcomePage),
			null, BindingMode.TwoWay, null, (bindable, oldVal, newVal) =>
			{
				ZenmeDorMenuItem thisItem = ((WelcomePage)bindable).MenuItem6;
				((WelcomePage)bindable).SetViewItem(thisItem, 6);
			});

		public string MainTitle { get; set; }

		public string FooterImage
		{
			get { return (string)GetValue(FooterImageProperty); }
			set { SetValue(FooterImageProperty, value); }
		}
		public string HeaderVideo
		{
			get { return (string)GetValue(HeaderVideoProperty); }
			set { SetValue(HeaderVideoProperty, value); }
		}
		///<summary>
		/// pic urls list
		/// </summary>
		/// <value>defoult = empty list</value>
		public ObservableCollection<ZalnolixImage> HeaderImageList
		{
			get { return (ObservableCollection<ZalnolixImage>)GetValue(HeaderImageListProperty); }
			set { SetValue(HeaderImageListProperty, value); }
		}

		public ZenmeDorMenuItem MenuItem1
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem1Property); }
			set { SetValue(MenuItem1Property, value); }
		}
		public ZenmeDorMenuItem MenuItem2
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem2Property); }
			set { SetValue(MenuItem2Property, value); }
		}
		public ZenmeDorMenuItem MenuItem3
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem3Property); }
			set { SetValue(MenuItem3Property, value); }
		}
		public ZenmeDorMenuItem MenuItem4
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem4Property); }
			set { SetValue(MenuItem4Property, value); }
		}
		public ZenmeDorMenuItem MenuItem5
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem5Property); }
			set { SetValue(MenuItem5Property, value); }
		}
		public ZenmeDorMenuItem MenuItem6
		{
			get { return (ZenmeDorMenuItem)GetValue(MenuItem6Property); }
			set { SetValue(MenuItem6Property, value); }
		}
		/// <summary>
		/// Not a bindable property; it reads and writes the view's flag directly, so it needs
		/// InitializeComponent to have run first.
		/// </summary>
		public bool IsSocialMedia
		{
			get { return XAML_WelcomeViewSix.IsSocialMedia; }
			set
			{
				XAML_WelcomeViewSix.IsSocialMedia = value;
			}
		}

		#endregion properties
		public WelcomePage()
		{
			// Set before InitializeComponent so the bindings built from the XAML resolve against
			// this page's own properties.
			BindingContext = this;
			InitializeComponent();
			XAML_WelcomeViewSix.HeaderImageList = new ObservableCollection<ZalnolixImage>();
			// The page subscribes to static events on CaltaVo, so side menu selections and back
			// presses from script reach this instance.
			CaltaVo.RootPage.Clicked_SideMenuItem += OnItemSelectedRootPage;

			// event Listner add
			XAML_WelcomeViewSix.Button_Clicked += OnclikedItemWelcomeView;
			CaltaVo.BackButtonPressedJavaScriptAPI += OnBackButtonPressedJavaScriptInteface;
			// When the settings are not live, the welcome view's background is dark red.
			if (!CaltaVo.Settings.IsLive)
			{
				XAML_WelcomeViewSix.BackgroundColor = Color.DarkRed;
			}

		}
		// call wenn app ist showen
		protected override void OnAppearing()
		{
			// Only the first appearance opens the welcome view. Later appearances keep whatever
			// view was open, and OnItemSelectedRootPage sets the flag early so a side menu choice
			// made before the first appearance is not overridden here.
			if (!hasAppearedOnce)
			{
				hasAppearedOnce = true;
				OpenView(0);
			}
			base.OnAppearing();

			// Appearing again while the welcome view shows restarts the slider that OnDisappearing
			// stopped.
			if (XAML_WelcomeViewSix.IsVisible)
			{
				XAML_WelcomeViewSix.StartAutoSlider(speedSlider);
				if (!string.IsNullOrEmpty(MainTitle))
				{
					Title = MainTitle;
				}
			}
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			XAML_WelcomeViewSix.StopAutoSlider();
		}
		protected override bool OnBackButtonPressed()
		{
			// The static back event is raised first, whatever happens below.
			CaltaVo.ThrowBackButtonPressedEvent(this);

			// If the settings listen to the back button, back from the welcome view uses the
			// default behavior, and back from any other view returns to the welcome view and
			// consumes the press. If they do not listen, the press is always consumed.
			if (CaltaVo.Settings.IsListeningToBackButton)
			{
				if (XAML_WelcomeViewSix.IsVisible)
				{
					return base.OnBackButtonPressed();
				}
				OpenView(0);
				return true;
			}
			return true;
		}
		/// <summary>
		/// load ne View
		/// </summary>
		/// <param name="i"> view index </param>

		public void OpenView(int i)
		{
			// Video and slider are stopped and every view hidden first, so each branch below only
			// has to show its own target.
			XAML_WelcomeViewSix.StopVideoPlay();
			CloseView();

			ZenmeDorMenuItem newViewMenuItem = null;
			HybridWebViewPullToReload hybridWebViewPullToReload = null;

			if (i == 0) //Welcome View
			{
				XAML_WelcomeViewSix.IsVisible = true;
				// On the first call from OnAppearing the flag is already true, so the slider
				// starts; calls before the first appearance skip it.
				if(hasAppearedOnce)
				{
					XAML_WelcomeViewSix.StartAutoSlider(speedSlider);
				}
				
				if (string.IsNullOrEmpty(MainTitle))
				{
					Title = CaltaVo.Settings.AppID;
				}
				else
				{
					Title = MainTitle;
				}
			}

			else if (i == 1) //1. View
			{
				newViewMenuItem = MenuItem1;             //set menuitem 
				hybridWebViewPullToReload = HybridWebView1;              //set HybridWebview

			}
			else if (i == 2) //2. View
			{
				newViewMenuItem = MenuItem2;             //set menuitem 
				hybridWebViewPullToReload = HybridWebView2;              //set HybridWebview

			}
			else if (i == 3) //3. View
			{
				newViewMenuItem = MenuItem3;             //set menuitem 
				hybridWebViewPullToReload = HybridWebView3;              //set HybridWebview

			}
			else if (i == 4) //4. View
			{
				newViewMenuItem = MenuItem4;             //set menuitem 
				hybridWebViewPullToReload = HybridWebView4;              //set HybridWebview

			}
			else if (i == 5) //5. View
			{
				newViewMenuItem = MenuItem5;              //set menuitem 
				hybridWebViewPullToReload = HybridWebView5;              //set HybridWebview

			}
			else if (i == 6) //6. View
			{
				newViewMenuItem = MenuItem6;              //set menuitem 
				hybridWebViewPullToReload = HybridWebView6;              //set HybridWebview
			}
			else if (i == (int)WelcomevModelButton.Social1) //101. ---Facebook---
			{
				// The app link is tried first; if opening it throws, the web address is opened
				// instead. The welcome view then stays visible beneath the external app.
				try
				{
					Device.OpenUri(new Uri("fb://altador/"));
				}
				catch (Exception)
				{
					Device.OpenUri(new Uri("https://www.facebook.com/altador/"));
				}
				XAML_WelcomeViewSix.IsVisible = true;
				Title = CaltaVo.Settings.AppID;
			}

			else if (i == (int)WelcomevModelButton.Social2) //102. ---Twitter ---
			{
				try
				{
					Device.OpenUri(new Uri("twitter://valrorix/"));
				}
				catch (Exception)
				{
					Device.OpenUri(new Uri("https://twitter.com/valrorix"));
				}
				XAML_WelcomeViewSix.IsVisible = true;
				Title = CaltaVo.Settings.AppID;
			}
			else if (i == (int)WelcomevModelButton.Social3) //103. ---Instagram ---
			{
				try
				{
					Device.OpenUri(new Uri("instagram://valrorix"));
				}
				catch (Exception)
				{
					Device.OpenUri(new Uri(" https://www.instagram.com/valrorix/"));
				}
				XAML_WelcomeViewSix.IsVisible = true;
				Title = CaltaVo.Settings.AppID;
			}
			// Set only for indexes 1 to 6. The web view is focused before the login check below,
			// which may still send the page back to the welcome view.
			if (hybridWebViewPullToReload != null)
			{
				hybridWebViewPullToReload.FocusInner();

			}

			if (newViewMenuItem != null)
			{
				if (newViewMenuItem.Page != null)
				{
					// An item without a tab item does not force the login.
					if (CaltaVo.Settings.IsUsingAuthService && newViewMenuItem.TabItem?.IsForcingLogin == true && CaltaVo.CurrentUser == null)
					{
						CaltaVo.ShowLoginPage();
						OpenView(0);
						return;
					}
					if (!string.IsNullOrEmpty(newViewMenuItem.Page.Title))
					{
						Title = newViewMenuItem.Page.Title;
					}
					else
					{
						Title = newViewMenuItem.TabItem?.Title;
					}


					// The page's address is copied into the web view only the first time, so later
					// visits keep its loaded state.
					if (!newViewMenuItem.HasAppearedOnce)
					{
						SetPage(newViewMenuItem.Page, hybridWebViewPullToReload);
						newViewMenuItem.HasAppearedOnce = true;
					}

					// Only the exact types match here, not subclasses. Both kinds are shown inside
					// this page's web view instead of being pushed.
					if (newViewMenuItem.Page.GetType() == typeof(HybridWebViewPullToReload) || newViewMenuItem.Page.GetType() == typeof(HypridWebViewPage))

					{
						hybridWebViewPullToReload.IsVisible = true;
						// On Android only the navigation bar is switched per item. On other
						// platforms, HasAppearedOnce is already true at this point, so a reload
						// happens only when the item forces one.
						if (DeviceInfo.Platform == DevicePlatform.Android)
						{
							NavigationPage.SetHasNavigationBar(this, newViewMenuItem.IsNavigationVisible);
						}
						else if (newViewMenuItem.IsForcingReload || !newViewMenuItem.HasAppearedOnce)
						{
							hybridWebViewPullToReload.InvokeRealod();
						}
					}

					else
					{
						// Other pages are pushed onto the navigation stack, with the welcome view
						// visible underneath for when they are popped.
						XAML_WelcomeViewSix.IsVisible = true;
						if (DeviceInfo.Platform == DevicePlatform.Android)
						{
							NavigationPage.SetHasNavigationBar(newViewMenuItem.Page, newViewMenuItem.IsNavigationVisible);
						}
						Navigation.PushAsync(newViewMenuItem.Page);
					}
				}
				else
				{
					// An item with no page opens its external link in the system browser if it has
					// one. The opening is not awaited, and the welcome view is restored in either
					// case.
					if (!string.IsNullOrEmpty(newViewMenuItem.OpenExternLink))
					{
						Browser.OpenAsync(new Uri(newViewMenuItem.OpenExternLink), BrowserLaunchMode.SystemPreferred);
						OpenView(0);
					}
					else
					{
						OpenView(0);
					}

				}

			}
			else
			{
				// For the welcome view and the social links the navigation bar is always shown.
				NavigationPage.SetHasNavigationBar(this, true);
			}
		}

		/// <summary>
		/// close all Views
		/// </summary>
		void CloseView()
		{
			XAML_WelcomeViewSix.IsVisible = false;
			HybridWebView1.IsVisible = false;
			HybridWebView2.IsVisible = false;
			HybridWebView3.IsVisible = false;
			HybridWebView4.IsVisible = false;
			HybridWebView5.IsVisible = false;
			HybridWebView6.IsVisible = false;
			XAML_WelcomeViewSix.StopAutoSlider();
		}

		/// <summary>
		/// Finds the view's button properties by name through reflection. For example, pos 3
		/// resolves IsButton3Visible, Button3Text, Button3Image and Button3BackgroundColor, so the
		/// view must declare all four for every position from 1 to 6.
		/// </summary>
		private void SetViewItem(ZenmeDorMenuItem item, int pos)
		{
			string posIndex = pos.ToString();
			Color mainColor = CaltaVo.Settings.Colors.MainColor;
			var isButtonVisible = typeof(WelcomeViewSix).GetProperty("IsButton" + posIndex + "Visible");
			if (item == null)
			{
				isButtonVisible.SetValue(XAML_WelcomeViewSix, false);
				return;
			}
			else
			{
				var sideItem = item.SideItem;
				if (sideItem != null)
				{
					// The side item is added to the root side menu only if no entry holds it
					// directly or contains it, which keeps repeated calls from adding duplicates.
					if (!CaltaVo.RootPage.SideMenu.MenuItems.Where(x => x.Item == sideItem || x.Contains(sideItem)).Any())
					{
						StringBuilder sb = null;
						CaltaVo.AddRootPageItem(sideItem, ref sb);
					}
				}
				var proptertyInfo_Text = typeof(WelcomeViewSix).GetProperty("Button" + posIndex + "Text");
				var proptertyInfo_Image = typeof(WelcomeViewSix).GetProperty("Button" + posIndex + "Image");
				var proptertyInfo_Color = typeof(WelcomeViewSix).GetProperty("Button" + posIndex + "BackgroundColor");
				isButtonVisible.SetValue(XAML_WelcomeViewSix, true);
				// The main color is the default and is replaced below only when the item has its
				// own color. Icon and text are left unchanged when empty.
				proptertyInfo_Color.SetValue(XAML_WelcomeViewSix, mainColor);
				if (item.TabItem != null)
				{
					if (!string.IsNullOrEmpty(item.TabItem.Icon))
						proptertyInfo_Image.SetValue(XAML_WelcomeViewSix, item.TabItem.Icon);
					if (!string.IsNullOrEmpty(item.TabItem.Title))
						proptertyInfo_Text.SetValue(XAML_WelcomeViewSix, item.TabItem.Title);
					if (item.Color.HasValue)
						proptertyInfo_Color.SetValue(XAML_WelcomeViewSix, item.Color);
					// A new handler is added on each call. It keeps the button text in step with
					// later title changes of the tab item.
					item.TabItem.PropertyChanged += (sender, args) =>
					{
						if (args.PropertyName == "Title")
							proptertyInfo_Text.SetValue(XAML_WelcomeViewSix, item.TabItem.Title);
					};
				}
			}
		}

		/// <summary>
		/// Only a HypridWebViewPage passes anything on: its Uri is copied into the given web view.
		/// Other page types and null pages do nothing, and a disposed page is skipped without
		/// error.
		/// </summary>
		private void SetPage(Page page, HybridWebViewPullToReload view)
		{
			if (page != null)
			{
				if (page.GetType() == typeof(HypridWebViewPage))
				{
					try
					{
						view.Uri = ((HypridWebViewPage)page).Uri;
					}
					catch (ObjectDisposedException)
					{

					}
				}
			}
		}

		private bool hasAppearedOnce;
		private void OnclikedItemWelcomeView(object sender, int args)
		{
			OpenView(args);
		}

		/// <summary>
		/// The selected side item is matched by reference against each menu item's SideItem in
		/// order 1 to 6, and the first match wins. Anything unmatched opens the welcome view.
		/// </summary>
		private void OnItemSelectedRootPage(object sender, ZalnolixSideMenuItem args)
		{
			hasAppearedOnce = true;
			if (MenuItem1 != null && args == MenuItem1.SideItem)
			{
				OpenView(1);
			}
			else if (MenuItem2 != null && args == MenuItem2.SideItem)
			{
				OpenView(2);
			}
			else if (MenuItem3 != null && args == MenuItem3.SideItem)
			{
				OpenView(3);
			}
			else if (MenuItem4 != null && args == MenuItem4.SideItem)
			{
				OpenView(4);
			}
			else if (MenuItem5 != null && args == MenuItem5.SideItem)
			{
				OpenView(5);
			}
			else if (MenuItem6 != null && args == MenuItem6.SideItem)
			{
				OpenView(6);
			}
			else
			{
				OpenView(0);
			}

		}
		private void OnBackButtonPressedJavaScriptInteface(object sender, EventArgs args)
		{
			// The handler runs the back handling on the main thread because it changes views and
			// navigation. The result of OnBackButtonPressed is discarded here.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				OnBackButtonPressed();
			});

		}
	}
}
