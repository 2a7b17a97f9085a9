/// <summary>
/// Holds the fixed data for every attitude factor in a static array indexed by the enum's int
/// value, and the GetData extension reads from that array. Initialize must run once before any
/// lookup. It builds one AttitudeFactorTypeData for each value from None up to, but not including,
/// Length. Each constructor first marks its factor negative or positive, then links some factors to
/// the influence factor of the same name, and finally reads the name, general description and
/// per-race descriptions from Language.Current. GetRaceSpecificDescription later chooses between a
/// race's own text and the general text.
/// </summary>
public static class AttitudeFactorTypeExtensionMethods
{
    /// <summary>
    /// Plain array read with no checks of its own. Before Initialize it returns null. Any value
    /// outside 0 to Length-1, Length itself included, throws IndexOutOfRangeException.
    /// </summary>
    public static AttitudeFactorTypeData GetData( this AttitudeFactorType Type )
    {
        return AttitudeFactorTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// Fixed-size array keyed by AttitudeFactorType instead of int. Keys are cast straight to int, so a
/// valid key is any member whose value lies below the one passed to the constructor.
/// </summary>
public class ZenmevelEnumIndexedArray_AttitudeFactorType<T>
{
    private readonly T[] internalArray = null;
    /// <summary>
    /// The argument is used only as a count. Passing AttitudeFactorType.Length gives one slot per
    /// member below it, and each slot starts at default(T).
    /// </summary>
    public ZenmevelEnumIndexedArray_AttitudeFactorType(AttitudeFactorType Length)
    {
        internalArray = new T[(int)Length];
    }
    /// <summary>
    /// There is no bounds check here. A key at or past the constructor's count, or a negative one,
    /// throws IndexOutOfRangeException from the underlying array on both get and set.
    /// </summary>
    public T this[AttitudeFactorType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}

/// <summary>
/// This is where you put the hardcoded details for each AttitudeFactorType: whether it lowers
/// attitude, which influence factor it becomes when attitude toward the player is not tracked,
/// and its text.
/// </summary>
public class AttitudeFactorTypeData
{
    /// <summary>
    /// Filled only by Initialize, at index (int)Type for each entry. Index (int)Length is out of
    /// range, so the Length member never has an entry. The field is public and not readonly, so any
    /// code can replace an entry.
    /// </summary>
    public static AttitudeFactorTypeData[] Lookup = new AttitudeFactorTypeData[(int)AttitudeFactorType.Length];
    /// <summary>
    /// Set at the start of Initialize, so every later call returns at once without rebuilding the
    /// entries.
    /// </summary>
    private static bool HasInitialized = false;

    /// <summary>
    /// The factor this entry describes. Initialize stores each entry at index (int)Type, so
    /// GetData(x).Type equals x.
    /// </summary>
    public readonly AttitudeFactorType Type;

    #region readonly fields
    /// <summary>
    /// Stays "" whenever text loading is skipped, which happens only for None and Length.
    /// </summary>
    public readonly string Name = "";
    /// <summary>
    /// A negative factor is subtracted from the attitude in RaceState.GetAttitude; the others are
    /// added.
    /// </summary>
    public readonly bool IsNegative;
    /// <summary>
    /// The influence factor of the same meaning, used in Betrayal mode where attitude toward the
    /// player race becomes influence. None when there is no such factor.
    /// </summary>
    public readonly InfluenceFactorType TranslatesToInfluenceType = InfluenceFactorType.None;
    /// <summary>
    /// Index RaceType.None holds the general text; other slots hold race overrides, or "" when a
    /// race has none.
    /// </summary>
    private readonly ZenmevelEnumIndexedArray_RaceType<string> RaceSpecificDescription = new ZenmevelEnumIndexedArray_RaceType<string>( RaceType.Length );
    #endregion

    /// <summary>
    /// Classifies first and loads text last. IsNegative and TranslatesToInfluenceType are readonly,
    /// so they can only be set here or in their initializers.
    /// </summary>
    public AttitudeFactorTypeData( AttitudeFactorType Type )
    {
        this.Type = Type;
        // Cleared only for None and Length. Every other value loads its text, including one that
        // reaches the default case.
        bool doTextProcessing = true;
        switch ( this.Type )
        {
            // Neither value names a real factor, so both keep every default: positive sign, no
            // influence translation, an empty name, and description slots left null.
            case AttitudeFactorType.None:
            case AttitudeFactorType.Length:
                doTextProcessing = false;
                break; //nothing here, but they exist in the enum

            #region Defined Types
            // Positive factors. The break leaves IsNegative at its false default, so these cases
            // exist only to keep the default branch from logging.
            case AttitudeFactorType.OriginalInherentLike:
            case AttitudeFactorType.Pity:
            case AttitudeFactorType.OurCoupPositive:
            case AttitudeFactorType.EnemyOfMyEnemy:
            case AttitudeFactorType.FriendOfMyFriend:
            case AttitudeFactorType.GratefulForTechnology:
            case AttitudeFactorType.WellbeingAdmiration:
            case AttitudeFactorType.CommercePartner:
            case AttitudeFactorType.FoundingPartner:
            case AttitudeFactorType.FuzzyPacifism:
            case AttitudeFactorType.HappyToAssist:
            case AttitudeFactorType.GratefulForAssistance:
            case AttitudeFactorType.HeardRumorsPositive:
            case AttitudeFactorType.ImpressedByEscapingPOWs:
            case AttitudeFactorType.ImpressedByWarCrimes:
            case AttitudeFactorType.TheyLikeUs:
            case AttitudeFactorType.JointFederationMembership:
            case AttitudeFactorType.WeNeedToStickTogether:
            case AttitudeFactorType.PersuasionFromPlayerPositive:
            case AttitudeFactorType.OurKindOfLiveEntertainment:
            case AttitudeFactorType.WonderfulSpotsToVisit:
            case AttitudeFactorType.ExportsFoodThatWeLike:
            case AttitudeFactorType.ExportsEquipmentThatWeLike:
            case AttitudeFactorType.ExcellentAttentionToAcademia:
            case AttitudeFactorType.ExcellentAttentionPreservationOfLife:
            case AttitudeFactorType.ProducesHologramChannelsThatWeLike:
            case AttitudeFactorType.LoveSpreadFromAndors:
            case AttitudeFactorType.CalmSpreadFromPeltians:
            case AttitudeFactorType.JointOperationAgainstMutualEnemy:
            case AttitudeFactorType.LovesYourTourism:
            case AttitudeFactorType.ReverseHatred:
            case AttitudeFactorType.MiscellaneousModifiers:
            case AttitudeFactorType.DestroyedAPirateBase:
            case AttitudeFactorType.DispatchImproveAttitude:
            case AttitudeFactorType.AttackedTheAntiFederation:
            case AttitudeFactorType.Splendid:
                break;

            // Being listed in this group is the only way a factor becomes negative. Moving a
            // member between the two groups flips its sign and nothing else.
            case AttitudeFactorType.OriginalInherentDislike:
            case AttitudeFactorType.War:
            case AttitudeFactorType.PirateAttack:
            case AttitudeFactorType.ShipKillOutsideWar:
            case AttitudeFactorType.InvertedPity:
            case AttitudeFactorType.PoorPublicOrder:
            case AttitudeFactorType.OurCoupNegative:
            case AttitudeFactorType.DeclarationOfWar:
            case AttitudeFactorType.PlanetEnvy:
            case AttitudeFactorType.Warmonger:
            case AttitudeFactorType.Weakling:
            case AttitudeFactorType.TheQueenIsDead:
            case AttitudeFactorType.SuspicionOfConspiracy:
            case AttitudeFactorType.HatesWimps:
            case AttitudeFactorType.FearsBullies:
            case AttitudeFactorType.ResentfulOfAssistance:
            case AttitudeFactorType.ResentfulOfIntrusionIntoLocalSpace:
            case AttitudeFactorType.DestroyedOurSpaceInstallations:
            case AttitudeFactorType.HeardRumorsNegative:
            case AttitudeFactorType.ActsOfTerrorism:
            case AttitudeFactorType.AnnoyedAtEscapingPOWs:
            case AttitudeFactorType.AngryAtPOWDeaths:
            case AttitudeFactorType.DisgustedAtWarCrimes:
            case AttitudeFactorType.TheyHateUs:
            case AttitudeFactorType.GasGiantIgnitionAttempt:
            case AttitudeFactorType.FearEmpire:
            case AttitudeFactorType.SmugglerEmpire:
            case AttitudeFactorType.BetrayedByFederation:
            case AttitudeFactorType.SuspicionAfterCouncilMemberKilled:
            case AttitudeFactorType.InvadedOurPlanet:
            case AttitudeFactorType.PersuasionFromPlayerNegative:
            case AttitudeFactorType.FederationBeforeSpacefaring:
            case AttitudeFactorType.WarinessFromFearEmpire:
            case AttitudeFactorType.AtWarWithFederation:
            case AttitudeFactorType.AtWarWithUnionOfIndependentStates:
            case AttitudeFactorType.AtWarWithTrifectaOfSuperiority:
            case AttitudeFactorType.AtWarWithThoraxianProtectorate:
            case AttitudeFactorType.AtWarWithSolarAxisPact:
            case AttitudeFactorType.ProducesHologramChannelsThatWeDisike:
            case AttitudeFactorType.DisgustingAbuseOfSentientLife:
            case AttitudeFactorType.SloppySentimentalism:
            case AttitudeFactorType.Bookishness:
            case AttitudeFactorType.ExportsFoodsWeDisagreeWith:
            case AttitudeFactorType.ExportsEquipmentWeDisagreeWith:
            case AttitudeFactorType.HateSpreadFromBurlusts:
            case AttitudeFactorType.MistrustSpreadFromEvucks:
            case AttitudeFactorType.FearSpreadFromThoraxians:
            case AttitudeFactorType.DiscontentFromHavingOnePlanet:
            case AttitudeFactorType.JealousyOfHavingMultiplePlanets:
            case AttitudeFactorType.AngerAtHavingMultiplePlanets:
            case AttitudeFactorType.AngerAtTransferRCI_Economic:
            case AttitudeFactorType.AngerAtTransferRCI_Medical:
            case AttitudeFactorType.AngerAtTransferRCI_Environmental:
            case AttitudeFactorType.AngerAtTransferRCI_PublicOrder:
            case AttitudeFactorType.GangingUpOnMe:
            case AttitudeFactorType.GangingUpOnMyFriends:
            case AttitudeFactorType.ThoraxiansWillKillUsAll:
            case AttitudeFactorType.TheyWillKillUsAll:
            case AttitudeFactorType.BurlustsWillKillUsAll:
            case AttitudeFactorType.EvucksWillKillUsAll:
            case AttitudeFactorType.AcutiansWillKillUsAll:
            case AttitudeFactorType.PeltiansWillKillUsAll:
            case AttitudeFactorType.SkylaxiansWillKillUsAll:
            case AttitudeFactorType.AndorsWillKillUsAll:
            case AttitudeFactorType.BoarinesWillKillUsAll:
            case AttitudeFactorType.ObscuraHatred:
            case AttitudeFactorType.Disrespectful:
            case AttitudeFactorType.EnemyMyFriend:
            case AttitudeFactorType.RansomingPilotsToOthers:
            case AttitudeFactorType.SuspiciousAssassination:
            case AttitudeFactorType.DisgruntledWithLackOfAttention:
            case AttitudeFactorType.DispatchDeteriorateAttitude:
            case AttitudeFactorType.StartedAWarOverPowerAbuse:
            case AttitudeFactorType.Mismanagement:
            case AttitudeFactorType.TrailerPark:
                this.IsNegative = true;
                break;
            #endregion

            default:
                // A factor without a case counts as positive and still loads its text.
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "AttitudeFactorTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!", Verbosity.Displayed );
                break;
        }

        // Factors that also exist as influence factors translate to the one of the same name.
        switch ( this.Type )
        {
            // Each case maps one attitude factor to the influence factor of the same name. This
            // applies to positive factors such as EnemyOfMyEnemy and FoundingPartner as well as
            // negative ones such as War. A factor with no case here, such as Pity or TheyLikeUs,
            // keeps InfluenceFactorType.None.
            case AttitudeFactorType.War: this.TranslatesToInfluenceType = InfluenceFactorType.War; break;
            case AttitudeFactorType.ShipKillOutsideWar: this.TranslatesToInfluenceType = InfluenceFactorType.ShipKillOutsideWar; break;
            case AttitudeFactorType.DeclarationOfWar: this.TranslatesToInfluenceType = InfluenceFactorType.DeclarationOfWar; break;
            case AttitudeFactorType.EnemyOfMyEnemy: this.TranslatesToInfluenceType = InfluenceFactorType.EnemyOfMyEnemy; break;
            case AttitudeFactorType.PlanetEnvy: this.TranslatesToInfluenceType = InfluenceFactorType.PlanetEnvy; break;
            case AttitudeFactorType.Warmonger: this.TranslatesToInfluenceType = InfluenceFactorType.Warmonger; break;
            case AttitudeFactorType.Weakling: this.TranslatesToInfluenceType = InfluenceFactorType.Weakling; break;
            case AttitudeFactorType.FoundingPartner: this.TranslatesToInfluenceType = InfluenceFactorType.FoundingPartner; break;
            case AttitudeFactorType.HatesWimps: this.TranslatesToInfluenceType = InfluenceFactorType.HatesWimps; break;
            case AttitudeFactorType.FearsBullies: this.TranslatesToInfluenceType = InfluenceFactorType.FearsBullies; break;
            case AttitudeFactorType.ResentfulOfIntrusionIntoLocalSpace: this.TranslatesToInfluenceType = InfluenceFactorType.ResentfulOfIntrusionIntoLocalSpace; break;
            case AttitudeFactorType.DestroyedOurSpaceInstallations: this.TranslatesToInfluenceType = InfluenceFactorType.DestroyedOurSpaceInstallations; break;
            case AttitudeFactorType.ActsOfTerrorism: this.TranslatesToInfluenceType = InfluenceFactorType.ActsOfTerrorism; break;
            case AttitudeFactorType.AngryAtPOWDeaths: this.TranslatesToInfluenceType = InfluenceFactorType.AngryAtPOWDeaths; break;
            case AttitudeFactorType.DisgustedAtWarCrimes: this.TranslatesToInfluenceType = InfluenceFactorType.DisgustedAtWarCrimes; break;
            case AttitudeFactorType.ImpressedByWarCrimes: this.TranslatesToInfluenceType = InfluenceFactorType.ImpressedByWarCrimes; break;
            case AttitudeFactorType.InvadedOurPlanet: this.TranslatesToInfluenceType = InfluenceFactorType.InvadedOurPlanet; break;
            case AttitudeFactorType.FederationBeforeSpacefaring: this.TranslatesToInfluenceType = InfluenceFactorType.FederationBeforeSpacefaring; break;
            case AttitudeFactorType.WarinessFromFearEmpire: this.TranslatesToInfluenceType = InfluenceFactorType.WarinessFromFearEmpire; break;
            case AttitudeFactorType.AtWarWithFederation: this.TranslatesToInfluenceType = InfluenceFactorType.AtWarWithFederation; break;
            case AttitudeFactorType.HateSpreadFromBurlusts: this.TranslatesToInfluenceType = InfluenceFactorType.HateSpreadFromBurlusts; break;
            case AttitudeFactorType.MistrustSpreadFromEvucks: this.TranslatesToInfluenceType = InfluenceFactorType.MistrustSpreadFromEvucks; break;
            case AttitudeFactorType.FearSpreadFromThoraxians: this.TranslatesToInfluenceType = InfluenceFactorType.FearSpreadFromThoraxians; break;
            case AttitudeFactorType.CalmSpreadFromPeltians: this.TranslatesToInfluenceType = InfluenceFactorType.CalmSpreadFromPeltians; break;
            case AttitudeFactorType.DiscontentFromHavingOnePlanet: this.TranslatesToInfluenceType = InfluenceFactorType.DiscontentFromHavingOnePlanet; break;
            case AttitudeFactorType.JealousyOfHavingMultiplePlanets: this.TranslatesToInfluenceType = InfluenceFactorType.JealousyOfHavingMultiplePlanets; break;
            case AttitudeFactorType.AngerAtHavingMultiplePlanets: this.TranslatesToInfluenceType = InfluenceFactorType.AngerAtHavingMultiplePlanets; break;
            case AttitudeFactorType.AngerAtTransferRCI_Economic: this.TranslatesToInfluenceType = InfluenceFactorType.AngerAtTransferRCI_Economic; break;
            case AttitudeFactorType.AngerAtTransferRCI_Medical: this.TranslatesToInfluenceType = InfluenceFactorType.AngerAtTransferRCI_Medical; break;
            case AttitudeFactorType.AngerAtTransferRCI_Environmental: this.TranslatesToInfluenceType = InfluenceFactorType.AngerAtTransferRCI_Environmental; break;
            case AttitudeFactorType.AngerAtTransferRCI_PublicOrder: this.TranslatesToInfluenceType = InfluenceFactorType.AngerAtTransferRCI_PublicOrder; break;
            case AttitudeFactorType.ObscuraHatred: this.TranslatesToInfluenceType = InfluenceFactorType.ObscuraHatred; break;
        }

        if ( doTextProcessing )
        { //this is placed after the switch so that the textual processing isn't done if there was an enum def that did nothing

            //in the Language file:
            //AttitudeFactorType_Name_XYZ = ABC, AttitudeFactorType_Desc_XYZ = ABC, and optionally
            //AttitudeFactorType_Desc_XYZ_<Race> for a race's own wording.
            this.Name = Language.Current.GetValue( "AttitudeFactorType_Name_" + this.Type );
            // The general text goes in the RaceType.None slot. GetRaceSpecificDescription falls
            // back to this slot for every race.
            this.RaceSpecificDescription[RaceType.None] = Language.Current.GetValue( "AttitudeFactorType_Desc_" + this.Type );
            // Starts one past None so the general text just stored is not overwritten, and stops
            // before Length. For War and a race member R, the key read is
            // AttitudeFactorType_Desc_War_R.
            for ( RaceType race = RaceType.None + 1; race < RaceType.Length; race++ )
                this.RaceSpecificDescription[race] = Language.Current.GetValueIfExists( "AttitudeFactorType_Desc_" + this.Type + "_" + race );
        }
    }

    /// <summary>
    /// Must run before anything reads Lookup; Language.Current has to be loaded first.
    /// </summary>
    public static void Initialize()
    {
        // After the first call, later calls return here and Lookup is not rebuilt.
        if ( HasInitialized )
            return;
        HasInitialized = true;
        // Runs from None up to Length-1. None gets an entry with empty text and positive sign,
        // while Length never gets one.
        for ( AttitudeFactorType type = AttitudeFactorType.None; type < AttitudeFactorType.Length; type++ )
            Lookup[(int)type] = new AttitudeFactorTypeData( type );
    }

    /// <summary>
    /// The race's own wording when it has one, else the general text ("" for None and Length).
    /// </summary>
    public string GetRaceSpecificDescription( RaceType Race )
    {
        // When Race is None, this read already returns the general text.
        string text = this.RaceSpecificDescription[Race];
        // Both null and an empty string count as having no override. Example: asking War for a
        // race with its own key returns that text, while a race without one gets the RaceType.None
        // text.
        if ( text != null && text.Length > 0 )
            return text;
        text = this.RaceSpecificDescription[RaceType.None];
        // The general slot is still null for None, whose text was never loaded. The ternary makes
        // sure the caller always receives a non-null string.
        return text == null ? "" : text;
    }
}
