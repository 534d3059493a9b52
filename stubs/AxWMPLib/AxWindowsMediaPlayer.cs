// Stand-in for AxWMPLib.AxWindowsMediaPlayer, the Windows Media Player ActiveX control: a plain Control that keeps
// its playlist, current item, position, play state and settings, raises its events when its own state changes or
// when it gets keys and mouse input, and plays nothing.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_KeyDownEventHandler(object sender, _WMPOCXEvents_KeyDownEvent e);

    public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);

    public delegate void _WMPOCXEvents_MouseUpEventHandler(object sender, _WMPOCXEvents_MouseUpEvent e);

    public delegate void _WMPOCXEvents_MouseMoveEventHandler(object sender, _WMPOCXEvents_MouseMoveEvent e);

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class _WMPOCXEvents_KeyDownEvent
    {
        public short nKeyCode;
        public short nShiftState;

        public _WMPOCXEvents_KeyDownEvent(short nKeyCode, short nShiftState)
        {
            this.nKeyCode = nKeyCode;
            this.nShiftState = nShiftState;
        }
    }

    public class _WMPOCXEvents_MouseDownEvent
    {
    }

    public class _WMPOCXEvents_MouseUpEvent
    {
    }

    public class _WMPOCXEvents_MouseMoveEvent
    {
    }

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly PlayerControls controls;
        private readonly IWMPSettings playerSettings = new Settings();
        private IWMPPlaylist playlist;
        private WMPPlayState state = WMPPlayState.wmppsUndefined;

        public AxWindowsMediaPlayer()
        {
            controls = new PlayerControls(this);
        }

        public event _WMPOCXEvents_KeyDownEventHandler KeyDownEvent;

        public event _WMPOCXEvents_MouseDownEventHandler MouseDownEvent;

        public event _WMPOCXEvents_MouseUpEventHandler MouseUpEvent;

        public event _WMPOCXEvents_MouseMoveEventHandler MouseMoveEvent;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public AxHost.State OcxState { get; set; }

        public bool Ctlenabled { get; set; }

        public string uiMode { get; set; }

        public bool windowlessVideo { get; set; }

        public bool stretchToFit { get; set; }

        public IWMPSettings settings
        {
            get { return playerSettings; }
        }

        public IWMPControls Ctlcontrols
        {
            get { return controls; }
        }

        public WMPPlayState playState
        {
            get { return state; }
        }

        /// <summary>The playlist; setting one starts it from its first item, as the control's auto-start does.</summary>
        public IWMPPlaylist currentPlaylist
        {
            get
            {
                return playlist;
            }

            set
            {
                playlist = value;
                controls.currentPosition = 0;
                controls.currentItem = value != null && value.count > 0 ? value[0] : null;
                SetPlayState(controls.currentItem != null ? WMPPlayState.wmppsPlaying : WMPPlayState.wmppsStopped);
            }
        }

        public IWMPPlaylist newPlaylist(string bstrName, string bstrURL)
        {
            return new Playlist();
        }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media(bstrURL);
        }

        public void close()
        {
            playlist = null;
            controls.currentItem = null;
            SetPlayState(WMPPlayState.wmppsUndefined);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal void SetPlayState(WMPPlayState newState)
        {
            if (state != newState)
            {
                state = newState;
                if (PlayStateChange != null)
                {
                    PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent((int)newState));
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (KeyDownEvent != null)
            {
                KeyDownEvent(this, new _WMPOCXEvents_KeyDownEvent((short)e.KeyValue, (short)(e.Shift ? 1 : 0)));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (MouseDownEvent != null)
            {
                MouseDownEvent(this, new _WMPOCXEvents_MouseDownEvent());
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (MouseUpEvent != null)
            {
                MouseUpEvent(this, new _WMPOCXEvents_MouseUpEvent());
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MouseMoveEvent != null)
            {
                MouseMoveEvent(this, new _WMPOCXEvents_MouseMoveEvent());
            }
        }

        private class PlayerControls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer player;

            public PlayerControls(AxWindowsMediaPlayer player)
            {
                this.player = player;
            }

            public IWMPMedia currentItem { get; set; }

            public double currentPosition { get; set; }

            public void stop()
            {
                currentPosition = 0;
                player.SetPlayState(WMPPlayState.wmppsStopped);
            }
        }
    }
}
