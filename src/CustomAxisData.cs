/*
 * Turns raw Unity input axes into button-like directional inputs. CustomAxisInternalData keeps one
 * entry per underlying axis, and CheckAllAxes reads each one through Input.GetAxis, moving the old
 * reading into PriorValue. CustomAxisData maps each direction to one of those shared entries plus
 * a sign, so Left and Right read the same Horizontal entry and differ only in AxisGreaterThan0.
 * CustomAxisInternalData.Initialize has to run before CustomAxisData.Initialize, because the
 * CustomAxisData constructor takes its reference from the internal lookup array. Key events come
 * from comparing the current and prior readings against a dead-zone threshold.
 */
using UnityEngine;

public class CustomAxisData
{
    public CustomAxis Type;
    private string Name = "";
    private string VeryShortName = "";
    /// <summary>
    /// A shared reference into CustomAxisInternalData.Lookup, so both directions of one axis see
    /// the same PriorValue and CurrentValue.
    /// </summary>
    public CustomAxisInternalData InternalAxisData = null;
    /// <summary>
    /// True means this direction fires on positive readings. For example, Down fires when Vertical
    /// is above the threshold, and Up fires when it is below the negated threshold.
    /// </summary>
    public bool AxisGreaterThan0 = false;
    /// <summary>
    /// Only the two scroll wheel directions set this. While the cursor is outside the window, they
    /// report nothing at all.
    /// </summary>
    private bool ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = false;

