using UnityEngine;

/// <summary>
/// The screen's size in world units, as Camera.main sees it.
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        return Camera.main.orthographicSize * 2;
    }

    public static float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}
