// Stand-in for SlimDX's root namespace (Color4, Matrix3x2, DataStream): plain managed values for the
// System.Drawing renderer that stands in for Direct2D here.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace SlimDX
{
    /// <summary>A colour as four floats from 0 to 1.</summary>
    public struct Color4
    {
        public float Alpha;
        public float Red;
        public float Green;
        public float Blue;

        public Color4(float alpha, float red, float green, float blue)
        {
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }

        public static implicit operator Color4(Color color)
        {
            return new Color4(color.A / 255f, color.R / 255f, color.G / 255f, color.B / 255f);
        }

        internal Color ToColor(float opacity)
        {
            return Color.FromArgb(Channel(Alpha * opacity), Channel(Red), Channel(Green), Channel(Blue));
        }

        private static int Channel(float value)
        {
            return (int)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }
    }

    /// <summary>A 2D affine transform in row-vector order: A * B applies A first, then B.</summary>
    public struct Matrix3x2
    {
        public float M11, M12, M21, M22, M31, M32;

        public static Matrix3x2 Identity
        {
            get { return new Matrix3x2 { M11 = 1, M22 = 1 }; }
        }

        /// <summary>Rotation by degrees, clockwise on a y-down surface, about a centre.</summary>
        public static Matrix3x2 Rotation(float angle, PointF center)
        {
            var radians = angle * Math.PI / 180.0;
            var cos = (float)Math.Cos(radians);
            var sin = (float)Math.Sin(radians);
            return new Matrix3x2
            {
                M11 = cos, M12 = sin, M21 = -sin, M22 = cos,
                M31 = center.X - center.X * cos + center.Y * sin,
                M32 = center.Y - center.X * sin - center.Y * cos
            };
        }

        public static Matrix3x2 Scale(float x, float y, PointF center)
        {
            return new Matrix3x2 { M11 = x, M22 = y, M31 = center.X - x * center.X, M32 = center.Y - y * center.Y };
        }

        public static Matrix3x2 Scale(float x, float y)
        {
            return Scale(x, y, PointF.Empty);
        }

        public static Matrix3x2 Translation(float x, float y)
        {
            return new Matrix3x2 { M11 = 1, M22 = 1, M31 = x, M32 = y };
        }

        public static PointF TransformPoint(Matrix3x2 matrix, PointF point)
        {
            return new PointF(point.X * matrix.M11 + point.Y * matrix.M21 + matrix.M31,
                              point.X * matrix.M12 + point.Y * matrix.M22 + matrix.M32);
        }

        public static Matrix3x2 operator *(Matrix3x2 a, Matrix3x2 b)
        {
            return new Matrix3x2
            {
                M11 = a.M11 * b.M11 + a.M12 * b.M21,
                M12 = a.M11 * b.M12 + a.M12 * b.M22,
                M21 = a.M21 * b.M11 + a.M22 * b.M21,
                M22 = a.M21 * b.M12 + a.M22 * b.M22,
                M31 = a.M31 * b.M11 + a.M32 * b.M21 + b.M31,
                M32 = a.M31 * b.M12 + a.M32 * b.M22 + b.M32
            };
        }

        internal Matrix ToMatrix()
        {
            return new Matrix(M11, M12, M21, M22, M31, M32);
        }
    }

    /// <summary>Reads a block of unmanaged memory.</summary>
    public class DataStream : IDisposable
    {
        private readonly IntPtr buffer;
        private long position;

        public DataStream(IntPtr userBuffer, long sizeInBytes, bool canRead, bool canWrite)
        {
            buffer = userBuffer;
            Length = sizeInBytes;
        }

        public long Length { get; private set; }

        public int Read(byte[] buffer, int offset, int count)
        {
            count = (int)Math.Min(count, Length - position);
            Marshal.Copy(new IntPtr(this.buffer.ToInt64() + position), buffer, offset, count);
            position += count;
            return count;
        }

        public void Dispose()
        {
        }
    }
}
