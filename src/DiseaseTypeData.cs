using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the fixed traits of one disease type, the rules for which nodes can catch it, and the
/// start, monthly and end effects it applies to a MetaMapNode. Instances are built once per enum
/// value by Initialize and read through Lookup.
/// </summary>
public class DiseaseTypeData {
    public readonly DiseaseType Type;

    /// <summary>
    /// Must match the owner's IsRobotic flag in GetIsEligibleFor. It also picks between the virus
    /// and disease description keys in the constructor.
    /// </summary>
    public readonly Boolean IsForRobotic;
    /// <summary>
    /// Once the node owner has researched this tech, the disease cannot start there, and a running
    /// case goes into remission. TechType.None (the default left for TheFuzz) disables both checks.
    /// </summary>
    public readonly TechType PreventedBy;

    public readonly Boolean ReducesEquilibriumPopulation;

    public readonly Boolean IncreasesDeathRate;
    public readonly Boolean ReducesBirthRate;
    public readonly Boolean ReducesShipConstructionRate;
    public readonly Boolean ReducesGroundCombatEffectiveness;

    /// <summary>
    /// Passed to Node.SpreadInfection each month that spread happens, and negated while in
    /// remission. The values range from 1/7 (about 0.143) for Redrash and Adai4870 up to 5.0 for
    /// BlackBubbles and LxA.
    /// </summary>
    public readonly float InfectionSpreadRatio;

    public readonly Boolean CausesPacifism;

    /// <summary>
    /// A value of default(RaceType) means any race may catch it. Only TheFuzz sets a race here.
    /// </summary>
    public readonly RaceType RequiredRace;

    public readonly String Name = "";
    public readonly String Description = "";

