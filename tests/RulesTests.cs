/*
 * Tests the direction helpers, the timing rules for combined key presses and stick pushes, and how
 * combo counts map to ranks. The input tests build a Play and then advance a simulated engine one
 * frame at a time. Each frame they ask InputTracker what it saw.
 */
using Controller;
using Enums;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void DirectionsTurnAndMapToTheShootingVectors()
    {
        Assert.Equal(Direction.DownLeft, Helper.String_To_Direction("DL"));
        Assert.Equal(Direction.None, Helper.String_To_Direction("X"));
        // Rotation adds degrees counterclockwise and wraps at 360. LeftUp is 135, and 135 plus 90
        // gives 225, which is DownLeft. Down is 270, and 270 plus 270 wraps to 180, which is Left.
        Assert.Equal(Direction.Down, Helper.AddRotationToDirection(Direction.Left, 90));
        Assert.Equal(Direction.DownLeft, Helper.AddRotationToDirection(Direction.LeftUp, 90));
        Assert.Equal(Direction.Left, Helper.AddRotationToDirection(Direction.Down, 270));
        Assert.Equal(135f, Helper.Direction_To_Angles(Direction.LeftUp));
        Vector2 v = Helper.Direction_To_Vector2(Direction.RightDown);
        // Diagonals come back normalized, so a diagonal shot travels at the same speed as a
        // straight one.
        Assert.True(Mathf.Approximately(v.magnitude, 1f) && v.x > 0 && v.y < 0);
    }

    [Fact]
    public void TwoKeysMakeADiagonalOnlyWithin012Seconds()
    {
        new Play();
        bool Frame(params KeyCode[] keys)
        {
            foreach (KeyCode k in keys) Engine.PressKey(k);
            Engine.Step();
            return InputTracker.Has_Pressed_Both_Keys(KeyCode.A, KeyCode.W, 0.12f);
        }
        Assert.True(Frame(KeyCode.A, KeyCode.W));
        // After this 0.5 s pause A is the only recent key, so the next frame reports false. W then
        // follows 0.05 s later, inside the 0.12 s window, so it reports true.
        Engine.Run(0.5f);
        Assert.False(Frame(KeyCode.A));
        Engine.Run(0.05f);
        Assert.True(Frame(KeyCode.W));
        Engine.Run(0.5f);
        Assert.False(Frame(KeyCode.A));
        // This gap of 0.2 s is wider than the 0.12 s window, so W does not pair with the earlier
        // A.
        Engine.Run(0.2f);
        Assert.False(Frame(KeyCode.W));
    }

    [Fact]
    public void TheStickCountsOncePerPushPastHalfWay()
    {
        new Play();
        bool Frame(float x)
        {
            Engine.SetAxis("Horizontal", x);
            Engine.Step();
            return InputTracker.CheckForLeftAxisButton();
        }
        // At -0.4 the stick is short of half-way. At -0.9 it counts once. Holding at -1 does not
        // count again until the stick returns to 0 and is pushed back out.
        Assert.False(Frame(-0.4f));
        Assert.True(Frame(-0.9f));
        Assert.False(Frame(-1f));
        Assert.False(Frame(0f));
        Assert.True(Frame(-1f));
    }

    [Fact]
    public void RankThresholdsOfZeroAreOutOfReach()
    {
        var play = new Play();
        play.ToTitleAndPress("Game Screen");
        // The thresholds are 5, 10, 0 and 20. A count of 9 gives rank 0, while 10 and 19 give 1.
        // The threshold of 0 is never treated as reached, so 19 stays at 1, and 1000 gives 3.
        GUI_C.Instance.SetCombosForRanks(5, 10, 0, 20);
        Assert.Equal(0, GUI_C.Instance.GetRankObtained(9));
        Assert.Equal(1, GUI_C.Instance.GetRankObtained(10));
        Assert.Equal(1, GUI_C.Instance.GetRankObtained(19));
        Assert.Equal(3, GUI_C.Instance.GetRankObtained(1000));
    }
}
