using UnityEngine;

/// <summary>
/// A surprise card as the player made it: the head image, the saved card photo, and the head's
/// local position, scale and rotation (euler angles) on the card.
/// </summary>
public class SupriseEffectInfo
{
    public string customHeadPath;
    public string effectPath;
    public int index;
    public Vector3 pos;
    public Vector3 scale = Vector3.one;
    public Vector3 rotate;
}
