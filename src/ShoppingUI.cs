using UnityEngine;

public class ShoppingUI : MonoBehaviour
{
}
