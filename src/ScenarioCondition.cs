/*
 * Decides whether a battle objective is met and builds localized text showing what is still left
 * to do. It gets ships, kills, deliveries and withdrawal state from the current combat through
 * World.Instance. GetObjectiveString and GetIsFulfilled switch on the same condition type and lean
 * on the counting helpers below; each has a second switch that handles withdrawal once the first
 * switch breaks. GetCountOfShipsForThis can fill a static list of main enemy type names that
 * GetStringFromStringListOfMainTypes reads and then clears, so the count has to run right before
 * the text is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region Namespaces

#endregion

public class ScenarioCondition
{
    #region fields
    public ScenarioConditionType Type;
    public ShipType[] RelatedShipTypes;

    #endregion

    #region constructor
    /// <summary>
    /// Private so instances come only from Create, which sets Type; RelatedShipTypes stays null
    /// until it is assigned.
    /// </summary>
    ScenarioCondition()
    {
    }

    #endregion

    #region create
    static public ScenarioCondition Create(ScenarioConditionType Type)
    {
        return new ScenarioCondition() { Type = Type };
    }

    #endregion

    #region get the objective string
    /// <summary>
    /// Returns text for an unmet objective, or an empty string once the objective is met or there
    /// is nothing to show. For the kill types the count is taken with onlyMustBeMainRemainingType
    /// as the list flag, so main type names are collected only for the types whose text lists them.
    /// </summary>
    static public string GetObjectiveString(ScenarioConditionType Type, params ShipType[] RelatedShipTypes)
    {
        switch (Type)
        {
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible:
                {
                    CombatSide relatedSide = GetRelatedSide(Type, RelatedShipTypes);
                    bool onlyMustBeMainRemainingType = GetOnlyMustBeMainRemainingType(Type);
                    int count = GetCountOfShipsForThis(Type, onlyMustBeMainRemainingType, RelatedShipTypes);

                    // A positive count means enemies remain, so the kill text is shown with the
                    // count formatted with group separators, for example 1234 becomes 1,234 under
                    // an English culture.
                    if (count > 0) {
                        switch (Type) {
                            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillAllEnemies"), count.ToString("#,##0"));
                            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
                                // Reads the names the count call just collected and clears them,
                                // so this call has to stay after the count.
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillMainEnemies"), count.ToString("#,##0"), GetStringFromStringListOfMainTypes() );
                            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible:
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillAsManyMainEnemyShipsAsPossible"), count.ToString("#,##0"),
                                    GetStringFromStringListOfMainTypes(), World.Instance.CurrentCombat.NumberOfMainShipKillsAttributedToPlayer.ToString());
                            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillAllEnemiesOrWithdraw"), count.ToString("#,##0"));
                            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillMainEnemiesOrWithdraw"), count.ToString("#,##0"), GetStringFromStringListOfMainTypes());
                            case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
                                return string.Format(Language.Current.GetValue("ScenarioConditionType_KillAllEnemies"), count.ToString("#,##0"));
                            default:
                                return "??? " + Type;
                        }
                    } else {
                        // With no enemies left, the withdrawal variants break out to the second
                        // switch so the withdraw instruction can still be shown; the other kill
                        // types are met and show nothing.
                        if (Type != ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew
                             && Type != ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew)
                            return "";
                    }
                }
                break;
            case ScenarioConditionType.AbsenceOfShipType:
                {
                    // Counts every ship of the related types, captured or not; zero means the type
                    // is gone and no text is needed.
                    int count = GetCountOfRelatedShips(RelatedShipTypes);

                    if (count <= 0)
                        return "";

                    return string.Format(Language.Current.GetValue("ScenarioConditionType_KillMainEnemies"), count.ToString("#,##0"), GetStringFromArraysOfRelatedTypes(RelatedShipTypes));
                }
            case ScenarioConditionType.FirstShipOfTypeIsCaptured:
                {
                    // Only the first ship found of the related types decides the text; any later
                    // ships of those types are not looked at.
                    Ship firstRelatedShip = GetRelatedShip(RelatedShipTypes);
                    if (firstRelatedShip == null)
                        return "Missing Ship Type To Capture???";
                    if (firstRelatedShip.IsCaptured)
                        return "";

                    return string.Format(Language.Current.GetValue("ScenarioConditionType_CaptureThisShipType"), firstRelatedShip.Design.TypeData.Name);
                }
            case ScenarioConditionType.AllShipsOfTypeAreCapturedConsideredPartsOfWhole:
                {
                    Ship firstRelatedShip = GetRelatedShip(RelatedShipTypes);
                    if (firstRelatedShip == null)
                        return "Missing Ship Type To Capture???";
                    // Example: 2 captured and 3 uncaptured ships of the type give the format
                    // arguments 3 and 5, the uncaptured count and the total.
                    int capturedCount = GetCountOfCapturedRelatedShips(RelatedShipTypes);
                    int uncapturedCount = GetCountOfUnCapturedRelatedShips(RelatedShipTypes);

                    return string.Format(Language.Current.GetValue("ScenarioConditionType_AllShipsOfTypeAreCapturedConsideredPartsOfWhole"), firstRelatedShip.Design.TypeData.Name, uncapturedCount, uncapturedCount + capturedCount);
                }
            case ScenarioConditionType.DeliveriesMade:
                if (World.Instance.CurrentCombat.DeliveriesMade > 0)
                    return ""; //already fulfilled
                return Language.Current.GetValue("ScenarioConditionType_Deliveries");
            case ScenarioConditionType.PlayerWithdrew:
                return "";
            default:
                return "No GetObjectiveString entry for " + Type + "!";
        }
        // Reached only through a break from the first switch, which happens for the withdrawal
        // variants when no enemies remain.
        switch (Type) {
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                // Withdrawal counts as done only once the player is withdrawing and the turn
                // countdown has reached zero or below.
                if (World.Instance.CurrentCombat.IsPlayerWithdrawing && World.Instance.CurrentCombat.TurnsLeftUntilWithdrawSuccessful <= 0)
                    return ""; //already fulfilled
                return Language.Current.GetValue("ScenarioConditionType_Withdraw");
            default:
                return "";
        }
    }
    #endregion

    #region individual states

    public bool GetIsFulfilled(bool PartialFulfillmentIsOkay)
    {
        return GetIsFulfilled(Type, PartialFulfillmentIsOkay, RelatedShipTypes);
    }

    /// <summary>
    /// Checks the type's own goal first and returns true as soon as it is met; otherwise it falls
    /// through to the withdrawal checks and finally returns false. PartialFulfillmentIsOkay changes
    /// the result only for KillAsManyMainEnemyShipsAsPossible.
    /// </summary>
    static public bool GetIsFulfilled(ScenarioConditionType Type, bool PartialFulfillmentIsOkay, params ShipType[] RelatedShipTypes)
    {
        switch (Type)
        {
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible:
                {
                    CombatSide relatedSide = GetRelatedSide(Type, RelatedShipTypes);
                    bool onlyMustBeMainRemainingType = GetOnlyMustBeMainRemainingType(Type);
                    // Counts with the list flag off, so checking fulfillment never changes the
                    // names gathered for objective text. Whether only main ships count is read
                    // from the type inside GetCountOfShipsForThis.
                    int count = GetCountOfShipsForThis(Type, false, RelatedShipTypes);
                    // No enemies left meets each kill type at once, except
                    // KillAsManyMainEnemyShipsAsPossible, which also needs at least one main kill
                    // by the player; with none it goes on to the checks below.
                    if ( count <= 0 ) {
                        switch ( Type ) {
                            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible: {
                                if ( World.Instance.CurrentCombat.NumberOfMainShipKillsAttributedToPlayer > 0 )
                                    return true;
                                else
                                    break;
                            }
                            default:
                                return true;
                        }

                    }

                    //if partial fulfillment is okay, then just check for one
                    if ( PartialFulfillmentIsOkay ) {
                        // With enemies still present, a single main kill by the player is enough
                        // for KillAsManyMainEnemyShipsAsPossible when partial success is accepted.
                        switch ( Type ) {
                            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible: {
                                if ( World.Instance.CurrentCombat.NumberOfMainShipKillsAttributedToPlayer > 0 )
                                    return true;
                                break;
                            }
                            default:
                                break;
                        }
                    }
                }
                break;
            case ScenarioConditionType.AbsenceOfShipType:
                {
                    // Any ship of the related types on the field, captured or not, keeps this
                    // condition unmet.
                    Ship firstRelatedShip = GetRelatedShip(RelatedShipTypes);
                    if (firstRelatedShip == null)
                        return true;
                }
                break;
            case ScenarioConditionType.FirstShipOfTypeIsCaptured:
                {
                    Ship firstRelatedShip = GetRelatedShip(RelatedShipTypes);
                    // With no ship of the type present, the condition stays unmet instead of
                    // counting as captured.
                    if (firstRelatedShip == null)
                        break;
                    if (firstRelatedShip.IsCaptured)
                        return true;
                }
                break;
            case ScenarioConditionType.AllShipsOfTypeAreCapturedConsideredPartsOfWhole:
                {
                    // Needs at least one captured ship and none uncaptured, so a battle with no
                    // ships of the type at all stays unmet. Example: 4 captured and 0 uncaptured
                    // is met; 4 captured and 1 uncaptured is not.
                    int capturedCount = GetCountOfCapturedRelatedShips(RelatedShipTypes);
                    if (capturedCount <= 0)
                        break;
                    int uncapturedCount = GetCountOfUnCapturedRelatedShips(RelatedShipTypes);
                    if (uncapturedCount <= 0)
                        return true;
                }
                break;
            case ScenarioConditionType.DeliveriesMade:
                if (World.Instance.CurrentCombat.DeliveriesMade > 0)
                    return true;
                break;
            default:
                break;
        }
        // Runs for every type whose first case did not return, so the kill-or-withdraw types can
        // be met by a finished withdrawal even while enemies remain.
        switch (Type) {
            case ScenarioConditionType.PlayerWithdrew:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                if (World.Instance.CurrentCombat.IsPlayerWithdrawing && World.Instance.CurrentCombat.TurnsLeftUntilWithdrawSuccessful <= 0)
                    return true;
                break;
            case ScenarioConditionType.PlayerWithdrewWithoutDestroyingAtLeastOneMainEnemyShip:
                // Met only when the withdrawal has finished and the player has no main kills; a
                // single main kill keeps it unmet.
                if (World.Instance.CurrentCombat.IsPlayerWithdrawing && World.Instance.CurrentCombat.TurnsLeftUntilWithdrawSuccessful <= 0
                    && World.Instance.CurrentCombat.NumberOfMainShipKillsAttributedToPlayer <= 0)                
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// True for the types that require only the main enemy ships to be gone. This choice decides
    /// which ships GetCountOfShipsForThis counts and whether spawners are added.
    /// </summary>
    static public bool GetOnlyMustBeMainRemainingType(ScenarioConditionType Type) {
        switch (Type) {
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible:
                return true;
            default: return false;
        }
    }


    /// <summary>
    /// Gives the side whose enemies are counted: the player's side for the kill types, the side of
    /// the first related ship for AbsenceOfEnemiesToFirstShipOfType, and null otherwise, which
    /// makes GetCountOfShipsForThis return 0.
    /// </summary>
    static public CombatSide GetRelatedSide(ScenarioConditionType Type, params ShipType[] RelatedShipTypes)
    {
        switch (Type) {
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                return World.Instance.CurrentCombat.GetPlayerSide();
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.KillAsManyMainEnemyShipsAsPossible:
                return World.Instance.CurrentCombat.GetPlayerSide();
            case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
                {
                    var relatedShip = GetRelatedShip(RelatedShipTypes);
                    if (relatedShip != null)
                        return relatedShip.Side;
                    // With no related ship on the field the count becomes 0, so
                    // AbsenceOfEnemiesToFirstShipOfType then counts as met.
                    return null;
                }
            default:
                return null;
        }
    }
    #endregion

    #region related ship types stuff
    /// <summary>
    /// Joins the display names of the given types with a comma and a space, so two types give their
    /// two names separated by ", "; an empty array gives "X".
    /// </summary>
    static public string GetStringFromArraysOfRelatedTypes(ShipType[] Types) {
        if (Types.Length == 0)
            return "X";
        string toReturn = "";
        for (int i = 0; i < Types.Length; i++ ) {
            if (i > 0) toReturn += ", ";
            ShipType Type = Types[i];
            toReturn += Type.GetData().Name;
        }
        return toReturn;
    }
    /// <summary>
    /// Static scratch list of main enemy type names. It is filled by GetCountOfShipsForThis when
    /// asked and emptied by the read below; every caller shares it.
    /// </summary>
    static List<string> StringListOfMainTypes = new List<string>();
    static public string GetStringFromStringListOfMainTypes() {
        if (StringListOfMainTypes.Count == 0)
            return "X";
        string toReturn = "";
        for (int i = 0; i < StringListOfMainTypes.Count; i++) {
            if (i > 0) toReturn += ", ";
            string typeName = StringListOfMainTypes[i];
            toReturn += typeName;
        }
        // Clearing after the read means a second call with no new count in between returns "X".
        StringListOfMainTypes.Clear();
        return toReturn;
    }

    /// <summary>
    /// Counts the hostile ships the type's goal still requires dealing with. When every hostile
    /// ship counts, it also adds hostile spawners that still have living squadrons. The list is
    /// cleared on entry even when WriteStringListOfMainTypes is false. Example: three hostile
    /// ships, one of them a seeding turret, plus one qualifying spawner give 2 + 1 = 3.
    /// </summary>
    static public int GetCountOfShipsForThis(ScenarioConditionType Type, bool WriteStringListOfMainTypes, params ShipType[] RelatedShipTypes) {
        StringListOfMainTypes.Clear();
        CombatSide relatedSide = GetRelatedSide(Type, RelatedShipTypes);
        bool onlyMustBeMainRemainingType = GetOnlyMustBeMainRemainingType(Type);
        if (relatedSide == null)
            return 0;

        int count = World.Instance.CurrentCombat.GetCountOfShipsMatching( ship => {
            if (ship.Design.TypeData.TurretWithSeedingFrequency > 0) return false; //tiny satellites don't count

            if (!ship.Side.GetIsHostileTowards(relatedSide)) return false; //not to me

            if (ship.Design.TypeData.NobodyEverAutoTargets) return false;//probably unkillable, like an NPC we're defending

            if (onlyMustBeMainRemainingType && ship.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes.Length == 0) return false; //it was a surplus ship we don't need to worry about

            // A damage-immune ship counts only while it holds at least one squadron with units
            // left, and never when it deploys its squadrons instantly.
            if ( ship.Design.TypeData.ImmuneToAllDamage) {
                if ( ship.Design.TypeData.InstantlyDeploysSquadrons ) return false;

                //else, we need to check all the squadrons to see if any of them are still alive
                bool hasAnySquadronsLeft = false;
                for (int i = 0; i < ship.Squadrons.Count; i++) {
                    Squadron squad = ship.Squadrons[i];
                    if (squad.CurrentCount <= 0) continue;
                    hasAnySquadronsLeft = true; //just need one because this ship *must* be killed in the endgame
                    break;
                }
                if (!hasAnySquadronsLeft) return false; //already dead, no need to kill it!
            }

            // Each main type name is added once, so ten counted ships sharing one name add it a
            // single time.
            if ( WriteStringListOfMainTypes && ship.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes.Length > 0 ) {
                if ( !StringListOfMainTypes.Contains( ship.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes ) )
                    StringListOfMainTypes.Add( ship.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes );
            }

            return true;
        } );

        // Spawners are added only when every hostile ship counts; the main-only types skip them.
        if ( !onlyMustBeMainRemainingType ) {
            relatedSide.DoForSpawnersThatAreHostileToMe( spawner => {
                // Spawners marked as a main type and spawners that deploy squadrons instantly add
                // nothing here.
                if ( spawner.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes.Length > 0 ) return;

                if ( spawner.Design.TypeData.InstantlyDeploysSquadrons ) return;

                //count it only while any of its squadrons are still alive
                for ( int i = 0; i < spawner.Squadrons.Count; i++ ) {
                    Squadron squad = spawner.Squadrons[i];
                    if ( squad.CurrentCount <= 0 ) continue;

                    // Adds one per spawner however many squadrons are alive, because the loop
                    // returns after the first living one.
                    count++;
                    if (WriteStringListOfMainTypes && !StringListOfMainTypes.Contains(Language.Current.GetValue("MainEnemyShip_OtherSpawner")))
                        StringListOfMainTypes.Add(Language.Current.GetValue("MainEnemyShip_OtherSpawner"));
                    return;
                }
            } );
        }
        return count;
    }
    
    /// <summary>
    /// Returns the first ship in the combat whose type is in the list, captured or not; callers
    /// treat a null result as no such ship.
    /// </summary>
    static Ship GetRelatedShip(ShipType[] RelatedShipTypes)
    {
        Ship firstRelatedShip = World.Instance.CurrentCombat.GetFirstShipMatching(ship => {
            if (!RelatedShipTypes.Contains(ship.Design.TypeData.Type)) return false;
            return true;
        }); 
        return firstRelatedShip;
    }

    static public int GetCountOfRelatedShips(params ShipType[] RelatedShipTypes)
    {
        int count = World.Instance.CurrentCombat.GetCountOfShipsMatching(ship => {
            if (!RelatedShipTypes.Contains(ship.Design.TypeData.Type)) return false;
            return true;
        }); 
        return count;
    }
    /// <summary>
    /// The captured and uncaptured counts split the same set of related ships, so their sum is the
    /// total number of those ships.
    /// </summary>
    static public int GetCountOfCapturedRelatedShips(params ShipType[] RelatedShipTypes)
    {
        int count = World.Instance.CurrentCombat.GetCountOfShipsMatching(ship => {
            if (!ship.IsCaptured) return false;
            if (!RelatedShipTypes.Contains(ship.Design.TypeData.Type)) return false;
            return true;
        }); 
        return count;
    }
    static public int GetCountOfUnCapturedRelatedShips(params ShipType[] RelatedShipTypes)
    {
        int count = World.Instance.CurrentCombat.GetCountOfShipsMatching(ship => {
            if (ship.IsCaptured) return false;
            if (!RelatedShipTypes.Contains(ship.Design.TypeData.Type)) return false;
            return true;
        }); 
        return count;
    }
    #endregion
}
