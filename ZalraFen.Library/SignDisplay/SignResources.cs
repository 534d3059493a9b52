/*
 * Loads and owns the Direct2D and DirectWrite resources used to draw one sign at a time: a text
 * layout for each text or time-and-date layer keyed by layer id, a bitmap brush for each image
 * keyed by checksum, and web-layer brushes held by SignWebResources. Fixed solid brushes, an
 * overlay text format and an isolated DirectWrite factory are created once at construction and
 * kept until Dispose. PrepareNextSign decodes the next sign's image files into preLoadedImages on
 * a background task. LoadResources then releases the previous sign's resources, builds new
 * layouts, turns each preloaded or freshly read image into a brush, and empties the preload cache.
 * Both image passes hold the static syncLock. Font sizes are multiplied by a scale factor derived
 * from the sign canvas and the render target size.
 */
using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.UtilityHelpers;
using SlimDX;
using SlimDX.Direct2D;
using SlimDX.DirectWrite;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bitmap = System.Drawing.Bitmap;
using Factory = SlimDX.DirectWrite.Factory;
using FactoryType = SlimDX.DirectWrite.FactoryType;
using Font = System.Drawing.Font;
using FontStyle = SlimDX.DirectWrite.FontStyle;
using TextAlignment = SlimDX.DirectWrite.TextAlignment;
using WinFormsColor = System.Drawing.Color;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Responsible for load unload resources used in the display pipeline
    /// </summary>
    internal class SignResources : IDisposable
    {
        /// <summary>
        /// Static, so image preloading and loading are serialized across every SignResources
        /// instance, not only within this one.
        /// </summary>
        private static object syncLock = new object();

        private SignWebResources webResources;
        /// <summary>
        /// Keyed by image checksum; each brush's Bitmap is disposed together with the brush in
        /// ClearSignResources.
        /// </summary>
        private Dictionary<string, BitmapBrush> bitmapBrushes = new Dictionary<string, BitmapBrush>();
        /// <summary>
        /// Keyed by layer id; GetTimeAndDateTextLayout swaps an entry out whenever the rendered
        /// text changes.
        /// </summary>
        private Dictionary<int, TextLayout> textLayouts = new Dictionary<int, TextLayout>();
        /// <summary>
        /// Decoded GDI+ bitmaps keyed by checksum, filled by PrepareNextSign and consumed and
        /// emptied by LoadResources, always under syncLock.
        /// </summary>
        private Dictionary<string, Bitmap> preLoadedImages = new Dictionary<string, Bitmap>();
        private RenderTarget renderTarget;
        private Factory factory;
        /// <summary>
        /// Multiplies every font size in CreateTextLayout; stays 1.0 until a sign is loaded and
        /// keeps the last sign's value until LoadResources recomputes it.
        /// </summary>
        private float displayScaleFactor = 1.0f;

        /// <summary>
        ///     Creates an instance of the <c>SignResources</c> class.
        /// </summary>
        /// <param name="renderTarget">The render target.</param>
        public SignResources(RenderTarget renderTarget)
        {
            // The render target must be assigned before Initialize, which creates the solid
            // brushes on it.
            this.renderTarget = renderTarget;
            webResources = new SignWebResources(renderTarget);
            Initialize();
        }

        /// <summary>
        ///     Creates an instance of the <c>SignResources</c> class and also loads resources specified by a sign definition.
        /// </summary>
        /// <param name="renderTarget">The render target.</param>
        /// <param name="sign">The sign.</param>
        public SignResources(RenderTarget renderTarget, Sign sign)
            : this(renderTarget)
        {
            // Runs after the chained constructor, so the factory already exists when text layouts
            // are built.
            LoadResources(sign);
        }

        #region Properties

        /// <summary>
        /// Gets the bitmap brushes.
        /// </summary>
        /// <value>The bitmap brushes.</value>
        public Dictionary<string, BitmapBrush> BitmapBrushes
        {
            get
            {
                // Returns the live dictionary, so callers see its contents change whenever
                // LoadResources or ClearSignResources runs.
                return bitmapBrushes;
            }
        }

        /// <summary>
        /// Gets the text layouts.
        /// </summary>
        /// <value>The text layouts.</value>
        public Dictionary<int, TextLayout> TextLayouts
        {
            get
            {
                return textLayouts;
            }
        }

        /// <summary>
        /// Gets the overlay text format.
        /// </summary>
        /// <value>The overlay text format.</value>
        public TextFormat OverlayTextFormat { get; private set; }

        /// <summary>
        /// Gets the black brush.
        /// </summary>
        /// <value>The black brush.</value>
        public SolidColorBrush BlackBrush { get; private set; }

        /// <summary>
        /// Gets the box brush.
        /// </summary>
        /// <value>The box brush.</value>
        public SolidColorBrush BoxBrush { get; private set; }

        /// <summary>
        /// Gets the solid brush.
        /// </summary>
        /// <value>The solid brush.</value>
        public SolidColorBrush SolidBrush { get; private set; }

        /// <summary>
        /// Gets the text brush.
        /// </summary>
        /// <value>The text brush.</value>
        public SolidColorBrush TextBrush { get; private set; }
        #endregion

        /// <summary>
        /// Loads the bitmap.
        /// </summary>
        /// <param name="renderTarget">The render target.</param>
        /// <param name="drawingBitmap">The drawing bitmap.</param>
        /// <returns>The direct 2D version of the drawing bitmap.</returns>
        public static SlimDX.Direct2D.Bitmap LoadBitmap(RenderTarget renderTarget, Bitmap drawingBitmap)
        {
            if (renderTarget == null) { throw new ArgumentNullException("renderTarget"); }
            if (drawingBitmap == null) { throw new ArgumentNullException("drawingBitmap"); }

            var sourceArea = new Rectangle(0, 0, drawingBitmap.Width, drawingBitmap.Height);
            // Locking as Format32bppPArgb makes GDI+ hand back premultiplied BGRA bytes, which
            // matches the B8G8R8A8_UNorm premultiplied format used below; each row may carry
            // padding up to Stride.
            var bitmapData = drawingBitmap.LockBits(sourceArea, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            byte[] bitmapBytes;
            try
            {
                // Copies Stride times Height bytes out of the locked memory so the bits can be
                // unlocked before Direct2D uses them; a 100x50 image with a stride of 400 gives
                // 20,000 bytes.
                using (var tempStream = new DataStream(bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, true, false))
                {
                    bitmapBytes = new byte[tempStream.Length];
                    var numberOfBytes = Convert.ToInt32(tempStream.Length);
                    tempStream.Read(bitmapBytes, 0, numberOfBytes);
                }
            }
            finally
            {
                // Unlocking in finally keeps the GDI+ bitmap from staying locked if the copy
                // throws.
                drawingBitmap.UnlockBits(bitmapData);
            }

            var bitmapProperties = new BitmapProperties();
            bitmapProperties.PixelFormat = new SlimDX.Direct2D.PixelFormat(SlimDX.DXGI.Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied);

            var returnBitmap = new SlimDX.Direct2D.Bitmap(renderTarget, new System.Drawing.Size(drawingBitmap.Width, drawingBitmap.Height), bitmapProperties);
            // Passing the same stride lets Direct2D skip any row padding, so rows line up with the
            // source.
            returnBitmap.FromMemory(bitmapBytes, bitmapData.Stride);

            bitmapBytes = null;
            return returnBitmap;
        }

        #region Public Methods

        /// <summary>
        /// Preps the next sign for display.
        /// </summary>
        /// <param name="nextSign">The next sign.</param>
        public void PrepareNextSign(Sign nextSign)
        {
            // A null sign has nothing to preload.
            if (nextSign == null) { return; }
            // The task is not awaited, so LoadResources may run before, during or after it; the
            // shared lock keeps the two from overlapping, and any image not preloaded in time is
            // read from disk by LoadResources.
            Task.Run(() =>
            {
                lock (syncLock)
                {
                    foreach (var imageNode in nextSign.Images)
                    {
                        // Built the same way as in LoadResources, so both passes read the same
                        // file for a given image node.
                        string imageFilePath = NetworkManager.GetSecondaryFilePath(imageNode.ImagePath, imageNode.ImageChecksum) + imageNode.ImageName;
                        // Missing files are skipped, and a checksum already cached is not decoded
                        // a second time, so repeated images in one sign share one entry.
                        if (File.Exists(imageFilePath)
                        && !this.preLoadedImages.ContainsKey(imageNode.ImageChecksum))
                        {
                            try
                            {
                                Bitmap drawingBitmap = Image.FromFile(imageFilePath) as Bitmap;
                                preLoadedImages.Add(imageNode.ImageChecksum, drawingBitmap);
                            }
                            catch (Exception)
                            {
                                // not preloaded: LoadResources loads it again and logs why it fails
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Loads the resources.
        /// </summary>
        /// <param name="sign">The sign.</param>
        public void LoadResources(Sign sign)
        {
            // The previous sign's resources are released even when sign is null, so a null sign
            // leaves no layouts or image brushes loaded.
            ClearSignResources();
            if (sign != null)
            {
                // Computed before any layout is built, because CreateTextLayout multiplies font
                // sizes by it.
                displayScaleFactor = GetDisplayScaleFactor(sign);
                // Only layers whose type is "text" or "timeAndDate", in any letter case, get a
                // layout; every other layer type gets none.
                var textLayers = sign.Layers.Where(l => l.LayerType.Equals("text", StringComparison.OrdinalIgnoreCase)
                                               || l.LayerType.Equals("timeAndDate", StringComparison.OrdinalIgnoreCase));

                foreach (var textLayer in textLayers)
                {
                    TextLayout textLayout = CreateTextLayout(textLayer, textLayer.Text);
                    // Add throws if two text layers share a LayerId, and nothing here catches it,
                    // so the load stops before web resources and images are handled.
                    textLayouts.Add(textLayer.LayerId, textLayout);
                }

                webResources.LoadResources(sign);

                // Waits for a running preload task to finish, so preLoadedImages is complete and
                // no longer being written.
                lock (syncLock)
                {
                    foreach (var imageNode in sign.Images)
                    {
                        try
                        {
                            // Keying by checksum converts an image used several times in a sign
                            // only once.
                            if (!bitmapBrushes.ContainsKey(imageNode.ImageChecksum))
                            {
                                string imageFilePath = NetworkManager.GetSecondaryFilePath(imageNode.ImagePath, imageNode.ImageChecksum) + imageNode.ImageName;
                                Bitmap drawingBitmap = null;
                                // A preloaded bitmap is used when present; otherwise the file is
                                // decoded now.
                                if (!preLoadedImages.TryGetValue(imageNode.ImageChecksum, out drawingBitmap))
                                {
                                    drawingBitmap = Image.FromFile(imageFilePath) as Bitmap;
                                }
                                SlimDX.Direct2D.Bitmap direct2DBitmap = null;
                                try
                                {
                                    direct2DBitmap = LoadBitmap(renderTarget, drawingBitmap);
                                }
                                finally
                                {
                                    // The GDI+ bitmap is disposed whether or not the conversion
                                    // succeeded.
                                    drawingBitmap.Dispose();
                                }

                                var imageBrush = new BitmapBrush(renderTarget, direct2DBitmap);
                                // The local Direct2D bitmap is released right after the brush is
                                // built from it; ClearSignResources later disposes the brush and
                                // whatever its Bitmap property returns.
                                direct2DBitmap.Dispose();

                                bitmapBrushes[imageNode.ImageChecksum] = imageBrush;
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing image is logged by name and skipped; the remaining images
                            // still load, and its checksum gets no brush.
                            string error = string.Format(CultureInfo.InvariantCulture, Resources.Resources.ImageLoadErrorFormat, imageNode.ImageName);
                            ZalrafenStateManager.Instance.Logger.LogError(error, e);
                        }
                    }

                    // All preloads are dropped after each load, including ones this sign did not
                    // use, so one PrepareNextSign call serves only the next LoadResources.
                    ClearPreLoadedImages();
                }
            }
        }

        /// <summary>
        /// Delegates to the web resources, which hold one brush per web layer id as loaded for the
        /// current sign.
        /// </summary>
        public BitmapBrush GetWebBrush(int layerId)
        {
            return webResources.GetWebBrush(layerId);
        }

        /// <summary>
        /// Clears the sign resources.
        /// </summary>
        public void ClearSignResources()
        {
            webResources.Clear();
            if (this.bitmapBrushes.Count > 0)
            {
                foreach (BitmapBrush bitmap in bitmapBrushes.Values)
                {
                    // A brush's bitmap is disposed before the brush itself.
                    if (bitmap.Bitmap != null)
                    {
                        bitmap.Bitmap.Dispose();
                    }

                    bitmap.Dispose();
                }

                // Cleared only after every entry is disposed, so no disposed brush stays reachable
                // through the dictionary.
                this.bitmapBrushes.Clear();
            }

            if (textLayouts.Count > 0)
            {
                foreach (TextLayout text in textLayouts.Values)
                {
                    text.Dispose();
                }

                this.textLayouts.Clear();
            }
        }

        /// <summary>
        /// Gets a time and date text layout.
        /// </summary>
        /// <param name="layerNode">The layer node.</param>
        /// <param name="textToRender">The text to render.</param>
        /// <param name="previousTextRendered">The previous text rendered.</param>
        /// <returns>The text layout from the date and time.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// layerNode
        /// or
        /// textToRender
        /// </exception>
        public TextLayout GetTimeAndDateTextLayout(LayerNode layerNode, string textToRender, string previousTextRendered)
        {
            if (layerNode == null) { throw new ArgumentNullException("layerNode"); }
            // Whitespace-only text is also rejected with ArgumentNullException.
            if (string.IsNullOrWhiteSpace(textToRender)) { throw new ArgumentNullException("textToRender"); }

            // The indexer throws KeyNotFoundException when LoadResources built no layout for this
            // layer, for example when its type is neither text nor timeAndDate.
            TextLayout textLayout = TextLayouts[layerNode.LayerId];
            // Rebuilds only when the text changed: "10:41" after "10:41" reuses the cached layout,
            // while "10:42" builds a new one and disposes the old; a null previous text always
            // rebuilds.
            if (!textToRender.Equals(previousTextRendered))
            {
                // The replacement keeps the layer's styling and the current scale factor, and it
                // is created before the old layout is disposed.
                textLayout = CreateTextLayout(layerNode, textToRender);
                TextLayouts[layerNode.LayerId].Dispose();
                TextLayouts[layerNode.LayerId] = textLayout;
            }

            return textLayout;
        }

        /// <summary>
        /// Creates the diagnostic text layout.
        /// </summary>
        /// <param name="messages">The messages.</param>
        public SlimDX.DirectWrite.TextLayout CreateDiagnosticTextLayout(string messages)
        {
            TextLayout returnLayout = null;
            // Fixed 12-point Arial that ignores the display scale factor; the format is released
            // once the layout exists.
            using (var returnFormat = new TextFormat(factory, "Arial", FontWeight.Regular, FontStyle.Normal, FontStretch.Normal, 12, "en"))
            {
                // The returned layout is not stored in textLayouts, so ClearSignResources and
                // Dispose never release it; the caller owns it.
                returnLayout = new TextLayout(factory, messages, returnFormat);
            }

            return returnLayout;
        }

        #endregion Public Methods

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Sign resources go first, then preloads under the lock because a preload task may
            // still be running, then web resources and the fixed brushes, with the factory that
            // created the formats and layouts released last.
            if (disposing)
            {
                ClearSignResources();
                lock (syncLock) { ClearPreLoadedImages(); }

                if (webResources != null) { webResources.Dispose(); }
                if (this.TextBrush != null) { TextBrush.Dispose(); }
                if (this.BlackBrush != null) { BlackBrush.Dispose(); }
                if (this.BoxBrush != null) { BoxBrush.Dispose(); }
                if (this.SolidBrush != null) { SolidBrush.Dispose(); }
                if (this.OverlayTextFormat != null) { OverlayTextFormat.Dispose(); }
                if (this.factory != null) { factory.Dispose(); }
            }
        }

        #endregion IDisposable

        #region privates

        private void ClearPreLoadedImages()
        {
            if (preLoadedImages != null)
            {
                foreach (KeyValuePair<string, Bitmap> preLoadedImage in preLoadedImages)
                {
                    if (preLoadedImage.Value != null)
                    {
                        preLoadedImage.Value.Dispose();
                    }
                }

                preLoadedImages.Clear();
            }
        }

        private void Initialize()
        {
            // An isolated factory keeps its font caches separate from any other DirectWrite
            // factory in the process.
            this.factory = new Factory(FactoryType.Isolated);
            this.OverlayTextFormat = new TextFormat(factory, "Arial", FontWeight.Regular, FontStyle.Normal, FontStretch.Normal, 12, "en");
            this.SolidBrush = new SolidColorBrush(renderTarget, (Color4)WinFormsColor.WhiteSmoke);
            this.TextBrush = new SolidColorBrush(renderTarget, (Color4)WinFormsColor.WhiteSmoke);
            this.BlackBrush = new SolidColorBrush(renderTarget, (Color4)WinFormsColor.Black);
            // Transparent, so BoxBrush paints nothing until a caller changes its colour.
            this.BoxBrush = new SolidColorBrush(renderTarget, (Color4)WinFormsColor.Transparent);
        }

        private TextLayout CreateTextLayout(LayerNode layer, string text)
        {
            // Single quotes are stripped, so a CSS-style "'Open Sans'" becomes Open Sans.
            string fontFamily = layer.FontFamily.Replace("'", string.Empty);
            // Must be a plain number in invariant format; a value such as "24px" makes float.Parse
            // throw FormatException.
            float fontSize = float.Parse(layer.FontSize, CultureInfo.InvariantCulture);
            // Read as an em multiplier: "1.5em" becomes 1.5; any other unit suffix makes the parse
            // throw.
            float lineHeight = (float.Parse(layer.LineHeight.Replace("em", string.Empty), CultureInfo.InvariantCulture));
            const float DefaultLineSpacingMultiplier = 1.2f;
            // For example, a 24 font size on a 0.5 scale becomes 12.
            fontSize = fontSize * this.displayScaleFactor;
            FontWeight fontWeight = FontWeight.Regular;
            // Only "bold" or "700" select bold; weights such as "600" render regular.
            if (layer.FontWeight.Equals("bold", StringComparison.OrdinalIgnoreCase) || layer.FontWeight.Equals("700", StringComparison.OrdinalIgnoreCase))
            {
                fontWeight = FontWeight.Bold;
            }

            FontStyle fontStyle = layer.FontStyle.Equals("italic", StringComparison.OrdinalIgnoreCase) ? FontStyle.Italic : FontStyle.Normal;

            bool hasUnderline = layer.TextDecoration.Equals("underline", StringComparison.OrdinalIgnoreCase);
            TextAlignment textAlignment = TextAlignment.Leading;
            // "center" maps to Center and "right" to Trailing; anything else, "left" and "justify"
            // included, stays Leading.
            if (layer.TextAlign.Equals("center", StringComparison.OrdinalIgnoreCase))
            {
                textAlignment = TextAlignment.Center;
            }
            else if (layer.TextAlign.Equals("right", StringComparison.OrdinalIgnoreCase))
            {
                textAlignment = TextAlignment.Trailing;
            }

            // Casing is applied to the text itself before layout, using the current culture's
            // rules; "capitalize" and other values leave it unchanged.
            if (!string.IsNullOrWhiteSpace(layer.TextTransform))
            {
                bool lowercase = layer.TextTransform.Equals("lowercase", StringComparison.OrdinalIgnoreCase);
                bool uppercase = layer.TextTransform.Equals("uppercase", StringComparison.OrdinalIgnoreCase);
                if (lowercase)
                {
                    text = text.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                }
                else if (uppercase)
                {
                    text = text.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
                }
            }

            TextLayout returnLayout = null;
            TextFormat format = factory.CreateTextFormat(fontFamily, fontWeight, fontStyle, FontStretch.Normal, fontSize, "en");
            returnLayout = new TextLayout(factory, text, format);
            // Only the first line's metrics set the uniform spacing used for every line.
            SlimDX.DirectWrite.LineMetrics[] lineMetrics = returnLayout.GetLineMetrics();
            if (lineMetrics.Length > 0)
            {
                float desiredlineSpacing = lineMetrics[0].Height;
                float desiredBaseline = lineMetrics[0].Baseline;
                // A line height of exactly 1.2 counts as the font's natural spacing and keeps the
                // first line's own height; any other value is scaled proportionally by
                // CalculateLineAttributes.
                if (lineHeight != DefaultLineSpacingMultiplier)
                {
                    CalculateLineAttributes(lineMetrics[0], DefaultLineSpacingMultiplier, lineHeight, out desiredlineSpacing, out desiredBaseline);
                    returnLayout.SetLineSpacing(LineSpacingMethod.Uniform, desiredlineSpacing, desiredBaseline);
                }
                else
                {
                    returnLayout.SetLineSpacing(LineSpacingMethod.Uniform, lineMetrics[0].Height, desiredBaseline);
                }
            }

            if (hasUnderline)
            {
                // The underline covers the whole text after any case transform.
                returnLayout.SetUnderline(true, new TextRange(0, text.Length));
            }

            returnLayout.TextAlignment = textAlignment;
            returnLayout.WordWrapping = WordWrapping.Wrap;
            format.Dispose();
            return returnLayout;
        }

        private float GetDisplayScaleFactor(Sign sign)
        {
            if (sign == null)
            {
                return displayScaleFactor;
            }

            float aspectRatioWidth = 1920.0f;
            float aspectRatioHeight = 1080.0f;
            aspectRatioWidth = sign.CanvasWidth;
            aspectRatioHeight = sign.CanvasHeight;

            // Portrait swaps the canvas sides, so a 1920x1080 canvas is measured as 1080 wide and
            // 1920 tall.
            if (sign.Orientation.Equals("portrait", StringComparison.OrdinalIgnoreCase))
            {
                aspectRatioWidth = sign.CanvasHeight;
                aspectRatioHeight = sign.CanvasWidth;
            }

            float scaleX = renderTarget.Size.Width / aspectRatioWidth;
            float scaleY = renderTarget.Size.Height / aspectRatioHeight;
            // The smaller scale fits the whole canvas inside the target: a 1280x1024 target with a
            // 1920x1080 canvas gives 0.667 horizontally and 0.948 vertically, so 0.667.
            return Math.Min(scaleX, scaleY);
        }

        private void CalculateLineAttributes(LineMetrics lineMetrics, float defaultLineHeight, float providedLineHeight, out float lineSpacing, out float baseLine)
        {
            // Dividing the natural height by 1.2 gives one em of spacing, which is then multiplied
            // by the requested ems, and the baseline keeps its original share of the height:
            // height 36, baseline 30 and 1.5em give spacing 45 and baseline 37.5.
            lineSpacing = (lineMetrics.Height / defaultLineHeight) * providedLineHeight;
            baseLine = lineSpacing / (lineMetrics.Height / lineMetrics.Baseline);
        }
        #endregion privates
    }
}
