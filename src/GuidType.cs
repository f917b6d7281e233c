/// <summary>
/// The gesture hint TransformGuid shows: none, move, scale or rotate.
/// </summary>
public enum GuidType
{
    kNone,
    kMove,
    kScale,
    kRotate
}
