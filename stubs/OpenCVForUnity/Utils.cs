// Stand-in for OpenCVForUnity's Utils: copies between a Texture2D (bottom row first) and a Mat (top row first).
using UnityEngine;

namespace OpenCVForUnity
{
    public static class Utils
    {
        public static void texture2DToMat(Texture2D texture2D, Mat mat)
        {
            Color32[] pixels = texture2D.GetPixels32();
            int w = mat.cols(), h = mat.rows(), ch = mat.channels();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 p = pixels[(h - 1 - y) * w + x];
                    byte[] rgba = { p.r, p.g, p.b, p.a };
                    int i = mat.index(y, x);
                    for (int c = 0; c < ch; c++) mat.data[i + c] = rgba[c];
                }
        }

        public static void matToTexture2D(Mat mat, Texture2D texture2D)
        {
            int w = mat.cols(), h = mat.rows(), ch = mat.channels();
            Color32[] pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = mat.index(y, x);
                    byte[] d = mat.data;
                    pixels[(h - 1 - y) * w + x] = new Color32(d[i], d[i + (ch > 1 ? 1 : 0)], d[i + (ch > 2 ? 2 : 0)], ch > 3 ? d[i + 3] : (byte)255);
                }
            texture2D.SetPixels32(pixels);
            texture2D.Apply();
        }
    }
}
