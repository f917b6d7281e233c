using UnityEngine;

/// <summary>
/// Scales a texture to a new size in place.
/// </summary>
public class TextureScaler
{
    /// <summary>
    /// Resizes the texture to width x height, each new pixel sampled bilinearly from the old ones,
    /// and applies it.
    /// </summary>
    public static void scale(Texture2D tex, int width, int height)
    {
        Color[] src = tex.GetPixels();
        int w = tex.width, h = tex.height;
        Color[] dst = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float fy = Mathf.Clamp((y + 0.5f) * h / height - 0.5f, 0, h - 1);
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
            for (int x = 0; x < width; x++)
            {
                float fx = Mathf.Clamp((x + 0.5f) * w / width - 0.5f, 0, w - 1);
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
                Color bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
                Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0);
                dst[y * width + x] = Color.Lerp(bottom, top, fy - y0);
            }
        }
        tex.Resize(width, height);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
