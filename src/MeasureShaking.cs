using UnityEngine;
using UnityEngine.Events;

public class MeasureShaking : MonoBehaviour
{
    public UnityAction<Transform> OnShake;
}
