// Stand-in for the Windows Phone 7.1 SDK: System.Windows and its threading, input and navigation types,
// only what WP Bench calls or its XAML sets.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using WindowsPhone;

namespace System.Windows
{
    public class DependencyProperty
    {
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get; } = Dispatcher.Main;

        public void SetValue(DependencyProperty dp, object value)
        {
            this.values[dp] = value;
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement : DependencyObject
    {
        internal UIElement Parent;

        public Visibility Visibility { get; set; }

        public double Opacity { get; set; } = 1;

        public Transform RenderTransform { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        public event MouseEventHandler MouseLeave;

        public event EventHandler<GestureEventArgs> Tap;

        public event EventHandler<GestureEventArgs> Hold;

        public event RoutedEventHandler LostFocus;

        public void UpdateLayout()
        {
            // layout belongs to the renderer, which is not rebuilt
        }

        // a finger on this element: the mouse events, a button's Click, then Tap, which bubbles to the parents
        internal void OnTap()
        {
            this.MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
            this.MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs());
            this.MouseLeave?.Invoke(this, new MouseEventArgs());
            (this as ButtonBase)?.OnClick();
            for (UIElement element = this; element != null; element = element.Parent)
            {
                element.Tap?.Invoke(element, new GestureEventArgs());
            }
        }

        internal void OnHold()
        {
            this.Hold?.Invoke(this, new GestureEventArgs());
        }

        internal void OnLostFocus()
        {
            this.LostFocus?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> Names;

        public string Name { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        /// <summary>
        /// ActualWidth and ActualHeight stay 0 in this stub except on a page, which is given 480 by
        /// 800, since no layout runs; Silverlight fills them in after each layout pass.
        /// </summary>
        public double ActualWidth { get; internal set; }

        public double ActualHeight { get; internal set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element = null;
            this.Names?.TryGetValue(name, out element);
            return element;
        }

        internal void OnLoaded()
        {
            this.Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.Load(component, resourceLocator);
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // A box with only OK prints and returns OK at once in this stub, while on the phone
            // Show blocks until the user dismisses it.
            return Phone.Current.ShowMessage(messageBoxText, caption, button);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class PropertyPath
    {
        public PropertyPath(object parameter)
        {
            this.Parameter = parameter;
        }

        public object Parameter { get; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Setting this shows nothing here; on the phone it draws the frame-rate counters on
        /// screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }

        public bool EnableGPUAcceleration => true;
    }
}

namespace System.Windows.Threading
{
    // the UI thread's queue and timers; the thread that runs it has a SynchronizationContext that posts to it
    public class Dispatcher
    {
        internal static Dispatcher Main;

        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            Main = this;
        }

        public void BeginInvoke(Action a)
        {
            try
            {
                this.queue.Add(a);
            }
            catch (InvalidOperationException)
            {
                // the app has closed
            }
        }

        internal void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            while (!this.queue.IsCompleted)
            {
                foreach (DispatcherTimer timer in this.Timers.ToArray())
                {
                    if (timer.Due <= DateTime.UtcNow && this.Timers.Contains(timer))
                    {
                        timer.Due = DateTime.UtcNow + timer.Interval;
                        timer.OnTick();
                    }
                }

                TimeSpan wait = Timeout.InfiniteTimeSpan;
                if (this.Timers.Count > 0)
                {
                    wait = TimeSpan.FromTicks(Math.Max(0, this.Timers.Min(t => t.Due.Ticks) - DateTime.UtcNow.Ticks));
                }
                Action action;
                if (this.queue.TryTake(out action, wait))
                {
                    action();
                }
            }
        }

        internal void Close()
        {
            this.queue.CompleteAdding();
        }

        private class Context : SynchronizationContext
        {
            private readonly Dispatcher dispatcher;

            public Context(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                this.dispatcher.BeginInvoke(() => d(state));
            }
        }
    }

    // ticks on the UI thread at its interval; a tick that comes late is not made up
    public class DispatcherTimer
    {
        internal DateTime Due;

        private readonly Dispatcher dispatcher = Dispatcher.Main;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            this.Due = DateTime.UtcNow + this.Interval;
            if (!this.dispatcher.Timers.Contains(this))
            {
                this.dispatcher.Timers.Add(this);
            }
        }

        public void Stop()
        {
            this.dispatcher.Timers.Remove(this);
        }

        internal void OnTick()
        {
            this.Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Has no Handled flag in this stub, so a Tap handler cannot stop the bubbling that OnTap does;
    /// the phone's GestureEventArgs can.
    /// </summary>
    public class GestureEventArgs : RoutedEventArgs
    {
    }

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri)
        {
            this.Uri = uri;
        }

        public Uri Uri { get; }
    }

    /// <summary>
    /// Carries no Exception, Uri or Handled here, unlike Silverlight's class, so a NavigationFailed
    /// handler cannot learn why navigation failed.
    /// </summary>
    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}