    /// <summary>
    /// Fills the readonly traits by switching on the type, then loads the localized name and
    /// description. Flags a case does not set stay false or zero.
    /// </summary>
    public DiseaseTypeData( DiseaseType Type ) {
        this.Type = Type;
        Boolean canGetName = true;
        switch( Type ) {
            // None and Length are valid enum slots but not real diseases. They keep default traits
            // and an empty Name and Description, so Lookup still has an object at those indexes.
            case DiseaseType.None:
            case DiseaseType.Length:
                canGetName = false;
                break;
            case DiseaseType.MaggotPox:
                IsForRobotic = false;
                PreventedBy = TechType.VaccineForMaggotPox;
                InfectionSpreadRatio = (1.0f/4.0f);
                break;
            case DiseaseType.Teethworms:
                IsForRobotic = false;
                PreventedBy = TechType.VaccineForTeethworms;
                InfectionSpreadRatio = (3.0f/5.0f);
                ReducesEquilibriumPopulation = true;
                break;
            case DiseaseType.BlackBubbles:
                IsForRobotic = false;
                PreventedBy = TechType.VaccineForBlackBubbles;
                InfectionSpreadRatio = 5.0f;
                IncreasesDeathRate = true;
                ReducesBirthRate = true;
                ReducesShipConstructionRate = true;
                ReducesGroundCombatEffectiveness = true;
                break;
            case DiseaseType.Redrash:
                IsForRobotic = false;
                PreventedBy = TechType.VaccineForRedRash;
                InfectionSpreadRatio = (1.0f/7.0f);
                break;
            case DiseaseType.PlumpingTubers:
                IsForRobotic = false;
                PreventedBy = TechType.VaccineForPlumpingTubers;
                InfectionSpreadRatio = (2.0f/5.0f);
                break;
            case DiseaseType.i42:
                IsForRobotic = true;
                PreventedBy = TechType.VaccineFori42;
                InfectionSpreadRatio = (3.0f/5.0f);
                break;
            case DiseaseType.LxA:
                IsForRobotic = true;
                PreventedBy = TechType.VaccineForLxa;
                InfectionSpreadRatio = 5.0f;
                ReducesBirthRate = true;
                ReducesShipConstructionRate = true;
                ReducesGroundCombatEffectiveness = true;
                break;
            case DiseaseType.Adai4870:
                IsForRobotic = true;
                PreventedBy = TechType.VaccineForAdai4870;
                InfectionSpreadRatio = (1.0f/7.0f);
                break;
            case DiseaseType.TheFuzz:
                IsForRobotic = false;
                InfectionSpreadRatio = (2.0f/5.0f);
                RequiredRace = RaceType.Thoraxian;
                CausesPacifism = true;
                break;
            // Any enum value added later without a case here makes Initialize throw, because
            // Initialize constructs every value.
            default:
                throw new Exception("DiseaseTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }

        // The key is built from the enum's name, e.g. "DiseaseType_Name_MaggotPox".
        if ( canGetName ) {
            this.Name = Language.Current.GetValue( "DiseaseType_Name_" + this.Type );
            // Robotic diseases use the "CaughtVirus" key family and the others use
            // "CaughtDisease", so localization must define the matching key for each type.
            if ( this.IsForRobotic )
                this.Description = Language.Current.GetValue( "RaceAction_Desc_CaughtVirus_" + this.Type );
            else
                this.Description = Language.Current.GetValue( "RaceAction_Desc_CaughtDisease_" + this.Type );
        }
    }

    /// <summary>
    /// Indexed by casting a DiseaseType to Int32. It stays full of nulls until Initialize runs.
    /// </summary>
    public static DiseaseTypeData[] Lookup = new DiseaseTypeData[ (Int32)DiseaseType.Length ];
    private static Boolean HasInitialized = false;
    /// <summary>
    /// Repeated calls are no-ops. The loop covers every value from None up to but not including
    /// Length, so every in-range index gets an entry.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( DiseaseType i = DiseaseType.None; i < DiseaseType.Length; i++ )
            Lookup[(Int32)i] = new DiseaseTypeData( i );
    }
    public void PreloadAllImages() {
    }
    /// <summary>
    /// Returns true only if every check passes. Node is the candidate location, and its Owner
    /// supplies the race, research and state flags. AllowOverlapWithSameDisease lets a node that
    /// already has this same disease count as eligible again.
    /// </summary>
    public Boolean GetIsEligibleFor( MetaMapNode Node, Boolean AllowOverlapWithSameDisease ) {

        // A null node is simply ineligible rather than an error.
        if ( Node == null ) return false;

        // These two checks together require an exact match: robotic diseases only hit robotic
        // owners, and organic diseases only hit non-robotic ones.
        if ( this.IsForRobotic && !Node.Owner.IsRobotic ) return false;
        if ( !this.IsForRobotic && Node.Owner.IsRobotic ) return false;
        if ( this.PreventedBy != TechType.None && Node.Owner.State.ResearchedTechs.Contains( this.PreventedBy ) )
            return false;

        // With a required race set, the owner must be that race and also not be
        // betrayal-controlled. For example, TheFuzz on a Thoraxian node is blocked if
        // IsBetrayalControlledRace is true.
        if ( this.RequiredRace != default( RaceType ) &&
             ( this.RequiredRace != Node.Owner.Type ||
               Node.Owner.State.IsBetrayalControlledRace ) )
            return false;

        if ( Node.Owner.State.IsObscuraInvadedRace )
            return false;

        // A node with a different disease is always rejected. A node with the same disease passes
        // only when the caller allows overlap.
        if ( Node.CurrentDisease != DiseaseType.None ) {
            if ( !AllowOverlapWithSameDisease || Node.CurrentDisease != this.Type )
                return false;
        }
        switch( this.Type ) {
            case DiseaseType.MaggotPox: break;
            case DiseaseType.Teethworms: break;
            case DiseaseType.BlackBubbles: break;

            case DiseaseType.Redrash: break;
            case DiseaseType.PlumpingTubers: break;
            case DiseaseType.i42: break;
            case DiseaseType.LxA: break;
            case DiseaseType.Adai4870: break;

            case DiseaseType.TheFuzz: break;
        }
        return true;
    }
    /// <summary>
    /// Puts this disease on the node and announces it. Counters are reset so DoDiseaseMonthLogic
    /// starts from month zero outside remission.
    /// </summary>
    public void DoDiseaseStartLogic( MetaMapNode Node ) {
        // Recorded on every call, including a restart of the same disease on a node that already
        // had it.
        StatisticSet.RecordDiseaseStarted( this.Type );

        Node.CurrentDisease = this.Type;

        // HasHadDiseases is kept free of duplicates, so each type appears at most once per node.
        if ( !Node.HasHadDiseases.Contains( this.Type ) )
            Node.HasHadDiseases.Add( this.Type );

        // Seeds at least one infected individual so there is something for SpreadInfection to grow
        // from. A larger existing count is left as is.
        if ( Node.Stockpile[StockpileItemType.InfectedPopulation] < 1 )
            Node.Stockpile[StockpileItemType.InfectedPopulation] = 1;

        Node.MonthsSinceDiseaseBegan = 0;
        Node.DiseaseIsInRemission = false;

        // The bleat and the notification hook both run after the node state is updated, so
        // anything they read already sees the new disease.
        RacialBleat Bleat = RacialBleat.Create( BleatType.DiseaseBreaksOut, Node.Owner.Type, Node );
        Bleat.RelatedDiseaseType = this.Type;
        World.Instance.AddNewBleat( Bleat );

        NotificationTypeData.Hook_DiseaseStarts( Node.Owner.Type, this.Type, Node );
    }
    /// <summary>
    /// Clears the active disease and its infected count. HasHadDiseases, MonthsSinceDiseaseBegan
    /// and the remission flag are left as they were until the next start.
    /// </summary>
    public void DoDiseaseEndLogic( MetaMapNode Node ) {
        Node.CurrentDisease = DiseaseType.None;
        Node.Stockpile[StockpileItemType.InfectedPopulation] = 0;
    }
    /// <summary>
    /// Runs one month of an active disease on Node. Month is the caller's month counter and only
    /// matters for quarantine timing.
    /// </summary>
    public void DoDiseaseMonthLogic( MetaMapNode Node, Int32 Month ) {
        // Incremented before the checks below, so TheFuzz's 60-month test counts the current
        // month.
        Node.MonthsSinceDiseaseBegan++;

        // Remission is set here once the vaccine tech exists, but never cleared in this class;
        // only DoDiseaseStartLogic resets it.
        if ( this.PreventedBy != TechType.None && Node.Owner.State.ResearchedTechs.Contains( this.PreventedBy ) )
            Node.DiseaseIsInRemission = true;

        // Without quarantine the infection spreads every month. With quarantine it spreads only
        // when Month % 3 == 0, e.g. months 0, 3 and 6. In remission the negative ratio is passed,
        // so the same call shrinks the infection instead.
        if ( !Node.GetHasQuarantineInEffect() || Month % 3 == 0 ) 
            Node.SpreadInfection( ( Node.DiseaseIsInRemission ? - this.InfectionSpreadRatio : this.InfectionSpreadRatio ) );

        // This magnitude scales every per-type effect below. As an example, Magnitude 0.5 for
        // MaggotPox gives -(0.5*10)*0.05 = -0.25 to both the Environmental and Medical bars.
        float Magnitude = Node.GetInfectionMagnitude( true );
        switch( this.Type ) {
            case DiseaseType.MaggotPox:
                Node.ShiftRCIValue( RCIBarType.Environmental, -( Magnitude * 10 ) * 0.05f, false );
                Node.ShiftRCIValue( RCIBarType.Medical, -( Magnitude * 10 ) * 0.05f, false );
                break;
            case DiseaseType.Teethworms:
                // Teethworms uses a scale of 1 instead of 10, so Magnitude 0.5 costs only 0.025
                // Medical per month.
                Node.ShiftRCIValue( RCIBarType.Medical, -( Magnitude * 1 ) * 0.05f, false );
                break;
            case DiseaseType.BlackBubbles:
                break;

            case DiseaseType.Redrash:
                // Worked example with Magnitude 0.5: 0.5*100 = 50, then *0.05 = 2.5, then times
                // the PublicOrder impact factor, then /10. With a factor of 1 that is +0.25
                // PublicOrder, while Medical drops by 2.5.
                float RedrashChange = Magnitude * 100;
                RedrashChange *= 0.05f;
                float Impact = Node.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.RedrashPublicOrderCap );
                RedrashChange *= Impact;
                // The shift is skipped when the impact factor has zeroed the change.
                if ( RedrashChange != 0 )
                    Node.ShiftRCIValue( RCIBarType.PublicOrder, RedrashChange / 10.0f, false );
                Node.ShiftRCIValue( RCIBarType.Medical, -( Magnitude * 100 ) * 0.05f, false );
                break;
            case DiseaseType.PlumpingTubers:
                // The kill count is population * Magnitude * a draw from NextInclus(0,20) / 100,
                // rounded up. For example, 1000 * 0.5 * 10 / 100 = 50 killed. A draw of 0 kills
                // nobody, and any positive fraction rounds up to at least one.
                Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation(false) * 
                                                             Magnitude * 
                                                             Configuration.PermanentRandom.NextInclus(0,20) / 
                                                           100.0f ),
                                     false, true, false, false );
                break;
            case DiseaseType.i42:
                // Same formula as PlumpingTubers, applied to a robotic population.
                Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation(false) * 
                                                             Magnitude * 
                                                             Configuration.PermanentRandom.NextInclus(0,20) / 
                                                           100.0f ), 
                                     false, true, false, false );
                break;
            case DiseaseType.LxA:
                break;
            case DiseaseType.Adai4870:
                // Adai4870 raises PublicOrder and lowers Medical by the same amount, e.g. ±0.25 at
                // Magnitude 0.5.
                Node.ShiftRCIValue( RCIBarType.PublicOrder, ( Magnitude * 10 ) * 0.05f, false );
                Node.ShiftRCIValue( RCIBarType.Medical, -( Magnitude * 10 ) * 0.05f, false );
                break;

            case DiseaseType.TheFuzz:
                // TheFuzz also goes into remission by itself once it has run 60 months or once
                // GetInfectionMagnitude(false) reaches 0.5, whichever happens first. After that,
                // the spread call above runs with a negative ratio.
                if ( !Node.DiseaseIsInRemission ) {
                    if ( Node.MonthsSinceDiseaseBegan >= 60 ) {
                        Node.DiseaseIsInRemission = true;
                    } else if ( Node.GetInfectionMagnitude( false ) >= 0.5f ) {
                        Node.DiseaseIsInRemission = true;
                    }
                }
                break;
        }
    }
}
/// <summary>
/// Lets code write type.GetData() instead of indexing CombatModifierTypeData.Lookup directly. It
/// needs Initialize to have run first, or it returns null.
/// </summary>
public static class CombatModifierTypeExtensionMethods {
    public static CombatModifierTypeData GetData( this CombatModifierType Type ) {
        return CombatModifierTypeData.Lookup[(Int32)Type];
    }
}
/// <summary>
/// A fixed-size array indexed by CombatModifierType values instead of integers. A key at or past
/// the constructor's Length throws IndexOutOfRangeException from the underlying array.
/// </summary>
public class ZenmevelEnumIndexedArray_CombatModifierType<T> {
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_CombatModifierType( CombatModifierType Length ) {
        // The Length argument becomes the element count, so passing CombatModifierType.Length
        // gives one slot per enum value.
        this.internalArray = new T[(Int32)Length];
    }
    public T this[ CombatModifierType key ] {
        get { return this.internalArray[ (Int32)key ]; }
        set { this.internalArray[ (Int32)key ] = value; }
    }
}
/// <summary>
/// Maps each combat modifier type to its effect type. Instances are built once by Initialize and
/// shared through Lookup.
/// </summary>
public class CombatModifierTypeData {
    public readonly CombatModifierType Type;

