/*
 * Builds one read-only settings record per alliance type. The record holds the rules for member
 * hostility, forced wars, influence limits, tech sharing and formation, plus localized text and
 * two icon sizes. Initialize creates every record once into the static Lookup array, indexed by
 * the enum's integer value. Each constructor starts from the field defaults and lets a switch
 * override them per type. It then derives two flags and loads text and images for every type
 * except None and Length.
 */
using UnityEngine;

public class AllianceTypeData
{
    public readonly AllianceType Type;
    public readonly string Name = "";
    public readonly string Description = "";
    public readonly GameImage Icon32;
    public readonly GameImage Icon24;
    public readonly bool ForbidHostilitiesBetweenMembers = false;
    public readonly bool ForceMutualWar = false;
    /// <summary>
    /// This large default is replaced by -50 or -75 in the pact cases below.
    /// </summary>
    public readonly int LosesInfluenceIfGreaterThan = 1000000;
    public readonly InfluenceFactorType HostileAllianceInfluenceLossType = InfluenceFactorType.None;
    public readonly int PositiveInfluenceShiftDivisor = 1;
    public readonly bool PreventsInfluenceGainWithOtherRaces = false;
    public readonly bool IsHostileToPlayer = false;
    public readonly bool PreventsJoiningFederation = false;
    public readonly bool PreventsInfluenceGainWithOwnRaces = false;
    public readonly bool IsSoloAlliance = false;
    public readonly bool IsIndividualizedAlliance = false;
    /// <summary>
    /// Types with no override keep this default: Federation and the Solar, Union and Trifecta pacts
    /// use 250, Thoraxian uses 400, and TheBetrayed and SmugglerEmpire use 600.
    /// </summary>
    public readonly int TechSharingMutualAttitudeThreshold = 100000;
    public readonly bool IsScaryNonSoloAlliance = false;
    public readonly bool WillNotFormBetweenRacesThatEverTookPlanetsFromOneAnother = false;
    /// <summary>
    /// This stays zero unless overridden; exactly three types set it to 40.
    /// </summary>
    public readonly int WillNotFormBetweenRacesThatWereAtWarWithEachOtherWithinTheLastXMonths = 0;
    public AllianceTypeData( AllianceType Type )
    {
        this.Type = Type;
        // None and Length are bounds rather than alliances, so they skip the derived flags and the
        // text and image loading. All their fields keep their defaults, and Name and Description
        // stay empty.
        bool hasIconToLoad = true;
        switch ( this.Type )
        {
            case AllianceType.None:
            case AllianceType.Length: hasIconToLoad = false;
                break;

            case AllianceType.Federation:
                this.ForbidHostilitiesBetweenMembers = true;
                this.TechSharingMutualAttitudeThreshold = 250;
                break;
            case AllianceType.SolarAxisPact: //solars assigned by world gen
                this.ForbidHostilitiesBetweenMembers = true;
                this.ForceMutualWar = true;
                this.LosesInfluenceIfGreaterThan = -50;
                this.HostileAllianceInfluenceLossType = InfluenceFactorType.HostileAlliance_SolarAxisPact;
                this.IsHostileToPlayer = true;
                this.IsScaryNonSoloAlliance = true;
                this.TechSharingMutualAttitudeThreshold = 250;
                this.WillNotFormBetweenRacesThatEverTookPlanetsFromOneAnother = true;
                this.WillNotFormBetweenRacesThatWereAtWarWithEachOtherWithinTheLastXMonths = 40;
                break;

            case AllianceType.FearEmpire:
                this.PreventsInfluenceGainWithOwnRaces = true;
                this.PositiveInfluenceShiftDivisor = 4;
                this.IsHostileToPlayer = true;
                this.IsSoloAlliance = true;
                this.IsIndividualizedAlliance = true;
                break;

            case AllianceType.ThoraxianProtectorate:
                //we used to use solars for these, but it got too crowded in 12, so now it's manually assigned
                this.ForbidHostilitiesBetweenMembers = true;
                this.ForceMutualWar = true;
                this.LosesInfluenceIfGreaterThan = -50;
                this.HostileAllianceInfluenceLossType = InfluenceFactorType.HostileAlliance_ThoraxianProtectorate;
                this.IsHostileToPlayer = true;
                this.IsScaryNonSoloAlliance = true;
                this.TechSharingMutualAttitudeThreshold = 400;
                this.WillNotFormBetweenRacesThatWereAtWarWithEachOtherWithinTheLastXMonths = 40;
                break;

            case AllianceType.UnionOfIndependentStates: //solars assigned by world gen
                this.ForbidHostilitiesBetweenMembers = true;
                this.ForceMutualWar = true;
                this.LosesInfluenceIfGreaterThan = -50;
                this.HostileAllianceInfluenceLossType = InfluenceFactorType.HostileAlliance_UnionOfIndependentStates;
                this.IsHostileToPlayer = true;
                this.IsScaryNonSoloAlliance = true;
                this.TechSharingMutualAttitudeThreshold = 250;
                this.WillNotFormBetweenRacesThatEverTookPlanetsFromOneAnother = true;
                this.WillNotFormBetweenRacesThatWereAtWarWithEachOtherWithinTheLastXMonths = 40;
                break;

            case AllianceType.TrifectaOfSuperiority: //solars assigned by world gen
                this.ForbidHostilitiesBetweenMembers = true;
                this.ForceMutualWar = true;
                this.LosesInfluenceIfGreaterThan = -75;
                this.HostileAllianceInfluenceLossType = InfluenceFactorType.HostileAlliance_TrifectaOfSuperiority;
                this.IsHostileToPlayer = true;
                this.PreventsJoiningFederation = true;
                this.IsScaryNonSoloAlliance = true;
                this.TechSharingMutualAttitudeThreshold = 250;
                this.WillNotFormBetweenRacesThatEverTookPlanetsFromOneAnother = true;
                break;

            case AllianceType.TheBetrayed: //artificer
                this.ForbidHostilitiesBetweenMembers = true;
                this.IsIndividualizedAlliance = true;
                this.ForceMutualWar = true;
                this.IsHostileToPlayer = true;
                this.PreventsJoiningFederation = true;
                this.PreventsInfluenceGainWithOwnRaces = true;
                this.TechSharingMutualAttitudeThreshold = 600;
                break;

            case AllianceType.SmugglerEmpire: //smuggler
                this.ForbidHostilitiesBetweenMembers = true;
                this.IsIndividualizedAlliance = true;
                this.ForceMutualWar = true;
                this.IsHostileToPlayer = true;
                this.PreventsJoiningFederation = true;
                this.TechSharingMutualAttitudeThreshold = 600;
                break;
            // Any enum value added without a case here makes construction, and therefore
            // Initialize, throw instead of quietly producing a record full of defaults.
            default: throw new System.Exception("AllianceTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }

        if ( hasIconToLoad )
        {
            // This is derived after the switch so no case has to repeat it. Every type hostile to
            // the player also blocks joining the federation; for example, FearEmpire ends up with
            // PreventsJoiningFederation true although its case never sets it.
            if ( this.IsHostileToPlayer )
                this.PreventsJoiningFederation = true;

            // Solo alliances are always treated as individualized, so this changes the result only
            // for a type whose case sets IsSoloAlliance without IsIndividualizedAlliance.
            if ( this.IsSoloAlliance != false )
                this.IsIndividualizedAlliance = true;

            // Keys are built from the enum name; for example, Federation reads
            // AllianceType_Name_Federation and AllianceType_Desc_Federation.
            this.Name = Language.Current.GetValue("AllianceType_Name_" + this.Type);
            this.Description = Language.Current.GetValueOnce("AllianceType_Desc_" + this.Type);
            // The 32-pixel icon comes from Misc/Alliances/<type> and the 24-pixel one from its 24
            // subfolder, both clamped at the texture edges.
            this.Icon32 = Game.Instance.LoadImage("Misc/Alliances/" + this.Type, 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
            this.Icon24 = Game.Instance.LoadImage("Misc/Alliances/24/" + this.Type, 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
        }
    }

    /// <summary>
    /// There is one slot per enum value below Length, indexed by (int)AllianceType. Entries stay
    /// null until Initialize fills them, so GetData returns null if it is called earlier.
    /// </summary>
    public static AllianceTypeData[] Lookup = new AllianceTypeData[(int)AllianceType.Length];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // This guard makes repeated calls no-ops, so each record is constructed only once.
        if ( HasInitialized )
            return;
        HasInitialized = true;
        // The loop starts at None, so None gets an entry of defaults rather than null.
        for ( AllianceType ofType = AllianceType.None; ofType < AllianceType.Length; ofType++ )
            Lookup[ (int)ofType ] = new AllianceTypeData( ofType );
    }

    public void PreloadAllImages()
    {
    }
}
