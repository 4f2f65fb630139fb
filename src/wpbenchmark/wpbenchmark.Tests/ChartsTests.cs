/*
 * Runs the charts site in this process on a free port and routes the app's HttpClient through it
 * as a proxy. It then publishes a speed score and checks the line the site lists against the
 * figures on the speed screen. The default proxy is shared by the whole process, so it is restored
 * in finally even when an assertion fails.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using ChartsServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace wpbenchmark.Tests
{
    public class ChartsTests
    {
        [Fact]
        public void APublishedScoreIsListedOnTheChartsPageWithItsFigures()
        {
            IWebProxy direct = HttpClient.DefaultProxy;
            // Port 0 lets the system pick a free port, and site.Urls then holds the address
            // actually bound.
            using (WebApplication site = Charts.Start("http://127.0.0.1:0"))
            {
                // as http_proxy does for the emulator
                HttpClient.DefaultProxy = new WebProxy(site.Urls.First());
                try
                {
                    using (Session session = new Session())
                    {
                        // The greeting proves the start page came through the proxy carrying the
                        // device name and manufacturer.
                        Assert.Contains("Hello, Stand-in Phone by WP Bench Emulator!", session.WaitForScreen("textBlockBrowserStatus \"\\(refresh\\)\""));

                        session.Do("tap button1", "tap buttonSPEED");
                        // The full run is given up to 120 seconds. The score is the text between
                        // "Score: " and the next ". ".
                        string score = Regex.Match(session.WaitFor("[message] Test completed: Score: ", 120), "Score: (\\S+)\\. ").Groups[1].Value;
                        session.Do("ok");
                        // Answering ok publishes the score, so the next navigation carries
                        // publishSpeed=true. The test waits for the same browser status as at the
                        // start before reading the page.
                        session.WaitFor("&publishSpeed=true");
                        string page = session.WaitForScreen("textBlockBrowserStatus \"\\(refresh\\)\"");

                        session.Do("tap button1");
                        string screen = session.Screen();
                        // Rebuilds the line the site writes for this result from the figures on
                        // the speed screen: cpu sequential / parallel, memory / storage, then
                        // frames per second.
                        string cpu = Regex.Match(screen, "seq (\\S+)\\^5").Groups[1].Value + " / " + Regex.Match(screen, "par (\\S+)\\^5").Groups[1].Value;
                        string data = Regex.Match(screen, "mem (\\S+) MB/s").Groups[1].Value + " / " + Regex.Match(screen, "stor (\\S+) MB/s").Groups[1].Value;
                        string gpu = Regex.Match(screen, "avg: (\\d+) F/s").Groups[1].Value;
                        Assert.Contains(score + " Stand-in Phone: cpu " + cpu + " L/s, data " + data + " MB/s, gpu " + gpu + " F/s", page);
                    }
                }
                finally
                {
                    HttpClient.DefaultProxy = direct;
                }
            }
        }
    }
}
