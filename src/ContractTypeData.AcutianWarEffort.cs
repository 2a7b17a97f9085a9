/*
 * Finds a race for helping the Acutian war effort: one at war with the Acutians in either
 * direction, and not Andor, the Federation, Andor's ally, at war with Andor or protected by Andor.
 */
using UnityEngine;
public partial class ContractTypeData
{
    private static RaceState Helper_GetValidTargetForHelpAcutianWarEffort()
    {
        RaceState foundItem = null;
        World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
        {
            // The null check keeps the first match the callback sees; the method returns null if
            // none qualifies.
            if (foundItem == null && Helper_GetIsValidTargetForHelpAcutianWarEffort(race)) foundItem = race;
        });
        return foundItem;
    }
    public static bool Helper_GetIsValidTargetForHelpAcutianWarEffort(RaceState race)
    {
        if(race.TypeData.Type == RaceType.Andor)
            return false;
        if(race.CurrentAlliance == AllianceType.Federation)
            return false;
        // The None check stops two unallied races counting as allies.
        if(race.CurrentAlliance != AllianceType.None && race.CurrentAlliance == RaceType.Andor.GetData().State.CurrentAlliance)
            return false;
        if(RaceType.Acutian.GetData().State.GetIsAttacking(race) == false && race.GetIsAttacking(RaceType.Acutian.GetData().State) == false)
            return false;
        if(race.GetIsAttacking(RaceType.Andor.GetData().State) || RaceType.Andor.GetData().State.GetIsAttacking(race))
            return false;
        if(RaceType.Andor.GetData().State.GetMustBeFriendlyTowards(race.TypeData.Type))
            return false;
        return true;
    }
}
