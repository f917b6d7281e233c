using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Watches the accelerometer and calls OnShake with this transform when the acceleration jumps by
/// at least threshold (in g) from one frame to the next, as a shake does. A jump within interval
/// seconds of the last shake belongs to the same shake and is not counted again.
/// </summary>
public class MeasureShaking : MonoBehaviour
{
    public UnityAction<Transform> OnShake;
    public float threshold = 2.0f;
    public float interval = 0.5f;

    private Vector3 lastAcceleration;
    private float lastShakeTime = -1000;

    void Start() {
        lastAcceleration = Input.acceleration;
    }

    void Update() {
        Vector3 acceleration = Input.acceleration;
        if ((acceleration - lastAcceleration).magnitude >= threshold && Time.time - lastShakeTime >= interval) {
            lastShakeTime = Time.time;
            if (OnShake != null) {
                OnShake(transform);
            }
        }
        lastAcceleration = acceleration;
    }
}
