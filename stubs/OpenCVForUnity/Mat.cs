// Stand-in for OpenCVForUnity's core types: Mat (8-bit pixels in pinned memory, top row first), CvType, Point, Scalar, Size.
using System;
using System.Runtime.InteropServices;

namespace OpenCVForUnity
{
    public class Mat : IDisposable
    {
        internal byte[] data;
        internal int offset, step;
        int _rows, _cols, _channels;

        public Mat(int rows, int cols, int type)
        {
            // Only the channel count is read from type, and its depth (the low three bits) is
            // ignored, so each channel is one byte and elemSize equals the channel count; OpenCV
            // sizes elements by depth.
            _rows = rows; _cols = cols; _channels = (type >> 3) + 1;
            step = cols * _channels;
            data = GC.AllocateArray<byte>(rows * step, true);
        }

        /// <summary>A view of rows rowStart..rowEnd-1 and columns colStart..colEnd-1 that shares this Mat's pixels.</summary>
        public Mat submat(int rowStart, int rowEnd, int colStart, int colEnd)
        {
            Mat m = (Mat)MemberwiseClone();
            m._rows = rowEnd - rowStart; m._cols = colEnd - colStart;
            m.offset = offset + rowStart * step + colStart * _channels;
            return m;
        }

        public int rows() { return _rows; }
        public int cols() { return _cols; }
        public int width() { return _cols; }
        public int height() { return _rows; }
        public int channels() { return _channels; }
        public long elemSize() { return _channels; }
        public bool isContinuous() { return _rows == 1 || step == _cols * _channels; }
        public long dataAddr() { return (long)Marshal.UnsafeAddrOfPinnedArrayElement(data, offset); }
        internal int index(int row, int col) { return offset + row * step + col * _channels; }
        public void Dispose() { data = null; }
    }

    public static class CvType
    {
        public const int CV_8UC4 = 24;
    }

    public class Point
    {
        public double x, y;
        public Point(double x, double y) { this.x = x; this.y = y; }
    }

    public class Scalar
    {
        public double[] val;
        public Scalar(double v0, double v1, double v2, double v3) { val = new double[] { v0, v1, v2, v3 }; }
    }

    public class Size
    {
        public double width, height;
        public Size(double width, double height) { this.width = width; this.height = height; }
    }
}
