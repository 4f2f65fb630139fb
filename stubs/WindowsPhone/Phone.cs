// Stand-in for the Windows Phone device: it starts an app from its manifest on a UI thread, passes on the user's
// touch, read a command a line, and prints what the phone shows (message boxes, the screen, the browser, other apps).
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public class Phone
    {
        internal static Phone Current;

        internal PhoneApplicationFrame Frame;

        internal Control Focused;

        private readonly Assembly app;

        private readonly TextWriter output;

        private readonly ManualResetEvent boxOpen = new ManualResetEvent(false);

        private readonly AutoResetEvent boxAnswered = new AutoResetEvent(false);

        private MessageBoxResult answer;

        private Dispatcher dispatcher;

        public Phone(Assembly app, TextWriter output)
        {
            this.app = app;
            this.output = TextWriter.Synchronized(output);
        }

        public bool Closed { get; private set; }

        private PhoneApplicationPage Page => (PhoneApplicationPage)this.Frame.Content;

        public int Run(TextReader input)
        {
            this.Start();
            string line;
            while (!this.Closed && (line = input.ReadLine()) != null)
            {
                this.Execute(line);
            }
            this.Close();
            return 0;
        }

        public void Start()
        {
            Current = this;
            DeviceStatus.PowerSource = PowerSource.Battery;
            XDocument manifest = XDocument.Load(Path.Combine(Path.GetDirectoryName(this.app.Location), "Properties", "WMAppManifest.xml"));
            string page = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;

            this.dispatcher = new Dispatcher();
            new Thread(this.dispatcher.Run) { IsBackground = true, Name = "UI" }.Start();
            this.Invoke(() =>
            {
                Activator.CreateInstance(this.app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                PhoneApplicationService.Current.OnLaunching();
                this.Frame.Navigate(new Uri("/" + page, UriKind.Relative));
            });
        }

        public void Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || this.Closed)
            {
                return;
            }
            if (words[0] == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
            }
            else if (!this.boxOpen.WaitOne(0))
            {
                this.Invoke(() => this.Command(words));
            }
            else if (words[0] == "ok" || words[0] == "cancel")
            {
                this.answer = words[0] == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                this.boxOpen.Reset();
                this.boxAnswered.Set();
                this.Invoke(() => { });
            }
            else
            {
                this.Print("[phone] a message box is open: answer ok or cancel");
            }
        }

        public void Close()
        {
            this.Closed = true;
            this.dispatcher.Close();
        }

        internal void Print(string line)
        {
            this.output.WriteLine(line);
        }

        internal static void ShowTask(object task)
        {
            Current.Print("[task] " + task.GetType().Name + string.Concat(task.GetType().GetProperties().Select(p => " " + p.Name + "=" + p.GetValue(task))));
        }

        internal MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            this.Print("[message] " + (caption == "" ? "" : caption + ": ") + text);
            // A box with only an OK button returns at once without waiting for an answer, unlike
            // Windows Phone's MessageBox.Show, which blocks until the user dismisses it. Only
            // OK-and-cancel boxes set boxOpen and wait for an ok or cancel command.
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }
            this.boxOpen.Set();
            this.boxAnswered.WaitOne();
            return this.answer;
        }

        // runs the action on the UI thread; returns when it is done or waits for an answer to a message box
        private void Invoke(Action action)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            this.dispatcher.BeginInvoke(() =>
            {
                action();
                done.Set();
            });
            WaitHandle.WaitAny(new WaitHandle[] { done, this.boxOpen });
        }

        private void Command(string[] words)
        {
            switch (words[0])
            {
                case "tap":
                case "hold":
                case "slide":
                    this.Touch(words);
                    break;
                case "back":
                    CancelEventArgs e = new CancelEventArgs();
                    this.Page.OnBackKeyPress(e);
                    this.Closed = !e.Cancel;
                    break;
                case "plug":
                    DeviceStatus.PowerSource = PowerSource.External;
                    break;
                case "unplug":
                    DeviceStatus.PowerSource = PowerSource.Battery;
                    break;
                case "show":
                    this.Show(this.Page.Content, 0);
                    break;
                default:
                    this.Print("[phone] unknown command: " + string.Join(" ", words));
                    break;
            }
        }

        private void Touch(string[] words)
        {
            UIElement element = words.Length > 1 ? this.Page.FindName(words[1]) as UIElement : null;
            if (element == null)
            {
                this.Print("[phone] no element to " + string.Join(" ", words));
                return;
            }
            for (UIElement parent = element; parent != null; parent = parent.Parent)
            {
                if (parent.Visibility == Visibility.Collapsed)
                {
                    this.Print("[phone] " + words[1] + " is not visible");
                    return;
                }
            }
            if (element is Control control && !control.IsEnabled)
            {
                this.Print("[phone] " + words[1] + " is disabled");
            }
            else if (words[0] == "hold")
            {
                element.OnHold();
            }
            else if (words[0] == "slide")
            {
                if (element is Slider slider)
                {
                    slider.Value = double.Parse(words[2], CultureInfo.InvariantCulture);
                }
                else
                {
                    this.Print("[phone] " + words[1] + " is not a slider");
                }
            }
            else
            {
                if (this.Focused != null && this.Focused != element)
                {
                    Control focused = this.Focused;
                    this.Focused = null;
                    focused.OnLostFocus();
                }
                element.OnTap();
            }
        }

        // prints each visible named element, indented by depth, with what it shows
        private void Show(UIElement element, int depth)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return;
            }
            string name = ((FrameworkElement)element).Name;
            if (name != null)
            {
                this.Print(new string(' ', 2 * depth++) + name + Describe(element));
            }
            foreach (UIElement child in (element as Panel)?.Children ?? Enumerable.Empty<UIElement>())
            {
                this.Show(child, depth);
            }
        }

        private static string Describe(UIElement element)
        {
            string text = "";
            switch (element)
            {
                case TextBlock textBlock:
                    text = " \"" + textBlock.Text + "\"";
                    break;
                case ContentControl contentControl:
                    text = " \"" + contentControl.Content + "\"";
                    break;
                case RangeBase range:
                    text = " " + Math.Round(range.Value, 1);
                    break;
                case Image image:
                    text = image.Source is BitmapImage bitmap ? " " + bitmap.UriSource : "";
                    break;
                case Canvas canvas:
                    text = " " + canvas.Children.OfType<Rectangle>().Count() + " rectangles";
                    break;
                case WebBrowser browser:
                    text = " " + browser.Source.AbsoluteUri + " : " + browser.Text;
                    break;
            }
            return element is Control control && !control.IsEnabled ? text + " disabled" : text;
        }
    }
}
