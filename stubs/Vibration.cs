// Stands in for the phone vibration plugin: there is no vibrator here, so the call is logged.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        UnityEngine.Debug.Log("Vibration.Vibrate(" + milliseconds + " ms)");
    }
}