    public readonly CombatModifierEffectType EffectType;
    /// <summary>
    /// No constructor case assigns this, so it stays 0 for every entry built here.
    /// </summary>
    public readonly Single Magnitude;

    /// <summary>
    /// Each real modifier maps to the effect value of the same name. None and Length keep the
    /// default effect, and unknown values throw.
    /// </summary>
    public CombatModifierTypeData( CombatModifierType Type ) {
        this.Type = Type;
        switch( Type ) {
            case CombatModifierType.None:
            case CombatModifierType.Length:
                break;
            case CombatModifierType.PolarityCorruption: this.EffectType = CombatModifierEffectType.PolarityCorruption; 
                break;
            case CombatModifierType.SabotageFiringPorts: this.EffectType = CombatModifierEffectType.SabotageFiringPorts; 
                break;
            case CombatModifierType.ProtectiveSheath: this.EffectType = CombatModifierEffectType.ProtectiveSheath; 
                break;
            case CombatModifierType.AttractiveDistraction: this.EffectType = CombatModifierEffectType.AttractiveDistraction; 
                break;
            case CombatModifierType.ElectrifyShields:this.EffectType = CombatModifierEffectType.ElectrifyShields;
                break;
            case CombatModifierType.SelfRepair: this.EffectType = CombatModifierEffectType.SelfRepair;
                break;
            default: throw new Exception( "CombatModifierTypeData.ctor: no switch case defined for '" + Type.ToString() + "'!" );
        }
    }

