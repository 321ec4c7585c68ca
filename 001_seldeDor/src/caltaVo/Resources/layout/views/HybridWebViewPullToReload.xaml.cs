/*
 * Wraps a hybrid web view in a pull-to-refresh layout next to a waiting layout. The wrapper's
 * bindable properties pass their values on to the inner web view, and the visible layout switches
 * as pages load. BuildPage, called from the constructor, subscribes to the web view's events and
 * sets up the refresh command. DestroyPage detaches the four named handlers and the command, and
 * sets a flag that stops any later layout switching. After a no-connection error the control
 * listens for connectivity changes, reloads once network access returns, and then stops listening.
 */
using System;
using Xamarin.Forms;
using seldeDor.ErrorManagment;
using seldeDor.utils;

using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.FirebasePushNotification;

namespace caltaVo.Resources.layout.views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class HybridWebViewPullToReload : ContentView
  {
    bool destroyCalled = false;

    #region properites


    /// <summary>
    /// Each change callback writes the new value straight to the inner web view, so the wrapper
    /// keeps no separate copy of it.
    /// </summary>
    public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(HybridWebViewPullToReload), string.Empty, BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) => { ((HybridWebViewPullToReload)bindable).XAML_HybridWebView.Uri = (string)newVal; });

    public string Uri
    {
      get { return (string)GetValue(UriProperty); }
      set { SetValue(UriProperty, value); }
    }

    public static readonly BindableProperty IsLocalFileProperty = BindableProperty.Create("IsLocalFile", typeof(bool), typeof(HybridWebViewPullToReload), default(bool), BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) => { ((HybridWebViewPullToReload)bindable).XAML_HybridWebView.IsLocalFile = (bool)newVal; });

    public bool IsLocalFile
    {
      get { return (bool)GetValue(IsLocalFileProperty); }
      set { SetValue(IsLocalFileProperty, value); }
    }

    public static readonly BindableProperty OverrideURLLoadProperty = BindableProperty.Create("OverrideURLLoad", typeof(bool), typeof(HybridWebViewPullToReload), defaultValue: true, BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) => { ((HybridWebViewPullToReload)bindable).XAML_HybridWebView.OverrideLoadURL = (bool)newVal; });

    public bool OverrideURLLoad
    {
      get { return (bool)GetValue(OverrideURLLoadProperty); }
      set { SetValue(OverrideURLLoadProperty, value); }
    }

    /// <summary>
    /// The change callback does nothing; BuildPage sets this value from the web view's
    /// PullToRefreshSet event.
    /// </summary>
    public static readonly BindableProperty PullToRefreshProperty = BindableProperty.Create("PullToRefresh", typeof(bool), typeof(HybridWebViewPullToReload), defaultValue: true, BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) => {  });

    public bool PullToRefresh
    {
      get { return (bool)GetValue(PullToRefreshProperty); }
      set { SetValue(PullToRefreshProperty, value); }
    }

    public static readonly BindableProperty RefreshColorProperty = BindableProperty.Create("RefreshColor", typeof(Color), typeof(HybridWebViewPullToReload), defaultValue: Color.Red, BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) => { ((HybridWebViewPullToReload)bindable).SetColor((Color)newVal); });

    public Color RefreshColor
    {
      get { return (Color)GetValue(RefreshColorProperty); }
      set { SetValue(RefreshColorProperty, value); }
    }


    /// <summary>
    /// Reads and writes the inner web view directly; it is not backed by a BindableProperty.
    /// </summary>
    public bool IsUsingDeviceAuth
    {
      get
      {
        return XAML_HybridWebView.IsUsingDeviceAuth;
      }
      set
      {
        XAML_HybridWebView.IsUsingDeviceAuth = value;
      }
    }
    #endregion properites
    /// <summary>
    /// The flag is set first so that any later DisplayView call changes nothing; clearing the
    /// command stops a pull from triggering a reload.
    /// </summary>
    public void DestroyPage()
    {
      destroyCalled = true;
      XAML_PullToRefreshLayout.Command = null;
      XAML_HybridWebView.TitleDetected -= NewTitleDetected;
      XAML_HybridWebView.WebError -= WebError;
      XAML_HybridWebView.PageFinished -= PageFinished;
      XAML_HybridWebView.Realoding -= Realoding;
    }

    /// <summary>
    /// Each call adds the handlers again, so a second call without DestroyPage in between would run
    /// every handler twice per event.
    /// </summary>
    public void BuildPage()
    {
      RefreshColor = CaltaVo.Settings.Colors.MainColor;

      XAML_HybridWebView.TitleDetected += NewTitleDetected;
      XAML_HybridWebView.WebError += WebError;
      XAML_HybridWebView.PageFinished += PageFinished;
      XAML_HybridWebView.Realoding += Realoding;

      XAML_HybridWebView.PullToRefreshSet += (sender, value) =>
      {
        PullToRefresh = value;
      };

      // A pull shows the waiting layout, starts the reload and clears the spinner at once;
      // PageFinished switches back to the web view later.
      XAML_PullToRefreshLayout.Command = new Command(() =>
      {
        DisplayView(XAML_WaitingLayout);
        XAML_HybridWebView.InvokeRealod();
        StopRefreshing();
      });
    }

    public HybridWebViewPullToReload()
    {
      InitializeComponent();

      // Binding to itself lets the XAML bind to this control's own properties.
      this.BindingContext = this;

      BuildPage();
    }

    private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs args)
    {

      // Reloads only when some network access exists; unsubscribing afterwards limits it to one
      // reload per NoConnection error.
      if (Connectivity.NetworkAccess != NetworkAccess.None)
      {
        XAML_HybridWebView.InvokeRealod();

        StopRefreshing();

        DisplayView(XAML_PullToRefreshLayout);

        Connectivity.ConnectivityChanged -= ConnectivityChanged;
      }
    }

    /// <summary>
    /// Hides both layouts and then shows the requested view, plus view2 if given; an
    /// ObjectDisposedException is logged and swallowed.
    /// </summary>
    void DisplayView(View view, View view2 = null)
    {
      try
      {
        if (!destroyCalled)
        {
          XAML_PullToRefreshLayout.IsVisible = false;
          XAML_WaitingLayout.IsVisible = false;

          view.IsVisible = true;

          if (view2 != null)
          {
            view2.IsVisible = true;
          }
        }
      }
      catch (ObjectDisposedException e)
      {
        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
        return;
      }
    }

    /// <summary>
    /// Uses the same guard as DisplayView against a layout that has already been disposed.
    /// </summary>
    void SetColor(Color newVal)
    {
      try
      {
        XAML_PullToRefreshLayout.RefreshColor = newVal;
      }
      catch (ObjectDisposedException e)
      {
        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
        return;
      }
    }

    /// <summary>
    /// Clears only the spinner state; the visible layout stays as it is.
    /// </summary>
    void StopRefreshing()
    {
      try
      {
        XAML_PullToRefreshLayout.IsRefreshing = false;
      }
      catch (ObjectDisposedException e)
      {
        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
        return;
      }
    }

    /// <summary>
    /// Focus follows the reload so the web view takes input afterwards.
    /// </summary>
    public void InvokeRealod()
    {
      XAML_HybridWebView.InvokeRealod();
      XAML_HybridWebView.Focus();
    }
    public void FocusInner()
    {
      XAML_HybridWebView.Focus();
    }

    #region webview
    public event EventHandler<string> TitleDetected;
    public void NewTitleDetected(object sender, string args)
    {
      TitleDetected?.Invoke(this, args);
    }
    public void WebError(object sender, WebError args)
    {
      // Without a connection the page is loaded again once the network is back.
      if (args == seldeDor.utils.WebError.NoConnection)
      {
        // Removing before adding keeps a single subscription when the error repeats before the
        // network returns.
        Connectivity.ConnectivityChanged -= ConnectivityChanged;
        Connectivity.ConnectivityChanged += ConnectivityChanged;
      }
    }
    public void PageFinished(object sender, string args)
    {
      // A finished about:blank load is ignored, so the waiting layout stays until a real page
      // completes.
      if (args != "about:blank")
      {
        DisplayView(XAML_PullToRefreshLayout);
        XAML_HybridWebView.Focus();
      }
    }

    /// <summary>
    /// Shows the waiting layout whenever the web view reports that it is reloading.
    /// </summary>
    public void Realoding(object sender, EventArgs args)
    {
      DisplayView(XAML_WaitingLayout);
    }
    #endregion
  }
}
