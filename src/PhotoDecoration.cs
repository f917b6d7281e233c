using UnityEngine;
using UnityEngine.Events;

public class PhotoDecoration : MonoBehaviour
{
    public UnityAction<Transform, ItemType, int> onClickItem;

    public void addPinText(string name, string imagePath, string imageName) { }
}
