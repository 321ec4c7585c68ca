/*
 * Builds the Shell's top-level items in code. These are a "Home" shell item holding a welcome
 * page, a "Home" flyout item holding a second welcome page instance, and an "Einstellungen" item
 * holding the settings page. All items are added before InitializeComponent runs. Any failure
 * during construction is rethrown wrapped in an exception whose message is the class name.
 */
using System;
using caltaVo;
using caltaVo.Resources.layout.pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootShellPage : Shell
    {
        public RootShellPage()
        {
            try
            {
                var MapItem = new FlyoutItem()
                {
                    Title = "Home",
                    Icon = "tabbar_home_black.png"
                };
                var rootitem = new ShellItem()
                {
                    Title = "Home",
                    Icon = "tabbar_home_black.png"
                };

                var item = new ShellItem
                {
                    Title = "Einstellungen",
                    Icon = "tabbar_cog_black.png"
                };

                var MapSection = new ShellSection();
                var itemSection = new ShellSection();

                var WelcomePageContent = new ShellContent() { Content = new WelcomePage() };
                var SettingsPageContent = new ShellContent() { Content = new SettingsPage() };

                // Content is added straight to the flyout item with no explicit section, using its
                // own new WelcomePage instance.
                MapItem.Items.Add(new ShellContent() { Content = new WelcomePage() });
                rootitem.Items.Add(MapSection);
                item.Items.Add(itemSection);
                MapSection.Items.Add(WelcomePageContent);
                itemSection.Items.Add(SettingsPageContent);

                // The order of these adds sets the order of the top-level items.
                Items.Add(rootitem);
                Items.Add(MapItem);
                Items.Add(item);

                BindingContext = this;
                InitializeComponent();

            }
            catch (Exception ex)
            {
                throw new Exception(nameof(RootShellPage), ex);
            }
        }
    }
}
