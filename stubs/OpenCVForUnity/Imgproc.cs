// Stand-in for OpenCVForUnity's Imgproc: lines and rectangles drawn into a Mat.
using System;

namespace OpenCVForUnity
{
    public static class Imgproc
    {
        public static void line(Mat img, Point pt1, Point pt2, Scalar color, int thickness)
        {
            int x1 = (int)Math.Round(pt1.x), y1 = (int)Math.Round(pt1.y), x2 = (int)Math.Round(pt2.x), y2 = (int)Math.Round(pt2.y);
            int n = Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1)), r = thickness / 2;
            for (int i = 0; i <= n; i++)
            {
                int x = n == 0 ? x1 : x1 + (int)Math.Round((double)(x2 - x1) * i / n);
                int y = n == 0 ? y1 : y1 + (int)Math.Round((double)(y2 - y1) * i / n);
                for (int dy = -r; dy <= r; dy++)
                    for (int dx = -r; dx <= r; dx++)
                        put(img, x + dx, y + dy, color);
            }
        }

        /// <summary>
        /// Negative thickness doesn't fill, unlike OpenCV: -1 gives a one-pixel outline (r is 0),
        /// and -2 or less draws nothing.
        /// </summary>
        public static void rectangle(Mat img, Point pt1, Point pt2, Scalar color, int thickness)
        {
            line(img, pt1, new Point(pt2.x, pt1.y), color, thickness);
            line(img, new Point(pt2.x, pt1.y), pt2, color, thickness);
            line(img, pt2, new Point(pt1.x, pt2.y), color, thickness);
            line(img, new Point(pt1.x, pt2.y), pt1, color, thickness);
        }

        static void put(Mat img, int x, int y, Scalar color)
        {
            if (x < 0 || y < 0 || x >= img.cols() || y >= img.rows()) return;
            int i = img.index(y, x);
            for (int c = 0; c < img.channels() && c < 4; c++)
                img.data[i + c] = (byte)Math.Clamp(Math.Round(color.val[c]), 0, 255);
        }
    }
}
