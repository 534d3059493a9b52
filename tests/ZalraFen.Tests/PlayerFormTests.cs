using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalraFen.Library;
using ZalraFen.Library.Forms;
using ZalraFen.Library.SerializationObject;

// The tests share the library's one state manager, and one player at a time runs on the test display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalraFen.Tests
{
    /// <summary>
    /// The player's forms as the state manager joins them, in the tests' own process.
    /// </summary>
    public class PlayerFormTests : System.IDisposable
    {
        /// <summary>
        /// Every test gets the library's single state manager, so a state or setting one test
        /// leaves behind is what the next test starts from.
        /// </summary>
        private readonly ZalrafenStateManager player = TestPlayer.Instance;

        public void Dispose()
        {
            // xUnit makes a new instance of this class for each test and disposes it afterwards,
            // so the forms are hidden after every test, even one that fails.
            TestPlayer.HideForms();
        }

        /// <summary>
        /// Creates the parent folder first and overwrites any earlier file. The path is returned so
        /// the test can check later whether the file was deleted.
        /// </summary>
        private static string CachedFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<cached />");
            return path;
        }

        [Fact]
        public void KeysWAndFSwitchBetweenWindowAndFullScreen()
        {
            // Starts from Signage whatever state an earlier test left, since the manager is
            // shared.
            player.Transition(ZalrafenState.Signage);

            KeyPressHandler.ProcessKeyPress(player, null, 'W');
            Assert.Equal(WindowMode.NormalWindow, player.CurrentWindowMode);
            Assert.Equal(FormBorderStyle.Sizable, player.CurrentForm.FormBorderStyle);

            KeyPressHandler.ProcessKeyPress(player, null, 'F');
            Assert.Equal(WindowMode.FullScreen, player.CurrentWindowMode);
            Assert.Equal(FormBorderStyle.None, player.CurrentForm.FormBorderStyle);
        }

        [Fact]
        public void EngineeringButtonsClearTheDataAndGoBack()
        {
            var settings = player.ApplicationConfiguration;
            // Engineering is entered from Signage, and the done button is expected to return
            // there.
            player.Transition(ZalrafenState.Signage);
            player.Transition(ZalrafenState.Engineering);
            var engineering = (EngineeringForm)player.CurrentForm;
            // The version picks the reference folder: version 4 gives PrimaryReferenceFilesFolder
            // + "4/Welcome.xml". These paths are joined by plain concatenation, so the folder
            // settings must end with a separator.
            player.Configuration.SetCurrentManifest(new Manifest { Version = 4 });
            var manifest = CachedFile(settings.PrimaryFilesFolder + "manifest.xml");
            var config = CachedFile(settings.PrimaryFilesFolder + "config.xml");
            var sign = CachedFile(settings.PrimaryReferenceFilesFolder + "4/Welcome.xml");
            var image = CachedFile(settings.SecondaryFilesFolder + "logo1/logo.png");

            // Reaches the form's private button by its field name, so renaming the field breaks
            // this test.
            TestSupport.Field<Button>(engineering, "clearData").PerformClick();
            Assert.Null(player.Configuration.Manifest);
            Assert.Equal(0, player.Configuration.ManifestVersion);
            Assert.False(File.Exists(manifest) || File.Exists(sign) || File.Exists(image));
            // Clearing the data keeps config.xml. Only ClearSignageData(true) below removes it.
            Assert.True(File.Exists(config));

            TestSupport.Field<Button>(engineering, "done").PerformClick();
            Assert.Equal(ZalrafenState.Signage, ZalrafenStateManager.CurrentState);

            // what Unregister clears before it restarts the player
            player.Configuration.DeviceId = 7;
            // With true, the config file goes as well and the device id is reset.
            player.ClearSignageData(true);
            Assert.False(File.Exists(config));
            Assert.Equal(0, player.Configuration.DeviceId);
        }

        [Fact]
        public void SettingsEditorRefusesABadServerName()
        {
            using (var editor = new EditLocalSettings(player))
            {
                editor.Show();
                TestSupport.Field<TextBox>(editor, "signServerText").Text = "bad name";
                TestSupport.Field<Button>(editor, "saveSetting").PerformClick();
            }

            // A refused name leaves the stored server name as it was, and the reason is logged.
            Assert.Equal("localhost:1", player.LocalOptions.GetServerName());
            Assert.Contains(player.Logger.ErrorMessages, m => m.EndsWith("The server address 'bad name' is invalid."));
        }
    }
}
