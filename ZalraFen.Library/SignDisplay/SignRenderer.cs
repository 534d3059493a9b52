/*
 * Renders digital signs with Direct2D on a DXGI swap chain, and places a Windows Media Player
 * control over the video layer, which the Direct2D pass never draws. Initialize must run before
 * any other call: it builds the device, the render target, the animator, the resource cache and
 * the touch manager. PlaySign loads a sign's resources, holds the play engine and positions the
 * video. DrawFrame is then called per frame to compose the layers, apply the device rotation, draw
 * the overlays and present the frame, which also releases the engine hold. ScreenChange tears down
 * the DirectX objects and rebuilds everything around the current sign, and touch input is mapped
 * from screen pixels into render-target space before it reaches the touch manager.
 */
using ZalraFen.Library.Forms;
using ZalraFen.Library.Resources;
using ZalraFen.Library.SerializationObject;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;
using AxWMPLib;
using SlimDX;
using SlimDX.Direct2D;
using SlimDX.Direct3D11;
using SlimDX.DirectWrite;
using SlimDX.DXGI;
using WMPLib;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Draws the current sign each frame and forwards touches on its layers to the play engine.
    /// </summary>
    internal class SignRenderer : IDisposable, ISignPlayer
    {
        /// <summary>
        /// Fraction of the larger render-target side used as the error marker's edge length.
        /// </summary>
        private const float MinimumErrorMarkerSize = 0.01f;

        /// <summary>
        /// Frame counters are static, so every renderer instance shares a single frame-rate count.
        /// </summary>
        private static int lastFrameRate;
        private static int frameRate;
        private static long lastTick;

        // UI
        private SignAnimator signAnimator;
        private SignResources signResources;
        private TouchManager touchManager;
        private AxWindowsMediaPlayer mediaPlayerControl;
        /// <summary>
        /// Last time-and-date text drawn for each layer id, passed to the resource cache together
        /// with the new text.
        /// </summary>
        private Dictionary<int, string> previousTimeAndDateText = new Dictionary<int, string>();
        private SignInformation signInformation = new SignInformation();
        private ColorConverter converter = new ColorConverter();
        /// <summary>
        /// A single loading sign instance, so reference comparison can tell it apart from other
        /// custom message signs.
        /// </summary>
        private CustomMessageSign loadingSign = new CustomMessageSign(Library.Resources.Resources.Loading);
        /// <summary>
        /// Null means no download progress has been reported since the last Initialize or PlaySign;
        /// otherwise it holds a percentage.
        /// </summary>
        private float? downloadProgress = null;

        // DirectX
        private SlimDX.Direct3D11.Device device;
        private SwapChain swapChain;
        private RenderTarget renderTarget;
        /// <summary>
        /// Render-target size, used as sign coordinate space, as opposed to the form client size
        /// held in targetScreenWidth and targetScreenHeight.
        /// </summary>
        private float targetWidth;
        private float targetHeight;
        private float targetScreenWidth;
        private float targetScreenHeight;
        private Surface backBuffer;

        private Sign currentSign;
        /// <summary>
        /// Set in Initialize; it gives both the red marker square and the vertical offset of the
        /// statistics text.
        /// </summary>
        private SizeF errorMarkerSize;
        /// <summary>
        /// Rotation currently applied; it is compared against the configuration each frame to
        /// detect changes.
        /// </summary>
        private int deviceRotation;

        private IPlayEngine engine;

        public SignRenderer(IPlayEngine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// Converts the listed strftime-style specifiers to .NET custom format strings and formats
        /// with the invariant culture. Replace is case-sensitive, so "%M" (minutes) and "%m"
        /// (month) stay distinct. For example, "%H:%M %d/%m" becomes "HH:mm dd/MM", which gives
        /// "14:05 03/07". Any other character passes through and is read by .NET's custom format
        /// rules.
        /// </summary>
        public static string GetTimeAndDateText(DateTime timeAndDate, string unixFormat)
        {
            var format = unixFormat.Replace("%H", "HH").Replace("%M", "mm").Replace("%S", "ss").Replace("%I", "hh").Replace("%p", "tt");
            format = format.Replace("%a", "ddd").Replace("%A", "dddd").Replace("%b", "MMM").Replace("%B", "MMMM").Replace("%d", "dd")
                .Replace("%m", "MM").Replace("%y", "yy").Replace("%Y", "yyyy");
            return timeAndDate.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Counts calls and, once at least a second of ticks has passed, moves the count into
        /// lastFrameRate and starts again. The result is the count from the previous window. On the
        /// first call lastTick is 0, so the window resets at once and 0 is returned.
        /// </summary>
        public static int CalculateFrameRate()
        {
            var ticks = DateTime.Now.Ticks;
            if (ticks - lastTick >= TimeSpan.TicksPerSecond)
            {
                lastFrameRate = frameRate;
                frameRate = 0;
                lastTick = ticks;
            }
            ++frameRate;
            return lastFrameRate;
        }

        /// <summary>
        /// The device is only created when it is null, which is true on first use and after
        /// DisposeSlimDxObjects. Everything after that block runs on every call and creates a new
        /// animator, resource cache and touch manager, which start on the loading sign.
        /// </summary>
        public void Initialize(SignageForm signageForm)
        {
            // If we haven't created the Direct2D render target
            if (device == null)
            {
                // Make sure the form is visible for the DXGI swap chain initialization to work
                if (!signageForm.Visible)
                {
                    signageForm.Show();
                }

                InitializeDirectX(signageForm.Handle);
            }

            // The media player is reused from the form; StopVideo's null check covers calls made
            // before this assignment.
            this.mediaPlayerControl = signageForm.MediaPlayerControl;
            this.deviceRotation = ZalrafenStateManager.Instance.Configuration.SignageRotation;

            // Set the target width and height to the render target size not the backbuffer size
            // This is intended to correctly handle the device rotation scenario
            this.targetWidth = renderTarget.Size.Width;
            this.targetHeight = renderTarget.Size.Height;

            this.targetScreenWidth = signageForm.ClientRectangle.Width;
            this.targetScreenHeight = signageForm.ClientRectangle.Height;

            // For example, a 1920x1080 target gives 1920 * 0.01 = 19.2, so the marker is 19.2
            // units square.
            float markerLength = Math.Max(renderTarget.Size.Width, renderTarget.Size.Height) * MinimumErrorMarkerSize;
            errorMarkerSize = new SizeF(markerLength, markerLength);

            this.signAnimator = new SignAnimator(renderTarget.Size);

            this.signResources = new SignResources(renderTarget, loadingSign);
            signAnimator.Initialize(loadingSign);
            this.currentSign = loadingSign;

            this.touchManager = new TouchManager(signAnimator);
            // A TouchManager is created and subscribed on each call.
            this.touchManager.LayerTouched += LayerTouched;

            downloadProgress = null;
        }

        /// <summary>
        /// Rebuilds the whole pipeline for a new screen size. The current sign is kept first
        /// because Initialize replaces it with the loading sign, and it is then replayed and its
        /// video repositioned.
        /// </summary>
        public void ScreenChange(SignageForm signageForm)
        {
            var sign = currentSign;
            signResources.Dispose();
            DisposeSlimDxObjects();
            Initialize(signageForm);
            PlaySign(sign);
            UpdateVideoPosition();
        }

        /// <summary>
        ///     Play a sign. Must be called on the UI thread because of Direct2D.
        /// </summary>
        /// <param name="sign"></param>
        public void PlaySign(Sign sign)
        {
            // Only used for logging, so a null sign can still be named in the log.
            var signName = sign != null ? sign.ProjectName : "[Null]";
            try
            {
                // Hide error marker when we start playing a new sign
                ZalrafenStateManager.Instance.ShowErrorMarker = false;

                // Log a playback message with the name of the sign
                ZalrafenStateManager.Instance.LogInformation(string.Format(CultureInfo.InvariantCulture,
                    Library.Resources.Resources.StartingSignMessageFormat, signName));

                // Hold the play engine while we change the sign
                if (!ZalrafenStateManager.Instance.Configuration.SynchronizedPlayback)
                {
                    // Released at the end of DrawFrame, so the engine stays held from the sign
                    // change until the first frame of the new sign is presented.
                    engine.Hold = true;
                }

                signResources.LoadResources(sign);
                signAnimator.Initialize(sign);
                // Assigned after the resources and animator are ready, since InitializeVideo below
                // reads currentSign.
                currentSign = sign;
                InitializeVideo();
                downloadProgress = null;

                // Asks the engine for its state so the resources of the next expected sign can be
                // prepared before they are needed.
                var engineResult = engine.Update();
                if (engineResult != null && engineResult.ExpectedNextSection != null)
                {
                    signResources.PrepareNextSign(engineResult.ExpectedNextSection.Sign);
                }
            }
                // Catch all exceptions so we display an error sign
            catch (Exception e)
            {
                ZalrafenStateManager.Instance.Logger.LogError(e);
                // The fallback only runs for non-message signs, so a failing CustomMessageSign
                // cannot recurse into itself.
                if (!(sign is CustomMessageSign))
                {
                    PlaySign(new CustomMessageSign(Library.Resources.Resources.UnableToPlaySign));
                }
            }
        }

        /// <summary>
        /// Builds a fresh WMP playlist from the videos, starts at the item that matches
        /// currentVideo (index 0 if none matches), and loops it. startTime is in milliseconds and
        /// is divided by 1000 because currentPosition takes seconds.
        /// </summary>
        public void StartVideo(VideoPlaylist videoPlaylist, Video currentVideo, long startTime, bool fullScreen)
        {
            var currentIndex = 0;
            var playlist = mediaPlayerControl.newPlaylist(string.Empty, String.Empty);
            if (videoPlaylist != null)
            {
                for (var i = 0; i < videoPlaylist.Videos.Count; i++)
                {
                    var video = videoPlaylist.Videos[i];
                    var media = mediaPlayerControl.newMedia(video.FilePath);
                    playlist.appendItem(media);
                    if (video == currentVideo)
                    {
                        currentIndex = i;
                    }
                }
            }

            mediaPlayerControl.settings.setMode("loop", true);
            mediaPlayerControl.currentPlaylist = playlist;
            mediaPlayerControl.Ctlcontrols.currentItem = playlist[currentIndex];
            mediaPlayerControl.Ctlcontrols.currentPosition = startTime/1000.0;
        }

        /// <summary>
        /// Does nothing when the control has not been assigned yet or is already stopped.
        /// </summary>
        public void StopVideo()
        {
            if (mediaPlayerControl != null && mediaPlayerControl.playState !=
                WMPPlayState.wmppsStopped)
            {
                mediaPlayerControl.Ctlcontrols.stop();
                mediaPlayerControl.close();
            }
        }

        public void UpdateLoadingProgress(float percentageComplete)
        {
            // The first report is always accepted. After that, only increasing percentages are
            // accepted until PlaySign or Initialize resets the value to null.
            if (downloadProgress == null || (percentageComplete > downloadProgress && downloadProgress != null))
            {
                // if we are displaying a custom message sign, we want to display the loading sign instead
                if (currentSign is CustomMessageSign &&
                    currentSign != loadingSign)
                {
                    PlaySign(loadingSign);
                }
                downloadProgress = percentageComplete;
            }
        }

        /// <summary>
        ///     Draws the gadgets with the updated animation frame.
        /// </summary>
        public void DrawFrame(long animationTimeMs)
        {
            // Redraw the layout to display full screen view
            if (deviceRotation != ZalrafenStateManager.Instance.Configuration.SignageRotation)
            {
                // After a rotation change the video rectangle no longer matches the rotated
                // layout, so the control is hidden until UpdateVideoPosition runs again.
                mediaPlayerControl.Visible = false;
            }

            renderTarget.BeginDraw();
            renderTarget.Clear(Color.Black);
            renderTarget.Transform = Matrix3x2.Identity;

            // Layers are drawn in ascending Index order, so higher indexes paint over lower ones.
            foreach (var layer in currentSign.Layers.OrderBy(l => l.Index))
            {
                // Dataobject, rss and table layers are skipped entirely, and so are video layers,
                // which the media player control shows instead. These skipped layers get no
                // transform, drawing or touch adornment.
                if (!(layer.LayerType.Equals("dataobject", StringComparison.OrdinalIgnoreCase) ||
                    layer.LayerType.Equals("rss", StringComparison.OrdinalIgnoreCase) ||
                    layer.LayerType.Equals("table", StringComparison.OrdinalIgnoreCase)))
                {
                    var values = signAnimator.GetAnimatedValues(currentSign, layer, animationTimeMs);

                    var groupValues = signAnimator.GetGroupAnimatedValues(currentSign, layer, animationTimeMs);
                    if (groupValues != null)
                    {
                        // Adjust this layer's left and top (users frequently set these properties so we happen to respect them)
                        // we don't want to respect width or height properties as they should map and change to the target display
                        values.Left += groupValues.Left - signAnimator.OffsetX;
                        values.Top += groupValues.Top - signAnimator.OffsetY;
                        values.Opacity *= groupValues.Opacity;

                        var layerRotationCenter = new PointF(values.Left + values.Width / 2f, values.Top + values.Height / 2f);
                        var groupRotationCenter = new PointF(groupValues.Left + groupValues.Width / 2f, groupValues.Top + groupValues.Height / 2f);

                        // All animations are applied to the render target which is your canvas for drawing
                        renderTarget.Transform = Matrix3x2.Rotation(values.Rotation.Value, layerRotationCenter)
                            * Matrix3x2.Scale(values.Scale.Value, values.Scale.Value, layerRotationCenter);

                        renderTarget.Transform = renderTarget.Transform * (Matrix3x2.Rotation(groupValues.Rotation.Value, groupRotationCenter)
                            * Matrix3x2.Scale(groupValues.Scale.Value, groupValues.Scale.Value, groupRotationCenter));
                    }
                    else
                    {
                        // Single animation case, all animations are applied to the render target which is your canvas for drawing
                        var rotationCenter = new PointF(values.Left + values.Width / 2f, values.Top + values.Height / 2f);
                        renderTarget.Transform = Matrix3x2.Rotation(values.Rotation.Value, rotationCenter) * 
                            Matrix3x2.Scale(values.Scale.Value, values.Scale.Value, rotationCenter);
                    }

                    // Apply the transform to rotate the layers for device rotation
                    TransformForDeviceRotation();

                    if (layer.LayerType.Equals("image", StringComparison.OrdinalIgnoreCase))
                    {
                        DrawImageLayer(layer, values);
                    }
                    else if (layer.LayerType.Equals("box", StringComparison.OrdinalIgnoreCase))
                    {
                        DrawBoxLayer(values);
                    }
                    else if (layer.LayerType.Equals("text", StringComparison.OrdinalIgnoreCase))
                    {
                        DrawTextLayer(layer, values);
                    }
                    else if (layer.LayerType.Equals("timeAndDate", StringComparison.OrdinalIgnoreCase))
                    {
                        DrawTimeAndDateLayer(layer, values);
                    }
                    else if (layer.LayerType.Equals("webpage", StringComparison.OrdinalIgnoreCase))
                    {
                        DrawWebPageLayer(layer, values);
                    }

                    // A touched layer gets a light-blue box at 70% opacity over its bounds. The
                    // box uses the same transform, so it follows the layer's rotation and scale.
                    if (touchManager.RequiresAdornment(layer))
                    {
                        values.BackgroundColour = Color.FromArgb(145, 215, 255);
                        values.Opacity = 0.7f;
                        DrawBoxLayer(values);
                    }

                    // Reset the transform to the identity matrix so this doesn't affect future layers
                    renderTarget.Transform = Matrix3x2.Identity;
                }
            }

            // The transform is identity here, so this applies only the device rotation. The
            // clipping bars and every overlay below are drawn in rotated coordinates, because the
            // transform is not reset again before EndDraw.
            TransformForDeviceRotation();
            HideClippedArea();

            // The bar shows only for values strictly between 0 and 100. A null or 0 value, or a
            // completed download, draws nothing.
            if ((downloadProgress ?? 0) > 0 && downloadProgress != null && downloadProgress.Value < 100)
            {
                DrawLoadingProgress(downloadProgress.Value);
            }

            DrawStatistics();
            DrawDiagnostics();
            DrawErrorMarker();

            renderTarget.EndDraw();

            // A sync interval of 0 presents at once without waiting for vertical blank.
            swapChain.Present(0, PresentFlags.None);
            engine.Hold = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Refreshes the engine state before the actions run, so each action acts on current
        /// playback. A layer without touch actions is ignored.
        /// </summary>
        protected void LayerTouched(object sender, LayerTouchedEventArgs e)
        {
            if (e.LayerTouched != null && e.LayerTouched.TouchActions.Count > 0)
            {
                engine.Update();
           
                foreach (var action in e.LayerTouched.TouchActions)
                {
                    action.DoAction(engine);
                }
            }
        }

        /// <summary>
        /// Converts the screen point to render-target coordinates before hit testing, because the
        /// touch manager works in sign space.
        /// </summary>
        public void TouchUp(int x, int y, long animationDuration)
        {
            var mappedPoint = GetMappedTouchPoint(x, y);
            var signSize = new SizeF(targetWidth, targetHeight);
            this.touchManager.TouchUp(currentSign, deviceRotation, signSize, mappedPoint, animationDuration);
        }

        public void TouchDown(int x, int y, long animationDuration)
        {            
            var mappedPoint = GetMappedTouchPoint(x, y);
            var signSize = new SizeF(targetWidth, targetHeight);
            this.touchManager.TouchDown(currentSign, deviceRotation, signSize, mappedPoint, animationDuration);
        }

        /// <summary>
        /// Releases the DirectX objects and the resource cache; when disposing is false nothing is
        /// released.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeSlimDxObjects();

                if (signResources != null)
                {
                    signResources.Dispose();
                }
            }
        }
        /// <summary>
        /// Each reference is nulled after disposal. A null device is what makes the next Initialize
        /// create the pipeline again.
        /// </summary>
        private void DisposeSlimDxObjects()
        {
            if (swapChain != null)
            {
                swapChain.Dispose();
                swapChain = null;
            }

            if (device != null)
            {
                device.Dispose();
                device = null;
            }

            if (renderTarget != null)
            {
                renderTarget.Dispose();
                renderTarget = null;
            }

            if (backBuffer != null)
            {
                backBuffer.Dispose();
                backBuffer = null;
            }
        }

        /// <summary>
        ///     Initializes the Direct3D device and swap chain.
        /// </summary>
        private void InitializeDirectX(IntPtr renderFormHandle)
        {
            // SwapChain description
            var desc = new SwapChainDescription()
            {
                BufferCount = 2,
                Usage = Usage.RenderTargetOutput,
                OutputHandle = renderFormHandle,
                IsWindowed = true,
                ModeDescription = new ModeDescription(0, 0, new Rational(60, 1), Format.R8G8B8A8_UNorm),
                SampleDescription = new SampleDescription(1, 0),
                Flags = SwapChainFlags.AllowModeSwitch,
                SwapEffect = SwapEffect.Discard
            };

            // Create Device and SwapChain
            SlimDX.Direct3D11.Device.CreateWithSwapChain(DriverType.Hardware, DeviceCreationFlags.BgraSupport, desc, out device,
                out swapChain);
            // Buffer 0 of the swap chain is wrapped as a DXGI surface so Direct2D can draw
            // straight into it.
            backBuffer = Surface.FromSwapChain(swapChain, 0);

            // The render target uses the desktop DPI, so its Size is in device-independent pixels.
            // This is why target sizes can differ from the form's client size in pixels.
            using (var factory = new SlimDX.Direct2D.Factory())
            {
                var dpi = factory.DesktopDpi;

                renderTarget = RenderTarget.FromDXGI(factory, backBuffer, new RenderTargetProperties()
                {
                    HorizontalDpi = dpi.Width,
                    VerticalDpi = dpi.Height,
                    MinimumFeatureLevel = SlimDX.Direct2D.FeatureLevel.Default,
                    PixelFormat = new SlimDX.Direct2D.PixelFormat(Format.Unknown, SlimDX.Direct2D.AlphaMode.Ignore),
                    Type = RenderTargetType.Default,
                    Usage = RenderTargetUsage.None
                });
            }

            // Stop DXGI handling Alt+Enter fullscreen transitions for this window
            using (var dxgiFactory = swapChain.GetParent<SlimDX.DXGI.Factory>())
            {
                dxgiFactory.SetWindowAssociation(renderFormHandle, WindowAssociationFlags.IgnoreAltEnter);
            }
        }

        /// <summary>
        /// WinForms controls may only be touched on their creating thread, so the update is
        /// marshalled there with Invoke when needed.
        /// </summary>
        private void InitializeVideo()
        {
            // Must execute on the Control's thread
            if (mediaPlayerControl.InvokeRequired)
            {
                mediaPlayerControl.Invoke((Action)(() => UpdateVideoPosition()));
            }
            else
            {
                UpdateVideoPosition();
            }
        }

        /// <summary>
        /// Maps the first video layer's rectangle from sign space to form pixels and fits the media
        /// player control to it. With no video layer the control is hidden.
        /// </summary>
        private void UpdateVideoPosition()
        {
            var ratioWidth = targetScreenWidth / targetWidth;
            var ratioHeight = targetScreenHeight / targetHeight;
            // The smaller ratio preserves the aspect ratio. For example, a 1920x1080 target on a
            // 1280x720 client gives ratios of 0.667 for both sides, so 0.667 is used.
            var ratio = Math.Min(ratioWidth, ratioHeight);
            var videoLayer = currentSign.Layers.Where(l => l.LayerType.Equals("video", StringComparison.OrdinalIgnoreCase)).
               FirstOrDefault();
            if (videoLayer != null)
            {
                // Values are sampled at 1 ms, so the control takes the layer's initial position
                // and does not follow later animation.
                var values = signAnimator.GetAnimatedValues(currentSign, videoLayer, 1);
                var topLeft = new PointF(values.Left, values.Top);
                var topRight = new PointF(values.Left + values.Width, values.Top);
                var bottomLeft = new PointF(values.Left, values.Top + values.Height);
                var bottomRight = new PointF(values.Left + values.Width, values.Top + values.Height);

                // The corners go through the same uniform scale and rotation about the target
                // centre that TransformForDeviceRotation applies to drawn layers. Uniform scale
                // and rotation about one centre commute, so the reversed product order gives the
                // same points.
                if (deviceRotation != 0 && deviceRotation % 360 != 0)
                {
                    var rotationCenter = new PointF(targetWidth / 2f, targetHeight / 2f);
                    var scale = signAnimator.ScaleFactorForRotation;
                    var transform = Matrix3x2.Scale(scale, scale, rotationCenter) * Matrix3x2.Rotation(deviceRotation, rotationCenter);

                    topLeft = Matrix3x2.TransformPoint(transform, topLeft);
                    topRight = Matrix3x2.TransformPoint(transform, topRight);
                    bottomLeft = Matrix3x2.TransformPoint(transform, bottomLeft);
                    bottomRight = Matrix3x2.TransformPoint(transform, bottomRight);
                }

                var newLocation = new PointF();
                var newTopRight = new PointF();
                var newBottomRight = new PointF();
                newLocation = topLeft;
                newTopRight = topRight;
                newBottomRight = bottomRight;
                // After rotation the corners are relabelled so that newLocation is the one now at
                // the top left. For 90 degrees the original bottom-left lands at the top left, and
                // so on. Angles other than 90, 180 and 270 keep the unrotated roles.
                if (deviceRotation == 90)
                {
                    newLocation = bottomLeft;
                    newTopRight = topLeft;
                    newBottomRight = topRight;
                }
                else if (deviceRotation == 180)
                {
                    newLocation = bottomRight;
                    newTopRight = bottomLeft;
                    newBottomRight = topLeft;
                }
                else if (deviceRotation == 270)
                {
                    newLocation = topRight;
                    newTopRight = bottomRight;
                    newBottomRight = bottomLeft;
                }

                // Width and height come from the relabelled corners, so they are positive in form
                // orientation.
                var newWidth = newTopRight.X - newLocation.X;
                var newHeight = newBottomRight.Y - newTopRight.Y;

                int newVideoWidth = Convert.ToInt32(newWidth * ratio);
                int newVideoHeight = Convert.ToInt32(newHeight * ratio);
                // The position is truncated to whole pixels, while the size is rounded by
                // Convert.ToInt32.
                mediaPlayerControl.Top = (int)(newLocation.Y * ratio);
                mediaPlayerControl.Left = (int)(newLocation.X * ratio);
                mediaPlayerControl.Size = new Size(newVideoWidth, newVideoHeight);

                mediaPlayerControl.Visible = true;
            }
            else
            {
                mediaPlayerControl.Visible = false;
            }
        }

        /// <summary>
        /// If the configured rotation has changed since the last frame, it is adopted and the
        /// animator is reinitialized for the current sign before the new rotation is used.
        /// </summary>
        private void TransformForDeviceRotation()
        {
            if (ZalrafenStateManager.Instance.Configuration.SignageRotation != deviceRotation)
            {
                deviceRotation = ZalrafenStateManager.Instance.Configuration.SignageRotation;
                signAnimator.Initialize(currentSign);
            }

            // Only positive angles are applied. The rotation and the animator's scale factor are
            // multiplied onto the existing transform, so this must run after the layer transform
            // is set and before drawing.
            if (deviceRotation > 0)
            {
                // Move origin to center for render target
                // Rotate the device
                // Scale up because direct2d doesn't handle orientation properly
                // Apply this transform to all layers so they get oriented properly
                var rotationCenter = new PointF(targetWidth / 2f, targetHeight / 2f);
                renderTarget.Transform *= Matrix3x2.Rotation(deviceRotation, rotationCenter) *
                    Matrix3x2.Scale(signAnimator.ScaleFactorForRotation, signAnimator.ScaleFactorForRotation, rotationCenter);
            }
        }

        /// <summary>
        /// Paints black bars over the parts of the target that the animator's offsets mark as
        /// outside the sign. Only one pair is drawn: left and right when OffsetX is positive,
        /// otherwise top and bottom. For example, with OffsetX 240 on a 1920-wide target the bars
        /// cover 0 to 240 and 1680 to 1920.
        /// </summary>
        private void HideClippedArea()
        {
            // Hide the side areas of the display that are getting clipped
            if (signAnimator.OffsetX > 0)
            {
                renderTarget.FillRectangle(signResources.BlackBrush, new RectangleF(0, 0, signAnimator.OffsetX, targetHeight));
                renderTarget.FillRectangle(signResources.BlackBrush, new RectangleF(targetWidth - signAnimator.OffsetX, 0, signAnimator.OffsetX, targetHeight));
            }
            // Hide the top and bottom areas of the display that are getting clipped
            else if (signAnimator.OffsetY > 0)
            {
                renderTarget.FillRectangle(signResources.BlackBrush, new RectangleF(0, 0, targetWidth, signAnimator.OffsetY));
                renderTarget.FillRectangle(signResources.BlackBrush, new RectangleF(0, targetHeight - signAnimator.OffsetY, targetWidth, signAnimator.OffsetY));
            }
        }

        private void DrawImageLayer(LayerNode layer, AnimatedValues values)
        {
            BitmapBrush bitmapBrush = null;
            // Bitmaps are keyed by image checksum; if none is found the layer draws nothing.
            signResources.BitmapBrushes.TryGetValue(layer.ImageChecksum, out bitmapBrush);

            if (bitmapBrush != null)
            {
                bitmapBrush.Opacity = values.Opacity.Value;

                // Scale the image to fit the desired dimensions
                bitmapBrush.Transform = Matrix3x2.Identity * Matrix3x2.Scale(values.Width / bitmapBrush.Bitmap.Size.Width,
                    values.Height / bitmapBrush.Bitmap.Size.Height) *
                    Matrix3x2.Translation(values.Left, values.Top);

                var rectangle = new RectangleF(values.Left, values.Top, values.Width, values.Height);
                renderTarget.FillRectangle(bitmapBrush, rectangle);
            }
        }

        private void DrawBoxLayer(AnimatedValues values)
        {
            // BoxBrush is shared, so its colour and opacity are overwritten on each call,
            // including the touch adornment.
            signResources.BoxBrush.Color = values.BackgroundColour.Value;
            signResources.BoxBrush.Opacity = values.Opacity.Value;

            var rectangle = new RectangleF(values.Left, values.Top, values.Width, values.Height);
            renderTarget.FillRectangle(signResources.BoxBrush, rectangle);
        }

        private void DrawTextLayer(LayerNode layer, AnimatedValues values)
        {
            // The font colour string is parsed with ColorConverter on every frame.
            signResources.TextBrush.Color = (Color) converter.ConvertFromString(layer.FontColour);
            signResources.TextBrush.Opacity = values.Opacity.Value;
            var layout = signResources.TextLayouts[layer.LayerId];
            // Bounds come from the animated values each frame, and Clip stops the text drawing
            // outside them.
            layout.MaxHeight = values.Height;
            layout.MaxWidth = values.Width;
            var textLocation = new PointF(values.Left, values.Top);

            renderTarget.DrawTextLayout(textLocation, layout, signResources.TextBrush, DrawTextOptions.Clip);
        }

        private void DrawTimeAndDateLayer(LayerNode layer, AnimatedValues values)
        {
            signResources.TextBrush.Color = (Color)converter.ConvertFromString(layer.FontColour);
            signResources.TextBrush.Opacity = values.Opacity.Value;

            // An empty string stands in for the previous text on the first draw of a layer.
            var previousText = string.Empty;
            if (previousTimeAndDateText.ContainsKey(layer.LayerId))
            {
                previousText = previousTimeAndDateText[layer.LayerId];
            }
            // Formatted from the local clock on every frame.
            var newText = GetTimeAndDateText(DateTime.Now, layer.DateFormat);
            previousTimeAndDateText[layer.LayerId] = newText;

            var layout = signResources.GetTimeAndDateTextLayout(layer, newText, previousText);
            layout.MaxHeight = values.Height;
            layout.MaxWidth = values.Width;
            var textLocation = new PointF(values.Left, values.Top);

            renderTarget.DrawTextLayout(textLocation, layout, signResources.TextBrush, DrawTextOptions.Clip);
        }

        private void DrawWebPageLayer(LayerNode layer, AnimatedValues values)
        {
            // Web page layers read their bitmap from the resource cache by layer id and draw
            // nothing until one exists. The brush is then scaled and translated to the layer
            // bounds in the same way as image layers.
            var bitmapBrush = signResources.GetWebBrush(layer.LayerId);

            if (bitmapBrush != null)
            {
                bitmapBrush.Opacity = values.Opacity.Value;

                // Scale the image to fit the desired dimensions
                bitmapBrush.Transform = Matrix3x2.Identity * Matrix3x2.Scale(values.Width / bitmapBrush.Bitmap.Size.Width,
                    values.Height / bitmapBrush.Bitmap.Size.Height) *
                    Matrix3x2.Translation(values.Left, values.Top);

                var rectangle = new RectangleF(values.Left, values.Top, values.Width, values.Height);
                renderTarget.FillRectangle(bitmapBrush, rectangle);
            }
        }

        private void DrawLoadingProgress(float percentageComplete)
        {
            // The range is checked again here, and the bar also requires the DownloadProgressBar
            // setting.
            if (percentageComplete > 0 && percentageComplete < 100 
                && ZalrafenStateManager.Instance.Configuration.DownloadProgressBar)
            {
                // The bar is 1% of the target height and sits on the bottom edge. For example, 25%
                // on 1920x1080 gives a 480x10.8 bar at y = 1069.2.
                var loadedBarSize = new SizeF(targetWidth * (percentageComplete/100), targetHeight * 0.01f);
                var loadedBarRect = new RectangleF(new PointF(0, targetHeight - loadedBarSize.Height), loadedBarSize);
                signResources.SolidBrush.Color = Color.GreenYellow;
                signResources.SolidBrush.Opacity = 1.0f;
                renderTarget.FillRectangle(signResources.SolidBrush, loadedBarRect);
            }
        }

        private void DrawDiagnostics()
        {
            // The scaling factor sizes the grey background as a fraction of the target, anchored
            // at the top left.
            var scalingFactor = ZalrafenStateManager.Instance.ApplicationConfiguration.OverlayScalingFactor;
            if (signResources != null && ZalrafenStateManager.Instance.Configuration.DiagnosticsOverlay)
            {
                // GetDiagnosticsText is called on the type, so it does not use the signInformation
                // field.
                var outputString = SignInformation.GetDiagnosticsText();
                using (var diagnosticTextLayout = signResources.CreateDiagnosticTextLayout(outputString))
                {
                    var diagnosticBackgroundRect = new RectangleF(0,0,targetWidth * scalingFactor, targetHeight * scalingFactor);
                    signResources.TextBrush.Color = Color.White;
                    signResources.TextBrush.Opacity = 1.0f;
                    signResources.SolidBrush.Color = Color.Gray;
                    signResources.SolidBrush.Opacity = 0.6f;
                    diagnosticTextLayout.MaxHeight = diagnosticBackgroundRect.Height;
                    diagnosticTextLayout.MaxWidth = diagnosticBackgroundRect.Width;
                    diagnosticTextLayout.TextAlignment = TextAlignment.Leading;

                    // Diagnostic layout may be taller than background rectangle, we want to redraw bottom to top
                    // in this case so you see most new and pertinent information first when offline
                    if (diagnosticTextLayout.Metrics.Height >= diagnosticBackgroundRect.Height)
                    {
                        diagnosticTextLayout.ParagraphAlignment = ParagraphAlignment.Far;
                    }

                    renderTarget.FillRectangle(signResources.SolidBrush, diagnosticBackgroundRect);
                    renderTarget.DrawTextLayout(new PointF(0,0), diagnosticTextLayout, signResources.TextBrush, DrawTextOptions.Clip);
                }
            }
        }

        private void DrawStatistics()
        {
            if (signResources != null && ZalrafenStateManager.Instance.Configuration.StatisticsOverlay)
            {
                // CalculateFrameRate is only called while this overlay is enabled, so the frame
                // count does not advance when the overlay is off.
                var frameString = signInformation.GetStatisticsText(CalculateFrameRate());
               
                signResources.TextBrush.Color = Color.Cyan;
                signResources.TextBrush.Opacity = 1.0f;
                // The shared overlay format is right-aligned here, and that alignment stays set
                // for any later use of the format.
                signResources.OverlayTextFormat.TextAlignment = TextAlignment.Trailing;

                renderTarget.DrawText(frameString, signResources.OverlayTextFormat, 
                    new RectangleF(0, errorMarkerSize.Height + 5, targetWidth, 50), signResources.TextBrush);
            }
        }

        private void DrawErrorMarker()
        {
            // Needs both the ErrorMarker setting and the runtime flag. PlaySign clears that flag
            // whenever a new sign starts.
            if (signResources != null && 
                ZalrafenStateManager.Instance.Configuration.ErrorMarker &&
                ZalrafenStateManager.Instance.ShowErrorMarker)
            {
                // The marker's right edge is flush with the target's right edge, at the top.
                var origin = new PointF(targetWidth - errorMarkerSize.Width, 0);
                var marker = new RectangleF(origin, errorMarkerSize);
                signResources.SolidBrush.Color = Color.Red;
                signResources.SolidBrush.Opacity = 1.0f;
                renderTarget.FillRectangle(signResources.SolidBrush, marker);
            }
        }

        /// <summary>
        /// Scales a screen point by the target-to-client ratio on each axis and truncates the
        /// result. For example, (640, 360) on a 1280x720 client with a 1920x1080 target maps to
        /// (960, 540).
        /// </summary>
        private PointF GetMappedTouchPoint(int x, int y)
        {
            // Use straight ratio (rather than 16:9) for fullscreen mode.
            var mappedX = (int)(x * targetWidth / targetScreenWidth);
            var mappedY = (int)(y * targetHeight / targetScreenHeight);

            // Create a point from the mapped values.
            var mappedPoint = new System.Drawing.PointF(mappedX, mappedY);
            return mappedPoint;
        }
    }
}
