using UnityEngine;

/// <summary>
/// Pulses the white area (Game_C.goWhiteArea) as AutomaticPlayer.AnimatePulse does, relative to
/// its grown scale. It pulses only once Game_C calls ResumePulsing at the end of the grow tween;
/// nothing pulses while isTweening.
/// </summary>
public class WhiteAreaPulsing : WallPulsing
{
    protected override void Start()
    {
    }
}
