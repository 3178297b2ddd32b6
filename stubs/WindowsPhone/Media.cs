// Stand-in of the phone's brushes, transforms, storyboards and bitmaps; SkiaSharp decodes, draws and encodes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Devices;
using SkiaSharp;

namespace System.Windows.Media
{
    /// <summary>
    /// Bitmaps are premultiplied BGRA ints that SkiaSharp scales, draws and encodes, and transforms
    /// become Skia matrices.
    /// </summary>
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { }
    }

    public class Brush
    {
        public Transform RelativeTransform { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class ImageSource { }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class VideoBrush : Brush
    {
        // Showing the camera's picture starts the camera.
        public void SetSource(PhotoCamera camera) => camera.Start();
    }

    public class Transform
    {
        internal virtual SKMatrix Matrix => SKMatrix.Identity;
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        internal override SKMatrix Matrix => SKMatrix.CreateRotationDegrees((float)Angle, (float)CenterX, (float)CenterY);
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
        internal override SKMatrix Matrix => SKMatrix.CreateTranslation((float)X, (float)Y);
    }

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        /// <summary>
        /// No matrix is given here, so this transform draws as the identity, unlike the platform's,
        /// which rotates about the centre.
        /// </summary>
        public double Rotation { get; set; }
    }

    // Children apply in order: the first one first.
    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();

        internal override SKMatrix Matrix
        {
            get
            {
                var matrix = SKMatrix.Identity;
                foreach (var child in Children)
                {
                    matrix = SKMatrix.Concat(child.Matrix, matrix);
                }
                return matrix;
            }
        }
    }
}

namespace System.Windows.Media.Animation
{
    // Nothing is animated: Begin completes each animation and then the storyboard.
    public class Timeline
    {
        public event EventHandler Completed;
        internal void Complete() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        /// <summary>
        /// The animation sets no property here, while on the platform it moves its target from From
        /// to To.
        /// </summary>
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        /// <summary>
        /// Begin raises Completed before it returns, while the platform's storyboard runs over its
        /// duration and completes later.
        /// </summary>
        public void Begin()
        {
            Children.ForEach(child => child.Complete());
            Complete();
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal int[] pixels = new int[0];
        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }

        public void SetSource(Stream streamSource)
        {
            using (var codec = SKCodec.Create(streamSource) ?? throw new ArgumentException("Not a picture."))
            using (var bitmap = SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Bgra8888).WithAlphaType(SKAlphaType.Premul)))
            {
                FromSkia(bitmap);
            }
        }

        // The ARGB ints are the Bgra8888 bytes of a little-endian machine.
        internal SKBitmap ToSkia()
        {
            var bitmap = new SKBitmap(PixelWidth, PixelHeight, SKColorType.Bgra8888, SKAlphaType.Premul);
            Marshal.Copy(pixels, 0, bitmap.GetPixels(), pixels.Length);
            return bitmap;
        }

        internal void FromSkia(SKBitmap bitmap)
        {
            PixelWidth = bitmap.Width;
            PixelHeight = bitmap.Height;
            pixels = new int[PixelWidth * PixelHeight];
            Marshal.Copy(bitmap.GetPixels(), pixels, 0, pixels.Length);
        }

        internal SKBitmap Scaled(double width, double height)
        {
            using (var bitmap = ToSkia())
            {
                return bitmap.Resize(new SKImageInfo((int)width, (int)height, SKColorType.Bgra8888, SKAlphaType.Premul), new SKSamplingOptions(SKFilterMode.Linear));
            }
        }
    }

    // Loads the picture from the app's resources, so a missing one is found.
    public class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            // A missing picture throws here, while the platform's BitmapImage reports it through
            // its ImageFailed event.
            SetSource((Application.GetResourceStream(uriSource) ?? throw new FileNotFoundException(uriSource.OriginalString)).Stream);
        }

        public Uri UriSource { get; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            pixels = new int[pixelWidth * pixelHeight];
        }

        // Draws the Image's source through the transform, into a bitmap as large as the
        // transformed element reaches into the positive quadrant.
        public WriteableBitmap(UIElement element, Transform transform)
        {
            // Only an Image can be drawn here, and any other element fails this cast, while the
            // platform renders any element.
            var image = (Image)element;
            var matrix = transform.Matrix;
            var bounds = matrix.MapRect(new SKRect(0, 0, (float)image.Width, (float)image.Height));
            int width = (int)Math.Ceiling(Math.Round(bounds.Right, 3)), height = (int)Math.Ceiling(Math.Round(bounds.Bottom, 3));
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("The element has no size to draw.");
            }
            using (var scaled = ((BitmapSource)image.Source).Scaled(image.Width, image.Height))
            using (var source = SKImage.FromBitmap(scaled))
            using (var target = new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Premul))
            {
                using (var canvas = new SKCanvas(target))
                {
                    canvas.SetMatrix(matrix);
                    canvas.DrawImage(source, 0, 0, SKSamplingOptions.Default);
                }
                FromSkia(target);
            }
        }

        public int[] Pixels => pixels;
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (var scaled = bitmap.Scaled(targetWidth, targetHeight))
            {
                scaled.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
            }
        }
    }
}
