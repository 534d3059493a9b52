// Stand-in for SlimDX.DirectWrite: text formats and layouts measured and drawn with System.Drawing fonts,
// sizes in pixels (device-independent pixels at 96 dots an inch).
using System;
using System.Drawing;
using System.Linq;

namespace SlimDX.DirectWrite
{
    public enum FactoryType { Isolated }

    public enum FontWeight { Regular = 400, Bold = 700 }

    public enum FontStyle { Normal, Italic }

    public enum FontStretch { Normal }

    public enum TextAlignment { Leading, Trailing, Center }

    public enum ParagraphAlignment { Near, Far }

    public enum LineSpacingMethod { Default, Uniform }

    public enum WordWrapping { Wrap, NoWrap }

    public struct LineMetrics
    {
        public float Height { get; set; }

        public float Baseline { get; set; }
    }

    public struct TextMetrics
    {
        public float Height { get; set; }
    }

    public struct TextRange
    {
        public TextRange(int startPosition, int length)
        {
            StartPosition = startPosition;
            Length = length;
        }

        public int StartPosition { get; private set; }

        public int Length { get; private set; }
    }

    public class Factory : IDisposable
    {
        public Factory(FactoryType factoryType)
        {
        }

        public TextFormat CreateTextFormat(string fontFamilyName, FontWeight fontWeight, FontStyle fontStyle, FontStretch fontStretch, float fontSize, string localeName)
        {
            return new TextFormat(this, fontFamilyName, fontWeight, fontStyle, fontStretch, fontSize, localeName);
        }

        public void Dispose()
        {
        }
    }

    public class TextFormat : IDisposable
    {
        public TextFormat(Factory factory, string fontFamilyName, FontWeight fontWeight, FontStyle fontStyle, FontStretch fontStretch, float fontSize, string localeName)
        {
            FamilyName = fontFamilyName;
            Weight = fontWeight;
            Style = fontStyle;
            Size = fontSize;
        }

        public TextAlignment TextAlignment { get; set; }

        internal string FamilyName { get; private set; }

        internal FontWeight Weight { get; private set; }

        internal FontStyle Style { get; private set; }

        internal float Size { get; private set; }

        public void Dispose()
        {
        }
    }

    public class TextLayout : IDisposable
    {
        private static readonly Graphics Measurer = Graphics.FromImage(new Bitmap(1, 1));
        private readonly string text;
        private readonly Font font;
        private float lineSpacing;

        public TextLayout(Factory factory, string text, TextFormat format)
        {
            this.text = text ?? string.Empty;
            var style = (format.Weight == FontWeight.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular)
                        | (format.Style == FontStyle.Italic ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular);
            font = CreateFont(format.FamilyName, format.Size, style);
            TextAlignment = format.TextAlignment;
            MaxWidth = float.MaxValue;
            MaxHeight = float.MaxValue;
        }

        public float MaxWidth { get; set; }

        public float MaxHeight { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public ParagraphAlignment ParagraphAlignment { get; set; }

        public WordWrapping WordWrapping { get; set; }

        public TextMetrics Metrics
        {
            get
            {
                int characters, lines;
                using (var format = CreateStringFormat())
                {
                    var size = Measurer.MeasureString(text, font, new SizeF(Math.Min(MaxWidth, 100000f), 100000f), format, out characters, out lines);
                    return new TextMetrics { Height = lineSpacing > 0 ? lines * lineSpacing : size.Height };
                }
            }
        }

        public LineMetrics[] GetLineMetrics()
        {
            var family = font.FontFamily;
            var baseline = font.Size * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
            var height = font.GetHeight(96f);
            return text.Split('\n').Select(l => new LineMetrics { Height = height, Baseline = baseline }).ToArray();
        }

        public void SetLineSpacing(LineSpacingMethod method, float spacing, float baseline)
        {
            lineSpacing = method == LineSpacingMethod.Uniform ? spacing : 0f;
        }

        public void SetUnderline(bool hasUnderline, TextRange range)
        {
            Underline = hasUnderline;
        }

        public void Dispose()
        {
            font.Dispose();
        }

        internal bool Underline { get; private set; }

        internal void Draw(Graphics graphics, PointF origin, Color color)
        {
            using (var drawFont = Underline ? new Font(font, font.Style | System.Drawing.FontStyle.Underline) : (Font)font.Clone())
            using (var brush = new SolidBrush(color))
            using (var format = CreateStringFormat())
            {
                var width = Math.Min(MaxWidth, 100000f);
                var height = Math.Min(MaxHeight, 100000f);
                graphics.DrawString(text, drawFont, brush, new RectangleF(origin, new SizeF(width, height)), format);
            }
        }

        private static Font CreateFont(string family, float size, System.Drawing.FontStyle style)
        {
            try
            {
                return new Font(new FontFamily(family), Math.Max(1f, size), style, GraphicsUnit.Pixel);
            }
            catch (ArgumentException)
            {
                return new Font(FontFamily.GenericSansSerif, Math.Max(1f, size), style, GraphicsUnit.Pixel);
            }
        }

        private StringFormat CreateStringFormat()
        {
            var format = new StringFormat();
            format.Alignment = TextAlignment == TextAlignment.Center ? StringAlignment.Center
                : TextAlignment == TextAlignment.Trailing ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = ParagraphAlignment == ParagraphAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            if (WordWrapping == WordWrapping.NoWrap)
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            return format;
        }
    }
}
