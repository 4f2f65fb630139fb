/*
 * Drives the About screen through a Session. One test taps each link and waits for the phone task
 * it launches to be printed. The other counts taps on border1 to check the trial reminder message
 * box and what its ok and cancel answers do.
 */
using System.Linq;
using Xunit;

namespace wpbenchmark.Tests
{
    public class AboutTests
    {
        [Fact]
        public void TheAboutLinksHandTheUserToOtherAppsOfThePhone()
        {
            using (Session session = new Session())
            {
                // button2 opens the About screen, and each later tap should print one [task] line.
                // WaitFor searches the whole output for each line, so it checks that the lines
                // appear but not their order.
                session.Do("tap button2", "tap hyperlinkButton1", "tap image1a", "tap image1aa", "tap image3a", "tap button2a");
                session.WaitFor("[task] EmailComposeTask To=feedback@benchcharts.example Subject=WP Bench Body=");
                session.WaitFor("[task] WebBrowserTask URL=http://www.gamingportal.example");
                session.WaitFor("[task] WebBrowserTask URL=http://www.wmpoweruser.com");
                session.WaitFor("[task] WebBrowserTask URL=https%3A%2F%2Fwww.paypal.com%2Fcgi-bin%2Fwebscr%3Fcmd%3D_s-xclick%26hosted_button_id%3DYOUR_BUTTON_ID");
                session.WaitFor("[task] MarketplaceSearchTask SearchTerms=Sample Developer");
            }
        }

        [Fact]
        public void EveryThirteenthTapRemindsOfTheTrialAndOkOpensTheMarketplace()
        {
            using (Session session = new Session())
            {
                string[] twelveTaps = Enumerable.Repeat("tap border1", 12).ToArray();
                session.Do(twelveTaps);
                // No message after twelve taps means the reminder comes no earlier than the
                // thirteenth tap.
                Assert.Equal(0, session.Output.Count(l => l.StartsWith("[message]")));
                // The thirteenth tap opens the reminder. The fourteenth arrives while the box is
                // open, so the phone refuses it and prints the line awaited below.
                session.Do("tap border1", "tap border1");
                session.WaitFor("[message] Trial version: Please support the development (and developer) of this app and buy the full version.");
                session.WaitFor("[phone] a message box is open");
                session.Do("ok");
                session.WaitFor("[task] MarketplaceDetailTask ContentType=Applications");

                // the count starts again; cancel opens nothing
                session.Do(twelveTaps);
                session.Do("tap border1", "cancel");
                // This makes two reminders in all, the second on the thirteenth tap after ok.
                // There is still only the one task line from that first ok.
                Assert.Equal(2, session.Output.Count(l => l.StartsWith("[message]")));
                Assert.Equal(1, session.Output.Count(l => l.StartsWith("[task]")));
            }
        }
    }
}
