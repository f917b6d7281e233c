using UnityEngine;
using UnityEngine.Events;

public class NewFaceFilterUI : MonoBehaviour
{
    public UnityAction<Transform, FilterItemType, int, bool> onClickItem;
}
