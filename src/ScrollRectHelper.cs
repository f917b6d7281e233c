/*
 * Animates a content RectTransform from a left-shifted start position back to x = 0. ScrollToLeft
 * stores the target, the start offset and the duration, then sets beginScroll. Update moves the
 * content linearly each frame until the time runs out, then snaps it to 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ScrollRectHelper : MonoBehaviour {

    private static ScrollRectHelper _instance;

    public static ScrollRectHelper instance {
        get {
            if(_instance == null) {
                GameObject obj = new GameObject("[SrollRectHelper]");
                _instance = obj.AddComponent<ScrollRectHelper>();
            }
            return _instance;
        }
    }

    float totalScrollTime = 0.5f;

    Vector3 tempPos = Vector3.zero;

    float deltaPosX;

    float countTime;
    RectTransform scrollRect;
    RectTransform content;
    bool beginScroll;


    /// <summary>
    /// Anchors and pivots the content at left-middle so anchoredPosition.x is the offset of its
    /// left edge. It then starts at viewport width minus content width, e.g. 800 - 2000 = -1200.
    /// The screen is locked for 1 second of the 1.5-second run.
    /// </summary>
    public void ScrollToLeft(RectTransform rect,RectTransform content) {
        Vector2 pivot;
        pivot.x=0;
        pivot.y = 0.5f;
        content.pivot = pivot;
        content.anchorMin = pivot;
        content.anchorMax = pivot;
        tempPos = content.anchoredPosition;
        tempPos.x = rect.rect.width - content.rect.width;
        content.anchoredPosition = tempPos;

        scrollRect = rect;
        this.content = content;

        totalScrollTime = 1.5f;
        countTime = totalScrollTime;
        deltaPosX = tempPos.x;
        beginScroll=true;
        UIManager.instance.LockScreen(totalScrollTime-0.5f);
    }

    private void Update() {
        if (beginScroll) {
            countTime -= Time.deltaTime;
            if (countTime > 0) {                
                // The offset shrinks in proportion to the time left. With -1200 and 0.75 of 1.5
                // seconds remaining, x = -600.
                tempPos.x = (deltaPosX * countTime) / totalScrollTime;
                content.anchoredPosition = tempPos;
            }
            else {
                tempPos.x = 0;
                content.anchoredPosition = tempPos;
                beginScroll = false;
            }
        }
    }
}
