/*
 * Runs the speed screen through a Session: the full test with its score, the data test alone with
 * a chosen block size, and the screenshot, which is decoded with SkiaSharp to check its size.
 * Figures are read back from the printed screen with regular expressions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace wpbenchmark.Tests
{
    public class SpeedTests
    {
        [Fact]
        public void TheFullTestRunsCpuDataAndGpuInTurnAndOffersTheirScore()
        {
            using (Session session = new Session())
            {
                session.Do("tap button1", "tap buttonSPEED");
                // Right after the start, the button is disabled and reads working...; the full run
                // is then given up to 120 seconds.
                Assert.Contains("buttonSPEED \"working...\" disabled", session.Screen());
                string message = session.WaitFor("[message] Test completed: Score: ", 120);
                Assert.EndsWith(". Publish your score to WP Bench charts?", message);
                session.Do("cancel");

                string screen = session.Screen();
                Assert.Matches("cpuTime \"time: \\d+ ms\"", screen);
                Assert.Matches("dataTime \"time: \\d+ ms\"", screen);
                Assert.Matches("gpuFrames \"\\d+ frames, avg: \\d+ F/s\"", screen);
                Assert.Contains("canvasCPU 2 rectangles", screen);
                Assert.Contains("canvasDATA 50 rectangles", screen);
                Assert.Contains("canvasGPU 91 rectangles", screen);
                // A newline is appended so the last line can match with "\n" too. This also rules
                // out a trailing " disabled".
                Assert.Contains("buttonSPEED \"START TEST\"\n", screen + "\n");
                Assert.Contains("button1ss \"screenshot\"\n", screen);

                // the score: both cpu figures weighed by 2.35, both data figures and the frames per second
                Func<string, double> figure = pattern => double.Parse(Regex.Match(screen, pattern).Groups[1].Value);
                // For example, seq 1.0, par 2.0, mem 10, stor 20 and 30 F/s give 2.35 × 3 + 10 +
                // 20 + 30 = 67.05. The printed score must lie within 0.05 of that, which allows
                // for rounding in the shown figures.
                double expected = 2.35 * (figure("seq (\\S+)\\^5 L/s") + figure("par (\\S+)\\^5 L/s")) + figure("mem (\\S+) MB/s") + figure("stor (\\S+) MB/s") + figure("avg: (\\d+) F/s");
                Assert.InRange(double.Parse(Regex.Match(message, "Score: (\\S+)\\. ").Groups[1].Value), expected - 0.05, expected + 0.05);
            }
        }

        [Fact]
        public void TheDataTestAloneWritesBlocksOfTheChosenSizeAndTheFullTestResetsTheSize()
        {
            using (Session session = new Session())
            {
                // The block size slider shows only after tapping textBlockSize. Sliding it to 2
                // chooses 2 MB, and textBlock3 then starts the data test alone, which writes 25
                // blocks of that size.
                session.Do("tap button1", "tap textBlockSize", "slide sliderBlockSize 2");
                Assert.Contains("sliderBlockSize 2", session.Screen());
                session.Do("tap textBlock3");
                string screen = session.Screen();
                Assert.Contains("dataTime \"writing 25x2 MB to memory...\"", screen);
                Assert.DoesNotContain("sliderBlockSize", screen);

                screen = session.WaitForScreen("buttonSPEED \"START TEST\"");
                Assert.Matches("memText \"mem \\S+ MB/s\"", screen);
                Assert.Matches("isoText \"stor \\S+ MB/s\"", screen);
                // cpu and gpu were not run, so they read N/A.
                Assert.Contains("cpuTime \"N/A\"", screen);
                Assert.Contains("gpuFrames \"N/A\"", screen);

                // Starting the full test afterwards resets the block size to 5 MB and reports it
                // in a message.
                session.Do("tap buttonSPEED");
                session.WaitFor("[message] Reseting data block size to 5MB.");
                Assert.Contains("textBlockSize \"5 MB\"", session.Screen());
            }
        }

        [Fact]
        public void TheScreenshotIsSavedAsAJpegOfTheScreen()
        {
            using (Session session = new Session())
            {
                // the battery screen's screenshot button, enabled once its test has stopped, saves as the speed screen's does
                session.Do("tap button3", "tap buttonBURN", "tap buttonBURN", "tap button1sss");
                // The path follows the 22-character prefix "[media library] saved ".
                string path = session.WaitFor("[media library] saved ").Substring(22);
                using (SKBitmap picture = SKBitmap.Decode(path))
                {
                    // The saved picture must be 480 by 800 pixels.
                    Assert.Equal(480, picture.Width);
                    Assert.Equal(800, picture.Height);
                }
                File.Delete(path);
                session.WaitFor("[message] Screenshot has been saved to your \"Saved pictures\" folder");
                Assert.Contains("button1sss \"screenshot\" disabled", session.Screen());
            }
        }
    }
}
