using UnityEngine;

/// <summary>
/// On the camera. While a shake lasts, the local position is offset at random within the amount, and put
/// back after.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public enum ShakeMode { XY }

    static CameraShake instance;
    Vector3 restPosition;
    float amount;
    float timeLeft;

    void Awake()
    {
        instance = this;
        restPosition = transform.localPosition;
    }

    public static void Shake(float amount, float duration, ShakeMode mode)
    {
        instance.amount = amount;
        instance.timeLeft = duration;
    }

    void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft > 0)
            {
                transform.localPosition = restPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
            }
            else
            {
                transform.localPosition = restPosition;
            }
        }
    }
}
