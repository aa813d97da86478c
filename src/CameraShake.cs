using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the main camera around its rest position for a moment and puts it back there.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;

    private Vector3 originalPosition;
    private Coroutine crtShake;

    private void Awake()
    {
        instance = this;
        originalPosition = transform.position;
    }

    /// <summary>
    /// A kill in the game: 0.5 units for 0.12 s.
    /// </summary>
    public void Small_Shake()
    {
        StartShake(0.5f, 0.12f);
    }

    /// <summary>
    /// The title screen's pulse: a gentler 0.2 units for 0.1 s.
    /// </summary>
    public void Small_Shake_In_Titlescreen()
    {
        StartShake(0.2f, 0.1f);
    }

    /// <summary>
    /// The camera's current position becomes the rest position (level 5's ending moves it).
    /// </summary>
    public void UpdateOriginalPosition()
    {
        StopShake();
        originalPosition = transform.position;
    }

    private void StartShake(float magnitude, float duration)
    {
        StopShake();
        crtShake = StartCoroutine(Shake(magnitude, duration));
    }

    private void StopShake()
    {
        if (crtShake != null)
        {
            StopCoroutine(crtShake);
            crtShake = null;
            transform.position = originalPosition;
        }
    }

    private IEnumerator Shake(float magnitude, float duration)
    {
        // The offset shrinks to nothing over the duration.
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
        {
            float strength = magnitude * (1f - elapsed / duration);
            transform.position = originalPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength;
            yield return null;
        }

        transform.position = originalPosition;
        crtShake = null;
    }

    public static CameraShake Instance
    {
        get { return instance; }
    }
}
