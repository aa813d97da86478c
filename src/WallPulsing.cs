using System.Collections;
using UnityEngine;

/// <summary>
/// Pulses the arena's walls (and the player, Player.Model) to the beat as
/// AutomaticPlayer.AnimatePulse does, relative to their resting scale; nothing pulses while
/// isTweening.
/// </summary>
public class WallPulsing : MonoBehaviour
{
    public bool isTweening;

    private float firstPulseFactor = 0.9f;
    private float secondPulseFactor = 1.08f;
    private float thirdPulseFactor = 1f;
    private Vector3 baseScale;
    private Coroutine crtPulse;

    protected virtual void Start()
    {
        ResumePulsing();
    }

    public void StopPulsing()
    {
        if (crtPulse != null)
        {
            StopCoroutine(crtPulse);
            crtPulse = null;
            transform.localScale = baseScale;
        }
    }

    public void ResumePulsing()
    {
        if (crtPulse == null)
        {
            baseScale = transform.localScale;
            crtPulse = StartCoroutine(AnimatePulse());
        }
    }

    private IEnumerator AnimatePulse()
    {
        // One cycle takes 0.4 s: 0.9, then 1.08, then 1.0 times the resting scale.
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            SetPulseScale(firstPulseFactor);
            yield return new WaitForSeconds(0.2f);
            SetPulseScale(secondPulseFactor);
            yield return new WaitForSeconds(0.15f);
            SetPulseScale(thirdPulseFactor);
        }
    }

    private void SetPulseScale(float factor)
    {
        if (!isTweening)
        {
            transform.localScale = new Vector3(baseScale.x * factor, baseScale.y * factor, baseScale.z);
        }
    }
}
