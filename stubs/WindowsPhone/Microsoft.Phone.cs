// Stand-in for the Windows Phone 7.1 SDK: Microsoft.Phone and the few other phone types WP Bench calls.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation
    {
        Portrait,
        Landscape,
        PortraitOrLandscape
    }

    public enum PageOrientation
    {
        None,
        Portrait,
        Landscape
    }

    public class PhoneApplicationPage : Page
    {
        public SupportedPageOrientation SupportedOrientations { get; set; }

        public PageOrientation Orientation { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void OnBackKeyPress(CancelEventArgs e)
        {
            this.BackKeyPress?.Invoke(this, e);
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public PhoneApplicationFrame()
        {
            WindowsPhone.Phone.Current.Frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        // shows the page of the .xaml's x:Class on the phone's 480x800 screen
        public bool Navigate(Uri source)
        {
            // The whole navigation finishes before Navigate returns here, raising OnNavigatedTo,
            // then Navigated, then Loaded in that order, whereas the phone's frame navigates
            // asynchronously and raises them later.
            Type type = WindowsPhone.XamlReader.ClassOf(Application.Current.GetType().Assembly, source.OriginalString.TrimStart('/'));
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.ActualWidth = 480;
            page.ActualHeight = 800;
            this.Content = page;
            NavigationEventArgs e = new NavigationEventArgs(source);
            page.NavigatedTo(e);
            this.Navigated?.Invoke(this, e);
            page.OnLoaded();
            return true;
        }
    }

    public class NavigatingEventArgs : EventArgs
    {
        public NavigatingEventArgs(Uri uri)
        {
            this.Uri = uri;
        }

        public Uri Uri { get; }
    }

    // fetches its Source with HttpClient, which honours http_proxy; its events come on the UI thread
    public class WebBrowser : Control
    {
        internal string Text = "";

        private Uri source;

        private int navigations;

        public Uri Source
        {
            get { return this.source; }
            set { this.Navigate(value); }
        }

        public bool IsScriptEnabled { get; set; }

        public event EventHandler<NavigatingEventArgs> Navigating;

        public event EventHandler<NavigationEventArgs> Navigated;

        public event LoadCompletedEventHandler LoadCompleted;

        public event NavigationFailedEventHandler NavigationFailed;

        public async void Navigate(Uri uri)
        {
            int navigation = ++this.navigations;
            this.source = uri;
            WindowsPhone.Phone.Current.Print("[browser] navigating " + uri.AbsoluteUri);
            this.Navigating?.Invoke(this, new NavigatingEventArgs(uri));

            string html = null;
            string failure = null;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    html = await client.GetStringAsync(uri);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }

            if (navigation != this.navigations)
            {
                return; // a newer navigation has taken its place
            }
            if (failure != null)
            {
                WindowsPhone.Phone.Current.Print("[browser] failed " + uri.AbsoluteUri + ": " + failure);
                this.NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            WindowsPhone.Phone.Current.Print("[browser] loaded " + uri.AbsoluteUri);
            this.NavigateToString(html);
            this.Navigated?.Invoke(this, new NavigationEventArgs(uri));
            this.LoadCompleted?.Invoke(this, new NavigationEventArgs(uri));
        }

        public void NavigateToString(string html)
        {
            // Scripts are stripped and never run here, whatever IsScriptEnabled says, unlike the
            // phone browser, which runs them when that flag is set.
            html = Regex.Replace(html, "<(style|script).*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            this.Text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), "\\s+", " ").Trim());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = new DependencyProperty();

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.SetValue(IsVisibleProperty, isVisible);
        }
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        /// <summary>
        /// Nothing raises Activated in this stub, so only Launching reaches the app; the phone
        /// raises it when the user returns to a deactivated app.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;

        internal void OnLaunching()
        {
            this.Launching?.Invoke(this, new LaunchingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            // Show, here and in the tasks below, only prints the task's type and properties; on
            // the phone it opens the matching app and deactivates the caller.
            WindowsPhone.Phone.ShowTask(this);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.ShowTask(this);
        }
    }

    public class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.ShowTask(this);
        }
    }

    public enum MarketplaceContentType
    {
        Applications,
        Music
    }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.ShowTask(this);
        }
    }
}

namespace Microsoft.Phone.Info
{
    public enum PowerSource
    {
        Battery,
        External
    }

    public static class DeviceStatus
    {
        public static string DeviceName => "Stand-in Phone";

        public static string DeviceManufacturer => "WP Bench Emulator";

        public static PowerSource PowerSource { get; internal set; }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        public bool IsTrial()
        {
            // the stand-in store knows of no purchase: WP Bench is always a trial here
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        // keeps the picture in the "Saved Pictures" folder beside the phone program
        public void SavePicture(string name, Stream source)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Saved Pictures", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
            {
                source.CopyTo(file);
            }
            WindowsPhone.Phone.Current.Print("[media library] saved " + path);
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url)
        {
            return WebUtility.UrlEncode(url);
        }
    }
}

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings
    {
        /// <summary>
        /// Holds no settings here; the phone's class is a dictionary kept in isolated storage.
        /// </summary>
        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();
    }
}
