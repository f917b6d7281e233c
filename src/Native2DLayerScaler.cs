/*
 * Sets this object's scale to the canvas scale times 100, once at Start, even in edit mode.
 */
using UnityEngine.UI;
using UnityEngine;

[ExecuteInEditMode]
public class Native2DLayerScaler : MonoBehaviour
{
	public CanvasScaler referenceCanvas;

	void Start()
	{
		if (referenceCanvas)
		{
			transform.localScale = referenceCanvas.transform.localScale * 100;
		}
	}
}
