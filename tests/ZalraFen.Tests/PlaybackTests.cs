using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZalraFen.Library;
using ZalraFen.Library.Forms;
using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.SignDisplay;
using ZalraFen.Library.UtilityHelpers;

namespace ZalraFen.Tests
{
    /// <summary>
    /// Signage playback through the stack the signage form builds when it is activated (ManifestPlayerStd,
    /// BundlePlayerStd, PlayEngineStd, SignRenderer on the SlimDX stand-in, TimeManager), frames drawn as its idle loop does.
    /// </summary>
    public class PlaybackTests : IDisposable
    {
        private readonly ZalrafenStateManager player = TestPlayer.Instance;
        private readonly SignageForm form;

        public PlaybackTests()
        {
            PlayerRun.EnsureWindowManager();
            player.Transition(ZalrafenState.Signage);
            form = TestSupport.Field<SignageForm>(player, "signageForm");
            form.Activate();
            TestSupport.WaitUntil(() => { Application.DoEvents(); return TestSupport.Field<object>(form, "signRenderer") != null; }, 20000, "the signage form activated");
            TestSupport.CopyFile(TestPlayer.Content("slices", "clip.mp4.xml"), NetworkManager.GetSecondaryFilePath("videos", "clip1") + "clip.mp4.slice.xml");
            TestSupport.CopyFile(TestPlayer.Content("images", "logo.png"), NetworkManager.GetSecondaryFilePath("images", "logo1") + "logo.png");
        }

        private IBundlePlayer Bundles { get { return TestSupport.Field<IBundlePlayer>(form, "bundlePlayer"); } }

        private object Renderer { get { return TestSupport.Field<object>(form, "signRenderer"); } }

        public void Dispose()
        {
            TestPlayer.HideForms();
        }

        private static Sign LoadSign(string file, string name, string events = "")
        {
            var text = File.ReadAllText(TestPlayer.Content("signs", file)).Replace("<events />", "<events>" + events + "</events>");
            return (Sign)XmlSerializerHelper.Deserialize(TestSupport.Xml(text), typeof(Sign), name);
        }

        private static Sequence LoadSequence(string name, params string[] signs)
        {
            var rows = string.Concat(signs.Select(s => "<row repeat='1' playlist_name='' sign_name='" + s + "' />"));
            return (Sequence)XmlSerializerHelper.Deserialize(TestSupport.Xml("<query>" + rows + "</query>"), typeof(Sequence), name);
        }

        private static Manifest LoadManifest(string zone, string signlists = "")
        {
            return (Manifest)XmlSerializerHelper.Deserialize(TestSupport.Xml("<manifest version='9'><signlists>" + signlists + "</signlists><zones><zone id='1' plname='Videos' " + zone + " /></zones></manifest>"), typeof(Manifest));
        }

        private static Playlist LoadPlaylist()
        {
            return (Playlist)XmlSerializerHelper.Deserialize(TestSupport.Xml(File.ReadAllText(TestPlayer.Content("playlists", "Videos"))), typeof(Playlist));
        }

        private void Play(Manifest manifest, params ISignData[] content)
        {
            form.PlaySignageData(manifest, content.Concat(new ISignData[] { LoadPlaylist() }).ToList(), new BoolHolder(false));
        }

        /// <summary>Draws frames as the signage form's idle loop does until the sign is shown.</summary>
        private long DrawUntil(Sign sign, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            TestSupport.WaitUntil(() =>
            {
                Application.DoEvents();
                Bundles.Update();
                Renderer.GetType().GetMethod("DrawFrame").Invoke(Renderer, new object[] { Bundles.SignTime });
                return TestSupport.Field<Sign>(Renderer, "currentSign") == sign;
            }, timeoutMs, "the sign " + sign.ProjectName);
            return watch.ElapsedMilliseconds;
        }

