// Stand-in for SlimDX.DXGI: a swap chain whose back buffer is a System.Drawing bitmap the size of its window,
// copied into that window on Present, stretched to the window's size as DXGI does when the window was resized since.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SlimDX.DXGI
{
    public enum Format { Unknown, R8G8B8A8_UNorm, B8G8R8A8_UNorm }

    public enum Usage { RenderTargetOutput }

    [Flags]
    public enum SwapChainFlags { None = 0, AllowModeSwitch = 2 }

    public enum SwapEffect { Discard }

    [Flags]
    public enum PresentFlags { None = 0 }

    [Flags]
    public enum WindowAssociationFlags { None = 0, IgnoreAltEnter = 2 }

    public struct Rational
    {
        public Rational(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public int Numerator { get; private set; }

        public int Denominator { get; private set; }
    }

    public struct ModeDescription
    {
        public ModeDescription(int width, int height, Rational refreshRate, Format format)
        {
            Width = width;
            Height = height;
            RefreshRate = refreshRate;
            Format = format;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public Rational RefreshRate { get; private set; }

        public Format Format { get; private set; }
    }

    public struct SampleDescription
    {
        public SampleDescription(int count, int quality)
        {
            Count = count;
            Quality = quality;
        }

        public int Count { get; private set; }

        public int Quality { get; private set; }
    }

    public struct SwapChainDescription
    {
        public int BufferCount { get; set; }
        public Usage Usage { get; set; }
        public IntPtr OutputHandle { get; set; }
        public bool IsWindowed { get; set; }
        public ModeDescription ModeDescription { get; set; }
        public SampleDescription SampleDescription { get; set; }
        public SwapChainFlags Flags { get; set; }
        public SwapEffect SwapEffect { get; set; }
    }

    public class Factory : IDisposable
    {
        public void SetWindowAssociation(IntPtr handle, WindowAssociationFlags flags)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SwapChain : IDisposable
    {
        private readonly Control window;

        internal SwapChain(SwapChainDescription description)
        {
            window = Control.FromHandle(description.OutputHandle);
            var size = window.ClientSize;
            BackBuffer = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
        }

        internal Bitmap BackBuffer { get; private set; }

        public void Present(int syncInterval, PresentFlags flags)
        {
            if (window.IsDisposed)
            {
                return;
            }
            using (var graphics = window.CreateGraphics())
            {
                graphics.DrawImage(BackBuffer, window.ClientRectangle);
            }
        }

        public T GetParent<T>() where T : new()
        {
            return new T();
        }

        public void Dispose()
        {
            BackBuffer.Dispose();
        }
    }

    public class Surface : IDisposable
    {
        private Surface(SwapChain swapChain)
        {
            SwapChain = swapChain;
        }

        internal SwapChain SwapChain { get; private set; }

        public static Surface FromSwapChain(SwapChain swapChain, int index)
        {
            return new Surface(swapChain);
        }

        public void Dispose()
        {
        }
    }
}