    public CustomAxisData( CustomAxis Type )
    {
        this.Type = Type;
        // Stays None for CustomAxis.None and for any unhandled value. The lookup below then
        // returns the None internal entry, whose empty name means it never reads input.
        CustomAxisInternal InternalAxisType = CustomAxisInternal.None;
        switch ( this.Type )
        {
            case CustomAxis.Left: InternalAxisType = CustomAxisInternal.Horizontal; break;
            case CustomAxis.Right: InternalAxisType = CustomAxisInternal.Horizontal; AxisGreaterThan0 = true; break;
            case CustomAxis.Up: InternalAxisType = CustomAxisInternal.Vertical; break;
            case CustomAxis.Down: InternalAxisType = CustomAxisInternal.Vertical; AxisGreaterThan0 = true; break;
            case CustomAxis.Positive3rd: InternalAxisType = CustomAxisInternal.a3rd; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative3rd: InternalAxisType = CustomAxisInternal.a3rd; break;
            case CustomAxis.Positive4th: InternalAxisType = CustomAxisInternal.a4th; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative4th: InternalAxisType = CustomAxisInternal.a4th; break;
            case CustomAxis.Positive5th: InternalAxisType = CustomAxisInternal.a5th; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative5th: InternalAxisType = CustomAxisInternal.a5th; break;
            case CustomAxis.Positive6th: InternalAxisType = CustomAxisInternal.a6th; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative6th: InternalAxisType = CustomAxisInternal.a6th; break;
            case CustomAxis.Positive7th: InternalAxisType = CustomAxisInternal.a7th; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative7th: InternalAxisType = CustomAxisInternal.a7th; break;
            case CustomAxis.Positive8th: InternalAxisType = CustomAxisInternal.a8th; AxisGreaterThan0 = true; break;
            case CustomAxis.Negative8th: InternalAxisType = CustomAxisInternal.a8th; break;
            case CustomAxis.ScrollwheelUp: InternalAxisType = CustomAxisInternal.Scrollwheel; AxisGreaterThan0 = true; ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = true; break;
            case CustomAxis.ScrollwheelDown: InternalAxisType = CustomAxisInternal.Scrollwheel; ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = true; break;
            case CustomAxis.None: break;
            default: ZenmevelDebugging.TellTheDeveloper( "Missing CustomAxisData initialization for " + this.Type ); break;
        }
        // This is null if CustomAxisInternalData.Initialize has not run yet. The null checks in
        // CheckStatusForKeyBind and GetIsCurrentlyActivated then make this axis inert.
        InternalAxisData = CustomAxisInternalData.Lookup[(int)InternalAxisType];
        // Localization keys are built from the enum name, for example "CustomAxis_Name_Left" and
        // "CustomAxis_VeryShortName_Left".
        Name = Language.Current.GetValue( "CustomAxis_Name_" + this.Type );
        VeryShortName = Language.Current.GetValue( "CustomAxis_VeryShortName_" + this.Type );
    }
    public string GetName(ResponseType ResponseType)
    {
        // In Xbox label mode, fixed English labels replace the localized names. The 6th and 7th
        // axes ignore the response type. The 8th axis and the scroll wheel break out and fall back
        // to the localized names below.
        if (InputBindings.IsCurrentlyXBox360LabelMode)
        {
            switch (Type)
            {
                case CustomAxis.Left: return ResponseType == ResponseType.Normal ? "Analog 1 Left" : "A1 Left";
                case CustomAxis.Right: return ResponseType == ResponseType.Normal ? "Analog 1 Right" : "A1 Right";
                case CustomAxis.Up: return ResponseType == ResponseType.Normal ? "Analog 1 Up" : "A1 Up";
                case CustomAxis.Down: return ResponseType == ResponseType.Normal ? "Analog 1 Down" : "A1 Down";
                case CustomAxis.Positive3rd: return ResponseType == ResponseType.Normal ? "XBOX LT" : "LT";
                case CustomAxis.Negative3rd: return ResponseType == ResponseType.Normal ? "XBOX RT" : "RT";
                case CustomAxis.Positive4th: return ResponseType == ResponseType.Normal ? "Analog 2 Right" : "A2 Right";
                case CustomAxis.Negative4th: return ResponseType == ResponseType.Normal ? "Analog 2 Left" : "A2 Left";
                case CustomAxis.Positive5th: return ResponseType == ResponseType.Normal ? "Analog 2 Down" : "A2 Down";
                case CustomAxis.Negative5th: return ResponseType == ResponseType.Normal ? "Analog 2 Up" : "A2 Up";
                case CustomAxis.Positive6th: return "Right";
                case CustomAxis.Negative6th: return "Left";
                case CustomAxis.Positive7th: return "Up";
                case CustomAxis.Negative7th: return "Down";
                case CustomAxis.Positive8th: break;
                case CustomAxis.Negative8th: break;
                case CustomAxis.ScrollwheelUp: break;
                case CustomAxis.ScrollwheelDown: break;
            }
        }
        return ResponseType == ResponseType.Normal ? Name : VeryShortName;
    }
    public static void CheckStatusForKeyBind( CustomAxis Type, KeyBind Bind, int AxisNoiseCancelingIndex )
    {
        // Keeps None and Length from being used as indexes.
        if ( Type <= CustomAxis.None || Type >= CustomAxis.Length )
            return;
        if ( Lookup == null )
            return; //an occasional crash during build
        // The entry is null if Initialize has not filled this slot yet.
        CustomAxisData Axis = Lookup[(int)Type];
        if ( Axis != null )
            Axis.CheckStatusForKeyBind( Bind, AxisNoiseCancelingIndex );
    }
    public void CheckStatusForKeyBind( KeyBind Bind, int AxisNoiseCancelingIndex )
    {
        if ( InternalAxisData == null )
            return;
        // Scroll input is dropped while the cursor is outside the window, so neither the
        // first-press event nor the held event is raised.
        if ( ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow &&
             !Game.Instance.GetIsMouseCursorInsideGameWindow() )
            return;
        // The index is scaled in steps of 0.05. For example, with index 4 the threshold is 0.2. On
        // Right, if PriorValue is 0.05 and CurrentValue is 0.5, OnKeyDownFirst fires and then
        // LogKeyDown gets 0.5. On the next frame, with 0.5 then 0.6, only LogKeyDown fires.
        float AxisNoiseCanceling = AxisNoiseCancelingIndex * 0.05f;
        if ( InternalAxisData.CurrentValue > AxisNoiseCanceling && AxisGreaterThan0 )
        {
            if ( InternalAxisData.PriorValue <= AxisNoiseCanceling - 0.1f ) //if it was the first time, do the Down event too
                Game.Instance.OnKeyDownFirst( Bind, InputSource.Gamepad );
            // This relies on CheckAxis having already shifted this frame's reading into
            // CurrentValue and the previous one into PriorValue.
            Game.Instance.LogKeyDown( Bind, InputSource.Gamepad, InternalAxisData.CurrentValue );
        }
        else if ( InternalAxisData.CurrentValue < -AxisNoiseCanceling && ! AxisGreaterThan0 )
        {
            // This mirrors the positive branch. With threshold 0.2, a first press needs PriorValue
            // at or above -0.1 and CurrentValue below -0.2.
            if ( InternalAxisData.PriorValue >= -( AxisNoiseCanceling - 0.1f ) )
                Game.Instance.OnKeyDownFirst( Bind, InputSource.Gamepad );
            // The reading is negated, so LogKeyDown always receives a positive magnitude for
            // negative directions too.
            Game.Instance.LogKeyDown( Bind, InputSource.Gamepad, -InternalAxisData.CurrentValue );
        }
    }
    /// <summary>
    /// Uses the same sign and dead-zone tests as CheckStatusForKeyBind, but the threshold is passed
    /// as a raw value rather than an index, and no events are raised. Passing 0.2 matches index 4.
    /// </summary>
    public bool GetIsCurrentlyActivated( float AxisNoiseCanceling )
    {
        if ( InternalAxisData == null )
            return false;
        if ( ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow &&
             !Game.Instance.GetIsMouseCursorInsideGameWindow() )
            return false;
        if ( InternalAxisData.CurrentValue > AxisNoiseCanceling && AxisGreaterThan0 )
            return true;
        else if ( InternalAxisData.CurrentValue < -AxisNoiseCanceling && !AxisGreaterThan0 )
            return true;
        return false;
    }

