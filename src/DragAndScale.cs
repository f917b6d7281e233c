using UnityEngine;

public class DragAndScale : MonoBehaviour
{
    public static bool usefull = true;
    public static RectTransform dragRect;
    public float scaleSensitivity;
    public float dragSensitivity;
    public float scaleUnit;
}