    /// <summary>
    /// Indexed by casting a CombatModifierType to Int32, with one slot per value below Length.
    /// </summary>
    public static CombatModifierTypeData[] Lookup = new CombatModifierTypeData[ (Int32)CombatModifierType.Length ];
    private static Boolean HasInitialized = false;
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        // The loop starts at PolarityCorruption, so slots for any values before it, including
        // None, stay null in Lookup.
        for ( CombatModifierType i = CombatModifierType.PolarityCorruption; i < CombatModifierType.Length; i++ )
            Lookup[(Int32)i] = new CombatModifierTypeData( i );
    }
    public delegate void ProcessorDelegate( CombatModifierTypeData Item );
}
/// <summary>
/// A combat modifier that lasts a set number of turns. Instances are made only through the factory
/// or deserialization, because the constructor is private.
/// </summary>
public class TemporaryCombatModifierEntry {
    public CombatModifierType Modifier;
    /// <summary>
    /// Holds the turn count given at creation. This class does not count it down itself.
    /// </summary>
    public Int32 RemainingTurns;

    private TemporaryCombatModifierEntry() {
    }
    public static TemporaryCombatModifierEntry CreateWithTurnDuration( CombatModifierType Modifier, Int32 DurationInTurns ) {
        return new TemporaryCombatModifierEntry() { Modifier = Modifier,
                                                    RemainingTurns = DurationInTurns } ;
    }
    
    /// <summary>
    /// Writes the modifier as an Int32, then the remaining turns. DeserializeFrom must read them
    /// back in that same order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, Boolean IsForSendingOverNetwork ) {
        Buffer.AddItem( (int)this.Modifier ).AddItem( this.RemainingTurns );
    }
    /// <summary>
    /// Reads the two Int32 values in the order SerializeTo wrote them. The network and version
    /// arguments do not change the format read here.
    /// </summary>
    public static TemporaryCombatModifierEntry DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, Boolean IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
        TemporaryCombatModifierEntry Entry = new TemporaryCombatModifierEntry();
        Entry.Modifier = (CombatModifierType)InputBuffer.ReadInt32();
        Entry.RemainingTurns = InputBuffer.ReadInt32();
        return Entry;
    }
}
/// <summary>
/// One request to use an ability, with every parameter it might need. It is serialized to move
/// between client and server, and TryExecute runs it according to the process mode and the
/// ability's multiplayer model.
/// </summary>
public class QueuedAbilityUse {
    /// <summary>
    /// Shared counter used by Create(AbilityType) to stamp each new locally created request with a
    /// distinct positive ID.
    /// </summary>
    private static Int32 NextMessageID = 1;
    public AbilityTypeData AbilityTypeData;
    /// <summary>
    /// -1 means no local account was available when the request was created.
    /// </summary>
    public Int32 SendingPlayerAccountID = -1;
    public Int32 MessageID = -1;
    /// <summary>
    /// Set for requests that arrived from a client connection. The host then skips that connection
    /// when echoing the result back out.
    /// </summary>
    public Int32 CameFromMultiplayerClientConnectionIndex = -1;

    public Single SecondsSinceSentToTheServer = 0;
    /// <summary>
    /// Set on a client that sent a request and expects the server to answer it.
    /// </summary>
    public Boolean IsWaitingOnResponseFromServer = false;
    
    public ZenmevelPoint OriginPoint;
    public ZenmevelPoint TargetPoint;

    public Int32 IntMagnitude; //this can be used for various stuff
    public Single FloatMagnitude; //this can be used for various stuff

    /// <summary>
    /// Free-form lists whose meaning depends on the ability. Both are serialized as a count
    /// followed by their items.
    /// </summary>
    public List<Int32> IntsList = new List<Int32>();
    public List<ZenmevelPoint> PointsList = new List<ZenmevelPoint>();

    /// <summary>
    /// Reset to false on deserialization unless the game is in developer mode.
    /// </summary>
    public Boolean UsingDevDebugOverride;

    public Int32 TargetPlayerAccountID = -1;
    public AdminCommandType AdminCommandType;
    public String StringValueToActOn = "";

    public PlanetRawResourceType RelatedResource;
    public NodeBuildingType RelatedBuilding;
    public TechType RelatedTech;

    public RaceType RelatedFirstRace;
    public RaceType RelatedSecondRace;
    public AcutianIndustryType RelatedIndustry;
    public AndorPartyType RelatedParty;
    public DiseaseType RelatedDisease;
    public EvidenceType RelatedEvidenceType;
    public BribeType RelatedBribeType;
    public Int32 RelatedContractQuantity;
    public MetaMapNodeType RelatedNodeType;

    /// <summary>
    /// Filled in by execution. It is serialized only when non-null, behind a presence flag.
    /// </summary>
    public AbilityUseResult Result;

    public Boolean hasTriggeredFadeOut = false;
    /// <summary>
    /// Marks a request whose processing has already run elsewhere. TryExecute uses it to replay or
    /// echo the request instead of treating it as new.
    /// </summary>
    public Boolean HasAlreadyBeenProcessed = false;

