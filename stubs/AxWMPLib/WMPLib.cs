// Stand-in for WMPLib (the Windows Media Player type library): the play states, a playlist of media items,
// settings and controls that keep what they are given.
using System.Collections.Generic;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    public interface IWMPMedia
    {
        string sourceURL { get; }
    }

    public interface IWMPPlaylist
    {
        IWMPMedia this[int index] { get; }

        int count { get; }

        void appendItem(IWMPMedia item);
    }

    public interface IWMPSettings
    {
        bool getMode(string modeName);

        void setMode(string modeName, bool value);
    }

    public interface IWMPControls
    {
        IWMPMedia currentItem { get; set; }

        double currentPosition { get; set; }

        void stop();
    }

    internal class Media : IWMPMedia
    {
        public Media(string url)
        {
            sourceURL = url;
        }

        public string sourceURL { get; private set; }
    }

    internal class Playlist : IWMPPlaylist
    {
        private readonly List<IWMPMedia> items = new List<IWMPMedia>();

        public IWMPMedia this[int index]
        {
            get { return items[index]; }
        }

        public int count
        {
            get { return items.Count; }
        }

        public void appendItem(IWMPMedia item)
        {
            items.Add(item);
        }
    }

    internal class Settings : IWMPSettings
    {
        private readonly Dictionary<string, bool> modes = new Dictionary<string, bool>();

        public bool getMode(string modeName)
        {
            bool value;
            return modes.TryGetValue(modeName, out value) && value;
        }

        public void setMode(string modeName, bool value)
        {
            modes[modeName] = value;
        }
    }
}
