using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using ZalraFen.Library;
using ZalraFen.Library.BusinessObjects;
using ZalraFen.Library.EventLogging;
using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.SignDisplay;
using ZalraFen.Library.UtilityHelpers;

namespace ZalraFen.Tests
{
    public class LibraryTests
    {
        private readonly ZalrafenStateManager player = TestPlayer.Instance;

        private static XmlDocument ContentXml(params string[] parts)
        {
            return TestSupport.Xml(File.ReadAllText(TestPlayer.Content(parts)));
        }

        private static PlayerConfigSettings Registered()
        {
            var config = new PlayerConfigSettings(TestPlayer.Instance.ApplicationConfiguration);
            config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(ContentXml("device.xml"), typeof(Device)));
            config.DeviceId = 7;
            config.ManifestVersion = 5;
            return config;
        }

        [Fact]
        public void LocalOptionsFileKeepsServerStartModeAndScreenAndRefusesABadServerName()
        {
            var file = Path.Combine(TestSupport.NewFolder(), "LocalOptions.xml");
            var storage = new LocalOptionsStorage(player.Logger);
            var options = new LocalOptions("example.org:8443", "api/device") { StartMode = StartMode.RunAsWindow, ScreenName = "HDMI-1" };
            storage.WriteToFile(options, file);

            var read = new LocalOptions("localhost:1", "api/device");
            storage.ReadFromFile(file, read);

            Assert.Equal("example.org:8443", read.GetServerName());
            Assert.Equal(StartMode.Window, read.StartMode);
            Assert.Equal("HDMI-1", read.ScreenName);
            Assert.Equal("https://example.org:8443/api/device", read.GetConfigurationUri().ToString());
            Assert.Throws<ArgumentException>(() => read.SetZalraFenServerName("bad name"));
            Assert.Throws<ArgumentException>(() => read.SetZalraFenServerName("abc"));
        }

        [Fact]
        public void ServerXmlIsReadIntoItsClasses()
        {
            var device = (Device)XmlSerializerHelper.Deserialize(ContentXml("device.xml"), typeof(Device));
            Assert.Equal(1, device.Configuration.ZoneId);
            Assert.Equal("None", device.Configuration.SynchronizationMethod);

            var manifest = (Manifest)XmlSerializerHelper.Deserialize(ContentXml("manifest.xml"), typeof(Manifest));
            Assert.Equal("Welcome", manifest.Zones.Single().ZoneSignName);
            Assert.Equal("Videos", manifest.Playlists.Single().PlaylistName);

            var sign = (Sign)XmlSerializerHelper.Deserialize(ContentXml("signs", "Welcome.xml"), typeof(Sign), "Lobby sign");
            Assert.Equal("Lobby sign", sign.ProjectName);
            Assert.Equal(new[] { "box", "image", "text", "box" }, sign.Layers.Select(l => l.LayerType));
            Assert.Equal("logo1", sign.Layers.Single(l => l.LayerType == "image").ImageChecksum);
            Assert.IsType<QuadEaseInOutTransition>(sign.Animations.AnimationNode.Single().AnimationCalculation);

            var slice = Path.Combine(NetworkManager.GetSecondaryFilePath("videos", "clip1"), "clip.mp4.slice.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(slice));
            File.Copy(TestPlayer.Content("slices", "clip.mp4.xml"), slice, true);
            var playlist = (Playlist)XmlSerializerHelper.Deserialize(ContentXml("playlists", "Videos"), typeof(Playlist));
            Assert.Equal("clip.mp4", playlist.FileNodes.Single().PlaylistFileName);
            Assert.Equal(10000, playlist.FileNodes.Single().Slice.Duration);

            var sequence = (Sequence)XmlSerializerHelper.Deserialize(
                TestSupport.Xml("<query><row id='1' repeat='2' sign_name='Welcome' playlist_name='' /></query>"), typeof(Sequence), "Morning");
            Assert.Equal("Morning", sequence.Name);
            Assert.Equal(2, sequence.RowNodes.Single().Repeat);

            Assert.Null(XmlSerializerHelper.Deserialize(TestSupport.Xml("<playlist />"), typeof(Sign)));
        }

        [Fact]
        public void EventLogKeepsTheLatestUpToTheLimitAndSetsTheErrorMarker()
        {
            var logger = new EventLogger();
            player.ShowErrorMarker = false;
            for (var i = 1; i <= 8; i++)
            {
                logger.LogError("failure " + i);
                logger.LogInformation("note " + i);
            }

            Assert.True(player.ShowErrorMarker);
            Assert.Equal(5, logger.ErrorMessages.Count);
            Assert.EndsWith("failure 8", logger.ErrorMessages.Last());
            Assert.DoesNotContain(logger.ErrorMessages, m => m.EndsWith("failure 3"));
            Assert.Equal(5, logger.InformationMessages.Count);
            Assert.Contains("ERROR - failure 8", logger.DiagnosticMessages);
        }

        [Fact]
        public void ConfigReplyIsAppliedAndABadSynchronisationModeLogged()
        {
            var config = new PlayerConfigSettings(player.ApplicationConfiguration);
            config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(TestSupport.Xml(
                "<device><config device_id='7' device_name='Hall' config_version='3' download_interval='30' zone_id='2' site_name='Lobby' " +
                "rotation='90' show_progress='1' error_marker='1' show_stats='0' debug_toast='1' time_sync='ntp.local' synchronisation_method='Ntp' /></device>"),
                typeof(Device)));

            Assert.Equal(7, config.DeviceId);
            Assert.Equal(30, config.DownloadInterval);
            Assert.Equal(90, config.SignageRotation);
            Assert.True(config.DownloadProgressBar && config.ErrorMarker && config.DiagnosticsOverlay && !config.StatisticsOverlay);
            Assert.Equal("ntp.local", config.NtpServer);
            Assert.Equal(SynchronizationMode.Ntp, config.SynchronizationMethod);
            Assert.True(config.SynchronizedPlayback);

            config.SaveConfigSettings((Device)XmlSerializerHelper.Deserialize(TestSupport.Xml(
                "<device><config device_id='7' download_interval='30' zone_id='2' synchronisation_method='Sometimes' /></device>"), typeof(Device)));
            Assert.Equal(SynchronizationMode.None, config.SynchronizationMethod);
            Assert.Equal("time.windows.com", config.NtpServer);
            Assert.EndsWith(ZalraFen.Library.Resources.Resources.SynchParseError, player.Logger.ErrorMessages.Last());
        }

