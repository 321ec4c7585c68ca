/*
 * Builds a settings list page from typed item descriptions (switch, page, picker, button). Each
 * one is wrapped in a private row view-model and added to the observable collection that the list
 * view shows. A row copies its title and description from the source item and follows later
 * changes to them. Switch and picker rows also write toggle and selection changes back to the
 * source. Tapping a row pushes its page or flips its switch, raises its Selected event (which runs
 * a button's action), then clears the list selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using seldeDor.Resources.layout.util;
using seldeDor.utils;

namespace seldeDor.Resources.layout.pages
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : ContentPage
	{

		// Properties

		internal Color Color { set { color = value; foreach (ZenmeDorSettingsItem item in Items) item.Color = value; } }


		ObservableCollectionEx<ZenmeDorSettingsItem> Items { get; set; } = new ObservableCollectionEx<ZenmeDorSettingsItem>();

		/// <summary>
		/// Stored so that rows added after the Color setter runs get the same color. Rows added
		/// before that get the default color until the setter updates them.
		/// </summary>
		Color color = default;

		/// <summary>
		/// Only switch rows are recorded here, keyed by the caller's switch object, so that
		/// RemoveSettingsItem can find the wrapper row it created.
		/// </summary>
		Dictionary<ZenmeDorSettingsItem_Switch, ZenmeDorSettingsItem> SwitchSettingsDic = new Dictionary<ZenmeDorSettingsItem_Switch, ZenmeDorSettingsItem>();


		// Constructor

		public SettingsPage()
		{
			
			InitializeComponent();
			
			// With the page as its own binding context, the XAML can bind to page members, while
			// the list rows bind to the wrapper rows set as ItemsSource below.
			BindingContext = this;
			
			XAML_ListView.ItemsSource = Items;


		}


		// Lifecycle

		protected override void OnAppearing()
		{
			// The title is read from the resources on every appearance, not once in the
			// constructor.
			Title = caltaVo.Resources.AppResources.Settings;
			base.OnAppearing();
		}


		// User functions

		private void XAML_ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Setting SelectedItem to null at the end raises this handler again with a null
			// selection, and this check ignores that second call.
			if (e.SelectedItem != null)
			{
				var item = (ZenmeDorSettingsItem)e.SelectedItem;

				if (item.IsPage && item.Page != null)
				{
					item.Page.Title = item.Title;
					// Keeps the pushed page's title following later title changes of the entry. The
					// handler is attached once, however often the row is selected.
					item.PropertyChanged -= Item_TitleChanged;
					item.PropertyChanged += Item_TitleChanged;
					Navigation.PushAsync(item.Page);
				} else if (item.IsSwitch)
				{
					// A tap anywhere on a switch row flips it. The row's PropertyChanged handler
					// then writes the new value to the source switch.
					item.IsToogled = !item.IsToogled;
				}
				// Runs for every row kind, but on this page only button rows subscribe to
				// Selected.
				item.Select();
				// Clearing the selection lets the same row be tapped again, because ItemSelected
				// does not fire for a row that is already selected.
				XAML_ListView.SelectedItem = null;
			}
		}

		private void Item_TitleChanged(object sender, PropertyChangedEventArgs args)
		{
			// Other row changes, such as Description or Color, leave the pushed page alone.
			if (args.PropertyName == "Title")
			{
				var item = (ZenmeDorSettingsItem)sender;
				item.Page.Title = item.Title;
			}
		}

		public void AddSettingsItem(ZenmeDorSettingsItem_Switch item)
		{
			if (item != null)
			{
				ZenmeDorSettingsItem zenmeDorSettingsItem = new ZenmeDorSettingsItem(item) { Color = this.color };
				Items.Add(zenmeDorSettingsItem);
				// Adding the same switch object twice makes Dictionary.Add throw after the second
				// row is already in Items.
				SwitchSettingsDic.Add(item, zenmeDorSettingsItem);
			}
		}

		public void AddSettingsItem(ZenmeDorSettingsItem_Page item)
		{
			if (item != null)
			{
				ZenmeDorSettingsItem zenmeDorSettingsItem = new ZenmeDorSettingsItem(item) { Color = this.color };
				Items.Add(zenmeDorSettingsItem);

			}
		}

		public void AddSettingsItem(ZenmeDorSettingsItem_Picker item)
		{
			if (item != null)
			{
				ZenmeDorSettingsItem zenmeDorSettingsItem = new ZenmeDorSettingsItem(item) { Color = this.color };
				Items.Add(zenmeDorSettingsItem);
				
			}
		}

		public void AddSettingsItem(ZenmeDorSettingsItem_Button item)
		{
			if (item != null)
			{
				ZenmeDorSettingsItem zenmeDorSettingsItem = new ZenmeDorSettingsItem(item) { Color = this.color };
				Items.Add(zenmeDorSettingsItem);
			}
		}

		public void RemoveSettingsItem(ZenmeDorSettingsItem_Switch item)
		{

			// A switch that is unknown or already removed is ignored, while a null argument makes
			// TryGetValue throw ArgumentNullException.
			if (SwitchSettingsDic.TryGetValue(item, out ZenmeDorSettingsItem zenmeDorSettingsItem))
			{
				if (Items.Contains(zenmeDorSettingsItem)) 
				{ 
					Items.Remove(zenmeDorSettingsItem); 
				}
				SwitchSettingsDic.Remove(item);
			}
		}

		// Inner Classes

		class ZenmeDorSettingsItem : NotifyPropertyChanged
		{

			public event EventHandler Selected;

			public bool IsSwitch { get; set; }

			public bool IsPage { get; set; }

			public bool IsPicker { get; set; }

			public bool IsTitleVisible 
			{ 
				get => isTitleVisible; 
				set 
				{ 
					isTitleVisible = value; 
					OnPropertyChanged("IsTitleVisible"); 
				} 
			}

			bool isTitleVisible = false;

			public bool IsToogled { get => isToogled; set { isToogled = value; OnPropertyChanged("IsToogled"); } }

			bool isToogled = false;


			public string Title 
			{
				get => title; set 
				{
					title = value;
					// Visibility follows the text, so null or "" hides the title and any other
					// text shows it.
					if (string.IsNullOrEmpty(title))
					{
						IsTitleVisible = false;
					} else
					{
						IsTitleVisible = true;
					}
					OnPropertyChanged("Title"); 
				} 
			}

			string title = string.Empty;

			public string Description { get => description; set { description = value; OnPropertyChanged("Description"); } }

			string description = string.Empty;

			public Color Color { get => color; set { color = value; OnPropertyChanged("Color"); } }

			Color color;

			public Page Page { get; set; }

			public string SelectedValue { get => selectedValue; set { selectedValue = value; OnPropertyChanged("SelectedValue"); } }

			string selectedValue = string.Empty;

			public List<string> Possiblevalues { get; set; }

			public int PickerWidth { get; set; } = 200;

			// Constructors

			public ZenmeDorSettingsItem(ZenmeDorSettingsItem_Switch item)
			{
				IsSwitch = true; 
				IsToogled = item.IsToggled; 
				Description = item.Description; 
				Title = item.Title;
				// The row only writes to the source when the values differ. Later IsToggled
				// changes on the source are not copied into the row, since only Title and
				// Description are followed below.
				PropertyChanged += (sender,args) =>
				{ 
					if (args.PropertyName == "IsToogled")
						if (item.IsToggled != IsToogled) item.IsToggled = IsToogled; 
				};

				item.PropertyChanged += (sender,args) => 
				{
					if (args.PropertyName == "Title")
					{
						Title = item.Title;
					}
					else if (args.PropertyName == "Description")
					{
						Description = item.Description;
					}
				};
			}

			public ZenmeDorSettingsItem(ZenmeDorSettingsItem_Page item)
			{
				IsPage = true; 
				Page = item.Page; 
				Description = item.Description; 
				Title = item.Title;
				item.PropertyChanged += (sender,args) => 
				{
					if (args.PropertyName == "Title")
					{
						Title = item.Title;
					}
					else if (args.PropertyName == "Description")
					{
						Description = item.Description;
					}
				};
			}

			public ZenmeDorSettingsItem(ZenmeDorSettingsItem_Picker item)
			{
				IsPicker = true;
				Title = item.Title;
				Description = item.Description;
				Possiblevalues = item.Possiblevalues;
				SelectedValue = item.SelectedValue;
				// Replaces the default width of 200; rows of other kinds keep 200.
				PickerWidth = item.PickerWidth;
				// Every change to the row's selected value, for example from a bound picker, is
				// written back to the source picker item.
				PropertyChanged += (sender, args) => 
				{
					if (args.PropertyName == "SelectedValue")
						item.SelectedValue = selectedValue;
				};
				item.PropertyChanged += (sender, args) => 
				{
					if (args.PropertyName == "Title")
					{
						Title = item.Title;
					}
					else if (args.PropertyName == "Description")
					{
						Description = item.Description;
					}
				};
			}

			public ZenmeDorSettingsItem(ZenmeDorSettingsItem_Button item)
			{
				Title = item.Title;
				Description = item.Description;
				// Each tap on a button row calls Pres on the source through Select.
				Selected += (sender, args) => { item.Pres(); };

				item.PropertyChanged += (sender, args) => 
				{
					if (args.PropertyName == "Title")
					{
						Title = item.Title;
					}
					else if (args.PropertyName == "Description")
					{
						Description = item.Description;
					}
				};
			}


			// Functionalities

			public void Select()
			{
                // Handlers receive the row as sender and null in place of EventArgs.
                Selected?.Invoke(this, null);
			}


		}
	}
}
