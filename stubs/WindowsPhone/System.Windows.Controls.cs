// Stand-in for the Windows Phone 7.1 SDK: System.Windows.Controls and Shapes, only what WP Bench calls or its XAML sets.
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using WindowsPhone;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            item.Parent = this.owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            this.Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty();

        public static readonly DependencyProperty TopProperty = new DependencyProperty();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Any control takes focus here and true is always returned, even when it is disabled or
        /// collapsed; Silverlight returns false when the control cannot take focus.
        /// </summary>
        public bool Focus()
        {
            Phone.Current.Focused = this;
            return true;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class ProgressBar : RangeBase
    {
    }

    public class Slider : RangeBase
    {
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl
    {
        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            this.OnNavigatedTo(e);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            this.Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class RangeBase : Control
    {
        private double minimum;

        private double maximum = 1;

        private double value;

        public double Minimum
        {
            get { return this.minimum; }
            // Maximum is not raised to meet a larger Minimum in this stub, unlike Silverlight's
            // RangeBase, so with Minimum above Maximum every value settles at Minimum.
            set { this.minimum = value; this.Value = this.value; }
        }

        public double Maximum
        {
            get { return this.maximum; }
            set { this.maximum = value; this.Value = this.value; }
        }

        // kept between Minimum and Maximum; ValueChanged only when it changes
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                double old = this.value;
                this.value = Math.Max(this.minimum, Math.Min(this.maximum, value));
                if (this.value != old)
                {
                    this.ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, this.value));
                }
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
