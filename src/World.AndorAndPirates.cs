/*
 * Gathers world-wide helpers for a partial World class: the seat counts of the Andor parliament
 * and the ruling party derived from them, two-way mappings between contract categories and party
 * or industry enums, pirate and mercenary race picks, capped history graphs, notification and
 * narrative queues, trade-route checks and the node lists. Most queries walk nodes, planets or
 * races through DoForNodesMeeting, DoForPlanets or DoForRacesMeeting with a delegate that writes
 * into a captured local. Several methods fill static scratch lists shared across calls, so a list
 * handed back by one call is cleared or refilled by the next call that uses it. Random picks draw
 * from Configuration.PermanentRandom unless a generator is passed in.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class World
{
    /// <summary>
    /// Shared stopwatch set; UpdateAllCurrentlyUnderAttackValues starts and stops a named sample on
    /// it only when DoProfilingLevel reaches BasicPerStepStuff.
    /// </summary>
    public static readonly ZenmevelProfilingStopwatchSet ProfilingStopwatchSet = ZenmevelProfilingStopwatchSet.Create();
    /// <summary>
    /// Read by UpdateAllCurrentlyUnderAttackValues to decide whether to record a profiling sample;
    /// being static readonly, it cannot change while the game runs.
    /// </summary>
    internal static readonly ProfilingLevel DoProfilingLevel = ProfilingLevel.None;

    #region Shared Lists
        /// <summary>
        /// Static scratch lists named after the methods that use them; being static, they are
        /// shared by every World instance and every call, so a method that returns one hands back
        /// storage that a later call will clear.
        /// </summary>
        private static List<RaceType> workingRaceTypes = new List<RaceType>();
        private static readonly List<RaceType> tempStatic_GetRandomSpacefaringPotentialPiraticalRace = new List<RaceType>();
        private static readonly List<MetaMapNode> tempStatic_GetNodesMeeting = new List<MetaMapNode>();
        private static readonly List<Alien> tempStatic_GetBleaterFor = new List<Alien>();
        /// <summary>
        /// Filled by GetRandomPirateRace and also by GetMercenaryEligibleRaces, which returns it
        /// directly; calling either one overwrites what the other left in it.
        /// </summary>
        private static readonly List<RaceType> tempList_GetRandomPirateRace = new List<RaceType>();
        /// <summary>
        /// Holds candidate parties in KillRandomAndorParliamentMember, first those that may lose a
        /// seat and then those that may gain one.
        /// </summary>
        private static readonly List<AndorPartyType> tempStatic_KillRandomAndorParliamentMember = new List<AndorPartyType>();

        /// <summary>
        /// Visits every planet and sets a captured flag when any planet reports the building,
        /// passing IncludeUnderConstruction straight to DoesPlanetHaveBuilding. There is no early
        /// exit, so every planet is checked even after a match.
        /// </summary>
        public bool GetBuildingExistsOrIsUnderConstructionAnywhere(NodeBuildingType BuildingType, bool IncludeUnderConstruction)
        {
            bool foundIt = false;
            DoForPlanets(delegate(MetaMapNode node)
            {
                if (node.DoesPlanetHaveBuilding(BuildingType, IncludeUnderConstruction))
                    foundIt = true;
            });
            return foundIt;
        }
        /// <summary>
        /// Collects races that are both piratical and spacefaring, then picks one at random with
        /// PermanentRandom, drawing an index between 0 and the candidate count; returns
        /// RaceType.None when no race qualifies.
        /// </summary>
        public RaceType GetRandomPirateRace()
        {
            tempList_GetRandomPirateRace.Clear();
            DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData.IsNotPiratical)
                    return;
                if (race.IsNotSpacefaring)
                    return;
                tempList_GetRandomPirateRace.Add(race.TypeData.Type);
            });
            if (tempList_GetRandomPirateRace.Count <= 0)
                return RaceType.None;
            RaceType type = tempList_GetRandomPirateRace[Configuration.PermanentRandom.Next(0, tempList_GetRandomPirateRace.Count)];
            // Cleared after the pick so the shared list does not keep the candidates until the
            // next call.
            tempList_GetRandomPirateRace.Clear();
            return type;
        }
    #endregion

    #region Custom Accessors

    /// <summary>
    /// Picks the party with the most seats as ruling party, ignoring parties with zero or fewer
    /// seats. On a tie the earlier type in enum order wins, because only a strictly larger count
    /// replaces bestType; e.g. Roboticists 80 and a later party 80 leaves Roboticists. If no party
    /// has seats, _AndorRulingParty becomes None and AndorRulingParty then falls back to the
    /// speakers.
    /// </summary>
    public void CheckForAndorRulingPartyChange()
    {
        AndorPartyType bestType = AndorPartyType.None;
        // Covers each party value from Roboticists up to but not including Length.
        for (AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type = type + 1)
        {
            if (AndorParliament[type] <= 0)
                continue;
            if (bestType == AndorPartyType.None || AndorParliament[bestType] < AndorParliament[type])
                bestType = type;
        }
        _AndorRulingParty = bestType;
    }
    /// <summary>
    /// Only the thirteen Political_AndorParty categories map to a party; any other category yields
    /// None, which GetCanAndorContractCategoryBeDone treats as having no party requirement. Gives
    /// the same answers as GetAndorPartyForContractCategory.
    /// </summary>
    public AndorPartyType GetRequiredAndorRulingPartyForContractCategory(ContractCategory Category)
    {
        switch (Category)
        {
            case ContractCategory.Political_AndorParty_Abstainers: return AndorPartyType.Abstainers;
            case ContractCategory.Political_AndorParty_Criminologists: return AndorPartyType.Criminologists;
            case ContractCategory.Political_AndorParty_Economists: return AndorPartyType.Economists;
            case ContractCategory.Political_AndorParty_Environmentalists: return AndorPartyType.Environmentalists;
            case ContractCategory.Political_AndorParty_Federationists: return AndorPartyType.Federationists;
            case ContractCategory.Political_AndorParty_Pacifiers: return AndorPartyType.Pacifiers;
            case ContractCategory.Political_AndorParty_Peacebrokers: return AndorPartyType.Peacebrokers;
            case ContractCategory.Political_AndorParty_Pharmacists: return AndorPartyType.Pharmacists;
            case ContractCategory.Political_AndorParty_Pluralists: return AndorPartyType.Pluralists;
            case ContractCategory.Political_AndorParty_Roboticists: return AndorPartyType.Roboticists;
            case ContractCategory.Political_AndorParty_Samaritans: return AndorPartyType.Samaritans;
            case ContractCategory.Political_AndorParty_Technologists: return AndorPartyType.Technologists;
            case ContractCategory.Political_AndorParty_TradeUnion: return AndorPartyType.TradeUnion;
            default: return AndorPartyType.None;
        }
    }
    /// <summary>
    /// A category with no required party can be done at once; otherwise the required party must
    /// equal AndorRulingParty, read from World.Instance rather than from this object, which falls
    /// back to a speaker's party or Abstainers when no ruling party is stored.
    /// </summary>
    public bool GetCanAndorContractCategoryBeDone(ContractCategory Category)
    {
        AndorPartyType type = GetRequiredAndorRulingPartyForContractCategory(Category);
        if (type == AndorPartyType.None)
            return true;
        return World.Instance.AndorRulingParty == type;
    }
    /// <summary>
    /// Moves one seat: a random party holding more than 20 seats loses one, then a random party
    /// with at least one seat, possibly the same one, gains one, so the total seat count is
    /// unchanged. If no party has more than 20 seats, nothing happens. Example: seats 21, 20 and 5
    /// leave only the first party able to lose; after it drops to 20, any of the three can gain.
    /// </summary>
    public void KillRandomAndorParliamentMember()
    {
        tempStatic_KillRandomAndorParliamentMember.Clear();
        for (AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type = type + 1)
        {
            // Parties at 20 seats or fewer are protected from losing a seat here.
            if (AndorParliament[type] <= 20)
                continue;
            tempStatic_KillRandomAndorParliamentMember.Add(type);
        }
        if (tempStatic_KillRandomAndorParliamentMember.Count <= 0)
            return;
        AndorPartyType losingType = tempStatic_KillRandomAndorParliamentMember[Configuration.PermanentRandom.Next(0, tempStatic_KillRandomAndorParliamentMember.Count)];
        AndorParliament[losingType]--;
        // The same scratch list is reused for the gaining candidates, so it has to be cleared
        // between the two passes.
        tempStatic_KillRandomAndorParliamentMember.Clear();
        for (AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type = type + 1)
        {
            if (AndorParliament[type] <= 0)
                continue;
            tempStatic_KillRandomAndorParliamentMember.Add(type);
        }
        // Cannot be empty once a loser was found, since the loser still holds at least 20 seats.
        if (tempStatic_KillRandomAndorParliamentMember.Count <= 0)
            return;
        AndorPartyType gainingType = tempStatic_KillRandomAndorParliamentMember[Configuration.PermanentRandom.Next(0, tempStatic_KillRandomAndorParliamentMember.Count)];
        AndorParliament[gainingType]++;
    }
    /// <summary>
    /// Maps each of the seventeen Acutian industries to its Political_Acutian contract category;
    /// GetAcutianIndustryTypeForContractCategory is the inverse, so a new industry needs a case in
    /// both switches.
    /// </summary>
    public ContractCategory GetContractCategoryForAcutianIndustry(AcutianIndustryType Type)
    {
        switch (Type)
        {
            case AcutianIndustryType.Arts: return ContractCategory.Political_Acutian_Arts;
            case AcutianIndustryType.Communications: return ContractCategory.Political_Acutian_Communications;
            case AcutianIndustryType.Construction: return ContractCategory.Political_Acutian_Construction;
            case AcutianIndustryType.Defense: return ContractCategory.Political_Acutian_Defense;
            case AcutianIndustryType.Entertainment: return ContractCategory.Political_Acutian_Entertainment;
            case AcutianIndustryType.Finance: return ContractCategory.Political_Acutian_Finance;
            case AcutianIndustryType.Insurance: return ContractCategory.Political_Acutian_Insurance;
            case AcutianIndustryType.Mining: return ContractCategory.Political_Acutian_Mining;
            case AcutianIndustryType.PublicUtilities: return ContractCategory.Political_Acutian_PublicUtilities;
            case AcutianIndustryType.RealEstate: return ContractCategory.Political_Acutian_RealEstate;
            case AcutianIndustryType.RetailTrade: return ContractCategory.Political_Acutian_RetailTrade;
            case AcutianIndustryType.Scientific: return ContractCategory.Political_Acutian_Scientific;
            case AcutianIndustryType.Services: return ContractCategory.Political_Acutian_Services;
            case AcutianIndustryType.Technical: return ContractCategory.Political_Acutian_Technical;
            case AcutianIndustryType.Transportation: return ContractCategory.Political_Acutian_Transportation;
            case AcutianIndustryType.WasteManagement: return ContractCategory.Political_Acutian_WasteManagement;
            case AcutianIndustryType.WholesaleTrade: return ContractCategory.Political_Acutian_WholesaleTrade;
            default: return ContractCategory.None;
        }
    }
    /// <summary>
    /// Inverse of GetContractCategoryForAcutianIndustry; categories outside the Acutian group give
    /// AcutianIndustryType.None.
    /// </summary>
    public AcutianIndustryType GetAcutianIndustryTypeForContractCategory(ContractCategory Category)
    {
        switch (Category)
        {
            case ContractCategory.Political_Acutian_Arts: return AcutianIndustryType.Arts;
            case ContractCategory.Political_Acutian_Communications: return AcutianIndustryType.Communications;
            case ContractCategory.Political_Acutian_Construction: return AcutianIndustryType.Construction;
            case ContractCategory.Political_Acutian_Defense: return AcutianIndustryType.Defense;
            case ContractCategory.Political_Acutian_Entertainment: return AcutianIndustryType.Entertainment;
            case ContractCategory.Political_Acutian_Finance: return AcutianIndustryType.Finance;
            case ContractCategory.Political_Acutian_Insurance: return AcutianIndustryType.Insurance;
            case ContractCategory.Political_Acutian_Mining: return AcutianIndustryType.Mining;
            case ContractCategory.Political_Acutian_PublicUtilities: return AcutianIndustryType.PublicUtilities;
            case ContractCategory.Political_Acutian_RealEstate: return AcutianIndustryType.RealEstate;
            case ContractCategory.Political_Acutian_RetailTrade: return AcutianIndustryType.RetailTrade;
            case ContractCategory.Political_Acutian_Scientific: return AcutianIndustryType.Scientific;
            case ContractCategory.Political_Acutian_Services: return AcutianIndustryType.Services;
            case ContractCategory.Political_Acutian_Technical: return AcutianIndustryType.Technical;
            case ContractCategory.Political_Acutian_Transportation: return AcutianIndustryType.Transportation;
            case ContractCategory.Political_Acutian_WasteManagement: return AcutianIndustryType.WasteManagement;
            case ContractCategory.Political_Acutian_WholesaleTrade: return AcutianIndustryType.WholesaleTrade;
            default: return AcutianIndustryType.None;
        }
    }
    /// <summary>
    /// Party to contract category, reversed by GetAndorPartyForContractCategory; any party without
    /// a case, including None, gives ContractCategory.None.
    /// </summary>
    public ContractCategory GetContractCategoryForAndorParty(AndorPartyType Type)
    {
        switch (Type)
        {
            case AndorPartyType.Abstainers: return ContractCategory.Political_AndorParty_Abstainers;
            case AndorPartyType.Criminologists: return ContractCategory.Political_AndorParty_Criminologists;
            case AndorPartyType.Economists: return ContractCategory.Political_AndorParty_Economists;
            case AndorPartyType.Environmentalists: return ContractCategory.Political_AndorParty_Environmentalists;
            case AndorPartyType.Federationists: return ContractCategory.Political_AndorParty_Federationists;
            case AndorPartyType.Pacifiers: return ContractCategory.Political_AndorParty_Pacifiers;
            case AndorPartyType.Peacebrokers: return ContractCategory.Political_AndorParty_Peacebrokers;
            case AndorPartyType.Pharmacists: return ContractCategory.Political_AndorParty_Pharmacists;
            case AndorPartyType.Pluralists: return ContractCategory.Political_AndorParty_Pluralists;
            case AndorPartyType.Roboticists: return ContractCategory.Political_AndorParty_Roboticists;
            case AndorPartyType.Samaritans: return ContractCategory.Political_AndorParty_Samaritans;
            case AndorPartyType.Technologists: return ContractCategory.Political_AndorParty_Technologists;
            case AndorPartyType.TradeUnion: return ContractCategory.Political_AndorParty_TradeUnion;
            default: return ContractCategory.None;
        }
    }
    /// <summary>
    /// Same mapping as GetRequiredAndorRulingPartyForContractCategory; both switches have to stay
    /// in step with GetContractCategoryForAndorParty.
    /// </summary>
    public AndorPartyType GetAndorPartyForContractCategory(ContractCategory Type)
    {
        switch (Type)
        {
            case ContractCategory.Political_AndorParty_Abstainers: return AndorPartyType.Abstainers;
            case ContractCategory.Political_AndorParty_Criminologists: return AndorPartyType.Criminologists;
            case ContractCategory.Political_AndorParty_Economists: return AndorPartyType.Economists;
            case ContractCategory.Political_AndorParty_Environmentalists: return AndorPartyType.Environmentalists;
            case ContractCategory.Political_AndorParty_Federationists: return AndorPartyType.Federationists;
            case ContractCategory.Political_AndorParty_Pacifiers: return AndorPartyType.Pacifiers;
            case ContractCategory.Political_AndorParty_Peacebrokers: return AndorPartyType.Peacebrokers;
            case ContractCategory.Political_AndorParty_Pharmacists: return AndorPartyType.Pharmacists;
            case ContractCategory.Political_AndorParty_Pluralists: return AndorPartyType.Pluralists;
            case ContractCategory.Political_AndorParty_Roboticists: return AndorPartyType.Roboticists;
            case ContractCategory.Political_AndorParty_Samaritans: return AndorPartyType.Samaritans;
            case ContractCategory.Political_AndorParty_Technologists: return AndorPartyType.Technologists;
            case ContractCategory.Political_AndorParty_TradeUnion: return AndorPartyType.TradeUnion;
            default: return AndorPartyType.None;
        }
    }
    /// <summary>
    /// One terraforming kit building for each of eight races, the same eight as in
    /// GetScaredOfFederationBuildingForRace; any other race, including None, gets
    /// NodeBuildingType.None.
    /// </summary>
    public NodeBuildingType GetTerraformingKitForRace(RaceType Race)
    {
        switch (Race)
        {
            case RaceType.Acutian: return NodeBuildingType.TerraformingKit_Acutian;
            case RaceType.Andor: return NodeBuildingType.TerraformingKit_Andor;
            case RaceType.Boarine: return NodeBuildingType.TerraformingKit_Boarine;
            case RaceType.Burlust: return NodeBuildingType.TerraformingKit_Burlust;
            case RaceType.Evuck: return NodeBuildingType.TerraformingKit_Evuck;
            case RaceType.Peltian: return NodeBuildingType.TerraformingKit_Peltian;
            case RaceType.Skylaxian: return NodeBuildingType.TerraformingKit_Skylaxian;
            case RaceType.Thoraxian: return NodeBuildingType.TerraformingKit_Thoraxian;
            default: return NodeBuildingType.None;
        }
    }
    /// <summary>
    /// Picks a building per race for the same eight races as the kit mapping above; unlisted races
    /// give NodeBuildingType.None.
    /// </summary>
    public NodeBuildingType GetScaredOfFederationBuildingForRace(RaceType Race)
    {
        switch (Race)
        {
            case RaceType.Acutian: return NodeBuildingType.AcutianWarFactory;
            case RaceType.Andor: return NodeBuildingType.AndorAssemblyLine;
            case RaceType.Boarine: return NodeBuildingType.BoarineFoundry;
            case RaceType.Burlust: return NodeBuildingType.BurlustWarIncubator;
            case RaceType.Evuck: return NodeBuildingType.EvuckCrystalCity;
            case RaceType.Peltian: return NodeBuildingType.PeltianSuperBreeder;
            case RaceType.Skylaxian: return NodeBuildingType.SkylaxianArmory;
            case RaceType.Thoraxian: return NodeBuildingType.ThoraxianDeepTunnels;
            default: return NodeBuildingType.None;
        }
    }
    #endregion //End of the custom Accessors section  
    #region Andor Parliament Code
    /// <summary>
    /// Seats a parliament of 400: six distinct parties are drawn without replacement, each gets 30
    /// seats and a new Andor speaker alien, then the remaining 400 - 30 × 6 = 220 seats go one at a
    /// time to a random speaker's party. Parties not drawn keep whatever count they had. The loop
    /// runs on AndorPartySpeakers.Count, so speakers already in the list count toward the six.
    /// </summary>
    public void DoInitialAndorParliamentSetup()
    {
        // Each party goes into the bag once with weight 1, and drawing without replacement keeps
        // the six chosen parties distinct.
        ZenmevelRandomDrawBag<AndorPartyType> types = ZenmevelRandomDrawBag<AndorPartyType>.Create();
        for (AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type = type + 1)
            types.AddItem(type, 1);
        int amountEach = 30;
        while (AndorPartySpeakers.Count < 6)
        {
            AndorPartyType type = types.PickRandomItemAndDoNotReplace(Configuration.PermanentRandom);
            AndorParliament[type] = amountEach;
            // Each speaker is created for the Andor race on the planet returned by the Andor
            // state's GetMostCompatibleOwnedPlanet.
            Alien newgie = Alien.CreateNewOnServerOnly(RaceType.Andor, RaceType.Andor.GetData().State.GetMostCompatibleOwnedPlanet());
            newgie.AndorIsSpeakerFor = type;
            AndorPartySpeakers.Add(newgie);
        }
        // With six speakers this is 400 - 180 = 220 seats left to hand out.
        int remainder = 400 - (amountEach * AndorPartySpeakers.Count);
        for (int i = 0; i < remainder; i++)
        {
            // Picking a speaker rather than a party limits the extra seats to parties that have a
            // speaker, each with equal odds per seat.
            AndorPartyType type = AndorPartySpeakers[Configuration.PermanentRandom.Next(0, AndorPartySpeakers.Count)].AndorIsSpeakerFor;
            AndorParliament[type]++;
        }
    }
    /// <summary>
    /// Handed back to callers directly, so a result stays valid only until the next call to
    /// GetAndorPartiesSortedBySize.
    /// </summary>
    private static readonly List<AndorPartyType> tempStatic_GetAndorPartiesSortedBySize = new List<AndorPartyType>();
    /// <summary>
    /// Lists the parties that hold at least one seat, largest first. List.Sort is not stable, so
    /// parties with equal seat counts come out in no fixed order.
    /// </summary>
    public List<AndorPartyType> GetAndorPartiesSortedBySize()
    {
        tempStatic_GetAndorPartiesSortedBySize.Clear();
        for (AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type = type + 1)
            if (AndorParliament[type] > 0)
                tempStatic_GetAndorPartiesSortedBySize.Add(type);
        tempStatic_GetAndorPartiesSortedBySize.Sort(delegate(AndorPartyType Left, AndorPartyType Right)
        {
            //backwards, sorted biggest first
            return AndorParliament[Right].CompareTo(AndorParliament[Left]);
        }
        );
        return tempStatic_GetAndorPartiesSortedBySize;
    }
    #endregion
    #region History Graphs
    /// <summary>
    /// Appends one point per graph type to both the player and the pirate histories and caps each
    /// history at 3000 points by dropping the oldest. The player points are fixed values of 10, 10
    /// and 1, while the pirate points are summed from the armadas of pirate fleet nodes.
    /// </summary>
    public void RecordHistoricalData()
    {
        HistoricalPlayerShipsData[FleetGraphWindowDisplayType.EffectivePower].Add(HistoricalDataPoint.Create(10));
        HistoricalPlayerShipsData[FleetGraphWindowDisplayType.BasePower].Add(HistoricalDataPoint.Create(10));
        HistoricalPlayerShipsData[FleetGraphWindowDisplayType.ArmadaCount].Add(HistoricalDataPoint.Create(1));
        // RemoveAt(0) in a loop drops the oldest entries first, so once a series holds 3000 points
        // each new point shifts the window by one.
        for (FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; type < FleetGraphWindowDisplayType.Length; type = type + 1)
        {
            while (HistoricalPlayerShipsData[type].Count > 3000)
                HistoricalPlayerShipsData[type].RemoveAt(0);
        }
        
        ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<int> shipsByScale = new ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<int>(FleetGraphWindowDisplayType.Length);
        // Sums the armadas of every pirate fleet node. ArmadaCount counts those armadas.
        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            if (!node.TypeData.IsPirateFleet)
                return;
            for (int i = 0; i < node.DefenseArmadas.Count; i++)
            {
                // EffectivePower adds each armada's computed power level, while BasePower adds its
                // stored base level.
                shipsByScale[FleetGraphWindowDisplayType.EffectivePower] += node.DefenseArmadas[i].GetEffectivePowerLevel();
                shipsByScale[FleetGraphWindowDisplayType.BasePower] += node.DefenseArmadas[i].BasePowerLevel;
                shipsByScale[FleetGraphWindowDisplayType.ArmadaCount]++;
            }
        }
        );
        for (FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; type < FleetGraphWindowDisplayType.Length; type = type + 1)
        {
            // Pirate series get the summed totals and are capped at 3000 points in the same way as
            // the player series.
            HistoricalPirateShipsData[type].Add(HistoricalDataPoint.Create(shipsByScale[type]));
            while (HistoricalPirateShipsData[type].Count > 3000)
                HistoricalPirateShipsData[type].RemoveAt(0);
        }
    }
    #endregion History Graphs
    /// <summary>
    /// Walks every race and increments a captured counter for each one whose IsSpacefaring is set.
    /// </summary>
    public int GetNumberOfSpacefaringRaces()
    {
        int result = 0;
        DoForRacesMeeting(null, delegate(RaceState Race)
        {
            if (Race.IsSpacefaring)
                result++;
        }
        );
        return result;
    }

    /// <summary>
    /// Gives each side a power of 1, scaled by its own random factor between 0.8 and 1.2 unless
    /// SuppressRandom is set, and reports an outcome only for the stronger side. Equal powers,
    /// which is what SuppressRandom yields, give 0 to both.
    /// </summary>
    public void Helper_DoAutoResolveSingleRound(bool SuppressRandom, ShipDesign Left, PilotType LeftPilot, int LeftHullLost,
                                                ShipDesign Right, PilotType RightPilot, int RightHullLost,
                                                out float LeftOutcome, out float RightOutcome)
    {
        float LeftBase = 1f;
        float RightBase = 1f;
        float leftPower = LeftBase;
        // Each side draws separately, so the two factors usually differ when randomness is on.
        if (!SuppressRandom)
            leftPower = leftPower * Configuration.PermanentRandom.NextFloat(0.8f, 1.2f);
        float rightPower = RightBase;
        if (!SuppressRandom)
            rightPower = rightPower * Configuration.PermanentRandom.NextFloat(0.8f, 1.2f);

        // Each side's share of the combined power. The stronger side's outcome is one minus its
        // own share, so it always stays below 0.5. Example: left 1.1 and right 0.9 give leftShare
        // 0.55 and LeftOutcome 0.45, while RightOutcome is 0.
        float leftShare = leftPower / (leftPower + rightPower);
        float rightShare = rightPower / (leftPower + rightPower);
        // Exact float equality; with SuppressRandom both powers stay at 1f, so this branch is
        // taken.
        if (leftPower == rightPower)
        {
            LeftOutcome = 0;
            RightOutcome = 0;
        }
        else if (leftPower > rightPower)
        {
            RightOutcome = 0;
            LeftOutcome = 1 - leftShare;
        }
        else
        {
            LeftOutcome = 0;
            RightOutcome = 1 - rightShare;
        }
    }


    #region Control

    /// <summary>
    /// Does nothing when no forced-fight contract is set. Otherwise it can show the got-away popup
    /// with the reason appended under the body in a colour tag, then clears
    /// PlayerMustFight_Contract, which also makes PlayerIsInDispatch false.
    /// </summary>
    public void ClearMustFightNodeAndContract(bool ShouldCheckForGotAwayMessage, string reason)
    {
        if (Instance.PlayerMustFight_Contract == null)
            return;
        // The debug line is written only while DID_FORCE_ANY_ON_OR_OFF is set.
        if (QuestTypeData.DID_FORCE_ANY_ON_OR_OFF)
            ZenmevelDebugging.ZenmevelDebugLog("Cleared?? " + reason, Verbosity.Displayed);
        if (ShouldCheckForGotAwayMessage) {
            Popup.Instance.Show(Language.Current.GetValue("TheyGotAway_Header"), Language.Current.GetValue("TheyGotAway_Body") + "\n\n[#999999]" + reason, false, OptOutType.None);
        }
        Instance.PlayerMustFight_Contract = null;
    }

    /// <summary>
    /// Drops the page when it has an opt-out type and the player has opted out of it; otherwise
    /// resets it and queues it. With AlsoAddToPermanentLog, consecutive pages of one group share a
    /// log entry: pages in groups A, A, B make two entries, the first holding both A pages.
    /// </summary>
    public void QueueNarrativePage(NarrativePage Page, bool AlsoAddToPermanentLog)
    {
        if (Page.OptOutType != OptOutType.None && Instance.GetOptOut(Page.OptOutType))
            return;
        Page.ResetNonsimStuff();
        QueuedNarrativePages.Add(Page);
        if (AlsoAddToPermanentLog)
        {
            if (NarrativePageLog.Count > 0)
            {
                NarrativePageGroupEntry lastEntry = NarrativePageLog[NarrativePageLog.Count - 1];
                if (lastEntry.Group == Page.Group)
                {
                    // Only the newest entry is compared, so a group that comes back after another
                    // group starts a new entry.
                    lastEntry.Pages.Add(Page);
                    return;
                }
            }
            //if we got here, either there are no log entries, or the last one is for another group
            NarrativePageGroupEntry entry = new NarrativePageGroupEntry(Page.Group, SolarMonths);
            entry.Pages.Add(Page);
            NarrativePageLog.Add(entry);   
        }
    }

    /// <summary>
    /// Every non-null notification goes into AllNotifications; minor ones stop there when the
    /// setting suppresses them on the sidebar. The sidebar keeps the newest first and at most 50
    /// entries, dropping the oldest beyond that, and the changed flag is raised only when the
    /// sidebar list changed.
    /// </summary>
    public void QueueNotification(Notification Notification, bool IsConsideredAMinorNotification)
    {
        if (Notification == null)
            return;
        AllNotifications.Add(Notification);
        if (IsConsideredAMinorNotification && Game.Instance.GameSettings.SuppressMinorNotificationsOnSidebar)
            return; //don't bother adding it to the sidebar stuff, we don't want to see it on the sidebar and thus have it "spam" as notifications
        // Insert(0) puts the newest notification at the front; on an empty list Add puts it in
        // that same position.
        if (SidebarNotifications.Count <= 0)
            SidebarNotifications.Add(Notification);
        else
            SidebarNotifications.Insert(0, Notification);
        //we don't want the sidebar to get too crazy
        if (SidebarNotifications.Count > 50)
            SidebarNotifications.RemoveRange(50, SidebarNotifications.Count - 50);
        NotificationQueueChangedSinceLastDraw = true;
    }
    /// <summary>
    /// True when the observer conduct is enabled, read from World.Instance rather than this object.
    /// </summary>
    public bool ObserverMode
    {
        get {
            return Instance.EnabledConducts.Contains(ConductType.ObserverMode);
        }
    }
    /// <summary>
    /// A point counts as in an asteroid belt when ApproxDistanceBetweenPointsFast puts it within 64
    /// of any potential pirate spawn point; the first such spawn point returns true.
    /// </summary>
    public bool GetIsPointInAsteroidBelt(Vector2 point)
    {
        int count = Instance.PotentialPirateSpawnPoints.Count;
        for (int i = 0; i < count; i++)
        {
            ZenmevelPoint spawnPoint = Instance.PotentialPirateSpawnPoints[i];
            if (Mat.ApproxDistanceBetweenPointsFast(point, spawnPoint.ToVector2(), 64) > 64)
                continue;
            return true;
        }
        return false;
    }
    public bool GetIsPointInIceBelt(Vector2 point)
    {
        bool result = false;
        // Every node is visited even after a match is found. Only IceBelt nodes within their
        // effective radius of the point count.
        Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            if (node.TypeData.Type != MetaMapNodeType.IceBelt)
                return;
            if (node.Location.GetDistanceTo(point, false) > node.GetEffectiveRadius())
                return;
            result = true;
        });
        return result;
    }
    /// <summary>
    /// Removes from every node each contract whose type is cleared with all standard combat
    /// contracts. RemoveAt(i--) steps the index back so the contract that shifts into the freed
    /// slot is checked too; e.g. with matching contracts [X, Y], removing X at 0 moves Y to 0, and
    /// i returns to 0 for it.
    /// </summary>
    public void ClearAllStandardCombatContracts()
    {
        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            for (int i = 0; i < node.Contracts.Count; i++)
            {
                if (!node.Contracts[i].TypeData.IsClearedWithAllStandardCombatContracts)
                    continue;
                node.Contracts.RemoveAt(i--);
            }
        }
        );
    }
    /// <summary>
    /// Builds an armada with Armada.Create() and adds the requested power to it.
    /// </summary>
    public Armada CreateNewPirateArmada(int Power)
    {
        Armada result = Armada.Create();
        result.AddPower(Power);
        return result;
    }

    /// <summary>
    /// Pirate base armadas are created with the PirateBase ship type and start with 40 power.
    /// </summary>
    public Armada CreateNewPirateBaseArmada()
    {
        Armada result = Armada.Create(ShipType.PirateBase);
        result.AddPower(40);
        return result;
    }

    /// <summary>
    /// Negative assignments are clamped to 0, so taking more credit than is held leaves 0 rather
    /// than a debt; e.g. setting Credit to 100 - 150 stores 0.
    /// </summary>
    public float Credit
    {
        get
        {
            return _Credit;
        }
        set
        {
            if (value < 0)
                value = 0;
            _Credit = value;
        }
    }

    /// <summary>
    /// Linear scan of PirateBases that stops at the first base of the given race.
    /// </summary>
    public bool GetHasPirateBaseOfRace(RaceType Race)
    {
        for (int i = 0; i < PirateBases.Count; i++)
            if (PirateBases[i].Race == Race)
                return true;
        return false;
    }
    /// <summary>
    /// Removes only the first base of that race; a later base of the same race stays, and
    /// GetHasPirateBaseOfRace would still report true.
    /// </summary>
    public void RemovePirateBaseOfRace(RaceType Race)
    {
        for (int i = 0; i < PirateBases.Count; i++)
            if (PirateBases[i].Race == Race)
            {
                PirateBases.RemoveAt(i);
                return;
            }
    }
    
    #endregion

    #region Pirate & Skirmisher AI

    /// <summary>
    /// Picks a random node that can take a generic destroy quest, is not ignored by AI pirates, and
    /// either matters somewhat to the searching race or is itself of the fleet type being searched
    /// for. Whatever GetRandomNodeThatMeets returns is passed back as is.
    /// </summary>
    public MetaMapNode GetTargetForPirateOrSkirmisher(RaceType RaceLookingForTarget, MetaMapNodeType FleetTypeLookingForTarget)
    {
        MetaMapNode result;

        result = Instance.GetRandomNodeThatMeets(delegate(MetaMapNode Node)
            {
                if (Node == null) return false;
                if (!Node.CanGiveQuest(QuestType.Destroy_NodeType_Generic)) return false;
                if (Node.TypeData.IsIgnoredByAIPirates) return false;
                // Fails only when the node is neither somewhat important to the race nor of
                // FleetTypeLookingForTarget; either condition alone lets it pass.
                if (Node.GetIsSortaImportantToPirates(RaceLookingForTarget) == false && !(Node.TypeData.Type == FleetTypeLookingForTarget)) return false;

                return true;
            });
        return result;
    }
    #endregion


    public void UnloadExcessTextures()
    {
    }
    private static readonly List<RaceType> tempStatic_GetMercenaryEligibleRaces = new List<RaceType>();
    /// <summary>
    /// Collects spacefaring, piratical races that are not on a side of the current combat and that
    /// are still alive or keep a pirate base. Returns the shared scratch list itself, so the next
    /// call to GetRandomPirateRace or GetMercenaryEligibleRaces overwrites it.
    /// </summary>
    public List<RaceType> GetMercenaryEligibleRaces()
    {
        tempList_GetRandomPirateRace.Clear();
        DoForRacesMeeting(null, delegate(RaceState race)
        {
            if (!race.IsSpacefaring)
                return;
            if (race.TypeData.IsNotPiratical)
                return;
            if (Instance.CurrentCombat != null && Instance.CurrentCombat.GetSideForRace(race.TypeData.Type) != null)
                return;
            // A race that GetIsStillAlive reports as dead stays eligible as long as a pirate base
            // of its race is found.
            if (!race.GetIsStillAlive(true) && !GetHasPirateBaseOfRace(race.TypeData.Type))
                return;
            tempList_GetRandomPirateRace.Add(race.TypeData.Type);
        });
        return tempList_GetRandomPirateRace;
    }
    public bool GetAreThereAnyMercenaryEligibleRaces()
    {
        bool result = GetMercenaryEligibleRaces().Count > 0;
        tempStatic_GetMercenaryEligibleRaces.Clear();
        return result;
    }
    /// <summary>
    /// Uses the caller's generator rather than PermanentRandom, returns None when no race
    /// qualifies, and clears the shared list after the pick.
    /// </summary>
    public RaceType GetRandomMercenaryEligibleRace(MersenneTwister Random)
    {
        List<RaceType> choices = GetMercenaryEligibleRaces();
        if (choices.Count <= 0)
            return RaceType.None;
        RaceType type = choices[Random.Next(0, choices.Count)];
        choices.Clear();
        return type;
    }

    /// <summary>
    /// True only while a forced-fight contract is set and its type is a dispatch.
    /// </summary>
    public bool PlayerIsInDispatch
    {
        get
        {
            return Instance.PlayerMustFight_Contract != null && Instance.PlayerMustFight_Contract.TypeData.IsDispatch;
        }
    }

    /// <summary>
    /// True when any node is owned by the side whose race type is None, is of the requested type,
    /// is an outpost and has no armadas currently attacking it. Ownerless nodes fail the first
    /// check before Owner.Type is read.
    /// </summary>
    public bool GetDoesPlayerHaveOutsourceableOutpostOfType(MetaMapNodeType Type)
    {
        return World.Instance.GetDoesAnyNodeMeet(delegate(MetaMapNode node)
            {
                if (node.Owner == null)
                    return false;
                if (node.Owner.Type != RaceType.None)
                    return false;
                if (node.TypeData.Type != Type)
                    return false;
                if (node.CurrentlyUnderAttackBy_ArmadaCount > 0)
                    return false;
                if (node.TypeData.IsOutpost == false)
                    return false;
                return true;
            }
        );
    }
    /// <summary>
    /// For each other race, gets how scared it is of the victim, predicted or actual, and shifts
    /// its ScaryMurderer influence by that amount. A race is skipped if it is the victim, not
    /// spacefaring, lacks a working on-screen centre point, is not fully normal, is alien-cultural
    /// while the victim is Acutian, or is friendly or just weak toward the victim.
    /// </summary>
    public void DoScaryMurdererAndImpressiveMurdererLogic(RaceType Victim, bool DoPredictionOnly)
    {
        Instance.DoForRacesMeeting(null, delegate(RaceState Killer)
        {
            if (Killer.TypeData.Type == Victim)
                return;
            if (Killer.IsNotSpacefaring || !Killer.CenterOfBeingOnScreenPointWorks)
                return;
            if (!Killer.GetIsFullyNormal())
                return;
            if (Victim == RaceType.Acutian && Killer.IsAlienCultural)
                return; //never, never, never be scared of/impressed by acutians murdering aliens -- we don't want to show how bad they are so early on!

            if (Killer.GetIsFriendlyOrJustWeak(Victim))
            {
                return;
            }
            float Bonus;
            if (DoPredictionOnly)
            {
                Bonus = Killer.PredictScaredOf(Victim);
            }
            else
            {
                Bonus = Killer.GetScaredOf(Victim);
            }

            Killer.ShiftInfluence(InfluenceFactorType.ScaryMurderer, Bonus, DoPredictionOnly);
            // In prediction mode only the influence shift is predicted. The murderer fields below
            // are left untouched.
            if (DoPredictionOnly)
                return;

            if (QuestTypeData.DID_FORCE_ANY_ON_OR_OFF && Killer.TypeData.Type == RaceType.Acutian)
                ZenmevelDebugging.ZenmevelDebugLog("Acutians are impressed by killing of " + Victim + "?? You should never see this!", Verbosity.Silent);
            // Example: a bonus of 2 with a multiplier of 0.5 adds 1. MostFearedMurderer_EvilQuad
            // is overwritten on every qualifying call, so it holds the race from the latest one.
            Killer.ImpressedByMurderer_EvilQuad += Bonus * Killer.ScaryMurdererWhoCommentsMoreAndOthersLess;
            Killer.MostFearedMurderer_EvilQuad = Victim;
        }
        );
    }

    /// <summary>
    /// Returns the stored ruling party when one is set; otherwise the party of the first speaker
    /// that has one, in list order, and Abstainers when none does. CheckForAndorRulingPartyChange
    /// sets the stored value.
    /// </summary>
    public AndorPartyType AndorRulingParty
    {
        get
        {
            if (_AndorRulingParty != AndorPartyType.None)
                return _AndorRulingParty;
            foreach (Alien speaker in AndorPartySpeakers)
            {
                if (speaker.AndorIsSpeakerFor == AndorPartyType.None)
                    continue;
                return speaker.AndorIsSpeakerFor;
            }
            return AndorPartyType.Abstainers;
        }
    }

    /// <summary>
    /// Counts every node for which GetIsPlayerOwned(true) holds, whatever the node's type.
    /// </summary>
    public int GetNumberOfPlayerOwnedOutposts()
    {
        int numberOfPlayerOwnedNodes = 0;
        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            if (node.GetIsPlayerOwned(true) == false) return;

            numberOfPlayerOwnedNodes++;
        });
        return numberOfPlayerOwnedNodes;
    }

    #region GetIsTradeRouteValid
    /// <summary>
    /// Scales a metamap sound by the distance of its point from the viewport centre. The audible
    /// range is 500, doubled for bombing and ground fighting and tripled for ship explosions; major
    /// explosions skip the falloff and return 1. Beyond the range volume stays at 0.2. Example:
    /// ships fighting 250 away give 0.2 + 0.8 × 0.5 = 0.6, then × 0.4 = 0.24.
    /// </summary>
    public float GetMetaMapContextualSoundMultiplier(Vector2 point, MetamapSoundType SoundType)
    {
        int contextualSoundRange = 500;
        switch (SoundType)
        {
            case MetamapSoundType.MajorExplosionEvents:
                return 1.0f;
            case MetamapSoundType.PlanetsBombing:
            case MetamapSoundType.PlanetGroundFighting:
                contextualSoundRange *= 2;
                break;
            case MetamapSoundType.ShipsFighting:
                break;
            case MetamapSoundType.ShipsExploding:
                contextualSoundRange *= 3;
                break;
            default:
                break;
        }

        float maxVolRatio = 1.0f;
        float distMute = 0.2f;
        ZenmevelPoint screenCenter = ZenmevelPoint.Create(Game.Instance.ViewportCenterX, Game.Instance.ViewportCenterY);
        float distance = point.GetDistanceTo(screenCenter, false);
        float vol;
        if (distance >= contextualSoundRange)
        {
            vol = distMute;
        }
        else
        {
            // Linear falloff from 1 at the centre to 0.2 at the edge of the range; e.g. ship
            // explosions, range 1500, at 300 away give 0.2 + 0.8 × 0.8 = 0.84.
            vol = distMute + ((1 - distMute) * ((contextualSoundRange - distance) / contextualSoundRange));
        }

        switch (SoundType)
        {
            case MetamapSoundType.ShipsFighting:
                // Applied after the distance falloff, so ship fighting peaks at 0.4 and falls to
                // 0.08 far away.
                vol *= 0.4f;
                break;
            default:
                break;
        }

        return vol;
    }

    #endregion
    /// <summary>
    /// Runs three full passes over the nodes, pre-loop, in-loop and post-loop, so each stage
    /// finishes on every node before the next stage starts on any node. The in-loop pass gets null
    /// for all three arguments.
    /// </summary>
    public void UpdateAllCurrentlyUnderAttackValues()
    {
        if (DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
            World.ProfilingStopwatchSet.StartRecordingAgainstSample("UpdateAllCurrentlyUnderAttackValues");

        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            node.DoUpdateUnderAttackCount_PreLoopLogic();
        });


        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            node.DoUpdateUnderAttackCount_InLoopLogic(null, null, null);
        });

        DoForNodesMeeting(null, delegate(MetaMapNode node)
        {
            node.DoUpdateUnderAttackCount_PostLoopLogic();
        });

        if (DoProfilingLevel >= ProfilingLevel.BasicPerStepStuff)
            World.ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("UpdateAllCurrentlyUnderAttackValues");
    }    

    /// <summary>
    /// Recalculates the hull and shield multipliers of the RaceType.None race before reading its
    /// auto-resolve multiplier, then clamps the result to at least 1; e.g. 0.7 becomes 1 and 1.3
    /// stays 1.3.
    /// </summary>
    public float GetPlayerSecurityGoonPowerMultiplier()
    {
        RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
        float total = RaceType.None.GetData().State.GetShipAutoResolveMultiplier(ShipGroup.Normal);
        if (total < 1) total = 1;
        return total;
    }
    /// <summary>
    /// What one monthly run of a route carries from FromPlanet to ToPlanet: 200, or 600 while the
    /// route between the two is tripled, as in TradeRoute.DoTradeRouteMonthLogic.
    /// </summary>
    public int GetTradeRouteResourceIncomePerPosition(PlanetRawResourceType OutgoingResource, PlanetRawResourceType IncomingResource, MetaMapNode FromPlanet, MetaMapNode ToPlanet)
    {
        for (int i = 0; i < TradeRoutes.Count; i++)
        {
            TradeRoute route = TradeRoutes[i];
            // Routes match in either direction, so A to B and B to A count the same; the first
            // tripled match returns 600.
            bool samePlanets = (route.OriginPlanet == FromPlanet && route.DestinationPlanet == ToPlanet)
                || (route.OriginPlanet == ToPlanet && route.DestinationPlanet == FromPlanet);
            if (samePlanets && route.RateTripledForXMonths > 0)
                return 600;
        }
        return 200;
    }
    /// <summary>
    /// A route needs planets of different owners, different resources, spare outgoing capacity on
    /// both ends, and neither owner attacking the other. For a proposed route each count is raised
    /// by one before the max check, and an existing route from planet1 to planet2 that sends the
    /// same origin resource blocks it. Example: with max 2 and 2 outgoing routes, an existing route
    /// passes (2 ≤ 2) but a proposed one fails (3 &gt; 2).
    /// </summary>
    public bool GetIsTradeRouteValid(MetaMapNode planet1, MetaMapNode planet2, PlanetRawResourceType originResource, PlanetRawResourceType destinationResource, bool IsForProposedRoute)
    {
        if (planet1.Owner == planet2.Owner) return false;
        if (originResource == destinationResource) return false;

        int proposedOffset = 0;
        if (IsForProposedRoute)
            proposedOffset++;
        if (planet1.GetOutgoingTradeRouteCount(originResource) + proposedOffset > planet1.GetOutgoingTradeRouteMax(originResource)) return false;
        if (planet2.GetOutgoingTradeRouteCount(destinationResource) + proposedOffset > planet2.GetOutgoingTradeRouteMax(destinationResource)) return false;

        if (planet1.Owner.State.GetIsAttacking(planet2.Owner.State)) return false;
        if (planet2.Owner.State.GetIsAttacking(planet1.Owner.State)) return false;

        if (IsForProposedRoute)
        {
            bool foundMatch = false;
            // Only planet1's routes are scanned, and the delegate returns Break on the first match
            // to stop the walk.
            planet1.DoForTradeRoutes(
                delegate(TradeRoute Route, MetaMapNode OtherPlanet, PlanetRawResourceType IncomingResource, PlanetRawResourceType OutgoingResource)
                {
                    if (OutgoingResource != originResource) return ProcessorDelegateReturnType.Continue;
                    if (OtherPlanet != planet2) return ProcessorDelegateReturnType.Continue;

                    foundMatch = true;
                    return ProcessorDelegateReturnType.Break;
                }
            );
            if (foundMatch)
                return false;
        }
        return true;
    }
    #region Lists
    /// <summary>
    /// Indexes outside the list are ignored; a valid one removes that node from both lists by
    /// reference.
    /// </summary>
    public void RemoveNode(int index)
    {
        if (index < 0 || index >= AllMetaMapNodes.Count) return;

        RemoveNode(AllMetaMapNodes[index]);
    }
    public void RemoveNode(MetaMapNode Node)
    {
        UpdateListMembership(Node, true);
    }
    
    public void AddNode(MetaMapNode Node)
    {
        UpdateListMembership(Node, false);
    }
    /// <summary>
    /// AllPlanets holds only nodes whose type is a major dockable node, while AllMetaMapNodes holds
    /// every added node. Removal ignores the ShouldBePresent flag, so a node is taken out of both
    /// lists wherever it is found.
    /// </summary>
    public void UpdateListMembership(MetaMapNode Node, bool IsRemovingInsteadOfAdding)
    {
        Helper_UpdateListMembership(Node, IsRemovingInsteadOfAdding, AllPlanets, Node.TypeData.IsMajorDockableNode);
        Helper_UpdateListMembership(Node, IsRemovingInsteadOfAdding, AllMetaMapNodes, true);
    }

    /// <summary>
    /// Adding skips a node already present, so repeated AddNode calls do not create duplicates;
    /// removing a node that is absent does nothing.
    /// </summary>
    public void Helper_UpdateListMembership(MetaMapNode Node, bool IsRemovingInsteadOfAdding, List<MetaMapNode> List, bool ShouldBePresent)
    {
        if (IsRemovingInsteadOfAdding)
        {
            if (List.Contains(Node))
                List.Remove(Node);
        }
        else
        {
            if (ShouldBePresent)
                if (!List.Contains(Node))
                    List.Add(Node);
        }
    }
    #endregion
}
