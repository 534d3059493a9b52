// Stand-in for SlimDX.Direct2D: a render target that draws with System.Drawing into the back buffer of the
// swap chain it was made from (shown in the window on SwapChain.Present), brushes, and bitmaps that keep their pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SlimDX.DirectWrite;
using SlimDX.DXGI;

namespace SlimDX.Direct2D
{
    public enum AlphaMode { Premultiplied, Ignore }

    public enum DrawTextOptions { Clip }

    public enum FeatureLevel { Default }

    public enum RenderTargetType { Default }

    public enum RenderTargetUsage { None }

    public struct PixelFormat
    {
        public PixelFormat(Format format, AlphaMode alphaMode)
        {
            Format = format;
            AlphaMode = alphaMode;
        }

        public Format Format { get; private set; }

        public AlphaMode AlphaMode { get; private set; }
    }

    public struct BitmapProperties
    {
        public PixelFormat PixelFormat { get; set; }
    }

    public struct RenderTargetProperties
    {
        public float HorizontalDpi { get; set; }
        public float VerticalDpi { get; set; }
        public FeatureLevel MinimumFeatureLevel { get; set; }
        public PixelFormat PixelFormat { get; set; }
        public RenderTargetType Type { get; set; }
        public RenderTargetUsage Usage { get; set; }
    }

    public class Factory : IDisposable
    {
        /// <summary>System.Drawing draws at 96 dots an inch, one unit a pixel.</summary>
        public SizeF DesktopDpi
        {
            get { return new SizeF(96f, 96f); }
        }

        public void Dispose()
        {
        }
    }

    public class RenderTarget : IDisposable
    {
        private readonly SwapChain swapChain;
        private Graphics graphics;

        private RenderTarget(SwapChain swapChain)
        {
            this.swapChain = swapChain;
            Size = swapChain.BackBuffer.Size;
            Transform = Matrix3x2.Identity;
        }

        public SizeF Size { get; private set; }

        public Matrix3x2 Transform { get; set; }

        public static RenderTarget FromDXGI(Factory factory, Surface surface, RenderTargetProperties properties)
        {
            return new RenderTarget(surface.SwapChain);
        }

        public void BeginDraw()
        {
            graphics = Graphics.FromImage(swapChain.BackBuffer);
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        }

        public void EndDraw()
        {
            graphics.Dispose();
            graphics = null;
        }

        public void Clear(Color4 color)
        {
            graphics.ResetTransform();
            graphics.Clear(color.ToColor(1f));
        }

        public void FillRectangle(Brush brush, RectangleF rectangle)
        {
            ApplyTransform();
            var bitmapBrush = brush as BitmapBrush;
            if (bitmapBrush == null)
            {
                using (var fill = new SolidBrush(((SolidColorBrush)brush).Color.ToColor(brush.Opacity)))
                {
                    graphics.FillRectangle(fill, rectangle);
                }
                return;
            }

            var state = graphics.Save();
            graphics.SetClip(rectangle);
            graphics.MultiplyTransform(bitmapBrush.Transform.ToMatrix());
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = brush.Opacity });
                var image = bitmapBrush.Image;
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            graphics.Restore(state);
        }

        public void DrawTextLayout(PointF origin, TextLayout layout, Brush brush, DrawTextOptions options)
        {
            ApplyTransform();
            layout.Draw(graphics, origin, ((SolidColorBrush)brush).Color.ToColor(brush.Opacity));
        }

        public void DrawText(string text, TextFormat format, RectangleF layoutRect, Brush brush)
        {
            using (var layout = new TextLayout(null, text, format) { MaxWidth = layoutRect.Width, MaxHeight = layoutRect.Height })
            {
                layout.TextAlignment = format.TextAlignment;
                DrawTextLayout(layoutRect.Location, layout, brush, DrawTextOptions.Clip);
            }
        }

        public void Dispose()
        {
        }

        private void ApplyTransform()
        {
            using (var matrix = Transform.ToMatrix())
            {
                graphics.Transform = matrix;
            }
        }
    }

    public abstract class Brush : IDisposable
    {
        protected Brush()
        {
            Opacity = 1f;
        }

        public float Opacity { get; set; }

        public virtual void Dispose()
        {
        }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(RenderTarget renderTarget, Color4 color)
        {
            Color = color;
        }

        public Color4 Color { get; set; }
    }

    /// <summary>Fills with a copy of the bitmap's pixels, so it stays drawable after the bitmap is disposed.</summary>
    public class BitmapBrush : Brush
    {
        public BitmapBrush(RenderTarget renderTarget, Bitmap bitmap)
        {
            Bitmap = bitmap;
            Image = (System.Drawing.Bitmap)bitmap.Image.Clone();
            Transform = Matrix3x2.Identity;
        }

        public Bitmap Bitmap { get; private set; }

        public Matrix3x2 Transform { get; set; }

        internal System.Drawing.Bitmap Image { get; private set; }

        public override void Dispose()
        {
            Image.Dispose();
        }
    }

    public class Bitmap : IDisposable
    {
        public Bitmap(RenderTarget renderTarget, Size size, BitmapProperties properties)
        {
            Image = new System.Drawing.Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Size = size;
        }

        public SizeF Size { get; private set; }

        internal System.Drawing.Bitmap Image { get; private set; }

        /// <summary>Copies premultiplied BGRA rows, <paramref name="pitch"/> bytes apart, into the bitmap.</summary>
        public void FromMemory(byte[] data, int pitch)
        {
            var area = new Rectangle(0, 0, Image.Width, Image.Height);
            var bits = Image.LockBits(area, ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            try
            {
                var rowBytes = Math.Min(pitch, bits.Stride);
                for (var row = 0; row < Image.Height; row++)
                {
                    Marshal.Copy(data, row * pitch, new IntPtr(bits.Scan0.ToInt64() + row * bits.Stride), rowBytes);
                }
            }
            finally
            {
                Image.UnlockBits(bits);
            }
        }

        public void Dispose()
        {
            Image.Dispose();
        }
    }
}