        [Fact]
        public void AZonePlaysItsSignItsSequenceOrTheScheduleEntryDueNow()
        {
            var welcome = LoadSign("Welcome.xml", "Welcome");
            var offers = LoadSign("Offers.xml", "Offers");
            var evening = LoadSequence("Evening", "Offers", "Welcome");

            Play(LoadManifest("signid='1' sign='Welcome'"), welcome, offers, evening);
            DrawUntil(welcome);

            Play(LoadManifest("seq_id='1' sequence='Evening'"), welcome, offers, evening);
            DrawUntil(offers);

            Play(LoadManifest("signid='1' sign='Welcome'"), welcome, offers, evening);
            DrawUntil(welcome);
            var now = DateTime.Now;
            Func<DateTime, string> entry = t => string.Format("date='20260101' time='{0:HHmm}'><recur freq='1' days='0' /></entry>", t);
            var day = "<signlist name='Day'><entry sign='Welcome' " + entry(now.Date) + "<entry sequence='Evening' " + entry(now.AddMinutes(-1)) +
                      "<entry sign='Welcome' " + entry(now.AddMinutes(2)) + "</signlist>";
            Play(LoadManifest("sl_id='1' signlist='Day'", day), welcome, offers, evening);
            DrawUntil(offers);
        }

        [Fact]
        public void ASequenceMovesOnWhenItsSectionEnds()
        {
            var quick = LoadSign("Offers.xml", "Quick");
            quick.Animations.SlideLength = 25;
            var welcome = LoadSign("Welcome.xml", "Welcome");
            Play(LoadManifest("seq_id='1' sequence='Short'"), quick, welcome, LoadSequence("Short", "Quick", "Welcome"));

            DrawUntil(quick);
            var elapsed = DrawUntil(welcome);
            Assert.InRange(elapsed, 600, 1600);
        }

        [Fact]
        public void TheSignIsDrawnScaledIntoTheWindow()
        {
            var welcome = LoadSign("Welcome.xml", "Welcome");
            Play(LoadManifest("signid='1' sign='Welcome'"), welcome);
            DrawUntil(welcome);
            Bundles.Update();
            Renderer.GetType().GetMethod("DrawFrame").Invoke(Renderer, new object[] { Bundles.SignTime });

            var frame = (Bitmap)TestSupport.Field<object>(Renderer, "swapChain").GetType().GetProperty("BackBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestSupport.Field<object>(Renderer, "swapChain"));
            var scale = Math.Min(frame.Width / 1920f, frame.Height / 1080f);
            Func<int, int, Color> at = (x, y) => frame.GetPixel((int)((frame.Width - 1920 * scale) / 2 + x * scale), (int)((frame.Height - 1080 * scale) / 2 + y * scale));

            Assert.Equal(Color.FromArgb(0x1f, 0x3a, 0x5f).ToArgb(), at(1000, 600).ToArgb());
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), at(240, 90).ToArgb());
            Assert.Equal(Color.White.ToArgb(), at(240, 130).ToArgb());
            var text = Enumerable.Range(480, 700).SelectMany(x => Enumerable.Range(140, 100).Select(y => at(x, y))).Count(c => c.ToArgb() == Color.White.ToArgb());
            Assert.InRange(text, 200, 60000);
        }

        [Fact]
        public void AnAnimationMovesWithItsEasingAndStaysAtItsEnd()
        {
            var sign = LoadSign("Welcome.xml", "Welcome");
            var animator = new SignAnimator(new SizeF(1920, 1080));
            animator.Initialize(sign);
            var banner = sign.Layers.Single(l => l.LayerId == 4);

            var start = animator.GetAnimatedValues(sign, banner, 0);
            var middle = animator.GetAnimatedValues(sign, banner, 2500);
            var end = animator.GetAnimatedValues(sign, banner, 8000);

            Assert.Equal(0, start.Left, 1);
            Assert.Equal(760, middle.Left, 1);
            Assert.Equal(1520, end.Left, 1);
            Assert.Equal(0.5f, end.Opacity.Value, 3);
            Assert.Equal(0.75f, middle.Opacity.Value, 3);
            Assert.Equal(192f / 255, end.BackgroundColour.Value.Green, 3);
            Assert.Equal(1f, start.BackgroundColour.Value.Red, 3);

            // a style the end styles leave out stays where it started
            sign.Animations.AnimationNode.Single().EndStyles.BackgroundColor = null;
            Assert.Equal(1f, animator.GetAnimatedValues(sign, banner, 8000).BackgroundColour.Value.Red, 3);
        }

