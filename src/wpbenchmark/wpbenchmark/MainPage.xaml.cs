/*
 * Runs a phone benchmark page with CPU, data-write, GPU-animation and battery-drain tests, plus
 * full-screen display test images and an embedded web view for score charts. A full run chains the
 * tests through progress bars. benchControl starts testCPU, and the CPU completion sets
 * progressBar1 to 100. Its ValueChanged handler starts testDATA, progressBar2 reaching 100 starts
 * testGPU, and the GPU end opens a publish prompt through TimerPublishSpeed. The string flags
 * benchRunning, cpuRunning, dataRunning and gpuRunning hold "ano" or "ne", gate test starts and
 * the back key, while speedScore accumulates across the three steps; isolated storage holds the
 * data test file, the battery time file and an install ID file.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using System.Windows.Input;

namespace wpbenchmark
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Total CPU work units: half run one after another on a single worker and half as separate
        /// workers, so the progress bar is scaled over all 200.
        /// </summary>
        static int pocetTiku = 200;
        /// <summary>
        /// Number of timed data blocks: the first half (25) are written to memory and the second
        /// half to isolated storage, each index keeping its own time.
        /// </summary>
        static int PocetZapisu = 50;
        /// <summary>
        /// Length in ms of one sweep of the GPU test's translate animation, before the 1.5 speed
        /// ratio set in generateTranslateAnimation.
        /// </summary>
        const int _duration = 3000;
        /// <summary>
        /// GPU sampling buckets per second: TimerGPU fires every 1000 / 3 = 333 ms, and live FPS
        /// figures multiply a bucket's tick count by 3.
        /// </summary>
        static int testRychlost = 3; // pocet FPS
        static int testSekund = 30; // delka testu v sekundach
        /// <summary>
        /// 3 x 30 = 90 GPU ticks, each adding one animated rectangle before the test ends.
        /// </summary>
        static int testPocetTiku = testRychlost * testSekund;
        /// <summary>
        /// Shared progress counter: the CPU test counts finished work units in it (0 to 200), and
        /// the GPU test uses it as the current bucket index into fps.
        /// </summary>
        int pocet;
        /// <summary>
        /// Tick count taken when the data worker starts; the completed handler subtracts it to show
        /// the total data time.
        /// </summary>
        int startTime;
        /// <summary>
        /// Set to 1 by PhoneApplicationPage_Loaded once a stored battery time was shown, so the
        /// burn file is deleted after its stream is closed.
        /// </summary>
        int naSmazani;
        /// <summary>
        /// Combined score: the CPU step assigns it and the data and GPU steps add to it, so each
        /// full run starts again from the CPU value.
        /// </summary>
        double speedScore;
        /// <summary>
        /// Per-bucket count of FPS timer ticks; 91 slots, so the index reached after the last GPU
        /// tick (90) still has a slot.
        /// </summary>
        int[] fps = new int[testPocetTiku + 1];
        /// <summary>
        /// Animated rectangles currently on LayoutRoot, in the order they were added; deleteRect
        /// removes from the end.
        /// </summary>
        List<Rectangle> rectList = new List<Rectangle>();
        /// <summary>
        /// Fill colours picked at random for each animated rectangle.
        /// </summary>
        List<System.Windows.Media.Color> rectColors = new List<System.Windows.Media.Color>()
        {
            Colors.Blue,
            Colors.Red,
            Colors.Green,
            Colors.Cyan,
            Colors.Magenta,
            Colors.Orange,
            Colors.Purple,
            Colors.Yellow,
            Colors.Brown,
            Colors.Gray
        };
        private Random _rand;
        public IsolatedStorageSettings iSetting = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Each flag holds "ano" while its test runs and "ne" otherwise; benchRunning marks a full
        /// chained run, the others a single step.
        /// </summary>
        private string benchRunning = "ne";
        private string cpuRunning = "ne";
        private string dataRunning = "ne";
        private string gpuRunning = "ne";
        /// <summary>
        /// Rounded score strings kept for the publish query; emptied at the start of a full run.
        /// </summary>
        private string speedScoreCPU1 = "";
        private string speedScoreCPU2 = "";
        private string speedScoreDATA1 = "";
        private string speedScoreDATA2 = "";
        private string speedScoreGPU = "";
        /// <summary>
        /// Data block size in MB, set from the slider rounded to one decimal; a full run forces it
        /// back to 5.
        /// </summary>
        private double MBkPreneseni = 5;
        /// <summary>
        /// Tap counter for the trial prompt in LayoutRoot_Tap.
        /// </summary>
        private int pocetKliku = 0;
        /// <summary>
        /// Query string identifying the device; built in the constructor and passed through
        /// RVencrypt whenever the web view is pointed at the chart page.
        /// </summary>
        private string browserHomePage = "";
        private string browserHomePageStart = "http://www.benchcharts.example/wpb/indexV25.php?q=";
        private string backToTestPage = "";
        
        /// <summary>
        /// Counts UI-thread ticks per bucket during the GPU test.
        /// </summary>
        DispatcherTimer TimerFPS = new DispatcherTimer();
        DispatcherTimer TimerGPU = new DispatcherTimer();
        /// <summary>
        /// Delays the score prompt by 200 ms after the GPU step of a full run.
        /// </summary>
        DispatcherTimer TimerPublishSpeed = new DispatcherTimer();
        /// <summary>
        /// Store and stream fields are reassigned by several methods here, each inside its own
        /// using block.
        /// </summary>
        IsolatedStorageFile isoStore;
        IsolatedStorageFileStream stream;
        /// <summary>
        /// Milliseconds per memory block, indices 0 to 24; values are added with +=, so they are
        /// zeroed after charting.
        /// </summary>
        int[] partTimeDATAmem = new int[PocetZapisu];
        /// <summary>
        /// Milliseconds per storage block, indices 25 to 49; indices 0 to 24 stay zero and add
        /// nothing to Sum().
        /// </summary>
        int[] partTimeDATAiso = new int[PocetZapisu];
        /// <summary>
        /// Tick counts bounding the sequential phase (first start, last end) and the threaded phase
        /// (first worker start, last recorded end); a start of 0 means not yet set.
        /// </summary>
        int threadSingleTimeEnd;
        int threadSingleTimeStart;
        int threadMultiTimeEnd;
        int threadMultiTimeStart;
        int threadSingleTime;
        int threadMultiTime;
        /// <summary>
        /// Set to "ano" by STOP; the burn workers poll it inside their innermost loop.
        /// </summary>
        string stopBURN = "ne";
        /// <summary>
        /// startTimeBURN holds new DateTime(1) as a marker until the first burn tick replaces it
        /// with the current time.
        /// </summary>
        DateTime startTimeBURN;
        DateTime stopTimeBURN;
        DispatcherTimer TimerBURN = new DispatcherTimer();
        /// <summary>
        /// Drives a progress bar that rises 0.2 every 100 ms while a page loads, acting as a
        /// timeout.
        /// </summary>
        DispatcherTimer TimerWebBrowser = new DispatcherTimer();
        /// <summary>
        /// Web view history, newest first; webBrowser1_Navigated maintains it and the back key
        /// navigates to index 1.
        /// </summary>
        List<Uri> browserHistory = new List<Uri>();

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // r.Next(9) adds a digit from 0 to 8 to the query; getDeviceID reads or creates the
            // stored ID, so isolated storage is touched during construction.
            Random r = new Random();
            browserHomePage = "r=" + r.Next(9) + "&deviceID=" + getDeviceID() + "&deviceManufacturer=" + getDeviceManufacturer() + "&deviceName=" + getDeviceName() + "&os=" + System.Environment.OSVersion;
           
            // The query goes through RVencrypt and is appended to the fixed prefix; the resulting
            // absolute URI loads the chart page at startup.
            webBrowser1.Source = new Uri(browserHomePageStart + RVencrypt(browserHomePage), UriKind.Absolute);
            webBrowser1.IsScriptEnabled = true;

            Application.Current.Host.Settings.EnableFrameRateCounter = false;

            // Only reports when GPU acceleration is off; the page continues either way.
            if (!Application.Current.Host.Settings.EnableGPUAcceleration)
            {
                MessageBox.Show("GPU acceleration init failed");
            }

            _rand = new Random();
        }

        private void buttonSPEED_Click(object sender, RoutedEventArgs e)
        {
            // A full run always measures 5 MB blocks: when the slider holds another value the user
            // is told, and the slider is reset before benchControl starts.
            if (5 != this.sliderBlockSize.Value)
            {
                MessageBox.Show("Reseting data block size to " + 5 + "MB. If you want to run only DATA test, click on \"data\" title.");
                this.sliderBlockSize.Value = 5;
                this.textBlockSize.Text = "5 MB";
            }

            benchControl(this, "main");
        }

        /// <summary>
        /// Starts one test or the full chain, keyed by testToRun ("main", "cpu", "data" or "gpu").
        /// Each branch runs only while buttonSPEED reads "START TEST", so a press while a step
        /// shows "working..." does nothing. The chain handlers reset that text before calling here
        /// for the next step, and the screenshot button is disabled at every call until the score
        /// prompt re-enables it.
        /// </summary>
        private void benchControl(object sender, string testToRun)
        {
            this.button1ss.IsEnabled = false;

            // A full run also requires that no single test is running.
            if (testToRun == "main" && cpuRunning == "ne" && dataRunning == "ne" && gpuRunning == "ne")
            {
                if (this.buttonSPEED.Content.ToString() == "START TEST")
                {
                    // Bars restart at 1; during a full run progressBar3_ValueChanged treats any
                    // value under 2 as the start and locks the slider.
                    this.progressBar1.Value = 1;
                    this.progressBar2.Value = 1;
                    this.progressBar3.Value = 1;

                    this.cpuTime.Text = "N/A";
                    this.dataTime.Text = "N/A";
                    this.gpuFrames.Text = "N/A";

                    this.buttonSPEED.Content = "working...";
                    this.buttonSPEED.IsEnabled = false;
                    this.buttonSPEED.Opacity = 0.8;

                    button1s.IsEnabled = false;
                    button1s.Opacity = 0.8;

                    // Setting the slider value fires sliderBlockSize_ValueChanged, which sets
                    // MBkPreneseni to 5 when the value changes; the slider is then locked for the
                    // run.
                    this.sliderBlockSize.Value = 5;
                    this.textBlockSize.Text = "5 MB";

                    this.sliderBlockSize.IsEnabled = false;

                    // Shows the speed panel in place of the main content panel.
                    speed.Visibility = Visibility.Visible;
                    ContentPanel.Visibility = Visibility.Collapsed;

                    speedScoreCPU1 = "";
                    speedScoreCPU2 = "";
                    speedScoreDATA1 = "";
                    speedScoreDATA2 = "";
                    speedScoreGPU = "";
                    
                    // benchRunning makes each progress bar handler chain to the next step instead
                    // of re-enabling the buttons.
                    benchRunning = "ano";
                    this.cpuRunning = "ano";

                    this.testCPU();
                }
            }
            else if (testToRun == "cpu")
            {
                // Single tests set only their own flag; with benchRunning still "ne", the progress
                // handler ends the test instead of chaining.
                if (this.buttonSPEED.Content.ToString() == "START TEST")
                {
                    this.cpuRunning = "ano";

                    this.buttonSPEED.Content = "working...";
                    this.buttonSPEED.IsEnabled = false;
                    this.buttonSPEED.Opacity = 0.8;

                    button1s.IsEnabled = false;
                    button1s.Opacity = 0.8;

                    this.testCPU();
                }
            }
            else if (testToRun == "data")
            {
                if (this.buttonSPEED.Content.ToString() == "START TEST")
                {
                    this.dataRunning = "ano";

                    this.buttonSPEED.Content = "working...";
                    this.buttonSPEED.IsEnabled = false;
                    this.buttonSPEED.Opacity = 0.8;

                    button1s.IsEnabled = false;
                    button1s.Opacity = 0.8;

                    this.testDATA();
                }
            }
            else if (testToRun == "gpu")
            {
                if (this.buttonSPEED.Content.ToString() == "START TEST")
                {
                    this.gpuRunning = "ano";

                    this.buttonSPEED.Content = "working...";
                    this.buttonSPEED.IsEnabled = false;
                    this.buttonSPEED.Opacity = 0.8;

                    button1s.IsEnabled = false;
                    button1s.Opacity = 0.8;

                    this.testGPU();
                }
            }
        }

        /// <summary>
        /// Ends the CPU step, firing when testCPU's completion sets the bar to 100. In a full run
        /// the button text is reset first, so benchControl's "START TEST" check lets the data step
        /// start; otherwise the buttons are re-enabled.
        /// </summary>
        private void progressBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.progressBar1.Value == 100)
            {
                if (benchRunning == "ano")
                {
                    //continue with other steps
                    this.buttonSPEED.Content = "START TEST";
                    this.benchControl(this, "data");
                }
                else
                {
                    //test completed
                    this.buttonSPEED.Content = "START TEST";
                    this.buttonSPEED.IsEnabled = true;
                    this.buttonSPEED.Opacity = 1;

                    button1s.IsEnabled = true;
                    button1s.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Same hand-off for the data step: a full run continues with the GPU test, a single data
        /// test re-enables the buttons.
        /// </summary>
        private void progressBar2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.progressBar2.Value == 100)
            {
                if (benchRunning == "ano")
                {
                    //continue with other steps
                    this.buttonSPEED.Content = "START TEST";
                    this.benchControl(this, "gpu");
                }
                else
                {
                    //test completed
                    this.buttonSPEED.Content = "START TEST";
                    this.buttonSPEED.IsEnabled = true;
                    this.buttonSPEED.Opacity = 1;

                    button1s.IsEnabled = true;
                    button1s.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Final step: during a full run any value under 2 (the reset at test start) locks the
        /// slider, and 100 unlocks it and restores the buttons; benchRunning is cleared later by
        /// OnTimerGPUTick.
        /// </summary>
        private void progressBar3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (benchRunning == "ano" && this.progressBar3.Value < 2)
            {
                this.sliderBlockSize.IsEnabled = false;
            }

            if (this.progressBar3.Value == 100)
            {
                this.sliderBlockSize.IsEnabled = true;

                //test completed
                this.buttonSPEED.Content = "START TEST";
                this.buttonSPEED.IsEnabled = true;
                this.buttonSPEED.Opacity = 1;

                button1s.IsEnabled = true;
                button1s.Opacity = 1;
            }
        }

        /// <summary>
        /// Pressed feedback on the CPU title: it dims to 0.4 when idle and only to 0.8 while a test
        /// runs. The release handler restores full opacity and calls benchControl, which does
        /// nothing unless the button shows "START TEST".
        /// </summary>
        private void textBlock1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.cpuRunning == "ano" || this.dataRunning == "ano" || this.gpuRunning == "ano")
            {
                this.textBlock1.Opacity = 0.8;
            }
            else
            {
                this.textBlock1.Opacity = 0.4;
            }
        }

        /// <summary>
        /// Same pressed feedback for the data title.
        /// </summary>
        private void textBlock3_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.cpuRunning == "ano" || this.dataRunning == "ano" || this.gpuRunning == "ano")
            {
                this.textBlock3.Opacity = 0.8;
            }
            else
            {
                this.textBlock3.Opacity = 0.4;
            }
        }

        /// <summary>
        /// Same pressed feedback for the GPU title.
        /// </summary>
        private void textBlock4_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.cpuRunning == "ano" || this.dataRunning == "ano" || this.gpuRunning == "ano")
            {
                this.textBlock4.Opacity = 0.8;
            }
            else
            {
                this.textBlock4.Opacity = 0.4;
            }
        }

        /// <summary>
        /// Releasing the title starts the single CPU test.
        /// </summary>
        private void textBlock1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.textBlock1.Opacity = 1;
            this.benchControl(this, "cpu");
        }

        private void textBlock3_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.textBlock3.Opacity = 1;
            this.benchControl(this, "data");
        }

        private void textBlock4_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.textBlock4.Opacity = 1;
            this.benchControl(this, "gpu");
        }

        /// <summary>
        /// Leaving the title before release only restores opacity, so no test starts.
        /// </summary>
        private void textBlock1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.textBlock1.Opacity = 1;
        }

        private void textBlock3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.textBlock3.Opacity = 1;
        }

        private void textBlock4_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.textBlock4.Opacity = 1;
        }

        /// <summary>
        /// Measures integer loop speed in two phases on one BackgroundWorker: 100 sequential runs
        /// of a 999 x 3999 nested loop, then 100 more runs each on its own worker started by
        /// testCPUthreaded. pocet counts finished runs for the progress bar, and the last threaded
        /// worker computes the scores. The values 999 and 1000 passed to ReportProgress are status
        /// markers that the handler checks before treating a report as progress.
        /// </summary>
        private void testCPU()
        {
            GC.Collect();

            pocet = 0;
            this.progressBar1.Value = 0;
            // pocetTiku / 2 = 100 runs per phase.
            this.cpuTime.Text = System.Convert.ToString(pocetTiku / 2) + "xDoWork() in 1 thread...";
            this.singleText.Text = "";
            this.multiText.Text = "";
            canvasCPU.Children.Clear();

            // Zero means unset: the workers record a start only while the field is still 0.
            threadSingleTimeEnd = 0;
            threadSingleTimeStart = 0;

            threadMultiTimeEnd = 0;
            threadMultiTimeStart = 0;

            threadSingleTime = 0;
            threadMultiTime = 0;

            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                // Sequential phase: the start is taken once and the end after every run, so their
                // difference spans all 100 runs.
                for (int kes = 0; kes < pocetTiku / 2; kes++)
                {
                    if (threadSingleTimeStart == 0)
                    {
                        threadSingleTimeStart = Environment.TickCount;
                    }
                    
                    long h = 0;
                    // 999 x 3999 = 3,995,001 inner iterations per run; h keeps the largest product
                    // seen.
                    for (int a2 = 0; a2 < 999; a2++)
                    {
                        for (int b2 = 0; b2 < 3999; b2++)
                        {
                            if (a2 * b2 > h)
                            {
                                h = a2 * b2;
                            }
                        }
                    }

                    threadSingleTimeEnd = Environment.TickCount;
                    // The handler reads the field pocet when it runs, not the reported number;
                    // once this phase ends pocet is 100 and the bar shows 100 / 200 x 100 = 50.
                    bw.ReportProgress(pocet);

                    pocet++;
                }

                // 999 switches the status text to thread creation.
                bw.ReportProgress(999);

                // Each call only starts a worker and returns, so all 100 are launched without
                // waiting; 1000 is reported after launching, not after they finish.
                for (int kes = 0; kes < pocetTiku / 2; kes++)
                {
                    testCPUthreaded();
                }

                bw.ReportProgress(1000);
            };

            // Runs on the UI thread and updates either the status text or the progress bar.
            bw.ProgressChanged += delegate(object s, ProgressChangedEventArgs a)
            {
                if (a.ProgressPercentage == 999)
                {
                    cpuTime.Text = "creating threads...";
                }
                else if (a.ProgressPercentage == 1000)
                {
                    cpuTime.Text = "1xDoWork() in " + System.Convert.ToString(pocetTiku / 2) + " threads...";
                }
                else
                {
                    this.progressBar1.Value = (100.0 / pocetTiku) * pocet;
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Starts one worker running the same 999 x 3999 loop. All workers share the timing fields:
        /// the first to see threadMultiTimeStart at 0 sets it, and each finished worker overwrites
        /// threadMultiTimeEnd. Completions are counted with Interlocked.Increment on pocet, and the
        /// one whose increment returns pocetTiku (200) posts the final scoring and chart to the UI
        /// thread.
        /// </summary>
        private void testCPUthreaded()
        {
            BackgroundWorker bw2 = new BackgroundWorker();
            bw2.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                if (threadMultiTimeStart == 0)
                {
                    threadMultiTimeStart = Environment.TickCount;
                }

                long h = 0;
                for (int a2 = 0; a2 < 999; a2++)
                {
                    for (int b2 = 0; b2 < 3999; b2++)
                    {
                        if (a2 * b2 > h)
                        {
                            h = a2 * b2;
                        }
                    }
                }

                threadMultiTimeEnd = Environment.TickCount;
            };

            bw2.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs a)
            {
                // Interlocked keeps concurrent completions from losing counts; hotovo is this
                // completion's own total, from 101 to 200.
                int hotovo = System.Threading.Interlocked.Increment(ref pocet);

                // UI updates are posted through the Dispatcher; the bar reaches 100 when pocet
                // reaches 200.
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.progressBar1.Value = (100.0 / pocetTiku) * pocet;
                });

                if (hotovo >= pocetTiku)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        // cpuRunning is cleared before the bar is set to 100, so the chained
                        // ValueChanged handler sees the CPU test as finished.
                        cpuRunning = "ne";
                        this.progressBar1.Value = 100;

                        // Each span is a difference of Environment.TickCount values in
                        // milliseconds.
                        threadSingleTime = threadSingleTimeEnd - threadSingleTimeStart;
                        threadMultiTime = threadMultiTimeEnd - threadMultiTimeStart;

                        this.cpuTime.Text = "time: " + System.Convert.ToString(threadSingleTime + threadMultiTime) + " ms";

                        // Score = 3,995,001 / seconds / 100000, rounded to two places: a 2000 ms
                        // phase gives 3995001 / 2 / 100000 = 19.975, shown as 19.98.
                        speedScoreCPU1 = System.Math.Round((999.0 * 3999) / (threadSingleTime / 1000.0) / 100000, 2).ToString();
                        this.singleText.Text = "seq " + speedScoreCPU1 + "^5 L/s";

                        speedScoreCPU2 = System.Math.Round((999.0 * 3999) / (threadMultiTime / 1000.0) / 100000, 2).ToString();
                        this.multiText.Text = "par " + speedScoreCPU2 + "^5 L/s";

                        // The combined score adds each phase figure times 2.35, each rounded
                        // separately: 19.975 x 2.35 = 46.94. Assigning here restarts the total for
                        // the run.
                        speedScore = System.Math.Round(((999.0 * 3999) / (threadSingleTime / 1000.0) / 100000) * 2.35, 2) + System.Math.Round(((999.0 * 3999) / (threadMultiTime / 1000.0) / 100000) * 2.35, 2);
                        
                        // hidden multicore/singlecore indicator
                        Rectangle rOne = new Rectangle();
                        rOne.Height = this.canvasCPU.Height;
                        // The two bars split the canvas width by time share. With 2000 ms
                        // sequential and 1000 ms threaded on a 300-wide canvas, rOne (threaded) is
                        // 300 / 3000 x 1000 - 2 = 98 wide, and rTwo (sequential) starts at 4 + 100
                        // = 104 and is 198 wide.
                        rOne.Width = (this.canvasCPU.Width / (threadSingleTime + threadMultiTime) * (threadMultiTime)) - 2;
                        rOne.SetValue(Canvas.LeftProperty, 0.0);
                        rOne.SetValue(Canvas.TopProperty, 5.0);
                        rOne.Fill = new SolidColorBrush(Colors.Gray);
                        rOne.Opacity = 0.3;
                        this.canvasCPU.Children.Add(rOne);

                        Rectangle rTwo = new Rectangle();
                        rTwo.Height = this.canvasCPU.Height;
                        rTwo.Width = (this.canvasCPU.Width / (threadSingleTime + threadMultiTime) * (threadSingleTime)) - 2;
                        rTwo.SetValue(Canvas.LeftProperty, 4 + this.canvasCPU.Width / (threadSingleTime + threadMultiTime) * (threadMultiTime));
                        rTwo.SetValue(Canvas.TopProperty, 5.0);
                        rTwo.Fill = new SolidColorBrush(Colors.Gray);
                        rTwo.Opacity = 0.4;
                        this.canvasCPU.Children.Add(rTwo);
                        //end indicator
                    });
                }
            };

            bw2.RunWorkerAsync();
        }

        /// <summary>
        /// Times writing MBkPreneseni-MB blocks on one worker: 25 blocks each into a fresh
        /// MemoryStream, then 25 passes over the same isolated storage file, which is truncated at
        /// the end. Per-block times go into partTimeDATAmem and partTimeDATAiso. The completed
        /// handler turns their sums into MB/s scores, adds them to speedScore, draws one bar per
        /// block and zeroes the arrays; a failure in either phase shows a message and the run still
        /// completes.
        /// </summary>
        private void testDATA()
        {
            GC.Collect();

            this.progressBar2.Value = 0;
            this.dataTime.Text = "writing " + PocetZapisu / 2 + "x" + MBkPreneseni + " MB to memory...";
            this.isoText.Text = "";
            this.memText.Text = "";
            canvasDATA.Children.Clear();

            startTime = 0;
            // The slider stays locked until the completed handler re-enables it, so the block size
            // cannot change while the worker reads MBkPreneseni.
            this.sliderBlockSize.IsEnabled = false;

            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                startTime = Environment.TickCount;

                int polozek = 0;
                // Bytes per block: 5 MB gives 5 x 1048576 = 5242880, so count = 5242880 / 30000 =
                // 174; the write loops below run 175 times, writing 5,250,000 bytes.
                int toFillUp = System.Convert.ToInt32((1024.0 * 1024.0) * MBkPreneseni);
                int count = toFillUp / 30000;
                int start = 0;

                try
                {
                    for (int i = 0; i < PocetZapisu / 2; i++)
                    {
                        start = Environment.TickCount;

                        MemoryStream memoryStream = new MemoryStream();

                        // i2 <= count writes count + 1 chunks of 30000 bytes.
                        for (int i2 = 0; i2 <= count; i2++)
                        {
                            System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();
                            // A 30000-character string of '0' encodes to 30000 UTF-8 bytes, so
                            // value.Length matches the byte count.
                            string value = "".PadLeft(30000, '0');
                            polozek = polozek + 30000;

                            memoryStream.Write(e.GetBytes(value), 0, value.Length);
                        }

                        memoryStream.Close();

                        // Adds into the slot, which is zeroed only after charting.
                        partTimeDATAmem[i] = partTimeDATAmem[i] + Environment.TickCount - start;

                        // Reports the block index; the handler scales it as (100 / 50) x i, so the
                        // memory phase moves the bar up to 48.
                        bw.ReportProgress(i);
                    }
                }
                catch
                {
                    // The message is posted to the Dispatcher from the worker thread, and the
                    // storage phase still runs afterwards.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show("Memory test failed, maybe not enough free space?");
                    });
                }

                // 999 switches the status text to the storage phase.
                bw.ReportProgress(999);

                try
                {
                    // The storage phase uses indices 25 to 49, continuing the bar from 50 to 98.
                    for (int i = PocetZapisu / 2; i < PocetZapisu; i++)
                    {
                        start = Environment.TickCount;

                        // Store and file are opened for each block; OpenOrCreate starts writing at
                        // offset 0, so each block overwrites the same file instead of growing it.
                        using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            using (stream = new IsolatedStorageFileStream("wpbenchDATA.xml", FileMode.OpenOrCreate, isoStore))
                            {
                                if (stream.CanWrite)
                                {
                                    for (int i2 = 0; i2 <= count; i2++)
                                    {
                                        System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();
                                        string value = "".PadLeft(30000, '0');
                                        polozek = polozek + 30000;

                                        stream.Write(e.GetBytes(value), 0, value.Length);
                                    }
                                }
                                else
                                {
                                    this.Dispatcher.BeginInvoke(() =>
                                    {
                                        MessageBox.Show("Storage test failed, maybe not enough free space?");
                                    });
                                }

                                stream.Close();
                            }
                            isoStore.Dispose();
                        }

                        // Block time includes opening and closing the store and the file.
                        partTimeDATAiso[i] = partTimeDATAiso[i] + Environment.TickCount - start;

                        bw.ReportProgress(i);
                    }
                }
                catch
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBox.Show("Storage test failed, maybe not enough free space?");
                    });
                }

                // Truncate empties the test file so its space is released; a failure here is
                // ignored.
                try
                {
                    using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (stream = new IsolatedStorageFileStream("wpbenchDATA.xml", FileMode.Truncate, isoStore))
                        {
                            stream.Close();
                        }
                        isoStore.Dispose();
                    }
                }
                catch
                {

                }
            };

            // Runs on the UI thread after the worker ends.
            bw.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs a)
            {
                // The total shown covers both phases plus status reporting.
                this.dataTime.Text = "time: " + System.Convert.ToString(Environment.TickCount - startTime) + " ms";

                // MB/s = MB x 25 x 1000 / total ms: 5 MB blocks taking 2500 ms in all give 5 x 25
                // x 1000 / 2500 = 50.
                speedScoreDATA1 = System.Math.Round((MBkPreneseni * (PocetZapisu / 2) * 1000) / (partTimeDATAmem.Sum()), 2).ToString();
                this.memText.Text = "mem " + speedScoreDATA1 + " MB/s";

                speedScoreDATA2 = System.Math.Round((MBkPreneseni * (PocetZapisu / 2) * 1000) / (partTimeDATAiso.Sum()), 2).ToString();
                this.isoText.Text = "stor " + speedScoreDATA2 + " MB/s";

                // Adds the two rounded MB/s figures to the CPU part of the score.
                speedScore = speedScore + System.Math.Round((MBkPreneseni * (PocetZapisu / 2) * 1000) / (partTimeDATAmem.Sum()), 2) + System.Math.Round((MBkPreneseni * (PocetZapisu / 2) * 1000) / (partTimeDATAiso.Sum()), 2);
                
                // dataRunning is cleared before the bar reaches 100, so the chained GPU step sees
                // the data step as finished.
                dataRunning = "ne";
                this.progressBar2.Value = 100;

                // maxt is the slowest block of either phase plus 1, so even the slowest block
                // keeps a bar of height canvas / maxt.
                int maxt = partTimeDATAmem.Max() + 1;
                if (partTimeDATAmem.Max() + 1 < partTimeDATAiso.Max() + 1)
                {
                    maxt = partTimeDATAiso.Max() + 1;
                }

                for (int i = 0; i < PocetZapisu / 2; i++)
                {
                    try
                    {
                        Rectangle r = new Rectangle();
                        // Bar height is proportional to maxt minus time, so faster blocks draw
                        // taller: with maxt 201, a 100 ms block gets 101/201 of the canvas height.
                        // Top places the bar on the canvas bottom.
                        r.Height = (canvasDATA.Height / maxt) * (maxt - partTimeDATAmem[i]);
                        r.Width = (canvasDATA.Width / PocetZapisu) - 4;
                        // Memory bars sit on the left, stepped by (width - 4) / 50.
                        r.SetValue(Canvas.LeftProperty, ((canvasDATA.Width - 4) / PocetZapisu) * i);
                        r.SetValue(Canvas.TopProperty, canvasDATA.Height - (canvasDATA.Height / maxt * (maxt - partTimeDATAmem[i])));
                        r.Fill = new SolidColorBrush(Colors.Gray);
                        r.Opacity = 0.5;
                        this.canvasDATA.Children.Add(r);

                        // Zeroing is needed because the next run adds into these slots.
                        partTimeDATAmem[i] = 0; // flush
                    }
                    catch
                    {

                    }
                }

                for (int i = PocetZapisu / 2; i < PocetZapisu; i++)
                {
                    try
                    {
                        Rectangle r = new Rectangle();
                        r.Height = (canvasDATA.Height / maxt) * (maxt - partTimeDATAiso[i]);
                        r.Width = (canvasDATA.Width / PocetZapisu) - 4;
                        // Storage bars use indices 25 to 49 with a (width + 6) / 50 step, which
                        // places them right of the memory bars.
                        r.SetValue(Canvas.LeftProperty, ((canvasDATA.Width + 6) / PocetZapisu) * i);
                        r.SetValue(Canvas.TopProperty, canvasDATA.Height - (canvasDATA.Height / maxt * (maxt - partTimeDATAiso[i])));
                        r.Fill = new SolidColorBrush(Colors.Gray);
                        r.Opacity = 0.6;
                        this.canvasDATA.Children.Add(r);

                        partTimeDATAiso[i] = 0;// flush
                    }
                    catch
                    {

                    }
                }

                this.sliderBlockSize.IsEnabled = true;
            };

            bw.ProgressChanged += delegate(object s, ProgressChangedEventArgs a)
            {
                if (a.ProgressPercentage == 999)
                {
                    this.dataTime.Text = "writing " + PocetZapisu / 2 + "x" + MBkPreneseni + " MB to storage...";
                }
                else
                {
                    this.progressBar2.Value = (100.0 / PocetZapisu) * (a.ProgressPercentage);
                }
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Returns the size in whole kilobytes as text. inbytes / 1024 is integer division done
        /// before the conversion to double, so 1536 gives 1 and Math.Round has no fraction to
        /// round.
        /// </summary>
        public string bytesToSize(long inbytes)
        {
            double bytes = inbytes / 1024;
            
            return System.Convert.ToString(Math.Round(bytes));
        }

        /// <summary>
        /// Measures how the UI keeps up as translucent animated rectangles pile up. TimerGPU adds
        /// one rectangle per 333 ms bucket for 90 buckets, while TimerFPS, set to 1 ms, increments
        /// fps[pocet] on every tick it actually receives. Handlers are removed before being added
        /// so repeated runs attach each only once, and Stop before Start restarts a timer that is
        /// already running.
        /// </summary>
        private void testGPU()
        {
            GC.Collect();

            pocet = 0;
            this.gpuFrames.Text = "working...";
            this.progressBar3.Value = 0;
            canvasGPU.Children.Clear();

            // Clears every fps bucket left from the previous run.
            for (int kes = 0; kes <= testPocetTiku + 1; kes++)
            {
                try
                {
                    fps[kes] = 0;
                }
                catch
                {

                }
            }

            TimerFPS.Interval = new TimeSpan(0, 0, 0, 0, 1);
            TimerFPS.Tick -= new EventHandler(OnTimerFPSTick);
            TimerFPS.Tick += new EventHandler(OnTimerFPSTick);
            TimerFPS.Stop();
            TimerFPS.Start();

            // 1000 / 3 = 333 ms per bucket in integer math.
            TimerGPU.Interval = new TimeSpan(0, 0, 0, 0, (1000 / testRychlost));
            TimerGPU.Tick -= new EventHandler(OnTimerGPUTick);
            TimerGPU.Tick += new EventHandler(OnTimerGPUTick);
            TimerGPU.Stop();
            TimerGPU.Start();
        }

        /// <summary>
        /// Counts one tick in the current bucket; pocet is advanced by OnTimerGPUTick, and both run
        /// on the UI thread.
        /// </summary>
        private void OnTimerFPSTick(object sender, EventArgs e)
        {
            fps[pocet]++;
        }

        /// <summary>
        /// Each tick either advances to the next bucket and adds a rectangle or, once 90 buckets
        /// are done, finishes the test. Finishing computes the average, stops both timers, charts
        /// the buckets, removes the rectangles and, during a full run, schedules the score prompt.
        /// </summary>
        private void OnTimerGPUTick(object sender, EventArgs e)
        {
            if (pocet >= testPocetTiku)
            {
                gpuRunning = "ne";
                this.progressBar3.Value = 100;
                // Average over all 91 buckets times 3: an average of 20 ticks per bucket gives 60
                // F/s.
                this.speedScoreGPU = System.Math.Round(fps.Average() * testRychlost).ToString();
                this.gpuFrames.Text = fps.Sum().ToString() + " frames, avg: " + speedScoreGPU + " F/s";
                speedScore = speedScore + System.Math.Round(fps.Average() * testRychlost);
                TimerFPS.Stop();

                // One bar per bucket, scaled so the busiest bucket fills the canvas height; each
                // pass also removes one animated rectangle, so the up to 91 removals cover the 90
                // added.
                for (int kes = 0; kes < testPocetTiku + 1; kes++)
                {
                    try
                    {
                        Rectangle r = new Rectangle();
                        r.Height = (canvasGPU.Height / fps.Max()) * fps[kes];
                        r.Width = 3;
                        r.SetValue(Canvas.LeftProperty, ((canvasGPU.Width - 5) / testPocetTiku) * kes);
                        r.SetValue(Canvas.TopProperty, canvasGPU.Height - (canvasGPU.Height / fps.Max() * fps[kes]));
                        r.Fill = new SolidColorBrush(Colors.Gray);
                        r.Opacity = 0.6;
                        this.canvasGPU.Children.Add(r);

                        deleteRect(this, null);
                    }
                    catch
                    {

                    }
                }
                

                TimerGPU.Stop();

                // During a full run the score prompt is shown 200 ms later from
                // OnTimerPublishSpeedTick.
                if (benchRunning == "ano")
                {
                    TimerPublishSpeed.Interval = new TimeSpan(0, 0, 0, 0, 200);
                    TimerPublishSpeed.Tick -= new EventHandler(OnTimerPublishSpeedTick);
                    TimerPublishSpeed.Tick += new EventHandler(OnTimerPublishSpeedTick);
                    TimerPublishSpeed.Stop();
                    TimerPublishSpeed.Start();
                }

                // Cleared after the prompt is scheduled, so the slider and the back key treat the
                // run as over.
                benchRunning = "ne";
            }
            else
            {
                // pocet advances first, so fps[pocet - 1] is the bucket just completed; its count
                // times 3 is the live FPS figure.
                pocet++;
                addRect(this, null);
                this.gpuFrames.Text = pocet + " rectangles @ " + System.Convert.ToString(fps[pocet - 1] * testRychlost) + " FPS";
                this.progressBar3.Value = (100.0 / testPocetTiku) * pocet;
            }
        }

        /// <summary>
        /// Shows the total score once; the timer is stopped before the modal dialog so it cannot
        /// tick again. On OK the main panel returns and the web view loads the chart page with
        /// every score appended to the encoded query. An unencoded publishSpeed flag is added as
        /// well, which the back key handler looks for.
        /// </summary>
        private void OnTimerPublishSpeedTick(object sender, EventArgs e)
        {
            button1ss.IsEnabled = true;

            TimerPublishSpeed.Stop();

            if (MessageBox.Show("Score: " + speedScore + ". Publish your score to WP Bench charts?", "Test completed", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                this.ContentPanel.Visibility = Visibility.Visible;
                this.speed.Visibility = Visibility.Collapsed;

                try
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        this.webBrowser1.Source = new Uri(browserHomePageStart + RVencrypt(browserHomePage + "&cpu1=" + speedScoreCPU1 + "&cpu2=" + speedScoreCPU2 + "&data1=" + speedScoreDATA1 + "&data2=" + speedScoreDATA2 + "&gpuFPS=" + speedScoreGPU + "&speedScore=" + speedScore) + "&publishSpeed=true", UriKind.Absolute);
                    });
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds an endless back-and-forth X animation from 0 to 340; SpeedRatio 1.5 shortens each
        /// 3000 ms sweep to 2000 ms.
        /// </summary>
        public DoubleAnimation generateTranslateAnimation()
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = new TimeSpan(0, 0, 0, 0, _duration);
            animation.From = 0;
            animation.To = 340;
            animation.AutoReverse = true;
            animation.RepeatBehavior = RepeatBehavior.Forever;
            animation.SpeedRatio = 1.5;
            return animation;
        }

        #region Rects

        /// <summary>
        /// Adds one 140 x 800 rectangle at 0.15 opacity with a random colour, starts its translate
        /// storyboard, and records it in rectList so deleteRect can remove it later.
        /// </summary>
        private void addRect(object sender, RoutedEventArgs e)
        {
            Rectangle r = new Rectangle();
            r.Height = 800;
            r.Width = 140;
            r.Fill = new SolidColorBrush(rectColors[_rand.Next(rectColors.Count)]);
            r.Opacity = 0.15;

            // create a transform group for these animation
            TransformGroup transformGroup = new TransformGroup();

            TranslateTransform translateTransform = new TranslateTransform();
            DoubleAnimation translateAnim = generateTranslateAnimation();
            Storyboard.SetTarget(translateAnim, translateTransform);
            Storyboard.SetTargetProperty(translateAnim, new PropertyPath(TranslateTransform.XProperty));
            transformGroup.Children.Add(translateTransform);

            r.RenderTransform = transformGroup;

            Storyboard s = new Storyboard();
            s.Children.Add(translateAnim);
            s.Begin();

            rectList.Add(r);
            LayoutRoot.Children.Add(r);
        }

        /// <summary>
        /// Removes the most recently added rectangle from both the page and rectList; nothing
        /// happens when the list is empty.
        /// </summary>
        private void deleteRect(object sender, RoutedEventArgs e)
        {
            if (rectList.Count >= 1)
            {
                LayoutRoot.Children.Remove(rectList[rectList.Count - 1]);
                rectList.Remove(rectList[rectList.Count - 1]);
                UpdateLayout();
            }
        }

        #endregion

        /// <summary>
        /// Shows the speed panel over the main panel; button2 to button4 do the same for the about,
        /// battery and display panels.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Collapsed;
            this.speed.Visibility = Visibility.Visible;
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Collapsed;
            this.about.Visibility = Visibility.Visible;
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Collapsed;
            this.burn.Visibility = Visibility.Visible;
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Collapsed;
            this.display.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reloads the chart home page with the plain device query, then returns from the speed
        /// panel to the main panel; a URI failure is ignored.
        /// </summary>
        private void button5_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                webBrowser1.Source = new Uri(browserHomePageStart + RVencrypt(browserHomePage), UriKind.Absolute);
            }
            catch
            {
                
            }

            this.speed.Visibility = Visibility.Collapsed;
            this.ContentPanel.Visibility = Visibility.Visible;
        }

        private void button1s_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Visible;
            this.speed.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Leaves the battery panel and deletes any stored burn time first, so it is not offered
        /// again on the next load.
        /// </summary>
        private void button1b_Click(object sender, RoutedEventArgs e)
        {
            using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isoStore.FileExists("wpbenchBURN.xml")) { isoStore.DeleteFile("wpbenchBURN.xml"); }
                isoStore.Dispose();
            }

            this.ContentPanel.Visibility = Visibility.Visible;
            this.burn.Visibility = Visibility.Collapsed;
        }

        private void button1a_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Visible;
            this.about.Visibility = Visibility.Collapsed;
        }

        private void button1d_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Visible;
            this.display.Visibility = Visibility.Collapsed;
        }

        private void button1c_Click(object sender, RoutedEventArgs e)
        {
            this.ContentPanel.Visibility = Visibility.Visible;
            this.webBrowser1.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Handles the hardware back key panel by panel, setting e.Cancel whenever it moves within
        /// the page so the app is not left. The checks are independent ifs, so more than one can
        /// run for one press.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ContentPanel.Visibility == Visibility.Visible)
            {
                // After a score publish, back returns to the speed panel; after a battery publish
                // it reloads the home page, clears history and returns to the battery panel.
                // IndexOf > 1 requires the marker past the start of the URI.
                if (webBrowser1.Source.AbsoluteUri.IndexOf("publishSpeed") > 1)
                {
                    button1_Click(this, null);
                    e.Cancel = true;
                }
                else if (webBrowser1.Source.AbsoluteUri.IndexOf("publishBURN") > 1)
                {
                    webBrowser1.Navigate(new Uri(browserHomePageStart + RVencrypt(browserHomePage), UriKind.Absolute));
                    browserHistory.Clear();
                    button3_Click(this, null);
                    e.Cancel = true;
                }

                // Not chained to the checks above: with at least two history entries, back loads
                // the previous page, and webBrowser1_Navigated then trims the newer entries.
                if (browserHistory.Count > 1)
                {
                    webBrowser1.Navigate(browserHistory[1]);

                    try
                    {
                        e.Cancel = true;
                    }
                    catch
                    {

                    }
                }
            }

            if (speed.Visibility == Visibility.Visible)
            {
                // The speed panel may be left only when no test runs; the press is cancelled
                // either way.
                if (benchRunning == "ne" && gpuRunning == "ne" && cpuRunning == "ne" && dataRunning == "ne")
                {
                    button1s_Click(this, null);
                }
                else
                {
                    MessageBox.Show("Please wait for the tests to complete");
                }
                e.Cancel = true;
            }

            if (about.Visibility == Visibility.Visible)
            {
                button1a_Click(this, null);
                e.Cancel = true;
            }

            if (display.Visibility == Visibility.Visible)
            {
                // An open full-screen test image is closed first; a second press leaves the
                // display panel.
                if (imgDisplayTest.Visibility == Visibility.Visible)
                {
                    imgDisplayTest_MouseLeave(this, null);
                    e.Cancel = true;
                }
                else
                {
                    button1d_Click(this, null);
                    e.Cancel = true;
                }
            }

            if (burn.Visibility == Visibility.Visible)
            {
                // A running battery test is stopped before leaving, which also deletes the burn
                // file.
                if (this.buttonBURN.Content.ToString() == "STOP")
                {
                    buttonBURN_Click(this, null);
                }

                button1b_Click(this, null);

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Opens an external page in the phone browser; the task is launched from a background
        /// worker.
        /// </summary>
        private void image1a_MouseEnter(object sender, System.Windows.Input.GestureEventArgs e)
        {
            //mouseEnter
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                WebBrowserTask task = new WebBrowserTask();
                task.URL = "http://www.gamingportal.example"; 
                task.Show();
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Opens a feedback e-mail draft through EmailComposeTask, launched from a background
        /// worker.
        /// </summary>
        private void hyperlinkButton1_Click(object sender, RoutedEventArgs e)
        {
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                EmailComposeTask email = new EmailComposeTask();

                email.To = "feedback@benchcharts.example";
                email.Body = "";
                email.Subject = "WP Bench";

                email.Show();
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Toggles the battery drain test based on the button text. Starting disables screen
        /// dimming and lock, then starts the one-second TimerBURN and four workers that loop until
        /// stopBURN becomes "ano". Stopping sets that flag, stops the timer and deletes the stored
        /// time; button1sss is disabled on each call and re-enabled only by STOP.
        /// </summary>
        private void buttonBURN_Click(object sender, RoutedEventArgs e)
        {
            this.button1sss.IsEnabled = false;

            if (this.buttonBURN.Content.ToString() == "STOP")
            {
                this.button1sss.IsEnabled = true;

                stopBURN = "ano";

                this.buttonBURN.Content = "START TEST";
                this.button1b.IsEnabled = true;
                this.button1b.Opacity = 1; 
                this.textBURNdoNot.Visibility = Visibility.Collapsed;

                TimerBURN.Stop();

                using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists("wpbenchBURN.xml")) { isoStore.DeleteFile("wpbenchBURN.xml"); }
                    isoStore.Dispose();
                }
            }
            else
            {
                stopBURN = "ne";
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;  // disable screen dimming
                PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;   // disable screen lock

                this.buttonBURN.Content = "STOP";
                this.button1b.IsEnabled = false;
                this.button1b.Opacity = 0.5; 
                this.textBURNdoNot.Visibility = Visibility.Visible;

                // new DateTime(1) marks the start as unset; OnTimerBURNTick replaces it on its
                // first tick, so elapsed time counts from that tick.
                startTimeBURN = new DateTime(1);
                TimerBURN.Interval = new TimeSpan(0, 0, 0, 0, 1000);
                TimerBURN.Tick -= new EventHandler(OnTimerBURNTick);
                TimerBURN.Tick += new EventHandler(OnTimerBURNTick);
                TimerBURN.Start();

                for (int ha = 0; ha < 4; ha++)
                {
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.WorkerReportsProgress = true;

                    bw.DoWork += delegate(object s, DoWorkEventArgs a)
                    {
                        // kes-- and kes++ cancel out, so the loop repeats until the stop branch
                        // sets kes to 102.
                        for (int kes = 0; kes < 100; kes--, kes++)
                        {
                            long h = 0;
                            for (int a2 = 0; a2 < 999; a2++)
                            {
                                for (int b2 = 0; b2 < 3999; b2++)
                                {
                                    // On stop, all three counters are pushed past their limits, so
                                    // each worker leaves every loop at once.
                                    if (stopBURN == "ano")
                                    {
                                        b2 = 10002;
                                        a2 = 1002;
                                        kes = 102;
                                    }
                                    if (a2 * b2 > h)
                                    {
                                        h = a2 * b2;
                                    }
                                }
                            }

                            // The progress handler is empty, so these reports carry no data to the
                            // UI.
                            bw.ReportProgress(1);
                        }
                    };

                    bw.ProgressChanged += delegate(object s, ProgressChangedEventArgs a)
                    {
                    };

                    bw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs each second: shows the elapsed time, saves it to wpbenchBURN.xml so it remains
        /// after the app ends, and stops the test when the phone is not on battery.
        /// </summary>
        private void OnTimerBURNTick(object sender, EventArgs e)
        {
            if (startTimeBURN == new DateTime(1))
            {
                startTimeBURN = DateTime.Now;
            }

            stopTimeBURN = DateTime.Now;
            TimeSpan ts = stopTimeBURN - startTimeBURN;
           
            // The regex drops the fractional seconds from the TimeSpan text, so 00:12:05.4810000
            // becomes 00:12:05.
            this.textBURNtime.Text = System.Text.RegularExpressions.Regex.Replace(ts.ToString(), @"\.(.*)$", "");

            using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // OpenOrCreate writes from offset 0 each tick, replacing the earlier time of the
                // same length.
                using (stream = new IsolatedStorageFileStream("wpbenchBURN.xml", FileMode.OpenOrCreate, isoStore))
                {

                    if (stream.CanWrite)
                    {
                        System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();

                        string value = System.Text.RegularExpressions.Regex.Replace(ts.ToString(), @"\.(.*)$", "");

                        stream.Write(enc.GetBytes(value), 0, value.Length);
                    }
                    stream.Close();
                }
                isoStore.Dispose();
            }
            
                // A power source other than Battery stops the test through buttonBURN_Click; the
                // screenshot button is then disabled again, since the stop branch enabled it.
                if (Microsoft.Phone.Info.DeviceStatus.PowerSource.ToString() != "Battery")
                {
                    MessageBox.Show("You have to unplug your phone from the external power supply to properly test your battery. Stopping the test");
                    buttonBURN_Click(this, null);
                    this.button1sss.IsEnabled = false;
                }

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Sets a start time on each navigation to the page; starting a burn test overwrites it
            // with the marker.
            startTimeBURN = DateTime.Now;
        }

        private void sliderBlockSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Rounds to one decimal place: 4.37 x 10 = 43.7, rounds to 44, giving 4.4 MB for
                // both the label and MBkPreneseni.
                this.textBlockSize.Text = Math.Round(e.NewValue * 10) / 10 + " MB";
                MBkPreneseni = Math.Round(e.NewValue * 10) / 10;
            }
            catch
            {

            }
        }

        private void sliderBlockSize_LostFocus(object sender, RoutedEventArgs e)
        {
            // The slider stays visible only while it has focus.
            this.sliderBlockSize.Visibility = Visibility.Collapsed;
        }

        private void textBlockSize_Tap(object sender, GestureEventArgs e)
        {
            // The block size can be edited only outside a full run.
            if (benchRunning == "ne")
            {
                this.sliderBlockSize.Visibility = Visibility.Visible;
                this.sliderBlockSize.Focus();
            }
        }

        /// <summary>
        /// Opens a donation page in the phone browser, launched from a background worker.
        /// </summary>
        private void image3a_MouseEnter(object sender, GestureEventArgs e)
        {
            //make donation
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                WebBrowserTask task = new WebBrowserTask();
                task.URL = System.Net.HttpUtility.UrlEncode("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
                task.Show();
            };

            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Shows the white test image full-screen; the image handlers below do the same with their
        /// own picture.
        /// </summary>
        private void image1d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/white-test.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        private void image2d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/black-test.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        private void image3d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/color-bands.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        private void image4d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/gradient.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        private void image5d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/rgb-spectrum.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        private void image6d_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource = new Uri("Images/purple-test.png", UriKind.Relative);
            ImageSource imgSource = new BitmapImage(uriSource);

            this.imgDisplayTest.Source = imgSource;
            this.imgDisplayTest.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clears and hides the test image; the back key handler also calls this.
        /// </summary>
        private void imgDisplayTest_MouseLeave(object sender, MouseEventArgs e)
        {
            this.imgDisplayTest.Source = null;
            this.imgDisplayTest.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides the web view and restarts the load timer for each new navigation; LoadCompleted or
        /// NavigationFailed shows the view again.
        /// </summary>
        private void webBrowser1_Navigating(object sender, NavigatingEventArgs e)
        {
            try
            {
                this.webBrowser1.Visibility = Visibility.Collapsed;
                textBlockBrowserStatus.Text = "Connecting";
                this.textBlockBrowserStatus.Opacity = 1;
                this.progressBarWebBrowser.Value = 0;
                
                TimerWebBrowser.Interval = new TimeSpan(0, 0, 0, 0, 100);
                TimerWebBrowser.Tick -= new EventHandler(OnTimerWebBrowserTick);
                TimerWebBrowser.Tick += new EventHandler(OnTimerWebBrowserTick);
                TimerWebBrowser.Stop();
                TimerWebBrowser.Start();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds 0.2 every 100 ms, so the bar passes 99 after 496 ticks, about 50 seconds, and the
        /// page is then handled as failed with a null argument.
        /// </summary>
        private void OnTimerWebBrowserTick(object sender, EventArgs e)
        {
            this.progressBarWebBrowser.Value = this.progressBarWebBrowser.Value + 0.2;

            if (this.progressBarWebBrowser.Value > 99)
            {
                webBrowser1_NavigationFailed(this, null);
            }
        }

        /// <summary>
        /// Stops the load timer and shows the page; the status text becomes a dimmed refresh link.
        /// </summary>
        private void webBrowser1_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                TimerWebBrowser.Stop();

                this.webBrowser1.Visibility = Visibility.Visible;
                textBlockBrowserStatus.Text = "(refresh)";
                this.textBlockBrowserStatus.Opacity = 0.2;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Keeps browserHistory newest first. A new URI is inserted at the front, while a URI
        /// already in the list has every entry before it removed. With history [C, B, A], going
        /// back to B removes C and leaves [B, A].
        /// </summary>
        private void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            try
            {
                textBlockBrowserStatus.Text = "Loading page";
                this.textBlockBrowserStatus.Opacity = 1;

                int index = browserHistory.IndexOf(e.Uri);
                if (index >= 0)
                {
                    for (int i = 0; i < index; i++)
                    {
                        browserHistory.RemoveAt(0);
                    }
                }
                else
                {
                    browserHistory.Insert(0, e.Uri);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows an offline notice in the web view. It is also called with null by the load timer,
        /// and the HTML is loaded through the Dispatcher.
        /// </summary>
        private void webBrowser1_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            try
            {
                this.webBrowser1.Visibility = Visibility.Visible;
                textBlockBrowserStatus.Text = "Can't connect";
                this.textBlockBrowserStatus.Opacity = 0.2;

                this.Dispatcher.BeginInvoke(() =>
                {
                    try
                    {
                        webBrowser1.NavigateToString("<html><head><style>h1{font-size:35px;font-weight:normal;margin-top:45px;}body{background:black;color:white;padding:20px 40px 20px 40px;font-size:15px;}</style></head><body>WP Bench<h1>offline?</h1><p>WP Bench is unable to connect to our website <small>(are you connected to the internet?)</small>, so you can't publish your score to the charts etc. But don't worry, <strong>you can still run the tests offline</strong>.</p><p>Click on the \"<strong>speed/display/battery/?</strong>\" buttons below.</p></body></html>");
                    }
                    catch
                    {

                    }
                });
            }
            catch
            {

            }
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the install ID stored in wpbenchID.xml. When the file is empty, it is recreated
        /// holding the current time as yyyyMMddHHmmssffff. That call still returns an empty string;
        /// the new ID is returned from the next call on.
        /// </summary>
        public string getDeviceID()
        {
            string hodnota = "";
            string hodnota2 = "";

            using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (stream = new IsolatedStorageFileStream("wpbenchID.xml", FileMode.OpenOrCreate, isoStore))
                {

                    if (stream.CanRead)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            hodnota2 = reader.ReadToEnd();
                            if (hodnota2 != "")
                            {
                                hodnota = hodnota2;
                            }
                        }
                    }
                    stream.Close();
                }

                if (hodnota2 == "")
                {
                    // The empty file is deleted and opened again, so the new ID is written from
                    // the start of a fresh file.
                    isoStore.DeleteFile("wpbenchID.xml");
                    string tkey;
                    using (stream = new IsolatedStorageFileStream("wpbenchID.xml", FileMode.OpenOrCreate, isoStore))
                    {
                        tkey = "";
                        if (stream.CanWrite)
                        {
                            System.Text.UTF8Encoding e = new System.Text.UTF8Encoding();
                            tkey = DateTime.Now.ToString("yyyyMMddHHmmssffff");

                            stream.Write(e.GetBytes(tkey), 0, tkey.Length);
                        }
                        stream.Close();
                    }
                }

                isoStore.Dispose();
            }

            return hodnota;
        }

        public static string getDeviceName()
        {
            return Microsoft.Phone.Info.DeviceStatus.DeviceName;
        }

        public static string getDeviceManufacturer()
        {
            return Microsoft.Phone.Info.DeviceStatus.DeviceManufacturer;
        }

        /// <summary>
        /// On load, reads a time left in wpbenchBURN.xml by a battery test that ended without STOP
        /// or without leaving the battery panel, both of which delete it. A stored time is shown
        /// and offered for publishing: OK loads the chart page with the time and a publishBURN
        /// flag, while Cancel opens the battery panel. naSmazani then triggers deletion of the file
        /// once its stream and store are closed.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (stream = new IsolatedStorageFileStream("wpbenchBURN.xml", FileMode.OpenOrCreate, isoStore))
                {

                    if (stream.CanRead)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string allTheData = reader.ReadToEnd();

                            //send only if it's not empty
                            if (allTheData != "")
                            {
                                this.button1sss.IsEnabled = true;
                                this.textBURNtime.Text = allTheData;

                                if (MessageBox.Show("Last BATTERY LIFE test time: " + allTheData + ". Publish your score to WP Bench charts?", "Test completed", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                                {
                                    try
                                    {
                                        this.Dispatcher.BeginInvoke(() =>
                                        {
                                            this.webBrowser1.Source = new Uri(browserHomePageStart + RVencrypt(browserHomePage + "&burnTime=" + allTheData) + "&publishBURN=true", UriKind.Absolute);
                                        });

                                        button1b_Click(this, null);
                                    }
                                    catch
                                    {

                                    }
                                }
                                else
                                {
                                    button3_Click(this, null);
                                }

                                naSmazani = 1;
                            }
                        }
                    }
                    stream.Close();
                }
                isoStore.Dispose();
            }

            if (naSmazani == 1)
            {
                using (isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoStore.FileExists("wpbenchBURN.xml")) { isoStore.DeleteFile("wpbenchBURN.xml"); }
                    isoStore.Dispose();
                }
            }
        }

        private void textBlockBrowserStatus_Tap(object sender, GestureEventArgs e)
        {
            backToTestPage = "";
            // Assigning the current Source reloads the page.
            webBrowser1.Source = webBrowser1.Source;
        }

        private void button2a_Click(object sender, RoutedEventArgs e)
        {
            // Opens a marketplace search with fixed search terms.
            MarketplaceSearchTask marketplaceSearchTask = new MarketplaceSearchTask();

            marketplaceSearchTask.SearchTerms = "Sample Developer";

            marketplaceSearchTask.Show();
        }

        private void multiText_Hold(object sender, GestureEventArgs e)
        {
            MessageBox.Show("L/s means Loops per second");
        }

        private void singleText_Hold(object sender, GestureEventArgs e)
        {
            MessageBox.Show("L/s means Loops per second");
        }

        /// <summary>
        /// Taps on the web view also count toward the trial prompt.
        /// </summary>
        private void webBrowser1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LayoutRoot_Tap(this, null);
        }

        /// <summary>
        /// In trial mode every 13th tap asks the user to buy the full version; the counter resets
        /// to 0 whether or not the user accepts.
        /// </summary>
        private void LayoutRoot_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            pocetKliku++;

            if (pocetKliku > 12 && App.IsTrial)
            {
                pocetKliku = 0;

                if (MessageBox.Show("Please support the development (and developer) of this app and buy the full version.", "Trial version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                    marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                    marketplaceDetailTask.Show();
                }
            }
        }

        /// <summary>
        /// Takes each character's UTF-16 code plus a descending offset that starts at the string
        /// length. That number is written in decimal with every 1 replaced by q and every 6 by w,
        /// and is followed by a 1. The joined digits then pass through a fixed chain of
        /// replacements and are escaped for a URI. For "ab": 97 + 2 = 99 and 98 + 1 = 99, giving
        /// 991991, which no replacement changes.
        /// </summary>
        public string RVencrypt(string str)
        {
            string vystup = null;
            int cislo = str.Length;

            for (int k = 0; k < str.Length; k++)
            {
                vystup = vystup + (str[k] + cislo).ToString().Replace("1", "q").Replace("6", "w") + "1"; //68 = D
                cislo = cislo - 1;
            }

            // Order matters: each Replace runs on the output of the previous one.
            return Uri.EscapeUriString(vystup.Replace("q7", "~").Replace("2q", "!").Replace("1q7", "@").Replace("9q", "$").Replace("q5", "%").Replace("q2", "^").Replace("1q", "[").Replace("w1", "(").Replace("44", ")").Replace("41", "_").Replace("51", "-").Replace("81", "`").Replace("48", "{").Replace("47", "}").Replace("89", "]").Replace("38", ".").Replace("122", "|"));
        }

        /// <summary>
        /// Saves a screenshot of the page. It renders the page into a WriteableBitmap of its actual
        /// size and writes a JPEG at quality 85 to a temp file in isolated storage. The file is
        /// then reopened for reading and saved to the media library under a timestamped name, after
        /// which both screenshot buttons are disabled.
        /// </summary>
        private void button1ss_Click(object sender, RoutedEventArgs e)
        {
            string jpegName = "TempJPEG";

            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            // Deleting first means CreateFile always starts an empty temp file.
            if (store.FileExists(jpegName)) { store.DeleteFile(jpegName); }
            IsolatedStorageFileStream imageStream = store.CreateFile(jpegName);
            WriteableBitmap btmMap = new WriteableBitmap((int)this.ActualWidth, (int)this.ActualHeight);

            btmMap.Render(this, null);
            btmMap.Invalidate();

            btmMap.SaveJpeg(imageStream, btmMap.PixelWidth, btmMap.PixelHeight, 0, 85);

            imageStream.Close();
            // store our image in jpeg format
            imageStream = store.OpenFile(jpegName, FileMode.Open, FileAccess.Read);

            MediaLibrary library = new MediaLibrary();
            library.SavePicture("WPBench" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg", imageStream);
            MessageBox.Show("Screenshot has been saved to your \"Saved pictures\" folder in Pictures Hub.");
            this.button1ss.IsEnabled = false;
            this.button1sss.IsEnabled = false;
        }

        /// <summary>
        /// Opens an external news site in the phone browser, launched from a background worker.
        /// </summary>
        private void image1aa_Tap(object sender, GestureEventArgs e)
        {
            BackgroundWorker bw = new BackgroundWorker();

            bw.DoWork += delegate(object s, DoWorkEventArgs a)
            {
                WebBrowserTask task = new WebBrowserTask();
                task.URL = "http://www.wmpoweruser.com";
                task.Show();
            };

            bw.RunWorkerAsync();
        }
    }
}
