/// <summary>
/// The files of a face the player painted: its parts and its icon (PNG paths), and the mask it was
/// painted on (1 to 5).
/// </summary>
public class NewFacePath
{
    public string face;
    public string ear;
    public string nose;
    public string eye;
    public string faceIcon;
    public int typeIndex;
}