        [Fact]
        public void AVideoLayerHandsTheControlItsPlaylistFromTheCache()
        {
            var sign = LoadSign("Welcome.xml", "Welcome");
            sign.Layers.Add(new LayerNode { LayerType = "video", LayerId = 9, Left = "960px", Top = "540px", Width = "960px", Height = "540px", PlaneSize = "0" });
            Play(LoadManifest("signid='1' sign='Welcome'"), sign);
            DrawUntil(sign);

            var control = form.MediaPlayerControl;
            Assert.Equal(NetworkManager.GetSecondaryFilePath("videos", "clip1") + "clip.mp4", control.currentPlaylist[0].sourceURL);
            Assert.Equal(1, control.currentPlaylist.count);
            Assert.True(control.settings.getMode("loop"));
            Assert.True(control.Visible);

            // a start between whole seconds keeps its milliseconds
            var videos = new VideoPlaylist(LoadPlaylist());
            ((ISignPlayer)Renderer).StartVideo(videos, videos.Videos[0], 1500, false);
            Assert.Equal(1.5, control.Ctlcontrols.currentPosition);
        }

        [Fact]
        public void ATouchRunsTheLayersActionAndAFrameRunsItsTimedAction()
        {
            var events = "<event><trigger type='layerTouch'><layerId>2</layerId></trigger><action type='timelinePause' /></event>" +
                         "<event><trigger type='timelineOnFrame'><frameNo>10</frameNo></trigger><action type='timelineGoToFrame'><frameNo>150</frameNo></action></event>";
            var sign = LoadSign("Welcome.xml", "Welcome", events);
            Play(LoadManifest("signid='1' sign='Welcome'"), sign);
            DrawUntil(sign);
            var engine = TestSupport.Field<IPlayEngine>(form, "playEngine");

            TestSupport.WaitUntil(() => { Bundles.Update(); return Bundles.SignTime > 5000; }, 3000, "the timed jump to frame 150");
            Assert.False(engine.IsSignPaused);

            var size = form.ClientSize;
            var scale = Math.Min(size.Width / 1920f, size.Height / 1080f);
            var x = (int)((size.Width - 1920 * scale) / 2 + 240 * scale);
            var y = (int)((size.Height - 1080 * scale) / 2 + 240 * scale);

            // a mouse click a minute after a touch at the same place is no duplicate of it
            var lastTouch = Activator.CreateInstance(typeof(TouchRenderForm).GetNestedType("TouchDetails", BindingFlags.NonPublic));
            lastTouch.GetType().GetProperty("LocationX").SetValue(lastTouch, x);
            lastTouch.GetType().GetProperty("LocationY").SetValue(lastTouch, y);
            lastTouch.GetType().GetProperty("UtcTouchTime").SetValue(lastTouch, DateTime.UtcNow.AddMinutes(-1));
            typeof(TouchRenderForm).GetField("lastTouchDetails", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, lastTouch);
            foreach (var handler in new[] { "FormMouseDown", "FormMouseUp" })
            {
                typeof(TouchRenderForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            }

            Assert.True(engine.IsSignPaused);
        }

        [Fact]
        public void NtpTimeCorrectsTheClockByTheServersOffset()
        {
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)))
            {
                var answering = Task.Run(() =>
                {
                    for (var i = 0; i < 3; i++)
                    {
                        var client = new IPEndPoint(IPAddress.Any, 0);
                        var request = server.Receive(ref client);
                        var reply = new byte[48];
                        reply[0] = 0x1C;
                        var serverTime = (DateTime.UtcNow.AddSeconds(5) - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                        for (var field = 32; field <= 40; field += 8)
                        {
                            var seconds = (uint)serverTime;
                            var fraction = (uint)((serverTime - seconds) * 4294967296.0);
                            for (var b = 0; b < 4; b++)
                            {
                                reply[field + b] = (byte)(seconds >> (24 - 8 * b));
                                reply[field + 4 + b] = (byte)(fraction >> (24 - 8 * b));
                            }
                        }

                        server.Send(reply, reply.Length, client);
                    }
                });

                var config = player.Configuration;
                var saved = Tuple.Create(config.SynchronizationMethod, config.SynchronizedPlayback);
                config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(TestSupport.Xml(
                    "<device><config device_id='7' download_interval='60' zone_id='1' time_sync='127.0.0.1' synchronisation_method='Ntp' /></device>"), typeof(Device)));
                try
                {
                    using (var time = new TimeManager())
                    {
                        Assert.InRange((time.DateTimeNow - DateTime.Now).TotalMilliseconds, 4500, 5500);

                        // the next synchronization keeps a restarted clock's offset
                        time.RestartClock();
                        typeof(TimeManager).GetMethod("SynchronizeTime", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(time, null);
                        Assert.InRange(time.Time, 0, 1000);
                    }
                }
                finally
                {
                    config.SynchronizationMethod = saved.Item1;
                    config.SynchronizedPlayback = saved.Item2;
                }
            }
        }
    }
}
