/*
 * Lets the user paint on a RenderTexturePainter canvas with the mouse or a touch. Start waits for
 * the end of the first frame, sizes and initialises the canvas, and subscribes onClickItem to the
 * decoration's item clicks. Those clicks turn drawing on with a pen colour, or turn it off. While
 * drawing is on, Update passes press, hold and release to the painter, and a brush sound plays
 * from press to release.
 */
using UnityEngine;
using System.Collections;

public class Doodle : MonoBehaviour
{
    public RenderTexturePainter painter;
    bool m_isEraser;
    private bool m_clickDraw;
    private bool m_isColorfulLine;
    private float m_alpha = 1f;
    public Texture[] penTexs;
    private int m_penTexIndex;
    public PhotoDecoration photoDecoration;

    /// <summary>
    /// Nine pen colours, picked by the index of a clicked decoration paper item, so valid indices
    /// run from 0 to 8.
    /// </summary>
    Color32[] penColors = { new Color32(255, 113, 1, 255), new Color32(255, 1, 75, 255), new Color32(1, 255, 75, 255), new Color32(1, 218, 255, 255), new Color32(189, 1, 255, 255), new Color32(24, 1, 255, 255), new Color32(255, 234, 3, 255), new Color32(240, 16, 146, 255), new Color32(16, 16, 16, 255) };


    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        Application.targetFrameRate = 60;

        if (painter)
        {
            // Canvas size is the screen size rounded up and then multiplied by 100; for example, a
            // width of 10.2 gives 11 * 100 = 1100.
            painter.canvasWidth = Mathf.CeilToInt(Native2dScreenUtil.GetScreenWidth()) * 100;
            painter.canvasHeight = Mathf.CeilToInt(Native2dScreenUtil.GetScreenHeight()) * 100;
            painter.Init();
            m_isEraser = painter.isErase;
        }
        // Every item click reaches onClickItem, so another item type stops drawing; added after
        // Decoration's Start has set its own handler.
        photoDecoration.onClickItem += onClickItem;
    }

    private Vector2 lastPos = Vector2.zero;
    private bool canDraw = false;

    /// <summary>
    /// True when any active touch is over a UI object, or, when there is no touch, the mouse is;
    /// false when there is no EventSystem.
    /// </summary>
    private static bool CheckMouseOnUGUI()
    {
        if (UnityEngine.EventSystems.EventSystem.current)
        {
            if (Input.touchSupported && Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                    {
                        return true;
                    }
                }
                return false;
            }
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
        return false;
    }


    void Update()
    {
        if (canDraw)
        {
            // While the pointer is over UI, none of the input below is handled this frame, so taps
            // on UI do not paint.
            if (CheckMouseOnUGUI())
            {
                return;
            }

            // In click-draw mode a press stamps the brush once; otherwise strokes come from the
            // held-button branch below.
            if(Input.GetMouseButtonDown(0))
            {
                if(painter && m_clickDraw)
                {
                    lastPos = Input.mousePosition;
                    painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale);
                }

                if (painter)
                {
                    AudioManager.Instance.PlayMusic("Sounds/SoundEffects/tools_brush_draw", 1, true, false);
                }
                
            }
            if (Input.GetMouseButton(0))
            {
                if (painter && !m_clickDraw)
                {
                    painter.Drawing(Input.mousePosition, null);
                    lastPos = Input.mousePosition;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (painter)
                {
                    painter.EndDraw();
                    lastPos = Vector2.zero;
                }

                AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/tools_brush_draw");
            }
            // Stops the brush sound on any frame with no active touch.
            if (Input.touchCount<= 0)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/tools_brush_draw");
            }
        }
    }

    public void onClickItem(Transform transform,ItemType type,int index)
    {
        Debug.Log("onClickItem: " + type + ", index: " + index);
        // Index -1 of a decoration paper item switches drawing off and clears the canvas; any
        // other index sets the pen colour from penColors and throws IndexOutOfRangeException
        // outside 0 to 8.
        if (type == ItemType.eDecorationPaper)
        {
            if(index == -1)
            {
                canDraw = false;
                painter.ClearCanvas();
            }
            else
            {
                canDraw = true;
                painter.penColor = penColors[index];
            } 
        }
        else
        {
            canDraw = false;
        }
    }

    /// <summary>
    /// Sets the flag directly; the next item click through onClickItem overrides it.
    /// </summary>
    public void enable(bool enable)
    {
        canDraw = enable;
    }
}
