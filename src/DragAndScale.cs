/*
 * Every instance polls the pointer in its own Update, and they share the static picked and
 * pickedFrame. On a press each instance tests its sprite's bounds, and the one that passes claims
 * picked. After that, only the picked instance scales or moves. A move is worked out from the
 * press point and the start position each frame, so it does not build up step by step.
 */
using UnityEngine;

/// <summary>
/// While usefull is set, a press on the object's sprite picks it (the last one updated wins where
/// sprites overlap). One pointer then drags it, once it has moved dragSensitivity pixels; two
/// fingers scale it by scaleUnit for every scaleSensitivity pixels they spread or pinch. With
/// dragRect set, the object is kept inside that rect.
/// </summary>
public class DragAndScale : MonoBehaviour
{
    public static bool usefull = true;
    public static RectTransform dragRect;
    public float scaleSensitivity;
    public float dragSensitivity;
    public float scaleUnit;

    private static DragAndScale picked;
    private static int pickedFrame;
    private Vector3 pressPos;
    private Vector3 startPos;
    private bool dragging;
    private float lastSpan;

    void Update()
    {
        if (!usefull) return;
        int touches = Input.touchCount;
        // On the mouse's release frame GetMouseButtonUp still lets the last move through; the next
        // frame drops the pick.
        if (touches == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            if (picked == this) picked = null;
            return;
        }
        Vector3 pointer = touches > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        bool pressed = touches > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0);
        if (pressed)
        {
            if (Hit(pointer))
            {
                picked = this;
                pickedFrame = Time.frameCount;
                pressPos = pointer;
                startPos = transform.position;
                dragging = false;
                lastSpan = 0;
            }
            else if (picked == this && pickedFrame != Time.frameCount)
            {
                picked = null;
            }
            return;
        }
        if (picked != this) return;
        if (touches >= 2)
        {
            float span = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            if (lastSpan > 0)
            {
                // Example with the pin text's settings (scaleUnit 0.1, scaleSensitivity 100): at
                // scale 1, fingers spreading 50 px give 1 + 50 / 100 × 0.1 = 1.05; a pinch stops
                // at 0.1.
                float s = Mathf.Max(scaleUnit, transform.localScale.x + (span - lastSpan) / scaleSensitivity * scaleUnit);
                transform.localScale = new Vector3(s, s, transform.localScale.z);
            }
            lastSpan = span;
            return;
        }
        // With the span cleared, the next two-finger frame only records its span, so scaling does
        // not jump.
        lastSpan = 0;
        if (!dragging && Vector3.Distance(pointer, pressPos) < dragSensitivity) return;
        dragging = true;
        Camera cam = Camera.main;
        Vector3 delta = cam.ScreenToWorldPoint(pointer) - cam.ScreenToWorldPoint(pressPos);
        Vector3 pos = new Vector3(startPos.x + delta.x, startPos.y + delta.y, startPos.z);
        if (dragRect)
        {
            Vector3[] corners = new Vector3[4];
            dragRect.GetWorldCorners(corners);
            // Corner 0 is bottom-left and corner 2 is top-right; only the pivot is kept inside, so
            // the sprite's edges can stick out.
            pos.x = Mathf.Clamp(pos.x, corners[0].x, corners[2].x);
            pos.y = Mathf.Clamp(pos.y, corners[0].y, corners[2].y);
        }
        transform.position = pos;
    }

    private bool Hit(Vector3 screenPos)
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr == null || sr.sprite == null || Camera.main == null) return false;
        Vector3 p = Camera.main.ScreenToWorldPoint(screenPos);
        Bounds b = sr.bounds;
        return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
    }
}
