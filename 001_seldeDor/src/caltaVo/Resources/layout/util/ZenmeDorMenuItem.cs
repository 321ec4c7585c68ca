using Xamarin.Forms;
using seldeDor.utils;
using System.ComponentModel;

namespace caltaVo.Resources.layout.util
{
	/// <summary>
	/// a menu item has one page, one side menu item and one tab menu item
	/// </summary>
	public class ZenmeDorMenuItem : NotifyPropertyChanged
	{
		private Page page;
		private ZalnolixTabMenuItem tabItem;
		private ZalnolixSideMenuItem sideItem;
		public ZalnolixTabMenuItem TabItem
		{
			get { return tabItem; }
			set { tabItem = value; OnPropertyChanged(); }
		}

		
		public ZalnolixSideMenuItem SideItem
		{
			get { return sideItem; }
			set 
			{ 
				// The handler is moved from the old side item to the new one, so only the current
				// side item can rename the page.
				if(sideItem != null)
                {
					sideItem.PropertyChanged -= TitleChanged;
                }
				sideItem = value;
				if(sideItem != null)
				{
					sideItem.PropertyChanged += TitleChanged;
				}
				OnPropertyChanged(); 
			}
		}

		/// <summary>
		/// Only a page that already has a title is renamed; a page still without a title picks one
		/// up on the next read of Page.
		/// </summary>
		private void TitleChanged(object sender, PropertyChangedEventArgs e)
        {
			if(e.PropertyName == "Title" && page != null && page.Title != null)
            {
				page.Title = sideItem.Title;
            }
        }

		public Page Page 
		{
			get 
			{
				// A page without its own title takes the side item's title the first time it is
				// read.
				if (page != null && page.Title == null && SideItem != null)
					page.Title = SideItem.Title;
				
				return page;
			}
			set 
			{
				page = value;
				OnPropertyChanged();
			}
		}

		public Color? Color { get; set; }

		internal bool HasAppearedOnce { get; set; }

		public bool IsForcingReload { get; set; }

		/// <summary>
		/// should the nativation bar be visible while navigating to the page?
		/// </summary>
		public bool IsNavigationVisible { get; set; } = true;

		/// <summary>
		/// if this value is not null, the whole Page will be set in the web view to this url
		/// </summary>
		public string OpenExternLink { get; set; }

		public ZenmeDorMenuItem()
		{
		}
	}
}
