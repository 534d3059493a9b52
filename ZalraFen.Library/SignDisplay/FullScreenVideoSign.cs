using ZalraFen.Library.SerializationObject;
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Used to create a blank sign when only playing a video playlist, needed
    /// to allow the rest of the code to play the video.
    /// </summary>
    class FullScreenVideoSign : Sign
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FullScreenVideoSign"/> class.
        /// </summary>
        /// <param name="signName">Name of the sign.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public FullScreenVideoSign(string signName, float width, float height)
        {
            Initialize(signName, width, height);
        }

        /// <summary>
        /// Initializes the sign.
        /// </summary>
        /// <param name="signName">Name of the sign.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void Initialize(string signName, float width, float height)
        {
            // The only layer is a video layer sized exactly to the canvas. Width and height are
            // floats joined to "px", so a width of 1920 becomes "1920px".
            LayerNode layer0 = new LayerNode {
                LayerName = "Layer 1",
                LayerType = "video",
                LayerId = 1,
                Index = 1,
                Left = "0px",
                Top = "0px",
                Width = width + "px",
                Height = height + "px",
                Opacity = 1, // Give it maximum opacity.
                Plane = "video_plane_front",
                PlaneSize = "1"
            };

            // signName becomes ProjectName. Section.Name returns it, and
            // SequencePackage.GetSectionNamed matches on it ignoring case.
            ProjectName = signName;
            Orientation = "landscape";
            CanvasWidth = width;
            CanvasHeight = height;
            CreatorVersion = 2.7;
            ProjectLocked = false;
            Version = 1;

            Layers.Add(layer0);
            
            // This is the same 100-frame, 25 fps timing as CustomMessageSign, so each play of this
            // sign lasts 4000 ms when a Section repeats it.
            Animations = new AnimationsNode {
                SlideLength = 100,
                FramePerSecond = 25,
                PreviewFrame = 0
            };
        }
    }
}
