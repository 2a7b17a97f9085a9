/*
 * Keeps one data record per ExplanationType, built once by Initialize into Lookup, and shows each
 * explanation popup at most once per world. ShowIfNoHasAlreadyBeenShown adds the type to
 * World.Instance.AlreadyExplained and stores the current solar month for it.
 * ExplanationTypeLogEntry later copies that stored month for its log line.
 */
using System;

public class ExplanationTypeData
{
  public readonly ExplanationType Type;

  public ExplanationTypeData( ExplanationType Type )
  {
    this.Type = Type;

    bool Work = true;
    switch ( this.Type )
    {
      case ExplanationType.None:
      case ExplanationType.Length:
        Work = false;
        break;
    }

    if ( !Work )
      return;
  }

  public static ExplanationTypeData[] Lookup = new ExplanationTypeData[(int)ExplanationType.Length];
  private static bool HasInitialized = false;
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    HasInitialized = true;

    // None gets an entry too, while Length itself is left out, which matches the array size.
    for ( ExplanationType type = ExplanationType.None; type < ExplanationType.Length; type++ )
    {
      ExplanationTypeData data = new ExplanationTypeData( type );
      Lookup[(int)type] = data;
    }
  }
  public void ShowIfNoHasAlreadyBeenShown()
  {
    if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) return;
    // While either of these conducts is on, the popup is neither shown nor marked as explained.
    if ( World.Instance.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) ||
         World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) ) return;
    if ( World.Instance.AlreadyExplained.Contains( this.Type ) ) return;
    // The type is marked before the popup is shown. The localized text comes from keys made of
    // ExplanationHeader_ or ExplanationBody_ plus the enum name.
    World.Instance.AlreadyExplained.Add( this.Type );
    World.Instance.ExplanationTypes_SolarMonthExplained[(int)this.Type] = World.Instance.SolarMonths;
    Game.Instance.ShowPopup( Language.Current.GetValue( "ExplanationHeader_" + this.Type.ToString() ),
                             Language.Current.GetValue( "ExplanationBody_" + this.Type.ToString() ) );
  }
} //endofclass

public class ExplanationTypeLogEntry : ILogBookLineItem
{
  public ExplanationType Type;
  public float SolarMonth;

  private ExplanationTypeLogEntry() { }

  public ExplanationTypeLogEntry( ExplanationType Type )
  {
    this.Type = Type;
    this.SolarMonth = World.Instance.ExplanationTypes_SolarMonthExplained[(int)Type];
  }

  public float GetSolarMonth()
  {
    return this.SolarMonth;
  }
}
