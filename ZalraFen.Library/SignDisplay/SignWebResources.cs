namespace ZalraFen.Library.SignDisplay
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using SlimDX.Direct2D;
    using ZalraFen.Library.SerializationObject;

    /// <summary>
    /// Draws each webpage layer's page into a bitmap brush, renewed every WebLoadTimeInterval minutes,
    /// when the EnableWebPageLayer setting is on; with it off there is no web brush.
    /// </summary>
    internal class SignWebResources : IDisposable
    {
        private readonly RenderTarget renderTarget;
        private readonly Dictionary<int, BitmapBrush> webBrushes = new Dictionary<int, BitmapBrush>();
        private readonly List<WebBrowser> browsers = new List<WebBrowser>();
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread that owns the WebBrowser controls.
        /// </summary>
        private readonly Timer renewTimer = new Timer();

        public SignWebResources(RenderTarget renderTarget)
        {
            this.renderTarget = renderTarget;
            // Read once at construction and never below one minute: 5 minutes gives 300000 ms.
            var minutes = Math.Max(1, ZalrafenStateManager.Instance.ApplicationConfiguration.WebLoadTimeInterval);
            renewTimer.Interval = minutes * 60000;
            // Each refresh raises DocumentCompleted again, and that redraws the layer's brush.
            renewTimer.Tick += (sender, e) => browsers.ForEach(b => b.Refresh());
        }

        public void LoadResources(Sign sign)
        {
            Clear();
            if (sign == null || !ZalrafenStateManager.Instance.ApplicationConfiguration.EnableWebpageLayer)
            {
                return;
            }

            foreach (var layer in sign.Layers.Where(l => l.LayerType.Equals("webpage", StringComparison.OrdinalIgnoreCase)))
            {
                var layerId = layer.LayerId;
                var browser = new WebBrowser
                {
                    ScrollBarsEnabled = false,
                    ScriptErrorsSuppressed = true,
                    Size = new System.Drawing.Size(ParsePixels(layer.Width), ParsePixels(layer.Height))
                };
                // Fires after every navigation and refresh, replacing the layer's brush each time.
                browser.DocumentCompleted += (sender, e) => DrawPage(layerId, browser);
                browsers.Add(browser);
                ZalrafenStateManager.Instance.LogInformation(string.Format(CultureInfo.InvariantCulture, Resources.Resources.WebPageResourceLoading, layer.WebPageUrl));
                browser.Navigate(layer.WebPageUrl);
            }

            renewTimer.Enabled = browsers.Count > 0;
        }

        /// <summary>
        /// Returns null until the page has finished loading once, and always null when web layers
        /// are disabled.
        /// </summary>
        public BitmapBrush GetWebBrush(int layerId)
        {
            BitmapBrush brush;
            return webBrushes.TryGetValue(layerId, out brush) ? brush : null;
        }

        public void Clear()
        {
            renewTimer.Enabled = false;
            browsers.ForEach(b => b.Dispose());
            browsers.Clear();
            foreach (var brush in webBrushes.Values)
            {
                brush.Dispose();
            }

            webBrushes.Clear();
        }

        public void Dispose()
        {
            Clear();
            renewTimer.Dispose();
        }

        /// <summary>
        /// "300px" gives 300 and "12.7" gives 12. Null or unparsable text gives 1. The minimum of 1
        /// keeps the control and the bitmap at a positive size.
        /// </summary>
        private static int ParsePixels(string value)
        {
            float pixels;
            return float.TryParse((value ?? string.Empty).Replace("px", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out pixels)
                ? Math.Max(1, (int)pixels) : 1;
        }

        private void DrawPage(int layerId, WebBrowser browser)
        {
            using (var page = new System.Drawing.Bitmap(browser.Width, browser.Height))
            {
                browser.DrawToBitmap(page, new System.Drawing.Rectangle(0, 0, browser.Width, browser.Height));
                var bitmap = SignResources.LoadBitmap(renderTarget, page);
                var previous = GetWebBrush(layerId);
                // The new brush is stored before the old one is disposed. A brush fetched earlier
                // through GetWebBrush must not be kept past a redraw.
                webBrushes[layerId] = new BitmapBrush(renderTarget, bitmap);
                bitmap.Dispose();
                if (previous != null)
                {
                    previous.Dispose();
                }
            }

            ZalrafenStateManager.Instance.LogInformation(string.Format(CultureInfo.InvariantCulture, Resources.Resources.WebPageResourceLoaded, browser.Url));
        }
    }
}