        [Fact]
        public void RequestsNameTheDeviceZoneVersionAndFile()
        {
            var config = Registered();
            var server = "https://localhost:1/api/device?";
            Assert.Equal(server + "action=config&device_id=0&device_key=0",
                Request.CreateConfigRetrievalRequest(new PlayerConfigSettings(player.ApplicationConfiguration)));
            Assert.StartsWith(server + "action=config&device_id=7&device_key=0&config_version=1&", Request.CreateConfigRetrievalRequest(config));
            Assert.Contains("&content_ver=5&", Request.CreateConfigRetrievalRequest(config));
            Assert.Equal(server + "device_id=7&device_key=0&action=manifest&zoneid=1&version=5", Request.CreateManifestDownloadRequest(config, false));
            Assert.EndsWith("&version=0", Request.CreateManifestDownloadRequest(config, true));
            Assert.Equal(server + "device_id=7&device_key=0&action=file&type=image&name=logo.png", Request.CreateFileDownloadRequest(config, "image", "logo.png"));
            Assert.Equal(server + "device_id=7&device_key=0&action=sliceinfo&type=slice&name=clip.mp4", Request.CreateFileDownloadRequest(config, "slice", "clip.mp4"));
            Assert.EndsWith("&name=Spring%20%26%20Summer%20%231.png", Request.CreateFileDownloadRequest(config, "image", "Spring & Summer #1.png"));
        }

        [Fact]
        public void DownloadAssessorListsWhereEachFileOfAManifestComesFromAndGoes()
        {
            var config = Registered();
            var manifest = (Manifest)XmlSerializerHelper.Deserialize(TestSupport.Xml(
                "<manifest version='2'><playlists><playlist name='Videos' version='4' /></playlists><signs><sign name='Welcome' version='3' /></signs>" +
                "<assets><asset type='3' name='Morning' mac='seq9' /><asset type='1' name='other' mac='x' /></assets>" +
                "<fonts><font name='Brand Sans' file='brand.ttf' /></fonts><zones /></manifest>"), typeof(Manifest));
            var primary = new List<DownloadFile>();
            DownloadAssessor.FillWithPrimaryReferenceFiles(manifest, primary, config);

            Assert.Equal(new[] { "sign", "playlist", "sequence", "font" }, primary.Select(f => f.FileType));
            var reference = player.ApplicationConfiguration.PrimaryReferenceFilesFolder;
            Assert.Equal(reference + "3/Welcome.xml", primary[0].GetAbsoluteSavingPath());
            Assert.Equal(reference + "4/Videos", primary[1].GetAbsoluteSavingPath());
            Assert.Equal(reference + "seq9/Morning", primary[2].GetAbsoluteSavingPath());
            Assert.Equal("Brand Sans", primary[3].ResourceName);
            Assert.EndsWith("action=file&type=sign&name=Welcome", primary[0].FileUrl.ToString());

            var sign = (Sign)XmlSerializerHelper.Deserialize(ContentXml("signs", "Welcome.xml"), typeof(Sign), "Welcome");
            var playlist = new Playlist();
            playlist.FileNodes.Add(new FileNode { PlaylistFileName = "clip.mp4", PlaylistFilePath = "videos", PlaylistFileChecksum = "clip1" });
            var secondary = new List<DownloadFile>();
            DownloadAssessor.FillWithSecondaryFiles(new List<ISignData> { sign, playlist }, secondary, config);

            var media = player.ApplicationConfiguration.SecondaryFilesFolder;
            Assert.Equal(new[] { media + "logo1/logo.png", media + "clip1/clip.mp4", media + "clip1/clip.mp4.slice.xml" },
                secondary.Select(f => f.GetAbsoluteSavingPath()));
            Assert.EndsWith("action=sliceinfo&type=slice&name=clip.mp4", secondary[2].FileUrl.ToString());
        }

