using UnityEngine;

/// <summary>
/// Base of the store panels. Init looks up the panel's Animator, which the panels play "in" and
/// "out" on.
/// </summary>
public class StoreUI : MonoBehaviour
{
    protected Animator panelAnimator;

    protected void Init()
    {
        panelAnimator = GetComponent<Animator>();
    }
}
