using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buffered input shared by the player's input and the AI. Presses stay readable for Buffer
/// seconds unless cleared. Every change of the snapped direction is kept in a short history, from
/// which the motion inputs (dragon punch, half roll, charge, teabag) are read.
/// </summary>
public class InputToken
{
    /// <summary>
    /// Motions must be finished within this many seconds before they are read.
    /// </summary>
    const float MotionWindow = 0.4f;
    const float ChargeTime = 0.4f;
    const float TeabagWindow = 0.8f;
    const int TeabagTaps = 3;

    struct Entry
    {
        public Vector2 Direction;
        public float Time;
    }

    readonly List<Entry> history = new List<Entry>();
    float attackTime = float.NegativeInfinity, jumpTime = float.NegativeInfinity, specialTime = float.NegativeInfinity;
    /// <summary>
    /// Directions recorded before this time were used up by a cleared attack.
    /// </summary>
    float motionsUsed = float.NegativeInfinity;

    public float Buffer { get; set; } = 0.15f;
    public float Horizontal { get; private set; }
    public float Vertical { get; private set; }
    public float AbsHor => Mathf.Abs(Horizontal);
    public Vector2 CurrentDirection { get; private set; }
    public bool diagonalCrouch { private get; set; }
    public bool Crouching => CurrentDirection.y == -1 && (CurrentDirection.x == 0 || diagonalCrouch);

    public bool HoldBlock { get; set; }
    public bool HoldSpecial { get; set; }
    public float BlockTime { private get; set; } = float.NegativeInfinity;
    public float TimeSinceBlockwasPressed => Time.fixedTime - BlockTime;

    public bool Attack => Time.fixedTime - attackTime <= Buffer;
    public bool Jump => Time.fixedTime - jumpTime <= Buffer;
    public bool Special => Time.fixedTime - specialTime <= Buffer;

    public void PressAttack() => attackTime = Time.fixedTime;
    public void PressJump() => jumpTime = Time.fixedTime;
    public void PressSpecial() => specialTime = Time.fixedTime;

    public void ClearAttack()
    {
        attackTime = float.NegativeInfinity;
        motionsUsed = Time.fixedTime;
    }
    public void ClearJump() => jumpTime = float.NegativeInfinity;
    public void ClearSpecial() => specialTime = float.NegativeInfinity;

    public void SetDirection(Vector2 raw)
    {
        Horizontal = raw.x;
        Vertical = raw.y;
        var snapped = new Vector2(Sign(raw.x), Sign(raw.y));
        if (snapped == CurrentDirection)
            return;
        CurrentDirection = snapped;
        history.Add(new Entry { Direction = snapped, Time = Time.fixedTime });
        if (history.Count > 10)
            history.RemoveAt(0);
    }

    /// <summary>
    /// ±1 after forward, down, down-forward toward that side, else 0.
    /// </summary>
    public int DPDirection => Motion(new Vector2(1, 0), new Vector2(0, -1), new Vector2(1, -1));

    /// <summary>
    /// ±1 after a half circle from back through down to forward on that side, else 0.
    /// </summary>
    public int HalfRollDirection => Motion(new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0));

    /// <summary>
    /// Down was held for ChargeTime and then up was pressed, within MotionWindow of now.
    /// </summary>
    public bool Charged
    {
        get
        {
            for (int i = history.Count - 1; i > 0; i--)
            {
                if (history[i].Direction.y != 1 || history[i].Time <= motionsUsed || Time.fixedTime - history[i].Time > MotionWindow)
                    continue;
                // Up may follow the down hold directly or through one brief neutral or diagonal.
                for (int j = i - 1; j >= 0 && j >= i - 2; j--)
                {
                    if (history[j].Direction.y == -1)
                        return history[j + 1].Time - history[j].Time >= ChargeTime && history[i].Time - history[j + 1].Time < 0.1f;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// TeabagTaps presses of plain down within TeabagWindow.
    /// </summary>
    public bool Teabag
    {
        get
        {
            int taps = 0;
            foreach (var e in history)
            {
                if (e.Direction == Vector2.down && e.Time > motionsUsed && Time.fixedTime - e.Time <= TeabagWindow)
                    taps++;
            }
            return taps >= TeabagTaps;
        }
    }

    /// <summary>
    /// Looks for the three directions in order (x given for the right side, mirrored for the left),
    /// all recorded within MotionWindow and after the last cleared attack. Returns the side, or 0.
    /// </summary>
    int Motion(Vector2 a, Vector2 b, Vector2 c)
    {
        for (int side = 1; side >= -1; side -= 2)
        {
            int step = 0;
            Vector2 scale = new Vector2(side, 1);
            foreach (var e in history)
            {
                if (e.Time <= motionsUsed || Time.fixedTime - e.Time > MotionWindow)
                    continue;
                if (e.Direction == (step == 0 ? a : step == 1 ? b : c) * scale && ++step == 3)
                    return side;
            }
        }
        return 0;
    }

    static float Sign(float v) => v > 0 ? 1 : v < 0 ? -1 : 0;
}