    public Boolean RelatedBool;

    private QueuedAbilityUse() {
    }
    /// <summary>
    /// Builds a request with an explicit MessageID and does not touch NextMessageID.
    /// Deserialization uses this overload so the sender's ID is kept.
    /// </summary>
    public static QueuedAbilityUse Create( AbilityType AbilityType, Int32 MessageID ) {
        QueuedAbilityUse QueuedAbilityUse = new QueuedAbilityUse();
        QueuedAbilityUse.AbilityTypeData = AbilityType.GetData();
        QueuedAbilityUse.MessageID = MessageID;
        return QueuedAbilityUse;
    }
    /// <summary>
    /// Creates a new local request: it takes the next message ID, stamps the local account as
    /// sender, then advances the counter.
    /// </summary>
    public static QueuedAbilityUse Create( AbilityType AbilityType ) {
        QueuedAbilityUse QueuedAbilityUse = Create( AbilityType, NextMessageID );
        if ( Game.Instance.LocalPlayerAccount != null )
            QueuedAbilityUse.SendingPlayerAccountID = Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
        else
            QueuedAbilityUse.SendingPlayerAccountID = -1;
        NextMessageID++;
        // Wraps back to 1 before the counter reaches Int32.MaxValue, so IDs stay positive and
        // never collide with the -1 "unset" value.
        if (!(NextMessageID < Int32.MaxValue)) NextMessageID = 1;
        return QueuedAbilityUse;
    }
    /// <summary>
    /// The field order here is the wire format. DeserializeFrom reads the fields in exactly this
    /// sequence, so any field added or moved must change both methods together.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer OutputBuffer ) {
        OutputBuffer.AddItem( (Int32)this.AbilityTypeData.Type );
        OutputBuffer.AddItem( this.SendingPlayerAccountID );
        OutputBuffer.AddItem( this.MessageID );
        OutputBuffer.AddItem( this.OriginPoint.X );
        OutputBuffer.AddItem( this.OriginPoint.Y );
        OutputBuffer.AddItem( this.TargetPoint.X );
        OutputBuffer.AddItem( this.TargetPoint.Y );
        OutputBuffer.AddItem( this.IntMagnitude );
        // RelatedBool is written between IntMagnitude and FloatMagnitude, not beside the other
        // Related fields, and the reader expects it in that position.
        OutputBuffer.AddItem( this.RelatedBool );
        OutputBuffer.AddItem( this.FloatMagnitude );
        OutputBuffer.AddItem( this.UsingDevDebugOverride );
        OutputBuffer.AddItem( this.TargetPlayerAccountID );
        OutputBuffer.AddItem( (Int32)this.AdminCommandType );
        OutputBuffer.AddItem( this.StringValueToActOn );
        OutputBuffer.AddItem( (Int32)this.RelatedResource ); 
        OutputBuffer.AddItem( (Int32)this.RelatedBuilding ); 
        OutputBuffer.AddItem( (Int32)this.RelatedTech );
        OutputBuffer.AddItem( (Int32)this.RelatedFirstRace ); 
        OutputBuffer.AddItem( (Int32)this.RelatedSecondRace ); 
        OutputBuffer.AddItem( (Int32)this.RelatedIndustry ); 
        OutputBuffer.AddItem( (Int32)this.RelatedParty ); 
        OutputBuffer.AddItem( (Int32)this.RelatedDisease );
        OutputBuffer.AddItem( (Int32)this.RelatedEvidenceType );
        OutputBuffer.AddItem( (Int32)this.RelatedBribeType );
        OutputBuffer.AddItem( this.RelatedContractQuantity );
        OutputBuffer.AddItem( (Int32)this.RelatedNodeType );

        // Lists are written as a count and then the elements. Points are flattened to X then Y.
        OutputBuffer.AddItem( this.IntsList.Count );
        foreach( Int32 Value in this.IntsList ) {
            OutputBuffer.AddItem( Value );
        }
        OutputBuffer.AddItem( this.PointsList.Count );
        foreach( ZenmevelPoint Value in this.PointsList ) {
            OutputBuffer.AddItem( Value.X );
            OutputBuffer.AddItem( Value.Y );
        }

