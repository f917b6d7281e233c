/*
 * Turns mouse or touch input into strokes on a RenderTexturePainter and plays a brush sound while
 * a stroke is made. A stroke is either a single stamp on press, when click-draw mode is on, or
 * continuous drawing while the button is held. Start waits a frame, initialises the painter and
 * subscribes to the face filter UI so that any non-colour tool click turns drawing off. The
 * canDraw flag is shared by Update, onClickItem and enable, and it gates all input handling. Input
 * over a uGUI element is ignored.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Coloring : MonoBehaviour
{
    private float m_alpha = 1;

    public RenderTexturePainter painter;
    private bool m_isEraser = false;
    bool canDraw = true;
    private bool m_clickDraw = false;
    private bool m_isColorfulLine = false;

    public Texture[] penTexs;
    private int m_penTexIndex = 0;

    public NewFaceFilterUI faceFilterUI;
    
    IEnumerator Start()
    {
        // Yielding on WaitForEndOfFrame means painter.Init and the subscription below run only
        // once the first frame has finished rendering.
        yield return new WaitForEndOfFrame();
        
        Application.targetFrameRate = 60;

        if (painter)
        {
            painter.Init();
            m_isEraser = painter.isErase;
        }
        // The other tools' clicks stop drawing; NewFacePattern hands on the colour picks.
        faceFilterUI.onClickItem += (item, type, index, canUse) => { if (type != FilterItemType.eColor) onClickItem(item, type, index); };
    }

    /// <summary>
    /// onClickItem reads this as penColors[index - 1], so colour item indices start at 1, and with
    /// seven entries the valid range is 1 to 7.
    /// </summary>
    Color32[] penColors = new Color32[] {new Color32(254, 133, 190, 255), new Color32(204, 187, 231, 255), new Color32(252, 163,97, 255), new Color32(168, 224, 167, 255), 
        new Color32(104,226,252,255),
        new Color32(154,119,234,255),  new Color32(252, 245,117, 255), };


	static bool CheckMouseOnUGUI()
    {      
         if (EventSystem.current)
         {
  
             // With touches present, the pointer counts as over UI if any one finger is over it.
             // Otherwise the single mouse-pointer check is used.
             if (Input.touchSupported && Input.touchCount>0)
             {
                 for (int i = 0; i < Input.touchCount; i++)
                 {
                     if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                     {
                         return true;
                     }
                 }
                 return false;
             }
             else
             {
                 return EventSystem.current.IsPointerOverGameObject();
             }
         }
         
         // With no EventSystem in the scene this reports false, so input is never blocked by UI.
         return false;
     }

    // Update is called once per frame
    void Update()
    {
        if (canDraw)
        {
            // This check runs before all three button tests, so a press, drag or release over UI
            // goes unhandled for that frame.
            if (CheckMouseOnUGUI())
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                // In click-draw mode a press stamps once at the cursor. Otherwise the held-button
                // branch below draws every frame instead.
                if (painter&&m_clickDraw)
                {
                    lastPos = Input.mousePosition;

                    painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale);
                }
                if (painter)
                {
                    AudioManager.Instance.PlayMusic("Sounds/SoundEffects/tools_brush_draw", 1);
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (painter && !m_clickDraw)
                {
                    painter.Drawing(Input.mousePosition);

                    lastPos = Input.mousePosition;
                }
            }

            // This runs in both modes, ending the stroke and stopping the brush sound that the
            // press started.
            if (Input.GetMouseButtonUp(0) && painter)
            {
                painter.EndDraw();
                lastPos = Vector2.zero;
                AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/tools_brush_draw");
            }
        }
    }

    Vector2 lastPos = Vector2.zero;

    public void onClickItem(Transform transform, FilterItemType type, int index)
    {
        Debug.Log($"onClickItem: {type}, index: {index}");

        if (type == FilterItemType.eColor)
        {
            // An index of 0 or above 7 falls outside the seven-entry array and throws
            // IndexOutOfRangeException.
            painter.penColor = penColors[index - 1];
        }
        else
        {
            // Nothing in this class sets canDraw back after a tool click, so only enable(true)
            // turns drawing on again.
            canDraw = false;
        }
    }

    public void enable(bool enable)
    {
        canDraw = enable;
    }
}
