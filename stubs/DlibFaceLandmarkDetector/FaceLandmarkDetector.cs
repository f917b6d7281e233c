// Stand-in for dlib's FaceLandmarkDetector: the model file is read as 68 "x y" lines, and that face is found in any image that is not blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DlibFaceLandmarkDetector
{
    public class FaceLandmarkDetector : IDisposable
    {
        List<Vector2> landmarks = new List<Vector2>();
        IntPtr image;
        int imageWidth, imageHeight, imageBytesPerPixel;

        /// <summary>
        /// This stub reads "x y" text lines, while the library loads a binary dlib shape predictor
        /// model.
        /// </summary>
        public FaceLandmarkDetector(string shapePredictorFilePath)
        {
            foreach (string line in File.ReadAllLines(shapePredictorFilePath))
            {
                string[] xy = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (xy.Length >= 2)
                    landmarks.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
            }
        }

        public void SetImage(IntPtr ptr, int width, int height, int bytesPerPixel)
        {
            image = ptr; imageWidth = width; imageHeight = height; imageBytesPerPixel = bytesPerPixel;
        }

        /// <summary>One face, the bounds of the model's landmarks, when some pixel of the image differs from the first; else none.</summary>
        public List<Rect> Detect()
        {
            List<Rect> faces = new List<Rect>();
            byte[] pixels = new byte[imageWidth * imageHeight * imageBytesPerPixel];
            Marshal.Copy(image, pixels, 0, pixels.Length);
            for (int i = imageBytesPerPixel; i < pixels.Length; i++)
            {
                if (pixels[i] != pixels[i % imageBytesPerPixel])
                {
                    float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
                    foreach (Vector2 p in landmarks)
                    {
                        xMin = Math.Min(xMin, p.x); yMin = Math.Min(yMin, p.y);
                        xMax = Math.Max(xMax, p.x); yMax = Math.Max(yMax, p.y);
                    }
                    faces.Add(new Rect(xMin, yMin, xMax - xMin, yMax - yMin));
                    break;
                }
            }
            return faces;
        }

        /// <summary>
        /// This stub ignores rect and always returns the points read from the file, while the
        /// library fits the landmarks inside rect.
        /// </summary>
        public List<Vector2> DetectLandmark(Rect rect)
        {
            return new List<Vector2>(landmarks);
        }

        public void Dispose()
        {
            image = IntPtr.Zero;
        }
    }
}