        // Presence flag for Result, so the reader knows whether an AbilityUseResult follows.
        OutputBuffer.AddItem( this.Result != null );
        if ( this.Result != null )
            this.Result.SerializeTo( OutputBuffer );
    }
    /// <summary>
    /// Rebuilds a request by reading the fields in the order SerializeTo wrote them. It creates the
    /// object with the sender's MessageID and then overwrites SendingPlayerAccountID with the value
    /// sent.
    /// </summary>
    public static QueuedAbilityUse DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer ) {
        AbilityType Type = (AbilityType)InputBuffer.ReadInt32();
        Int32 SendingPlayerAccountID = InputBuffer.ReadInt32();
        Int32 MessageID = InputBuffer.ReadInt32();
        QueuedAbilityUse Item = QueuedAbilityUse.Create( Type, MessageID );
        Item.SendingPlayerAccountID = SendingPlayerAccountID;
        Item.OriginPoint.X = InputBuffer.ReadInt32();
        Item.OriginPoint.Y = InputBuffer.ReadInt32();
        Item.TargetPoint.X = InputBuffer.ReadInt32();
        Item.TargetPoint.Y = InputBuffer.ReadInt32();
        Item.IntMagnitude = InputBuffer.ReadInt32();
        Item.RelatedBool = InputBuffer.ReadBool();
        Item.FloatMagnitude = InputBuffer.ReadFloat();
        Item.UsingDevDebugOverride = InputBuffer.ReadBool();
        // Outside developer mode a received debug-override flag is always dropped.
        if ( !Game.Instance.IsDeveloperMode && Item.UsingDevDebugOverride ) {
            Item.UsingDevDebugOverride = false; //just in case it leaked into a non-dev-mode situation
        }
        Item.TargetPlayerAccountID = InputBuffer.ReadInt32();
        Item.AdminCommandType = (AdminCommandType)InputBuffer.ReadInt32();
        Item.StringValueToActOn = InputBuffer.ReadString();
        Item.RelatedResource = (PlanetRawResourceType)InputBuffer.ReadInt32();
        Item.RelatedBuilding = (NodeBuildingType)InputBuffer.ReadInt32();
        Item.RelatedTech = (TechType)InputBuffer.ReadInt32();
        Item.RelatedFirstRace = (RaceType)InputBuffer.ReadInt32();
        Item.RelatedSecondRace = (RaceType)InputBuffer.ReadInt32();
        Item.RelatedIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
        Item.RelatedParty = (AndorPartyType)InputBuffer.ReadInt32();
        Item.RelatedDisease = (DiseaseType)InputBuffer.ReadInt32();
        Item.RelatedEvidenceType = (EvidenceType)InputBuffer.ReadInt32();
        Item.RelatedBribeType = (BribeType)InputBuffer.ReadInt32();
        Item.RelatedContractQuantity = InputBuffer.ReadInt32();
        Item.RelatedNodeType = (MetaMapNodeType)InputBuffer.ReadInt32();


        // The counts read here drive the loops, so a mismatch with the writer shifts every later
        // read.
        Int32 ListItemCount = InputBuffer.ReadInt32();
        for ( Int32 i = 0; i < ListItemCount; i++ ) {
            Item.IntsList.Add( InputBuffer.ReadInt32() );
        }
        ListItemCount = InputBuffer.ReadInt32();
        for ( Int32 i = 0; i < ListItemCount; i++ ) {
            Item.PointsList.Add( ZenmevelPoint.Create( InputBuffer.ReadInt32(), InputBuffer.ReadInt32() ) );
        }

        // While the nested result is read, the game-wide marker points at this request. Nested use
        // throws, and the finally block clears the marker even if reading fails.
        if ( InputBuffer.ReadBool() ) {
            if ( Game.Instance.IsInAbilityDeserializationOrProcessing != null ) throw new Exception("AbilityUseResult.DeserializeFrom called from within ability deserialization or processing");
            Game.Instance.IsInAbilityDeserializationOrProcessing = Item;
            try {
                Item.Result = AbilityUseResult.DeserializeFrom( InputBuffer );
            } finally {
                Game.Instance.IsInAbilityDeserializationOrProcessing = null;
            }
        }

        return Item;
    }
    /// <summary>
    /// This can return false to show that it has deferred execution until a future frame
    /// </summary>
    public Boolean TryExecute() {
        // Returns true when the request is done, including when it was aborted or rejected. The
        // multiplayer model returned by Ability decides whether this machine executes the ability,
        // forwards it, or both.
        AbilityTypeData AbilityTypeData = Ability.GetTypeData( this.AbilityTypeData.Type );
        AbilityMultiplayerModelType multiplayerModel = AbilityMultiplayerModelType.NotSet;

        multiplayerModel = Ability.GetMultiplayerModelType( this.AbilityTypeData.Type );

        //server or server player can come in here with HasAlreadyBeenProcessed == true on reallocations that already ran,
        //so pick those up here
        if ( this.HasAlreadyBeenProcessed ) {
            // On the host, models that run only on clients or only on the server should never
            // arrive already processed. In developer mode these raise an assertion, and then the
            // request is dropped.
            if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
                switch ( multiplayerModel ) {
                    case AbilityMultiplayerModelType.ProcessOnClientOnly:
                        if ( Game.Instance.IsDeveloperMode )
                            ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerServer but Model==ProcessOnClientOnly! ("
                                                                      + this.AbilityTypeData.Type + ")" );
                        return true;
                    case AbilityMultiplayerModelType.MustBeRequestedByServerProcessOnServerPlaybackOnClients:
                    case AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients:
                    case AbilityMultiplayerModelType.MustBeRequestedByClientProcessOnServerPlaybackOnClients:
                        if ( Game.Instance.IsDeveloperMode )
                            ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerServer, Model==(prefix)ProcessOnServerEchoToClients, but was already processed on client! ("
                                                                      + this.AbilityTypeData.Type + ")" );
                        return true;
                }
            // A client never expects a client-only ability to come back already processed, so it
            // drops such a request.
            if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
                switch ( multiplayerModel ) {
                    case AbilityMultiplayerModelType.ProcessOnClientOnly:
                        if ( Game.Instance.IsDeveloperMode )
                            ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.TryExecute: ProcessMode==MultiplayerClient and Model==ProcessOnClientOnly but was already processed! ("
                                                                      + this.AbilityTypeData.Type + ")" );
                        return true;
                }
            
            // On the host a result from client execution is authoritative. A Result object is
            // created if none came with the request so that execution can fill it.
            if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
                // This happened via execution on a client, and is the authoritative return value, so we
                // want to echo it back to any and all remote clients now
                if ( this.Result == null )
                    this.Result = AbilityUseResult.CreateNew();
            // AbortSimulationImmediately ends the request without any echo. DeferExecution returns
            // false so the caller can retry on a later frame.
            AbilityUseResultType ExecutionResult = Ability.TryExecute( this, this.Result );
            if ( ExecutionResult == AbilityUseResultType.AbortSimulationImmediately )
                return true;
            if ( ExecutionResult == AbilityUseResultType.DeferExecution )
                return false;
            // Execution must set ResultType. If it is left Unknown on this path, an exception is
            // thrown instead of an assertion.
            if ( this.Result.ResultType == AbilityUseResultType.Unknown ) {
                throw new Exception( "QueuedAbilityUse.Execute: SinglePlayer case: Ability.Execute (" + this.AbilityTypeData.Type
                                                                       + ") did not populate this.Result.ResultType!" );
            } else if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost ) {
                // Abilities marked not to be sent are not echoed. The others are echoed to every
                // player except the connection they came from.
                if ( !AbilityTypeData.ShouldNotBeSentToRemoteClients ) {
                    //Make the echo message
                    ZenmevelSerializationBuffer Result = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                    // The temporary buffer is released in finally so that a failed send does not
                    // leave it held.
                    try {
                        this.SerializeTo( Result );
                        World.Instance.ServerOnlySendToAllPlayersExcept( NetworkMessageType.C_NotifyOfAbilityUse, Result, this.CameFromMultiplayerClientConnectionIndex );
                    } finally {
                        ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                    }
                }
            }
        } else {
            //this is a new event that wasn't preloaded
            switch ( Game.Instance.ProcessMode ) {
                // The host runs new requests directly with a fresh result, then broadcasts the
                // serialized request and its result.
                case ProcessMode.SinglePlayerOrMultiplayerHost:
                    this.Result = AbilityUseResult.CreateNew();
                    AbilityUseResultType ExecutionResult = Ability.TryExecute( this, this.Result );
                    if ( ExecutionResult == AbilityUseResultType.AbortSimulationImmediately )
                        return true;
                    if ( ExecutionResult == AbilityUseResultType.DeferExecution )
                        return false;
                    // If execution leaves ResultType Unknown, the host raises an assertion in
                    // developer mode only and sends nothing. An exception result type is never
                    // echoed either.
                    if ( this.Result.ResultType == AbilityUseResultType.Unknown ) {
                        if ( Game.Instance.IsDeveloperMode )
                            ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.Execute: MultiplayerServer case: Ability.Execute (" + this.AbilityTypeData.Type
                                                                      + ") did not populate this.Result.ResultType!" );
                        return true;
                    } else if ( this.Result.ResultType == AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances ) {
                        //skip sending a response, it's no use here
                        return true;
                    }

                    //Make the response message
                    ZenmevelSerializationBuffer Result = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                    try {
                        this.SerializeTo( Result );
                        // Sends to each account with a live connection index other than the local
                        // player's.
                        foreach ( PlayerAccount Account in World.Instance.AllPlayerAccounts ) {
                            if ( Account.CurrentConnectionIndex < 0 ) continue; //this player is logged out

                            if ( Account.PlayerPrimaryKeyID == Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID ) continue; //we don't need to echo to ourselves
                            Account.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_NotifyOfAbilityUse, Result );
                        }
                    } finally {
                        ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                    }

                    break;
                // On a client, preprocess models and client-only models execute locally first. The
                // other models skip local execution and only send a request to the server.
                case ProcessMode.MultiplayerClient:
                    switch ( multiplayerModel ) {
                        case AbilityMultiplayerModelType.PreprocessOnClientPlaybackOnServerAndRemoteClients:
                        case AbilityMultiplayerModelType.ProcessOnClientOnly:
                        case AbilityMultiplayerModelType.PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients:
                            this.Result = AbilityUseResult.CreateNew();
                            ExecutionResult = Ability.TryExecute( this, this.Result );
                            if ( ExecutionResult == AbilityUseResultType.AbortSimulationImmediately )
                                return true;
                            if ( ExecutionResult == AbilityUseResultType.DeferExecution )
                                return false;
                            if ( this.Result.ResultType == AbilityUseResultType.Unknown ) {
                                if ( Game.Instance.IsDeveloperMode )
                                    ZenmevelDebugging.ProcessAssertionFailure( "QueuedAbilityUse.Execute: MultiplayerClient process-on-client-first case: Ability.Execute (" + this.AbilityTypeData.Type
                                                                              + ") did not populate this.Result.ResultType!" );
                                return true;
                            } else if ( this.Result.ResultType == AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances ) {
                                //skip sending a response, it's no use here
                                return true;
                            }
                            break;

                    }
                    
                    // Every model except client-only forwards the serialized request, including
                    // any locally computed result, to the server.
                    if ( multiplayerModel != AbilityMultiplayerModelType.ProcessOnClientOnly ) {
                        //Make the echo message
                        Result = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                        try {
                            this.SerializeTo( Result );

                            Boolean NoResponseNeeded = false;
                            // Preprocessed requests carry their own result, so no reply is
                            // awaited. For the other models a reply is awaited only when this
                            // client is the sender, e.g. a sender ID equal to the local account's
                            // ID.
                            switch ( multiplayerModel ) { 
                                case AbilityMultiplayerModelType.PreprocessOnClientPlaybackOnServerAndRemoteClients:
                                case AbilityMultiplayerModelType.PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients:
                                    NoResponseNeeded = true;
                                    break;
                                default:
                                    NoResponseNeeded = this.SendingPlayerAccountID != Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
                                    break;
                            }
                            if ( !NoResponseNeeded ) {
                                this.IsWaitingOnResponseFromServer = true;
                            }
                            // The buffer is sent as a string via ToString, unlike the host path,
                            // which passes the buffer itself.
                            NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RequestAbilityUse, Result.ToString() );
                        } finally {
                            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                        }
                    }
                    break;
            }
        }
        return true;
    }
    /// <summary>
    /// Passes cleanup on to the result if there is one. A request with no result needs nothing
    /// here.
    /// </summary>
    public void CleanupAfterUse() {
        if ( this.Result != null )
            this.Result.CleanupAfterUse();
    }
}
/// <summary>
/// A screen fade in or out driven each frame by UpdateNonSim. Its progress is copied into static
/// fields, which SetRenderVariablesFromLastCrossChunkEffect turns into renderer tint settings.
/// </summary>
public class CrossChunkEffect {
    public Boolean IsFadingOut = false;
    /// <summary>
    /// Brightness from 0 (dark) to 1 (full), clamped at both ends.
    /// </summary>
    public Single CurrentPercentLight = 0;
    public Boolean HasFinished = false;

