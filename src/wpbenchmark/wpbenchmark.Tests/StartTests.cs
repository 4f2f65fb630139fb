/*
 * Checks what happens at the app's start and on the back key. The first test deletes the stored ID
 * and reads the address the browser navigates to. It rebuilds that address with the page's own
 * RVencrypt for each possible r, then waits for the failure and taps to retry. The second test
 * opens each screen and goes back, then closes the app from the main page.
 */
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using Xunit;

namespace wpbenchmark.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheHomePageIsAskedForWithTheDeviceAndTheOfflinePageShowsWhenTheSiteCantBeReached()
        {
            // a phone that has no WP Bench ID yet sends an empty one
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile("wpbenchID.xml");
            }
            using (Session session = new Session())
            {
                // The page is taken from the frame so its own RVencrypt can build the expected
                // query.
                MainPage page = (MainPage)((PhoneApplicationFrame)Application.Current.RootVisual).Content;
                string url = session.WaitFor("[browser] navigating ").Substring(21);
                string device = "&deviceID=&deviceManufacturer=WP Bench Emulator&deviceName=Stand-in Phone&os=" + Environment.OSVersion;
                // r is not known in advance, so each value from 0 to 8 is tried, and one of them
                // must give the same address.
                Assert.Contains(Enumerable.Range(0, 9), r => url == "http://www.benchcharts.example/wpb/indexV25.php?q=" + page.RVencrypt("r=" + r + device));

                // The request is given up to 60 seconds to fail before the offline page is
                // checked.
                session.WaitFor("[browser] failed " + url, 60);
                string screen = session.Screen();
                Assert.Contains("textBlockBrowserStatus \"Can't connect\"", screen);
                Assert.Contains("offline?", screen);
                Assert.Contains("you can still run the tests offline", screen);

                // Starting from the current line count makes WaitFor skip the first navigation, so
                // only a new request after the tap passes.
                int count = session.Count;
                session.Do("tap textBlockBrowserStatus");
                session.WaitFor("[browser] navigating " + url, from: count);
            }
        }

        [Fact]
        public void TheBackKeyLeavesEachScreenThenClosesTheApp()
        {
            using (Session session = new Session())
            {
                foreach (string[] screen in new[] { new[] { "button1", "speed" }, new[] { "button2", "about" }, new[] { "button3", "burn" }, new[] { "button4", "display" } })
                {
                    session.Do("tap " + screen[0]);
                    Assert.Contains("\n  " + screen[1] + "\n", session.Screen());
                    session.Do("back");
                    Assert.Contains("\n  ContentPanel\n", session.Screen());
                }

                // buttonSPEED is collapsed on the main page, so the phone refuses the tap.
                session.Do("tap buttonSPEED");
                session.WaitFor("[phone] buttonSPEED is not visible");
                Assert.False(session.Phone.Closed);
                // Back on the main page is not cancelled, so the phone counts itself closed.
                session.Do("back");
                Assert.True(session.Phone.Closed);
            }
        }
    }
}
