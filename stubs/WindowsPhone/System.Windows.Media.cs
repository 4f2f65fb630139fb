// Stand-in for the Windows Phone 7.1 SDK: System.Windows.Media, its animation and imaging types, only what WP Bench calls.
// Drawing belongs to the renderer, which is not rebuilt.
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);

        public static Color Red => Color.FromArgb(255, 255, 0, 0);

        public static Color Green => Color.FromArgb(255, 0, 128, 0);

        public static Color Cyan => Color.FromArgb(255, 0, 255, 255);

        public static Color Magenta => Color.FromArgb(255, 255, 0, 255);

        public static Color Orange => Color.FromArgb(255, 255, 165, 0);

        public static Color Purple => Color.FromArgb(255, 128, 0, 128);

        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);

        public static Color Brown => Color.FromArgb(255, 165, 42, 42);

        public static Color Gray => Color.FromArgb(255, 128, 128, 128);
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();
    }

    public class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty = new DependencyProperty();
    }
}

namespace System.Windows.Media.Animation
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            this.TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }

    public struct RepeatBehavior
    {
        public static RepeatBehavior Forever => new RepeatBehavior();
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        public bool AutoReverse { get; set; }

        public RepeatBehavior RepeatBehavior { get; set; }

        public double SpeedRatio { get; set; } = 1;
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTarget(Timeline element, DependencyObject value)
        {
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
        }

        /// <summary>
        /// Begin does nothing here, and SetTarget and SetTargetProperty are ignored, so no animated
        /// property ever changes; Silverlight's Storyboard animates its targets.
        /// </summary>
        public void Begin()
        {
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : ImageSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
        }

        public int PixelWidth { get; }

        public int PixelHeight { get; }

        /// <summary>
        /// Render draws nothing into the bitmap here, unlike Silverlight, which renders the element
        /// into its pixels.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
        }

        public void Invalidate()
        {
        }
    }

    public static class Extensions
    {
        // a real JPEG of the target size; its pixels stay blank, as the renderer is not rebuilt
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (SKBitmap pixels = new SKBitmap(targetWidth, targetHeight))
            {
                pixels.Erase(SKColors.Black);
                using (SKData jpeg = pixels.Encode(SKEncodedImageFormat.Jpeg, quality))
                {
                    jpeg.SaveTo(targetStream);
                }
            }
        }
    }
}
