/*
 * Checks the display test patterns and the battery test. The first two tests work through a
 * Session in this process. The third runs the emulator as separate processes that share one
 * storage folder, so a battery test left running by one process is found by the next start.
 * Emulate feeds each process its whole command list at once and returns everything it printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using Xunit;

namespace wpbenchmark.Tests
{
    public class DisplayBatteryTests
    {
        [Fact]
        public void EachPatternShowsFullScreenAndClosesOnATapOrTheBackKey()
        {
            using (Session session = new Session())
            {
                session.Do("tap button4");
                string[] patterns = { "white-test", "black-test", "color-bands", "gradient", "rgb-spectrum", "purple-test" };
                for (int i = 0; i < patterns.Length; i++)
                {
                    // The pattern images are named image1d to image6d in the same order as the
                    // array, so i = 0 taps image1d and expects white-test.png.
                    session.Do("tap image" + (i + 1) + "d");
                    Assert.Contains("imgDisplayTest Images/" + patterns[i] + ".png", session.Screen());

                    // the last pattern closes with the back key; the twelve taps stay short of the trial reminder
                    session.Do(i < patterns.Length - 1 ? "tap imgDisplayTest" : "back");
                    string screen = session.Screen();
                    Assert.DoesNotContain("imgDisplayTest", screen);
                    Assert.Contains("\n  display\n", screen);
                }

                // Back from the display screen returns to the main page's ContentPanel.
                session.Do("back");
                Assert.Contains("\n  ContentPanel\n", session.Screen());
            }
        }

        [Fact]
        public void TheBatteryTestCountsEachSecondIntoItsFileAndStopsOnTheCharger()
        {
            using (Session session = new Session())
            {
                // button3 opens the battery screen. While the test runs, its start button reads
                // STOP, back is disabled and a warning shows.
                session.Do("tap button3", "tap buttonBURN");
                string screen = session.Screen();
                Assert.Contains("buttonBURN \"STOP\"", screen);
                Assert.Contains("button1b \"back\" disabled", screen);
                Assert.Contains("textBURNdoNot", screen);

                // The timer must show one to nine seconds within five seconds. The file is then
                // opened with FileShare.ReadWrite so the read does not clash with the app writing
                // to it each second.
                session.WaitForScreen("textBURNtime \"00:00:0[1-9]\"", 5);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (StreamReader file = new StreamReader(store.OpenFile("wpbenchBURN.xml", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    Assert.StartsWith("00:00:0", file.ReadToEnd());
                }

                // plug switches the power source to external. The test stops with a message, the
                // screen returns to its idle state, and the file is deleted.
                session.Do("plug");
                session.WaitFor("[message] You have to unplug your phone from the external power supply", 3);
                screen = session.Screen();
                Assert.Contains("buttonBURN \"START TEST\"", screen);
                Assert.Contains("button1b \"back\"\n", screen);
                Assert.DoesNotContain("textBURNdoNot", screen);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    Assert.False(store.FileExists("wpbenchBURN.xml"));
                }
            }
        }

        [Fact]
        public void TheNextStartOffersTheTimeOfABatteryTestThatWasLeft()
        {
            // the battery test's workers stop only with the test: each start is a phone of its own, on one storage
            string storage = Directory.CreateTempSubdirectory().FullName;
            // The group captures the offered time; 00:00:0\d accepts only times under ten seconds.
            string offer = "\\[message\\] Test completed: Last BATTERY LIFE test time: (00:00:0\\d)\\. Publish your score to WP Bench charts\\?";

            // The first process starts the test, waits 2.5 seconds and ends when its input runs
            // out, leaving the time file behind.
            Emulate(storage, "tap button3", "tap buttonBURN", "wait 2.5");
            // The next start offers that time. After cancel, show prints the battery screen still
            // open with the offered time on it.
            string declined = Emulate(storage, "cancel", "show");
            Assert.Matches(offer, declined);
            string time = Regex.Match(declined, offer).Groups[1].Value;
            Assert.Contains("\n  burn\n", declined);
            Assert.Contains("textBURNtime \"" + time + "\"", declined);

            // A second left test, this time answered ok, is published. The browser navigates with
            // publishBURN=true and the main page stays.
            Emulate(storage, "tap button3", "tap buttonBURN", "wait 2.5");
            string published = Emulate(storage, "ok", "show");
            Assert.Matches(offer, published);
            Assert.Matches("\\[browser\\] navigating http://www\\.benchcharts\\.example/wpb/indexV25\\.php\\?q=\\S+&publishBURN=true", published);
            Assert.Contains("\n  ContentPanel\n", published);

            // After either answer the time is no longer offered, so a third start prints no
            // message.
            Assert.DoesNotContain("[message]", Emulate(storage, "show"));
            Directory.Delete(storage, true);
        }

        private static string Emulate(string storage, params string[] commands)
        {
            // Each process gets the same XDG_DATA_HOME, which the test relies on to give all of
            // them one isolated storage.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "Emulator.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
            start.Environment["XDG_DATA_HOME"] = storage;
            using (Process emulator = Process.Start(start))
            {
                // All commands go in at once and input is closed, so the emulator's read loop ends
                // after the last one and the process exits. Output is read to the end before
                // waiting for exit, so a full pipe cannot hold the process.
                emulator.StandardInput.Write(string.Join("\n", commands) + "\n");
                emulator.StandardInput.Close();
                string output = emulator.StandardOutput.ReadToEnd();
                emulator.WaitForExit();
                return output;
            }
        }
    }
}
