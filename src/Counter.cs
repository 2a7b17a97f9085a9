/*
 * Turns elapsed time into a looping integer index: each update adds Increment times the time step
 * to the float Count, rounds it to IntCount and keeps it in MinIntCount to MaxIntCount - 1. When
 * counting up reaches MaxIntCount, the counter either wraps to MinIntCount or, with
 * CountsUpAndDown, turns round and counts down to MinIntCount, then up again. Callers call one
 * update method per step and read its returned index.
 */
using UnityEngine;

public class Counter {
    public float Increment = 0f;
    public int MinIntCount = 0;
    public int MaxIntCount = 0;
    public float Count = 0f;
    public int IntCount = 0;
    public bool CountsUpAndDown = false;
    public bool IsCountingUp = true;
    /// <summary>
    /// Set on the first arrival at MaxIntCount and cleared only by Reset, so it stays true over
    /// later wraps and turns.
    /// </summary>
    public bool HasHitEnd = false;

    public Counter( float Increment, int MinIntCount, int MaxIntCount, bool CountsUpAndDown ) {
        this.Increment = Increment;
        this.MinIntCount = MinIntCount;
        this.MaxIntCount = MaxIntCount;
        this.CountsUpAndDown = CountsUpAndDown;
        Reset();
    }

    public void Reset() {
        IsCountingUp = true;
        Count = MinIntCount;
        IntCount = MinIntCount;
        HasHitEnd = false;
    }

    /// <summary>
    /// Sets both values with no clamping and leaves the direction and HasHitEnd as they are.
    /// </summary>
    public void SetToValue( int Value ) {
        Count = Value;
        IntCount = Value;
    }

    public int UpdateNormal( float EffectiveDeltaTime ) {
        if (IsCountingUp) {
            Count += Increment * EffectiveDeltaTime;
            IntCount = Mathf.RoundToInt( Count );
            if (IntCount < MinIntCount)
                IntCount = MinIntCount;

            // With Min 0, Max 4, a Count of 3.6 rounds to 4, so this fires although Count never
            // reached 4.0.
            if (IntCount >= MaxIntCount) {
                HasHitEnd = true;
                if (CountsUpAndDown) {
                    // MaxIntCount itself is never returned; the downward pass starts from the last
                    // valid index.
                    IntCount = MaxIntCount - 1;
                    Count = IntCount;
                    IsCountingUp = false;
                } else {
                    IntCount = MinIntCount;
                    Count = IntCount;
                }
            }

        } else {
            Count -= Increment * EffectiveDeltaTime;
            IntCount = Mathf.RoundToInt( Count );
            if (IntCount > MaxIntCount - 1)
                IntCount = MaxIntCount - 1;
            if (IntCount < MinIntCount) {
                IntCount = MinIntCount;
                Count = IntCount;
                IsCountingUp = true;
            }
        }
        return IntCount;
    }

    /// <summary>
    /// Same steps as UpdateNormal, with each step scaled by SpeedPercent.
    /// </summary>
    public int UpdateWithSpeed( float EffectiveDeltaTime, float SpeedPercent ) {
        if (IsCountingUp) {
            Count += Increment * EffectiveDeltaTime * SpeedPercent;
            IntCount = Mathf.RoundToInt( Count );
            if (IntCount < MinIntCount)
                IntCount = MinIntCount;

            if (IntCount >= MaxIntCount) {
                HasHitEnd = true;
                if (CountsUpAndDown) {
                    IntCount = MaxIntCount - 1;
                    Count = IntCount;
                    IsCountingUp = false;
                } else {
                    IntCount = MinIntCount;
                    Count = IntCount;
                }
            }

        } else {
            Count -= Increment * EffectiveDeltaTime * SpeedPercent;
            IntCount = Mathf.RoundToInt( Count );
            if (IntCount > MaxIntCount - 1)
                IntCount = MaxIntCount - 1;
            if (IntCount < MinIntCount) {
                IntCount = MinIntCount;
                Count = IntCount;
                IsCountingUp = true;
            }
        }
        return IntCount;
    }
}
