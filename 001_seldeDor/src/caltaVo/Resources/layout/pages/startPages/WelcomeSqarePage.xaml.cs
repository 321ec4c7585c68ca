/*
 * Fills the XAML grid with one tappable widget per item, placed at the item's row and column with
 * its spans. A tap pushes a page created from the type the widget reports.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using caltaVo.Resources.layout.util;
using caltaVo.Resources.layout.views.StartPage;
using Xamarin.Forms.Xaml;

namespace caltaVo.Resources.layout.pages.startPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WelcomeSqarePage : ContentPage
	{
		public WelcomeSqarePage (List<WelcomeSquarePageItem> squares)
		{
			if(squares == null)
            {
				throw new ArgumentNullException("squares");
            }
			InitializeComponent ();
			squares.ForEach(x =>
			{
				var widget = new WelcomeSquarePageWidgetView(x);
				widget.Tapped += (object sender, Type e) =>
				{
					// Uses the type's parameterless constructor; "as" yields null when the
					// instance is not a Page.
					var page = Activator.CreateInstance(e) as Page;
					this.Navigation.PushAsync(page);
				};

				XAML_MainGrid.Children.Add(widget,x.Column,x.Row);

				// A span of 1 is the grid default, so only larger spans are set.
				if (x.ColumnSpan > 1)
				{
					Grid.SetColumnSpan(widget, x.ColumnSpan);
				}
				if (x.RowSpan > 1)
				{
					Grid.SetRowSpan(widget, x.RowSpan);
				}
			});
		}
	}
}
