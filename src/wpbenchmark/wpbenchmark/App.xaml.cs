/*
 * Keeps the app's trial state, read from the store licence in the Launching and Activated
 * handlers, and makes the root frame the visible root only after its first navigation, then
 * unhooks that handler so it runs once.
 */
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;

namespace wpbenchmark
{
    public partial class App : Application
    {
        private static LicenseInformation licenseInformation = new LicenseInformation();

        /// <summary>
        /// Starts as true, so the app acts as a trial until one of those handlers has read the
        /// licence.
        /// </summary>
        public static bool IsTrial { get; private set; } = true;

        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            IsTrial = licenseInformation.IsTrial();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            IsTrial = licenseInformation.IsTrial();
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
            {
                RootVisual = RootFrame;
            }

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
