/*
 * Shows a list of push-notification topics, each row a PushItemCopy wrapper over a
 * ZalnolixPushItem, plus one general item whose Subscribed state is linked both ways to IsPushOn.
 * Row toggles reach the wrapped items only while IsPushOn is true, except the general row, which
 * always writes through. Switching IsPushOn off clears every row but leaves the other wrapped
 * items as they were. Items join or leave the list as their IsVisible changes, and tapping a row
 * opens a web page for that topic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using caltaVo.Resources;
using seldeDor.utils;

namespace seldeDor.Resources.layout.pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class SettingsPushPage : ContentPage
  {
    #region Prpos

    /// <summary>
    /// The default binding mode is OneWayToSource, so bindings send the page's value out to the
    /// source; the change callback does nothing.
    /// </summary>
    public static BindableProperty TitleColorProperty = BindableProperty.Create("TitleColor", typeof(Color), typeof(SettingsPushPage), Color.Default, BindingMode.OneWayToSource, propertyChanged: (bindable, oldVal, newVal) => { });

    public Color TitleColor
    {
      get { return (Color)GetValue(TitleColorProperty); }
      set { SetValue(TitleColorProperty, value); }
    }

    /// <summary>
    /// Each change recolors every listed row; rows created later get the current color in the
    /// PushItemCopy constructor.
    /// </summary>
    public static BindableProperty BaseItemColorProperty = BindableProperty.Create("BaseItemColor", typeof(Color), typeof(SettingsPushPage), Color.Default, BindingMode.OneWayToSource, propertyChanged: (bindable, oldVal, newVal) => ((SettingsPushPage)bindable).ChangeItemColor());

    public Color BaseItemColor
    {
      get { return (Color)GetValue(BaseItemColorProperty); }
      set { SetValue(BaseItemColorProperty, value); }
    }

    /// <summary>
    /// Defaults to true, and the constructor copies this value into the general item before listing
    /// it.
    /// </summary>
    public static BindableProperty IsPushOnProperty = BindableProperty.Create("IsPushOn", typeof(bool), typeof(SettingsPushPage), true, BindingMode.OneWayToSource, propertyChanged: (bindable, oldVal, newVal) => ((SettingsPushPage)bindable).IsPushOnChanged((bool)newVal));

    public bool IsPushOn
    {
      get { return (bool)GetValue(IsPushOnProperty); }
      set { SetValue(IsPushOnProperty, value); }
    }

    #endregion

    /// <summary>
    /// Its copy is listed with ignoreGeneralSetting set, so toggling its row always writes through
    /// to it.
    /// </summary>
    private ZalnolixPushItem generalPushItem = new ZalnolixPushItem("alleBenutzer");

    private bool dontToogleAllNext;

    /// <summary>
    /// Kept so the previous page's handler can be detached before a new one is attached, leaving at
    /// most one such handler on the translator.
    /// </summary>
    private System.ComponentModel.PropertyChangedEventHandler openedPageTitleHandler;

    /// <summary>
    /// Source of the list view rows; it holds copies, not the ZalnolixPushItem objects.
    /// </summary>
    private ObservableCollectionEx<PushItemCopy> Items { get; set; } = new ObservableCollectionEx<PushItemCopy>();

    public SettingsPushPage()
    {
      try
      {
        InitializeComponent();
        BindingContext = this;
        XAML_ListView.ItemsSource = Items;

        // The general item must carry IsPushOn before AddPushItem, because the copy reads
        // Subscribed when it is created.
        generalPushItem.Subscribed = IsPushOn;
        AddPushItem(generalPushItem, true);
        ChangeItemColor();

        var translationText = "Notification";
        var descriptionTranslationText = "Notification_BaseGroupDescription";
        generalPushItem.Name = Translator.Instance[translationText];
        generalPushItem.Description = Translator.Instance[descriptionTranslationText];
        // Both texts are re-read on any translator change, and the copy's Name and Description
        // sync carries them to the row.
        Translator.Instance.PropertyChanged += (sender, args) =>
        {
          generalPushItem.Name = Translator.Instance[translationText];
          generalPushItem.Description = Translator.Instance[descriptionTranslationText];
        };
        // Links the general item back to IsPushOn; the inequality check stops the echo when
        // IsPushOnChanged sets the item.
        generalPushItem.PropertyChanged += (sender, args) =>
        {
          if (args.PropertyName == nameof(ZalnolixPushItem.Subscribed))
          {
            if (IsPushOn != generalPushItem.Subscribed)
              IsPushOn = generalPushItem.Subscribed;
          }
        };
      }
      catch (Exception ex)
      {
        // Any setup failure is rethrown as a plain Exception with the class name prefixed to the
        // message.
        throw new Exception($"{nameof(SettingsPushPage)} " + ex.Message);
      }
    }

    private void XAML_ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      // Clearing SelectedItem at the end raises ItemSelected again with null, so that second call
      // only deselects.
      if (e.SelectedItem != null)
      {
        var translationText = "Notification_Title_SettingsPushPage";
        var pushItemTopicName = ((PushItemCopy)(e.SelectedItem)).PushTopicName;
        var titleString = Translator.Instance[translationText];
        // The row's PushTopicName is appended as the GroupName query parameter to the configured
        // notification messages address.
        var hybridWebviewPage = new HypridWebViewPage
        {
          Title = titleString,
          Uri = caltaVo.CaltaVo.Settings.NotificationMessagesTap + $"?GroupName={pushItemTopicName}",
          IsUsingDeviceAuth = true,
          IsLocalFile = false
        };
        // This keeps the last opened page's title in the current language after a language
        // switch; the handler of the page opened before is removed.
        Translator.Instance.PropertyChanged -= openedPageTitleHandler;
        openedPageTitleHandler = (senderpush, args) =>
        {
          hybridWebviewPage.Title = Translator.Instance[translationText];
        };
        Translator.Instance.PropertyChanged += openedPageTitleHandler;
        Navigation.PushAsync(hybridWebviewPage);
      }
      // Deselecting lets the same row be tapped again.
      XAML_ListView.SelectedItem = null;
    }

    public void AddPushItem(ZalnolixPushItem item)
    {
      // A null item is ignored; items added here follow the general setting.
      if (item != null)
        AddPushItem(item, false);
    }

    private void AddPushItem(ZalnolixPushItem item, bool ignoreGeneralSetting)
    {
      var copyItem = new PushItemCopy(item, BaseItemColor);

      copyItem.PropertyChanged += (sender, args) =>
      {
        if (args.PropertyName == nameof(PushItemCopy.Subscribed))
        {
          // With the general item off, ticking a topic row sets IsPushOn to true; ticking the
          // general row while IsPushOn is false ticks every row.
          if (generalPushItem != copyItem.OrginalItem)
          {
            if (copyItem.Subscribed && !generalPushItem.Subscribed)
              IsPushOn = true;
          }
          else
          {
            if (copyItem.Subscribed && !IsPushOn)
            {
              foreach (var itemcopy in Items)
                itemcopy.Subscribed = true;
            }
          }
          // While IsPushOn is false, topic toggles stay on the copy only, so the wrapped item
          // keeps its earlier choice.
          if (IsPushOn || ignoreGeneralSetting)
            copyItem.OrginalItem.Subscribed = copyItem.Subscribed;
        }
      };
      // Visibility changes re-add or remove this same copy, so its handlers are attached once per
      // wrapped item.
      copyItem.OrginalItem.PropertyChanged += (sender, args) =>
      {
        var pushItem = (ZalnolixPushItem)sender;
        if (args.PropertyName == nameof(ZalnolixPushItem.IsVisible))
        {
          if (pushItem.IsVisible)
            AddPushItem(copyItem);
          else
            RemovePushItem(copyItem.OrginalItem);
        }
      };
      if (item.IsVisible)
        AddPushItem(copyItem);
    }

    private void AddPushItem(PushItemCopy item)
    {
      // The Contains check keeps a copy from being listed twice.
      if (!Items.Contains(item))
      {
        if (IsPushOn)
          item.Subscribed = item.OrginalItem.Subscribed;
        else
          item.Subscribed = false;
        Items.Add(item);
      }
    }

    public void RemovePushItem(ZalnolixPushItem item)
    {

      // Rows are matched by Name and only the first match is removed.
      var toRemove = Items.Where(x => x.Name == item.Name).ToList();
      if (toRemove.Count > 0)
        Items.Remove(toRemove[0]);
    }

    private void ChangeItemColor()
    {
      foreach (var item in Items)
        item.ItemColor = BaseItemColor;
    }

    private void IsPushOnChanged(bool isPushOn)
    {
      // Setting the general item updates its row through the copy's sync; when off, every row is
      // then cleared while the topic items keep their own Subscribed.
      generalPushItem.Subscribed = isPushOn;
      if (isPushOn)
        generalPushItem.Subscribed = isPushOn;
      else
      {
        foreach (var item in Items)
          item.Subscribed = false;
      }
    }

    /// <summary>
    /// List row that mirrors Subscribed, Name and Description from the wrapped item, while its own
    /// Subscribed can differ from the item's when the general setting is off.
    /// </summary>
    private class PushItemCopy : NotifyPropertyChanged
    {
      public ZalnolixPushItem OrginalItem { get; set; }
      private bool subscribed;
      public bool Subscribed
      {
        get => subscribed;
        set
        {
          // Raising change notifications only on real changes ends the feedback loops between
          // copies, wrapped items and IsPushOn.
          if (subscribed != value)
          {
            subscribed = value;
            OnPropertyChanged();
          }
        }
      }

      public string PushTopicName => OrginalItem.PushTopicName;
      private string name;
      public string Name
      {
        get { return name; }
        set
        {
          name = value;
          OnPropertyChanged();
        }
      }

      private string description;
      public string Description
      {
        get { return description; }
        set
        {
          description = value;
          OnPropertyChanged();
        }

      }

      private Color itemColor;
      public Color ItemColor
      {
        get { return itemColor; }
        set
        {
          itemColor = value;
          OnPropertyChanged();
        }
      }

      public PushItemCopy(ZalnolixPushItem orginal, Color itemColor)
      {
        OrginalItem = orginal;
        Subscribed = orginal.Subscribed;
        Name = orginal.Name;
        Description = orginal.Description;
        ItemColor = itemColor;
        // Every change on the wrapped item overwrites the copy, so setting the item's Subscribed
        // resets the row at once.
        OrginalItem.PropertyChanged += (sender, args) =>
        {
          if (nameof(ZalnolixPushItem.Subscribed) == args.PropertyName)
            Subscribed = OrginalItem.Subscribed;
          else if (nameof(ZalnolixPushItem.Name) == args.PropertyName)
            Name = OrginalItem.Name;
          else if (nameof(ZalnolixPushItem.Description) == args.PropertyName)
            Description = OrginalItem.Description;
        };
      }
    }



  }
}
