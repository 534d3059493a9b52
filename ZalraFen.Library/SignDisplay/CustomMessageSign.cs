/*
 * Builds a fixed 1920x1080 landscape sign in code that shows one message. It has a black box layer
 * and a white, centred 80-size Arial text layer. BundlePlayerStd uses it for its fallback and
 * status messages.
 */
using ZalraFen.Library.SerializationObject;
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Used to create a custom sign for a given message.
    /// </summary>
    class CustomMessageSign : Sign
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMessageSign"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public CustomMessageSign(string message)
        {
            Initialize(message);
        }

        /// <summary>
        /// Initializes the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void Initialize(string message)
        {
            // The box runs 10px past every edge, from -10 to 1930 across and -10 to 1090 down, so
            // it covers the whole canvas. Its Index of 1 is lower than the text layer's 2.
            LayerNode layer0 = new LayerNode {
                LayerName = "Layer 2", LayerType = "box", LayerId = 2, Index = 1, Left = "-10px", 
                Top = "-10px", Width = "1940px", Height = "1100px", Opacity = 1, 
                BackgroundColour = "#000000" };
            // The text sits in a band from 390px to 590px, as wide as the canvas.
            LayerNode layer1 = new LayerNode {
                LayerName = "Layer 1", LayerType = "text", LayerId = 1, Index = 2, Left = "0px", 
                Top = "390px", Width = "1920px", Height = "200px", Opacity = 1, FontColour = "#ffffff", 
                FontSize = "80", FontFamily = "Arial", TextAlign = "center", LineHeight = "1.2em", 
                FontWeight = "normal", FontStyle = "normal", TextDecoration = "none", TextTransform = "none", 
                Text = message
            };
            ProjectName = "CustomMessageSign";
            Orientation = "landscape";
            CanvasWidth = 1920;
            CanvasHeight = 1080;
            CreatorVersion = 2.7;
            ProjectLocked = false;
            Version = 1;
            Layers.Add(layer0);
            Layers.Add(layer1);
            // Section turns this into 100 frames at 40 ms each, so one play of the sign lasts 4000
            // ms.
            Animations = new AnimationsNode { 
                SlideLength = 100, FramePerSecond = 25, PreviewFrame = 0 
            }; 
        }
    }
}