    /// <summary>
    /// UpdateNonSim counts the first 10 calls here before the brightness starts to change.
    /// </summary>
    public Int32 InitialFramesSkipped = 0;

    /// <summary>
    /// Played once on the first update after the skipped frames, then cleared so it does not
    /// repeat.
    /// </summary>
    public String SoundToPlayOnStart = "";

    public CrossChunkEffect( Boolean IsFadingOut ) {
        this.IsFadingOut = IsFadingOut;
        this.CurrentPercentLight = LastPercentLight; //always inherit the last one, this way we'll be at the right position already if we change direction
    }

    /// <summary>
    /// Advances the fade by one frame and returns true once it has reached its end value.
    /// </summary>
    public Boolean UpdateNonSim() {
        // A fade-in waits while Game.Instance.RemainingItems is positive. The early return skips
        // both the frame count and the static update.
        if ( !this.IsFadingOut && Game.Instance.RemainingItems > 0 ) return false;

        // Frames are skipped first so the fade does not start on the same frame it was queued.
        if ( this.InitialFramesSkipped < 10 ) {
            this.InitialFramesSkipped++;
        } else {
            if (this.SoundToPlayOnStart != "") {
                Game.Instance.PlaySound( this.SoundToPlayOnStart, SoundType.GeneralSound );
                this.SoundToPlayOnStart = "";
            }
            if ( this.IsFadingOut ) {
                // Moves at 8 units per second of game delta time. A full 1-to-0 fade therefore
                // takes 0.125 seconds, e.g. 0.0625 per frame at a delta of 1/128.
                this.CurrentPercentLight -= 8f * World.Instance.GetGameDeltaTime( false );
                if ( this.CurrentPercentLight <= 0 ) {
                    this.CurrentPercentLight = 0;
                    this.HasFinished = true;
                }
            } else {
                // The same rate applies upward, and the value is clamped at 1 when the fade
                // finishes.
                this.CurrentPercentLight += 8f * World.Instance.GetGameDeltaTime( false );
                if ( this.CurrentPercentLight >= 1 ) {
                    this.CurrentPercentLight = 1;
                    this.HasFinished = true;
                }
            }
        }

        // Copied every update, so a newly constructed effect starts from this brightness and the
        // renderer reads it.
        CrossChunkEffect.LastPercentLight = this.CurrentPercentLight;
        CrossChunkEffect.LastWasFadingOut = this.IsFadingOut;
        CrossChunkEffect.LastHasFinished = this.HasFinished;

        return this.HasFinished;
    }
    /// <summary>
    /// Every path leaves TimeSinceWasLastFinished at 0.
    /// </summary>
    public static void UpdateStaticNonSim() {
        if ( Game.Instance.QueuedCrossChunkEffects.Count > 0 ) {
            CrossChunkEffect.TimeSinceWasLastFinished = 0;
        } else {
            CrossChunkEffect.TimeSinceWasLastFinished = 0;
        }
    }
    /// <summary>
    /// Shared fade state left by the most recent UpdateNonSim call. It is read by the constructor
    /// and by the render setup method.
    /// </summary>
    private static Single LastPercentLight = 0;
    public static Boolean LastWasFadingOut = true;
    private static Boolean LastHasFinished = false;
    public static Single TimeSinceWasLastFinished = 0;
    /// <summary>
    /// A finished fade-in restores normal rendering: no tint, white diffuse and full text alpha.
    /// Otherwise, if any effects are queued, the scene is tinted grey at the last brightness.
    /// </summary>
    public static void SetRenderVariablesFromLastCrossChunkEffect() {
        // When this branch runs, LastPercentLight is pinned to 1, so the next effect starts from
        // full brightness.
        if ( LastHasFinished && !LastWasFadingOut ) {
            LastPercentLight = 1;
            Game.Instance.renderer.BaseUseDiffuseAlternative = false;
            Game.Instance.renderer.DiffuseAlternative = ColorMath.White;
            Game.Instance.renderer.TextAlpha = 1;
        } else {
            // With nothing queued, the renderer keeps whatever settings it already had.
            if ( Game.Instance.QueuedCrossChunkEffects.Count == 0 )
                return;
            if ( Game.Instance.renderer == null )
                Game.Instance.renderer = new UnityRenderer();
            Single percent = LastPercentLight;
            Game.Instance.renderer.BaseUseDiffuseAlternative = true;
            // Equal RGB channels give a grey tint. For example, brightness 0.5 renders the scene
            // at half intensity.
            Game.Instance.renderer.DiffuseAlternative = new UnityEngine.Color(percent, percent, percent);
        }
    }
}