    /// <summary>
    /// Indexed by (int)CustomAxis, with one slot for every value below Length.
    /// </summary>
    public static CustomAxisData[] Lookup = new CustomAxisData[(int)CustomAxis.Length];
    /// <summary>
    /// Builds a fresh entry for every value from None up to Length and overwrites the existing
    /// slots. Each constructor reads CustomAxisInternalData.Lookup and Language.Current, so both
    /// must be ready first.
    /// </summary>
    public static void Initialize()
    {
        CustomAxisData NewData = null;
        for ( CustomAxis Type = CustomAxis.None; Type < CustomAxis.Length; Type++ )
        {
            NewData = new CustomAxisData( Type );
            Lookup[(int)Type] = NewData;
        }
    }
}

public class CustomAxisInternalData
{
    public CustomAxisInternal Type;
    public string InternalAxisName = "";
    /// <summary>
    /// The reading from the previous CheckAxis call. The first-press detection in CustomAxisData
    /// depends on it.
    /// </summary>
    public float PriorValue = 0;
    public float CurrentValue = 0;
    public CustomAxisInternalData( CustomAxisInternal Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            case CustomAxisInternal.Horizontal: InternalAxisName = "Horizontal"; break;
            case CustomAxisInternal.Vertical: InternalAxisName = "Vertical"; break;
            case CustomAxisInternal.a3rd: InternalAxisName = "3rd Gamepad Axis"; break;
            case CustomAxisInternal.a4th: InternalAxisName = "4th Gamepad Axis"; break;
            case CustomAxisInternal.a5th: InternalAxisName = "5th Gamepad Axis"; break;
            case CustomAxisInternal.a6th: InternalAxisName = "6th Gamepad Axis"; break;
            case CustomAxisInternal.a7th: InternalAxisName = "7th Gamepad Axis"; break;
            case CustomAxisInternal.a8th: InternalAxisName = "8th Gamepad Axis"; break;
            case CustomAxisInternal.Scrollwheel: InternalAxisName = "Scrollwheel"; break;
            case CustomAxisInternal.None: InternalAxisName = ""; break;
            default: ZenmevelDebugging.TellTheDeveloper( "Missing CustomAxisInternalData initialization for " + this.Type ); break;
        }
    }

    public void CheckAxis()
    {
        // The None entry has an empty name, so Input.GetAxis is never called without an axis name,
        // and both values stay at 0.
        if ( InternalAxisName == "" )
            return;
        // The shift has to happen before the new read. Otherwise the previous reading would be
        // lost and first presses could not be told apart from held input.
        PriorValue = CurrentValue;
        // The name must match an axis defined in Unity's Input Manager, because Input.GetAxis
        // throws for unknown names.
        CurrentValue = Input.GetAxis( this.InternalAxisName );
    }

    public static CustomAxisInternalData[] Lookup = new CustomAxisInternalData[(int)CustomAxisInternal.Length];
    public static void Initialize()
    {
        CustomAxisInternalData NewData = null;
        for ( CustomAxisInternal Type = CustomAxisInternal.None; Type < CustomAxisInternal.Length; Type++ )
        {
            NewData = new CustomAxisInternalData( Type );
            Lookup[(int)Type] = NewData;
        }
    }

    /// <summary>
    /// Call this once per frame before the key-bind checks. A second call in the same frame would
    /// make PriorValue equal to CurrentValue and hide first presses.
    /// </summary>
    public static void CheckAllAxes()
    {
        CustomAxisInternalData InternalAxis = null;
        // The loop starts at Horizontal rather than None. The None entry would return early from
        // CheckAxis anyway.
        for ( CustomAxisInternal Type = CustomAxisInternal.Horizontal;
                Type < CustomAxisInternal.Length; Type++ )
        {
            InternalAxis = Lookup[(int)Type];
            // A slot is null only before Initialize has filled it.
            if ( InternalAxis != null )
                InternalAxis.CheckAxis();
        }
    }
}
