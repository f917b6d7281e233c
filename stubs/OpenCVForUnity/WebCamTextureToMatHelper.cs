// Stand-in for OpenCVForUnity's WebCamTextureToMatHelper: the device camera, whose frames are the image file Host.CameraImage.
using System;
using System.IO;
using UnityEngine;

namespace OpenCVForUnity
{
    public class WebCamTextureToMatHelper : MonoBehaviour
    {
        public int requestWidth = 640;
        public int requestHeight = 480;
        public bool requestIsFrontFacing = false;

        bool inited, playing;
        Texture2D frame;
        Mat frameMat;
        string frameFile;
        DateTime frameTime;

        /// <summary>(Re)starts the camera facing the side asked for; it plays at once. The frames keep the image's own size.</summary>
        public void Init(string deviceName, int requestWidth, int requestHeight, bool requestIsFrontFacing)
        {
            this.requestWidth = requestWidth;
            this.requestHeight = requestHeight;
            this.requestIsFrontFacing = requestIsFrontFacing;
            frameFile = null;
            inited = playing = true;
        }

        public void Play() { playing = inited; }
        public void Pause() { playing = false; }
        public bool isPlaying() { return playing; }

        /// <summary>A playing camera gives a new frame every frame, as long as there is a camera image.</summary>
        public bool didUpdateThisFrame() { return playing && File.Exists(Host.CameraImage); }

        /// <summary>The current frame as an RGBA Mat, fresh each call; the image file is read again when it changes.</summary>
        public Mat GetMat()
        {
            DateTime time = File.GetLastWriteTimeUtc(Host.CameraImage);
            if (frameFile != Host.CameraImage || frameTime != time)
            {
                if (frame == null) frame = new Texture2D(2, 2);
                frame.LoadImage(File.ReadAllBytes(Host.CameraImage));
                if (frameMat == null || frameMat.cols() != frame.width || frameMat.rows() != frame.height)
                    frameMat = new Mat(frame.height, frame.width, CvType.CV_8UC4);
                frameFile = Host.CameraImage;
                frameTime = time;
            }
            Utils.texture2DToMat(frame, frameMat);
            return frameMat;
        }
    }
}
