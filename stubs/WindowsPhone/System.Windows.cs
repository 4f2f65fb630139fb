// Stand-in for the Windows Phone 7.1 SDK: System.Windows and its threading, input and navigation types,
// only what WP Bench calls or its XAML sets.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
        public bool EnableFrameRateCounter { get; set; }

        public bool EnableGPUAcceleration => true;
    }
}

namespace System.Windows.Threading
{
    // the UI thread's queue; the thread that runs it has a SynchronizationContext that posts to it
    public class Dispatcher
    {
        internal static Dispatcher Main;

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            Main = this;
        }

        internal bool Closed => this.queue.IsAddingCompleted;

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
            foreach (Action a in this.queue.GetConsumingEnumerable())
            {
                a();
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

    // ticks on the UI thread at its interval, with at most one tick waiting there
    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.Main;

        private Timer timer;

        private object running;

        private int waiting;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            this.Stop();
            object run = this.running = new object();
            this.timer = new Timer(this.Elapsed, run, this.Interval, this.Interval);
        }

        public void Stop()
        {
            this.timer?.Dispose();
            this.running = null;
        }

        private void Elapsed(object run)
        {
            if (this.dispatcher.Closed)
            {
                this.Stop();
            }
            else if (Interlocked.Exchange(ref this.waiting, 1) == 0)
            {
                this.dispatcher.BeginInvoke(() =>
                {
                    this.waiting = 0;
                    if (this.running == run)
                    {
                        this.Tick?.Invoke(this, EventArgs.Empty);
                    }
                });
            }
        }
    }
}

namespace System.Windows.Input
{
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

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}
