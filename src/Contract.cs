/*
 * Models a contract tied to a parent MetaMapNode: its type data, its client, related races, nodes
 * and other selections, its influence rewards and penalties, and the values recorded while it is
 * dispatched. CreateNewOnServerOnly refuses to run on a multiplayer client and draws a fresh ID
 * from World, then hands off to CreateNewWithExistingID, which builds the object and attaches an
 * enemy armada. SerializeTo writes the fields in one fixed order, and DeserializeFrom reads them
 * back in that same order; its version checks let older saves with fewer or differently typed
 * values still load. FinalizeEntries rewrites the shared static consequence list in two passes,
 * first aligning repeated influence entries and then adding colour tags. GetFirstAISideArmada and
 * the two Check methods answer combat and availability questions for a single contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public partial class Contract
{
    /// <summary>
    /// Assigned once in the constructor; DeserializeFrom also uses it to raise the world's
    /// GlobalLastContractPrimaryKeyID.
    /// </summary>
    public readonly int PrimaryKeyID;

    /// <summary>
    /// Starts at -1, as does SecondRelatedNodeID; both are written and read as plain ints, so a
    /// contract saved with -1 reloads with -1.
    /// </summary>
    public int RelatedNodeID = -1;
    /// <summary>
    /// Resolved from the ContractType in the constructor; its Type is the first value SerializeTo
    /// writes, and its flags drive GetFirstAISideArmada and the validity checks.
    /// </summary>
    public ContractTypeData TypeData;
    public TechType RelatedTechType;
    public NodeBuildingType RelatedBuildingType;
    public PlanetRawResourceType RelatedResourceType;
    public RaceType RelatedFirstRace;
    public RaceType RelatedSecondRace;
    public AcutianIndustryType RelatedAcutianIndustry;
    public AndorPartyType RelatedAndorParty;
    public int SecondRelatedNodeID = -1;
    public DiseaseType RelatedDisease;
    public EvidenceType RelatedEvidenceType;
    public BribeType RelatedBribeType;
    public int RelatedNumber1;
    public int RelatedNumber2;
    public MetaMapNodeType RelatedNodeType;
    /// <summary>
    /// This and the other Dispatch* fields are only stored and round-tripped here: SerializeTo
    /// writes them, and DeserializeFrom restores them, reading several as int and widening to float
    /// for saves older than _135_ScienceAndConstructionGoonsMadeFloat.
    /// </summary>
    public float DispatchCreditGained;
    
    public float DispatchInfluenceGained;
    public InfluenceFactorType DispatchInfluenceFactor;
    public int DispatchClientResourcesGained;
    public int DispatchPlayerResourcesGained;
    public float DispatchMonthsElapsed;
    public int DispatchSpaceJunkRemoved;
    public int DispatchUnusableLandConverted;
    public bool DispatchHasBeenCancelled;
    public float DispatchMonthsAlreadyElapsedAtBeginningOfDispatch;
    public float DispatchRCIGained;
    public InfluenceFactorType DispatchInfluenceLostWithOtherRacesFactor;
    public float DispatchAttitudeShiftFromClientToRelated;
    public float DispatchAttitudeShiftFromRelatedToClient;
    public float DispatchGoonsToSpend;
    /// <summary>
    /// Sized by RaceType.Length and indexed by RaceType. SerializeTo writes a fixed count of 9
    /// entries. DeserializeFrom stores only entries whose index is below RaceType.Length, so extra
    /// entries are dropped and missing ones stay zero.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<float> DispatchInfluenceLostWithOtherRaces = new ZenmevelEnumIndexedArray_RaceType<float>(RaceType.Length);
    public Quest RelatedQuest;
    /// <summary>
    /// When present, CreateNewWithExistingID points its ParentNode at the contract's node. It is
    /// also the fallback that GetFirstAISideArmada returns for most contract types.
    /// </summary>
    public Armada EnemyArmada;
    public int CreditReward;
    public RaceType ClientRace;
    public InfluenceFactorType ClientRaceInfluenceType;
    public int InfluenceToGainWithClient;
    public RaceType RaceToAnger;
    public InfluenceFactorType RaceToAngerInfluenceType;
    public int InfluenceToLoseWithAngered;
    /// <summary>
    /// Written with AddItem(bool) and read with ReadBool, except in saves older than
    /// _81_InfluenceOnSpacefaring, where it was an int and any value above zero means true.
    /// </summary>
    public bool IsInfluenceLostWithAllSpacefaring = false;
    public int InfluenceToGainWithEnemiesOfAngered;
    public int InfluenceToLoseWithHonorable;

    /// <summary>
    /// Set by the constructor; used for defense armadas, voting proxies, leverage and the Acutian
    /// category check.
    /// </summary>
    public MetaMapNode ParentNode = null;

    /// <summary>
    /// Private, so every instance comes from the static factories or DeserializeFrom; it resolves
    /// TypeData from the type and preloads that type's images before any other field is set.
    /// </summary>
    private Contract( MetaMapNode ParentNode, int PrimaryKeyID, ContractType Type )
    {
        this.ParentNode = ParentNode;
        this.PrimaryKeyID = PrimaryKeyID;
        this.TypeData = Type.GetData();
        this.PreloadAllImages();
    }
    /// <summary>
    /// Only the server allocates IDs: the ID comes from World.GetNextContractPrimaryKeyID, and a
    /// multiplayer client calling this gets an exception instead of a contract.
    /// </summary>
    public static Contract CreateNewOnServerOnly( MetaMapNode ParentNode, ContractType Type, Armada EnemyShip = null )
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "CreateNewOnServerOnly called on client!" );
        Contract toReturn = Contract.CreateNewWithExistingID( ParentNode, World.Instance.GetNextContractPrimaryKeyID(), Type, EnemyShip );
        return toReturn;
    }
    /// <summary>
    /// Used when the ID is already known. The constructor runs first; then a non-null enemy armada
    /// has its ParentNode set to the contract's node, so both agree on location. A null armada
    /// stays null.
    /// </summary>
    public static Contract CreateNewWithExistingID( MetaMapNode ParentNode, int PrimaryKeyID, ContractType Type, Armada EnemyArmada )
    {
        Contract toReturn = new Contract( ParentNode, PrimaryKeyID, Type );
        toReturn.EnemyArmada = EnemyArmada;
        if ( toReturn.EnemyArmada != null )
            toReturn.EnemyArmada.ParentNode = ParentNode;

        return toReturn;
    }
    
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The order of this chain is the save format. DeserializeFrom reads every value back in
        // exactly this sequence, so adding, removing or moving an item here needs the matching
        // change there, plus a version check for older saves. Enums go out as ints, bools through
        // the bool overload, and dispatch values that are floats as floats.
        Buffer.AddItem( (int)this.TypeData.Type ).AddItem( this.PrimaryKeyID ).AddItem( this.CreditReward ).AddItem( (int)this.ClientRace ).AddItem( (int)this.ClientRaceInfluenceType ).AddItem( this.InfluenceToGainWithClient ).AddItem( (int)this.RaceToAnger ).AddItem( (int)this.RaceToAngerInfluenceType ).AddItem( this.InfluenceToLoseWithAngered ).AddItem( this.IsInfluenceLostWithAllSpacefaring ).AddItem( this.InfluenceToGainWithEnemiesOfAngered ).AddItem( this.InfluenceToLoseWithHonorable ).AddItem( (int)this.RelatedTechType ).AddItem( (int)this.RelatedBuildingType ).AddItem( this.RelatedNodeID ).AddItem( (int)this.RelatedResourceType ).AddItem( (int)this.RelatedFirstRace ).AddItem( (int)this.RelatedSecondRace ).AddItem( (int)this.RelatedAcutianIndustry ).AddItem( (int)this.RelatedAndorParty ).AddItem( this.SecondRelatedNodeID ).AddItem( (int)this.RelatedDisease ).AddItem( (int)this.RelatedEvidenceType ).AddItem( (int)this.RelatedBribeType ).AddItem( this.RelatedNumber1 ).AddItem( this.RelatedNumber2 ).AddItem( this.DispatchCreditGained ).AddItem( this.DispatchInfluenceGained ).AddItem( (int)this.DispatchInfluenceFactor ).AddItem( this.DispatchClientResourcesGained ).AddItem( this.DispatchPlayerResourcesGained ).AddItem( this.DispatchMonthsElapsed ).AddItem( (int)this.RelatedNodeType ).AddItem( this.DispatchSpaceJunkRemoved ).AddItem( this.DispatchUnusableLandConverted ).AddItem( this.DispatchHasBeenCancelled ).AddItem( this.DispatchMonthsAlreadyElapsedAtBeginningOfDispatch ).AddItem( this.DispatchRCIGained ).AddItem( (int)this.DispatchInfluenceLostWithOtherRacesFactor ).AddItem( this.DispatchAttitudeShiftFromClientToRelated ).AddItem( this.DispatchAttitudeShiftFromRelatedToClient ).AddItem( this.DispatchGoonsToSpend ); 

        // A presence flag comes before the armada so the reader knows whether an Armada block
        // follows; DeserializeFrom reads this bool for every version.
        Buffer.AddItem( this.EnemyArmada != null );
        if ( this.EnemyArmada != null )
            this.EnemyArmada.SerializeTo( Buffer, IsForSendingOverNetwork );

        // Same pattern for the quest, but DeserializeFrom only expects this flag from
        // _83_QuestSerialization onward.
        Buffer.AddItem( this.RelatedQuest != null );
        if ( this.RelatedQuest != null )
            this.RelatedQuest.SerializeTo( Buffer, IsForSendingOverNetwork );

        // The entry count is written first so the reader can consume exactly that many values.
        // Here the count is 9, and the loop emits one float for each race whose integer value is
        // below 9.
        Buffer.AddItem( 9 );
        for ( RaceType r = RaceType.None; (int)r < 9; r++ )
            Buffer.AddItem( DispatchInfluenceLostWithOtherRaces[r] );
    }

    public static Contract DeserializeFrom( MetaMapNode ParentNode, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        // Type and ID are read first because the constructor needs both before any other field can
        // be filled.
        ContractType Type = (ContractType)InputBuffer.ReadInt32();
        int PrimaryKeyID = InputBuffer.ReadInt32();
        Contract toReturn = new Contract( ParentNode, PrimaryKeyID, Type );

        toReturn.CreditReward = InputBuffer.ReadInt32();
        toReturn.ClientRace = (RaceType)InputBuffer.ReadInt32();
        toReturn.ClientRaceInfluenceType = (InfluenceFactorType)InputBuffer.ReadInt32();
        toReturn.InfluenceToGainWithClient = InputBuffer.ReadInt32();
        toReturn.RaceToAnger = (RaceType)InputBuffer.ReadInt32();
        toReturn.RaceToAngerInfluenceType = (InfluenceFactorType)InputBuffer.ReadInt32();
        toReturn.InfluenceToLoseWithAngered = InputBuffer.ReadInt32();
        // Old saves stored this flag as an int, and anything above zero becomes true: 0 gives
        // false, while 1 or 2 give true.
        if ( DeserializingWorldVersion < WorldSerializationVersion._81_InfluenceOnSpacefaring )
            toReturn.IsInfluenceLostWithAllSpacefaring = InputBuffer.ReadInt32() > 0;
        else
            toReturn.IsInfluenceLostWithAllSpacefaring = InputBuffer.ReadBool();
        toReturn.InfluenceToGainWithEnemiesOfAngered = InputBuffer.ReadInt32();
        toReturn.InfluenceToLoseWithHonorable = InputBuffer.ReadInt32();
        // Saves before _58 carry an extra int here and again just before RelatedBribeType. Each is
        // read and discarded to keep the rest of the stream aligned.
        if ( DeserializingWorldVersion < WorldSerializationVersion._58_GoodbyeHullTechStealsAndPilotTypes )
            InputBuffer.ReadInt32(); //pop nothing
        toReturn.RelatedTechType = (TechType)InputBuffer.ReadInt32();
        toReturn.RelatedBuildingType = (NodeBuildingType)InputBuffer.ReadInt32();
        toReturn.RelatedNodeID = InputBuffer.ReadInt32();
        toReturn.RelatedResourceType = (PlanetRawResourceType)InputBuffer.ReadInt32();
        toReturn.RelatedFirstRace = (RaceType)InputBuffer.ReadInt32();
        toReturn.RelatedSecondRace = (RaceType)InputBuffer.ReadInt32();
        toReturn.RelatedAcutianIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
        toReturn.RelatedAndorParty = (AndorPartyType)InputBuffer.ReadInt32();
        toReturn.SecondRelatedNodeID = InputBuffer.ReadInt32();
        toReturn.RelatedDisease = (DiseaseType)InputBuffer.ReadInt32();
        toReturn.RelatedEvidenceType = (EvidenceType)InputBuffer.ReadInt32();
        if ( DeserializingWorldVersion < WorldSerializationVersion._58_GoodbyeHullTechStealsAndPilotTypes )
            InputBuffer.ReadInt32(); //pop nothing
        toReturn.RelatedBribeType = (BribeType)InputBuffer.ReadInt32();
        // RelatedNumber1 exists from _32 and RelatedNumber2 only from _96, so a save between _32
        // and _95 loads with RelatedNumber2 at zero.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._32 )
        {
            toReturn.RelatedNumber1 = InputBuffer.ReadInt32();
            if ( DeserializingWorldVersion >= WorldSerializationVersion._96_HiringEngineers )
                toReturn.RelatedNumber2 = InputBuffer.ReadInt32();
        }
        // Each gate matches the version where the field first appears, and inner gates pick the
        // stored width. For a save at or above _107 but below _135: DispatchCreditGained is read
        // as an int, DispatchInfluenceGained as a float and DispatchMonthsElapsed as an int, all
        // stored in float fields.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._33 )
        {
            if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
                toReturn.DispatchCreditGained = InputBuffer.ReadInt32();
            else
                toReturn.DispatchCreditGained = InputBuffer.ReadFloat();
            if ( DeserializingWorldVersion >= WorldSerializationVersion._107_FloatAttitudeAndInfluence )
                toReturn.DispatchInfluenceGained = InputBuffer.ReadFloat();
            else
                toReturn.DispatchInfluenceGained = InputBuffer.ReadInt32();
            toReturn.DispatchInfluenceFactor = (InfluenceFactorType)InputBuffer.ReadInt32();
            toReturn.DispatchClientResourcesGained = InputBuffer.ReadInt32();
            toReturn.DispatchPlayerResourcesGained = InputBuffer.ReadInt32();
            if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
                toReturn.DispatchMonthsElapsed = InputBuffer.ReadInt32();
            else
                toReturn.DispatchMonthsElapsed = InputBuffer.ReadFloat();
        }
        if ( DeserializingWorldVersion >= WorldSerializationVersion._38 )
        {
            toReturn.RelatedNodeType = (MetaMapNodeType)InputBuffer.ReadInt32();
            toReturn.DispatchSpaceJunkRemoved = InputBuffer.ReadInt32();
            toReturn.DispatchUnusableLandConverted = InputBuffer.ReadInt32();
        }

        // Fields absent from older saves keep their defaults; here that is false.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._45_CancellableDispatches )
            toReturn.DispatchHasBeenCancelled = InputBuffer.ReadBool();
        if ( DeserializingWorldVersion >= WorldSerializationVersion._52_MonthsSavedByGoons )
        {
            if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
                toReturn.DispatchMonthsAlreadyElapsedAtBeginningOfDispatch = InputBuffer.ReadInt32();
            else
                toReturn.DispatchMonthsAlreadyElapsedAtBeginningOfDispatch = InputBuffer.ReadFloat();
        }

        if ( DeserializingWorldVersion >= WorldSerializationVersion._89_DispatchRCIGained )
        {
            if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
                toReturn.DispatchRCIGained = InputBuffer.ReadInt32();
            else
                toReturn.DispatchRCIGained = InputBuffer.ReadFloat();
            toReturn.DispatchInfluenceLostWithOtherRacesFactor = (InfluenceFactorType)InputBuffer.ReadInt32();
        }
        if ( DeserializingWorldVersion >= WorldSerializationVersion._95_DispatchAttitudeShift )
        {
            if ( DeserializingWorldVersion >= WorldSerializationVersion._107_FloatAttitudeAndInfluence )
            {
                toReturn.DispatchAttitudeShiftFromClientToRelated = InputBuffer.ReadFloat();
                toReturn.DispatchAttitudeShiftFromRelatedToClient = InputBuffer.ReadFloat();
            }
            else
            {
                toReturn.DispatchAttitudeShiftFromClientToRelated = InputBuffer.ReadInt32();
                toReturn.DispatchAttitudeShiftFromRelatedToClient = InputBuffer.ReadInt32();
            }
        }

        // Saves from _126 up to, but not including, _135 hold one extra int here that has no
        // field. It is consumed and dropped. From _135 on, DispatchGoonsToSpend is read next
        // instead.
        if (DeserializingWorldVersion >= WorldSerializationVersion._126_DispatchDaysElapsed && DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat)
            InputBuffer.ReadInt32();

        if (DeserializingWorldVersion >= WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat)
            toReturn.DispatchGoonsToSpend = InputBuffer.ReadFloat ();
        
        // Unlike the quest flag, the armada flag is read for every version, matching SerializeTo.
        bool HasEnemyArmada = InputBuffer.ReadBool();
        if ( HasEnemyArmada )
            toReturn.EnemyArmada = Armada.DeserializeFrom( ParentNode, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

        if ( DeserializingWorldVersion >= WorldSerializationVersion._83_QuestSerialization )
        {
            bool HasQuest = InputBuffer.ReadBool();
            if ( HasQuest )
                toReturn.RelatedQuest = Quest.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
        }

        // The per-race array exists only from _89. The loop trusts the count from the stream
        // rather than RaceType.Length, so every written value is consumed and the buffer stays
        // aligned for whatever follows.
        if (DeserializingWorldVersion >= WorldSerializationVersion._89_DispatchRCIGained)
        {
            int iRaceTypeLength = InputBuffer.ReadInt32();
            // Before _107 the entries were ints, which are converted to float on assignment.
            if (DeserializingWorldVersion >= WorldSerializationVersion._107_FloatAttitudeAndInfluence)
            {
                for (int i = 0; i < iRaceTypeLength; i++)
                {
                    float value = InputBuffer.ReadFloat();
                    if (i < (int)RaceType.Length)
                        toReturn.DispatchInfluenceLostWithOtherRaces[(RaceType)i] = value;
                }
            }
            else
            {
                for (int i = 0; i < iRaceTypeLength; i++)
                {
                    int value = InputBuffer.ReadInt32();
                    if (i < (int)RaceType.Length)
                        toReturn.DispatchInfluenceLostWithOtherRaces[(RaceType)i] = value;
                }
            }
        }

        // Keeps GlobalLastContractPrimaryKeyID at least as high as every loaded ID; an ID at or
        // below the current value leaves it unchanged.
        if ( toReturn.PrimaryKeyID > World.Instance.GlobalLastContractPrimaryKeyID )
            World.Instance.GlobalLastContractPrimaryKeyID = toReturn.PrimaryKeyID;

        // The constructor already preloaded once; this runs again after all fields have been read.
        toReturn.PreloadAllImages();
        return toReturn;
    }

    /// <summary>
    /// Acts on whatever the static LastCompletionLogicCall_Consequences list holds. Entries are
    /// rewritten in place; none are removed or added.
    /// </summary>
    public static void FinalizeEntries()
    {
        //merge consecutive changes to player and client attitude together
        for ( int index = Contract.LastCompletionLogicCall_Consequences.Count - 1; index >= 0; index-- )
        {
            // The outer loop walks from the end backward, so the latest influence entry is
            // processed first and its values reach every earlier match before earlier entries are
            // visited.
            Consequence consequence = Contract.LastCompletionLogicCall_Consequences[index];
            switch ( consequence.TypeData.Type )
            {
                case ConsequenceType.GainedInfluence:
                case ConsequenceType.LostInfluence:
                // Prediction-only influence entries merge alongside gained and lost ones, so any
                // mix of the three types with equal first two parameters is aligned.
                case ConsequenceType.PredictionOnly_LostInfluenceFromDisseminationOfSpacefaringTech:
                    for ( int indexB = index - 1; indexB >= 0; indexB-- )
                    {
                        Consequence consequenceB = Contract.LastCompletionLogicCall_Consequences[indexB];
                        switch ( consequenceB.TypeData.Type )
                        {
                            case ConsequenceType.GainedInfluence:
                            case ConsequenceType.LostInfluence:
                            case ConsequenceType.PredictionOnly_LostInfluenceFromDisseminationOfSpacefaringTech:
                                // Parameters 0 and 1 are compared as strings. On a match, the
                                // earlier entry takes the later one's parameters 3 and 4 and keeps
                                // its own 0 to 2. With matches at indices 0, 1 and 2: index 2
                                // copies into 1 and 0, then index 1 copies those same values into
                                // 0, so all three end with entry 2's values.
                                if ( consequence.FormatParameters[0] == consequenceB.FormatParameters[0] && consequence.FormatParameters[1] == consequenceB.FormatParameters[1] )
                                {
                                    consequenceB.FormatParameters[3] = consequence.FormatParameters[3];
                                    consequenceB.FormatParameters[4] = consequence.FormatParameters[4];
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        //format changes eye-gougingly
        for ( int index = 0; index < Contract.LastCompletionLogicCall_Consequences.Count; index++ )
        {
            // This forward pass runs after merging, so the merged values are the ones that receive
            // tags.
            Consequence consequence = Contract.LastCompletionLogicCall_Consequences[index];
            switch ( consequence.TypeData.Type )
            {
                case ConsequenceType.AttitudeChanges:// [<- no, not that one] this is only kinda used; AttitudeChanges_FirstOnly or ::SecondOnly are used from this.
                    
                    // A "[" in parameter 2 means a tag was already added, so a repeated call
                    // leaves the entry alone instead of stacking a second prefix.
                    if ( consequence.FormatParameters[2].Contains( "[" ) )
                        break;

                    // The type is chosen before any prefix is added, because a tagged string no
                    // longer parses and ParseDoubleAtIndex would return -1. A zero in parameter 2
                    // selects the second-only form; otherwise a zero in parameter 3 selects
                    // first-only; if neither is zero the type is kept.
                    if ( ParseDoubleAtIndex( consequence.FormatParameters, 2 ) == 0 )
                        consequence.TypeData = ConsequenceType.AttitudeChanges_SecondOnly.GetData();
                    else if ( ParseDoubleAtIndex( consequence.FormatParameters, 3 ) == 0 )
                        consequence.TypeData = ConsequenceType.AttitudeChanges_FirstOnly.GetData();

                    // A positive value gets one colour tag and an explicit plus sign. A negative
                    // value gets the other tag and keeps its own minus sign. Zero gets neither, so
                    // "3.5" becomes the first tag followed by "+3.5".
                    if ( ParseDoubleAtIndex( consequence.FormatParameters, 2 ) > 0 )
                        consequence.FormatParameters[2] = "[#7fff94]+" + consequence.FormatParameters[2];
                    else if ( ParseDoubleAtIndex( consequence.FormatParameters, 2 ) < 0 )
                        consequence.FormatParameters[2] = "[#fa7fff]" + consequence.FormatParameters[2];
                    if ( ParseDoubleAtIndex( consequence.FormatParameters, 3 ) > 0 )
                        consequence.FormatParameters[3] = "[#7fff94]+" + consequence.FormatParameters[3];
                    else if ( ParseDoubleAtIndex( consequence.FormatParameters, 3 ) < 0 )
                        consequence.FormatParameters[3] = "[#fa7fff]" + consequence.FormatParameters[3];
                    // Parameters 4 to 7 are not signed, only dimmed after their decimal point.
                    consequence.FormatParameters[4] = DimAfterPoint( consequence.FormatParameters, 4 );
                    consequence.FormatParameters[5] = DimAfterPoint( consequence.FormatParameters, 5 );
                    consequence.FormatParameters[6] = DimAfterPoint( consequence.FormatParameters, 6 );
                    consequence.FormatParameters[7] = DimAfterPoint( consequence.FormatParameters, 7 );
                    
                    break;
                case ConsequenceType.InfluenceChanges:
                    
                    if ( consequence.FormatParameters[1].Contains( "[" ) )
                        break;

                    // Parameters 4 and 5 are compared as text, so only identical strings switch to
                    // the no-range-change form; "1.5" and "1.50" count as different.
                    if ( consequence.FormatParameters[4] == consequence.FormatParameters[5] )
                        consequence.TypeData = ConsequenceType.InfluenceChanges_NoRangeChange.GetData();
                    // Same sign tagging as for attitude, applied to parameter 1.
                    if ( ParseDoubleAtIndex( consequence.FormatParameters, 1 ) > 0 )
                        consequence.FormatParameters[1] = "[#7fff94]+" + consequence.FormatParameters[1];
                    else if ( ParseDoubleAtIndex( consequence.FormatParameters, 1 ) < 0 )
                        consequence.FormatParameters[1] = "[#fa7fff]" + consequence.FormatParameters[1];
                    consequence.FormatParameters[2] = DimAfterPoint( consequence.FormatParameters, 2 );
                    consequence.FormatParameters[3] = DimAfterPoint( consequence.FormatParameters, 3 );
                    break;
                
                case ConsequenceType.BetrayalAmountChange:
                    if ( consequence.FormatParameters[1].Contains( "[" ) )
                        break;

                    // The colours are swapped here. A positive betrayal amount gets the tag the
                    // other cases use for negatives, plus a plus sign, and a negative amount gets
                    // the tag used elsewhere for gains.
                    if ( ParseDoubleAtIndex( consequence.FormatParameters, 1 ) > 0 )
                        consequence.FormatParameters[1] = "[#fa7fff]+" + consequence.FormatParameters[1];
                    else if ( ParseDoubleAtIndex( consequence.FormatParameters, 1 ) < 0 )
                        consequence.FormatParameters[1] = "[#7fff94]" + consequence.FormatParameters[1];
                    consequence.FormatParameters[2] = DimAfterPoint( consequence.FormatParameters, 2 );
                    consequence.FormatParameters[3] = DimAfterPoint( consequence.FormatParameters, 3 );
                    break;
            }
        }
    }
    /// <summary>
    /// Returns the text unchanged when its first '.' is absent (IndexOf gives -1) or at position 0
    /// or 1. Otherwise every '.' is preceded by the dim tag and a closing tag is appended: "12.5"
    /// becomes "12[#999999].5[#ffffff]", while "1.5" stays as it is.
    /// </summary>
    private static string DimAfterPoint( string[] Params, int Index )
    {
        if ( Params[Index].IndexOf( '.' ) <= 1 )
            return Params[Index];
        return Params[Index].Replace( ".", "[#999999].") + "[#ffffff]";
    }
    /// <summary>
    /// True when the first MaxParam entries, capped by Params1's length, match pairwise: two nulls
    /// count as equal, a single null as a mismatch. Params2 must cover the compared range or
    /// indexing throws, and a MaxParam of zero or less returns true.
    /// </summary>
    private static bool DoParametersMatchBefore( string[] Params1, string[] Params2, int MaxParam )
    {
        for ( int index = 0; index < Params1.Length && index < MaxParam; index++ )
        {
            if ( Params1[index] == null && Params2[index] == null )
                continue;
            if ( Params1[index] == null || Params2[index] == null )
                return false;
            if ( Params1[index] != Params2[index] )
                return false;
        }
        return true;
    }
    /// <summary>
    /// Adds the integers at the same index of two arrays and formats them with group separators;
    /// "1200" and "300" give "1,500" in a culture that groups with commas. If either side fails to
    /// parse, Params1's original text is returned. Because int.TryParse's default style rejects
    /// separators, an already formatted "1,200" also takes this fallback.
    /// </summary>
    private static string AddIntAtIndex( string[] Params1, string[] Params2, int IndexToAdd )
    {
        int one,two;
        if ( !int.TryParse( Params1[IndexToAdd], out one ) )
            return Params1[IndexToAdd];
        if ( !int.TryParse( Params2[IndexToAdd], out two ) )
            return Params1[IndexToAdd];
        return ( two + one ).ToString("#,##0");
    }
    /// <summary>
    /// Sums two indexes of one array. On failure it returns the text at whichever index failed
    /// first, checking Index1 and then Index2. By contrast, AddIntAtIndex always falls back to
    /// Params1.
    /// </summary>
    private static string AddIntsAtIndexes( string[] Params, int Index1ToAdd, int Index2ToAdd )
    {
        int one,two;
        if ( !int.TryParse( Params[Index1ToAdd], out one ) )
            return Params[Index1ToAdd];
        if ( !int.TryParse( Params[Index2ToAdd], out two ) )
            return Params[Index2ToAdd];
        return ( two + one ).ToString("#,##0");
    }
    /// <summary>
    /// Returns -1 for unparseable text, so callers cannot tell a real -1 from a failure.
    /// </summary>
    private static int ParseIntAtIndex( string[] Params, int Index )
    {
        int one;
        if ( !int.TryParse( Params[Index], out one ) )
            return -1;
        return one;
    }
    /// <summary>
    /// Same fallback as AddIntAtIndex, but for doubles with up to two decimals. With '.' as the
    /// decimal point, "1.234" plus "2" gives "3.23" and "1.5" plus "2.25" gives "3.75". Trailing
    /// zeros are dropped, so 3.0 prints as "3".
    /// </summary>
    private static string AddDoubleAtIndex( string[] Params1, string[] Params2, int IndexToAdd )
    {
        double one,two;
        if ( !double.TryParse( Params1[IndexToAdd], out one ) )
            return Params1[IndexToAdd];
        if ( !double.TryParse( Params2[IndexToAdd], out two ) )
            return Params1[IndexToAdd];
        return ( two + one ).ToString("#,##0.##");
    }
    /// <summary>
    /// Double version of AddIntsAtIndexes, with the same fallback to the first index that fails.
    /// </summary>
    private static string AddDoublesAtIndexes( string[] Params, int Index1ToAdd, int Index2ToAdd )
    {
        double one,two;
        if ( !double.TryParse( Params[Index1ToAdd], out one ) )
            return Params[Index1ToAdd];
        if ( !double.TryParse( Params[Index2ToAdd], out two ) )
            return Params[Index2ToAdd];
        return ( two + one ).ToString("#,##0.##");
    }
    /// <summary>
    /// Unparseable text yields -1, so FinalizeEntries' sign tests treat it as negative and its zero
    /// tests as non-zero.
    /// </summary>
    private static double ParseDoubleAtIndex( string[] Params, int Index )
    {
        double one;
        if ( !double.TryParse( Params[Index], out one ) )
            return -1;
        return one;
    }


    /// <summary>
    /// Delegates to the type data; called by the constructor and again at the end of
    /// DeserializeFrom.
    /// </summary>
    public void PreloadAllImages() => TypeData.PreloadAllImages();

    /// <summary>
    /// Non-combat contracts and nodes that ignore armadas return null before anything else is
    /// checked. The emergency-reserve rule runs before the switch, so for types with that flag an
    /// existing defense armada wins regardless of type. With no defense armadas, control falls
    /// through to the switch.
    /// </summary>
    public Armada GetFirstAISideArmada()
    {
        if ( TypeData.IsNonCombatMission || TypeData.ParentNodeIgnoresArmadas )
            return null;
        if ( TypeData.ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada && ParentNode.DefenseArmadas.Count > 0 )
            return ParentNode.DefenseArmadas[0];
        switch ( TypeData.Type )
        {
            case ContractType.DefendYourselfFromAFAFleet:
            case ContractType.ActuallyAttackPirateBase:
            case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
            case ContractType.HelpInvaderArmadasWithAttack:
            case ContractType.DefendYourselfFromAssassinFleet:
            case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
            case ContractType.SmuggleInResistanceFighters:
            case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
            case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
            case ContractType.AssistOrbitalBombardment:
			case ContractType.ActualFight_AttackAFA:
			case ContractType.Quest_FreighterDistressCall:
            case ContractType.DefendOutpost:
            case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
                // These types prefer the node's first defense armada and fall back to the
                // contract's own enemy armada, which may be null.
                return ParentNode.DefenseArmadas.Count > 0 ? ParentNode.DefenseArmadas[0] : this.EnemyArmada;
            case ContractType.AttackScienceOutpostDefensiveArmadas:
            case ContractType.AttackManufacturingOutpostDefensiveArmadas:
            case ContractType.AttackMilitaryOutpostArmadas:
            case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
            case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                // Outpost and planetary attacks defer to the node's choice, passing the contract's
                // own armada for comparison.
                return this.ParentNode.GetStrongestDefenseArmadaIfStrongerThan( this.EnemyArmada );
            default:
                // Every other combat type uses the contract's own enemy armada.
                return this.EnemyArmada;
        }
    }


    /// <summary>
    /// Gathers reasons with ContractCategory.None, so the Andor and Acutian category checks are
    /// skipped, and logs each reason when asked. Returns true as soon as TypeData marks one reason
    /// as preventing display at all. An empty list, or a list holding only other reasons, gives
    /// false.
    /// </summary>
    public bool CheckForBlockingReasons( bool WriteReasonsIfInvalid )
    {
        List<AbilityUseResultType> ToReturn = this.CheckForInvalidatingReasons( ContractCategory.None );
        if ( WriteReasonsIfInvalid )
        {
            for ( int index = 0; index < ToReturn.Count; index++ )
                ZenmevelDebugging.ZenmevelDebugLog( ToReturn[index].ToString(), Verbosity.Displayed );
        }
        for ( int index = 0; index < ToReturn.Count; index++ )
            if ( TypeData.GetShouldInvalidatingReasonPreventDisplayAtAll( ToReturn[index] ) )
                return true;
        return false;
    }

    /// <summary>
    /// Type-level checks run first, given the influence required with ClientRace. Shortfalls are
    /// then appended: voting proxies and leverage only when their cost is above zero, credit
    /// whenever the cost exceeds World's credit. For example, a cost of 3 voting proxies with the
    /// node holding 2 adds CV_InsufficientVotingProxies, while a cost of 0 skips that check.
    /// </summary>
    public List<AbilityUseResultType> CheckForInvalidatingReasons( ContractCategory InterfaceCategory )
    {
        List<AbilityUseResultType> ToReturn = this.TypeData.CheckForInvalidatingReasons( this.ParentNode, this.RelatedFirstRace, this.RelatedSecondRace,
            this.RelatedNodeID, this.RelatedAndorParty, this.GetInfluenceRequired( this.ClientRace ), false );
        if ( this.GetCostInVotingProxies() > 0 && this.ParentNode.PeltianVotingProxies < this.GetCostInVotingProxies() )
            ToReturn.Add( AbilityUseResultType.CV_InsufficientVotingProxies );
        if ( this.GetCostInLeverage() > 0 && this.ParentNode.GetLeverageForCategory( this.TypeData.Category ) < this.GetCostInLeverage() )
            ToReturn.Add( AbilityUseResultType.CV_InsufficientLeverage );
        if ( this.GetCreditCost() > World.Instance.Credit )
            ToReturn.Add( AbilityUseResultType.CV_InsufficientCredit );
        // Switches on BaseType rather than Type, so every type sharing the HelpResearchVaccine
        // base gets this check. It fires only when a tech is selected and the client race has
        // already researched it.
        switch ( this.TypeData.BaseType )
        {
            case ContractType.HelpResearchVaccine:
                if ( this.RelatedTechType != TechType.None && this.ClientRace.GetData().State.ResearchedTechs.Contains( this.RelatedTechType ) )
                    ToReturn.Add( AbilityUseResultType.CV_ClientRaceAlreadyHasTech );
                break;
        }
        // Removes duplicate reasons, keeping the first occurrence. The post-decrement on laterIndex
        // re-checks the element that shifts into the removed slot.
        for ( int index = 0; index < ToReturn.Count; index++ )
        {
            for ( int laterIndex = index + 1; laterIndex < ToReturn.Count; laterIndex++ )
                if ( ToReturn[index] == ToReturn[laterIndex] )
                    ToReturn.RemoveAt( laterIndex-- );
        }

        // Category checks run only when a real interface category is passed. Each adds its reason
        // only if it is not already present, so the list stays free of duplicates up to this
        // point.
        if ( InterfaceCategory != ContractCategory.None )
        {
            if ( !World.Instance.GetCanAndorContractCategoryBeDone( InterfaceCategory ) )
            {
                if ( !ToReturn.Contains( AbilityUseResultType.CV_WrongAndorPoliticalParty ) )
                    ToReturn.Add( AbilityUseResultType.CV_WrongAndorPoliticalParty );
            }
            if ( !this.ParentNode.GetCanAcutianContractCategoryBeDone( InterfaceCategory ) )
            {
                if ( !ToReturn.Contains( AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet ) )
                    ToReturn.Add( AbilityUseResultType.CV_NoSuitableAcutianCEOInPowerOnPlanet );
            }
        }
        // The selection checks are appended after duplicate removal, so their entries may repeat
        // reasons already in the list. A selection left at None skips its check.
        if ( this.RelatedTechType != TechType.None )
            ToReturn.AddRange( this.TypeData.GetIsTechSelectionValidForExecution( this.ParentNode, this.RelatedTechType.GetData() ) );
        if ( this.RelatedNodeType != MetaMapNodeType.None )
            ToReturn.AddRange( this.TypeData.GetIsNodeTypeSelectionValidForExecution( this.ParentNode, this.RelatedNodeType.GetData() ) );
        if ( this.RelatedBuildingType != NodeBuildingType.None )
            ToReturn.AddRange( this.TypeData.GetIsBuildingTypeSelectionValidForExecution( this.ParentNode, this.RelatedBuildingType.GetData() ) );
        return ToReturn;
    }
}