        [Fact]
        public void StartHandlerReadsTheScreensaverArguments()
        {
            var handler = new StartHandler();
            handler.ProcessCommandLine(new[] { "/s" });
            Assert.True(handler.GetShouldProceed() && handler.GetRunAsScreenSaver() && !handler.GetWarnAboutScreenSaverConfig());

            handler.ProcessCommandLine(new[] { "/c:1234" });
            Assert.True(!handler.GetShouldProceed() && handler.GetWarnAboutScreenSaverConfig());

            handler.ProcessCommandLine(new[] { "/p", "1234" });
            Assert.True(!handler.GetShouldProceed() && !handler.GetWarnAboutScreenSaverConfig());

            handler.ProcessCommandLine(new[] { "/restart1234" });
            Assert.True(handler.GetShouldProceed() && !handler.GetRunAsScreenSaver() && !handler.GetWarnAboutScreenSaverConfig());
        }

        [Fact]
        public void EachTransitionNameGetsItsEasing()
        {
            foreach (var family in new[] { "Quad", "Cubic", "Quart", "Quint", "Sine", "Expo", "Circ", "Elastic", "Back", "Bounce" })
            {
                foreach (var kind in new[] { "In", "Out", "InOut" })
                {
                    var easing = AnimationCalculationFactory.Create("ease" + kind + family).GetType().Name;
                    var expected = (family == "Circ" ? "Circular" : family) + "Ease" + kind;
                    Assert.True(easing.StartsWith(expected, StringComparison.Ordinal) && !easing.StartsWith(expected + "Out", StringComparison.Ordinal), easing);
                }
            }

            Assert.IsType<LinearTransition>(AnimationCalculationFactory.Create("linear"));
            Assert.IsType<LinearTransition>(AnimationCalculationFactory.Create("wobble"));
            Assert.Equal(75f, AnimationCalculationFactory.Create("easeOutQuad").Calculate(500, 0, 100, 1000));
            Assert.Equal(6.25f, AnimationCalculationFactory.Create("easeInOutCubic").Calculate(250, 0, 100, 1000), 3);
            Assert.Equal(93.75f, AnimationCalculationFactory.Create("easeInOutCubic").Calculate(750, 0, 100, 1000), 3);
            Assert.Equal(3f, AnimationCalculationFactory.Create("easeInOutBounce").Calculate(100, 0, 100, 1000), 1);
            foreach (var family in new[] { "Expo", "Elastic" })
            {
                Assert.Equal(0f, AnimationCalculationFactory.Create("easeInOut" + family).Calculate(0, 0, 100, 1000));
                Assert.Equal(100f, AnimationCalculationFactory.Create("easeInOut" + family).Calculate(1000, 0, 100, 1000));
            }
        }

        [Fact]
        public void TouchManagerFindsTheTopmostTouchableLayerUnderTheTouch()
        {
            var sign = (Sign)XmlSerializerHelper.Deserialize(ContentXml("signs", "Welcome.xml"), typeof(Sign), "Welcome");
            var logo = sign.Layers.Single(l => l.LayerId == 2);
            var background = sign.Layers.Single(l => l.LayerId == 1);
            logo.TouchActions.Add(new PauseAction());
            background.TouchActions.Add(new PauseAction());
            var animator = new SignAnimator(new SizeF(1920, 1080));
            animator.Initialize(sign);
            var touches = new TouchManager(animator);
            var touched = new List<LayerNode>();
            touches.LayerTouched += (sender, e) => touched.Add(e.LayerTouched);
            var size = new SizeF(1920, 1080);

            touches.TouchDown(sign, 0, size, new PointF(100, 100), 0);
            Assert.True(touches.RequiresAdornment(logo));
            touches.TouchUp(sign, 0, size, new PointF(100, 100), 0);
            touches.TouchDown(sign, 0, size, new PointF(1000, 1000), 0);
            touches.TouchUp(sign, 0, size, new PointF(1000, 1000), 0);
            touches.TouchDown(sign, 180, size, new PointF(1820, 980), 0);
            touches.TouchUp(sign, 180, size, new PointF(1820, 980), 0);

            Assert.Equal(new[] { logo, background, logo }, touched);
            Assert.False(touches.RequiresAdornment(logo));
        }
    }
}
