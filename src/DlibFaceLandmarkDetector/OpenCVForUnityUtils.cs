/*
 * Bridges OpenCV mats and the dlib landmark detector: SetImage hands a mat's raw pixel buffer to
 * the detector, and the two Draw methods paint a detected face rectangle or the 68-point landmark
 * outline onto a mat with Imgproc. Rects and points are used in the mat's own pixel coordinates,
 * since nothing here flips or scales them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OpenCVForUnity;
using DlibFaceLandmarkDetector;

namespace DlibFaceLandmarkDetector
{
	/// <summary>
	/// OpenCVForUnity utils.
	/// </summary>
	public static class OpenCVForUnityUtils
	{

		/// <summary>
		/// Sets the image.
		/// </summary>
		/// <param name="faceLandmarkDetector">Face landmark detector.</param>
		/// <param name="imgMat">Image mat.</param>
		public static void SetImage (FaceLandmarkDetector faceLandmarkDetector, Mat imgMat)
		{
			// A non-continuous mat, such as a submat region, has padding between rows, so the
			// buffer at dataAddr would not hold width*height*elemSize bytes of consecutive pixels.
			if (!imgMat.isContinuous ()) {
				throw new System.ArgumentException ("imgMat.isContinuous() must be true.");
			}
            // elemSize is the number of bytes per pixel, for example 4 for an 8-bit RGBA mat and 3
            // for an 8-bit RGB mat, so it tells the detector how far to step through the buffer
            // for each pixel.
            faceLandmarkDetector.SetImage((System.IntPtr)imgMat.dataAddr(), imgMat.width(), imgMat.height(), (int)imgMat.elemSize());
        }

		/// <summary>
		/// Draws the face rect.
		/// </summary>
		/// <param name="imgMat">Image mat.</param>
		/// <param name="rect">Rect.</param>
		/// <param name="color">Color.</param>
		/// <param name="thickness">Thickness.</param>
		public static void DrawFaceRect (Mat imgMat, UnityEngine.Rect rect, Scalar color, int thickness)
		{
            // Corners are taken as they stand, with no y flip: a rect at (10, 20) of size 100x50
            // draws from (10, 20) to (110, 70) in mat pixels.
            Point tl = new Point (rect.xMin, rect.yMin);
            Point br = new Point (rect.xMax, rect.yMax);
            Imgproc.rectangle (imgMat, tl, br, color, thickness);
		}

		/// <summary>
		/// Draws the face landmark.
		/// </summary>
		/// <param name="imgMat">Image mat.</param>
		/// <param name="points">Points.</param>
		/// <param name="color">Color.</param>
		/// <param name="thickness">Thickness.</param>
		public static void DrawFaceLandmark (Mat imgMat, List<Vector2> points, Scalar color, int thickness)
		{
			// Lines are drawn only for the 68-point layout; any other count draws nothing.
			if (points.Count == 68) {
				// Jaw chain: each point from 1 to 16 is joined to its predecessor, so the 17
				// points 0 to 16 give 16 open segments.
				for (int i = 1; i <= 16; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}


				// Nose bridge, points 27 to 30, is left as an open chain.
				for (int i = 28; i <= 30; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}


				// Eyebrows: points 17 to 21 here and 22 to 26 in the next loop, each an open chain
				// because the loop starts one past the first point.
				for (int i = 18; i <= 21; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}

				for (int i = 23; i <= 26; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}

				// Lower nose, points 30 to 35; the extra line after the loop joins 35 back to 30,
				// which closes it into a loop with the bridge tip.
				for (int i = 31; i <= 35; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}
				Imgproc.line (imgMat, new Point (points [30].x, points [30].y), new Point (points [35].x, points [35].y),
                    color, thickness);
			
                //draw right eye
				for (int i = 37; i <= 41; ++i) {
					// Each eye chain of six points is closed by the line after its loop, which
					// joins the last point to the first.
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y), 
                        color, thickness);
				}
				Imgproc.line (imgMat, new Point (points [36].x, points [36].y), new Point (points [41].x, points [41].y), 
                    color, thickness);
			
                //draw left eye
				for (int i = 43; i <= 47; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y), 
                        color, thickness);
				}
				Imgproc.line (imgMat, new Point (points [42].x, points [42].y), new Point (points [47].x, points [47].y),
                    color, thickness);

                //draw mouth
				for (int i = 49; i <= 59; ++i) {
					// Outer lip, points 48 to 59, is closed by a 48 to 59 line; the inner lip,
					// points 60 to 67, is closed the same way by a 60 to 67 line.
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}
				Imgproc.line (imgMat, new Point (points [48].x, points [48].y), new Point (points [59].x, points [59].y),
                    color, thickness);

				for (int i = 61; i <= 67; ++i) {
					Imgproc.line (imgMat, new Point (points [i].x, points [i].y), new Point (points [i - 1].x, points [i - 1].y),
                        color, thickness);
				}
				Imgproc.line (imgMat, new Point (points [60].x, points [60].y), new Point (points [67].x, points [67].y),
                    color, thickness);
			}
		}


	}
}
