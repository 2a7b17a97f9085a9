/*
 * Represents one named member of a race, created on the server with a fresh ID and added to
 * World.Instance.AllAliensEver, or rebuilt from a buffer by DeserializeFrom. On creation some
 * races get extra setup: Peltian and Boarine aliens get a future death month, and Evuck aliens
 * draw a council disposition from a weighted random bag. That bag is built from the Evuck race's
 * compatibility, wellbeing, lost planets, influence and Federation attitudes. SerializeTo and
 * DeserializeFrom must handle the same fields in the same order. Apart from deserialization,
 * leverage changes only through ShiftLeverage and ClearLeverage, which also record a contract
 * consequence and can run as a prediction without changing the value.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


public class Alien
{
    /// <summary>
    /// Set once by the constructor, either from World.Instance.GetNextAlienPrimaryKeyID on creation
    /// or from the buffer on load.
    /// </summary>
    public readonly int PrimaryKeyID;
    public RaceType Race;
    public string Name;
    /// <summary>
    /// Holds -1 when the alien was created without a node.
    /// </summary>
    public int ParentNodeID;
    public float SolarMonthAdded;
    public bool IsDead;
    /// <summary>
    /// Only Peltian and Boarine aliens get this set at creation; for other races it stays at its
    /// default unless loaded from a buffer.
    /// </summary>
    public float SolarMonthWillDieOn;
    public EvuckCouncilMemberDisposition EvuckDisposition;
    /// <summary>
    /// Feeds the BusinessMinded and Peaceable weights in EvuckPickNewDisposition through integer
    /// division, so values below 20 or 25 add nothing.
    /// </summary>
    public int BribePoints;
    public AndorPartyType AndorIsSpeakerFor;
    public AcutianIndustryType AcutianCEOIndustry;
    public bool BurlustIsPrimeWarlord;
    public BoarineRegentPriority BoarinePriority;

    //shared data
    private int _leverage; //use the public interface


    /// <summary>
    /// Private, so instances come only from CreateNewWithExistingID or DeserializeFrom.
    /// </summary>
    private Alien( int PrimaryKeyID )
    {
        this.PrimaryKeyID = PrimaryKeyID;
    }

    public static Alien CreateNewOnServerOnly( RaceType Race, MetaMapNode ForNode )
    {
        // Only the server may mint new aliens, because the ID comes from the world's counter.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "CreateNewOnServerOnly called on client!" );

        // The alien is added to AllAliensEver here, before any of its race data is filled in.
        Alien newAlien = CreateNewWithExistingID( World.Instance.GetNextAlienPrimaryKeyID() );
        newAlien.Race = Race;
        newAlien.Name = Race.GetData().State.GenerateNewName();
        newAlien.ParentNodeID = ForNode == null ? -1 : ForNode.PrimaryKeyID;
        newAlien.SolarMonthAdded = World.Instance.SolarMonths;

        //now, for some races, we need to have some race-specific initialization
        if ( Race == RaceType.Peltian )
            newAlien.SolarMonthWillDieOn = newAlien.SolarMonthAdded + Configuration.PermanentRandom.Next( 45, 55 );
        // Runs while BribePoints is still 0, so the bribe terms in the disposition weights add
        // nothing at creation.
        if ( Race == RaceType.Evuck )
            newAlien.EvuckDisposition = newAlien.EvuckPickNewDisposition();
        if ( Race == RaceType.Boarine )
            newAlien.SolarMonthWillDieOn = newAlien.SolarMonthAdded + Configuration.PermanentRandom.Next( 90, 120 );
        return newAlien;
    }
    public static Alien CreateNewWithExistingID( int PrimaryKeyID )
    {
        Alien newAlien = new Alien( PrimaryKeyID );

        // Every alien made this way is tracked in the world's full list, and GetNumberOfBleats and
        // other world-wide scans rely on that list.
        World.Instance.AllAliensEver.Add( newAlien );

        return newAlien;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The write order here must match the read order in DeserializeFrom field for field; enums
        // are written as ints and leverage goes last.
        Buffer.AddItem( this.PrimaryKeyID ).AddItem( (int)this.Race )
                .AddItem( this.Name )
                .AddItem( this.ParentNodeID )
                .AddItem( this.SolarMonthAdded )
                .AddItem( this.IsDead )
                .AddItem( this.SolarMonthWillDieOn )
                .AddItem( (int)this.EvuckDisposition )
                .AddItem( this.BribePoints )
                .AddItem( (int)AndorIsSpeakerFor )
                .AddItem( (int)this.AcutianCEOIndustry )
                .AddItem( this.BurlustIsPrimeWarlord )
                .AddItem( (int)this.BoarinePriority )
                .AddItem( Leverage );
    }
    public static Alien DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        int primaryKeyID = InputBuffer.ReadInt32();
        // Built directly through the private constructor, so unlike CreateNewWithExistingID this
        // does not add the alien to AllAliensEver.
        Alien toReturn = new Alien( primaryKeyID );
        toReturn.Race = (RaceType)InputBuffer.ReadInt32();
        toReturn.Name = InputBuffer.ReadString();
        toReturn.ParentNodeID = InputBuffer.ReadInt32();
        toReturn.SolarMonthAdded = InputBuffer.ReadFloat();
        toReturn.IsDead = InputBuffer.ReadBool();
        toReturn.SolarMonthWillDieOn = InputBuffer.ReadFloat();
        toReturn.EvuckDisposition = (EvuckCouncilMemberDisposition)InputBuffer.ReadInt32();
        toReturn.BribePoints = InputBuffer.ReadInt32();
        toReturn.AndorIsSpeakerFor = (AndorPartyType)InputBuffer.ReadInt32();
        toReturn.AcutianCEOIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
        toReturn.BurlustIsPrimeWarlord = InputBuffer.ReadBool();
        toReturn.BoarinePriority = (BoarineRegentPriority)InputBuffer.ReadInt32();
        toReturn._leverage = InputBuffer.ReadInt32();
        // Raises the world's GlobalLastAlienPrimaryKeyID to the highest ID seen while loading, so
        // the recorded last ID covers every loaded alien.
        if ( toReturn.PrimaryKeyID > World.Instance.GlobalLastAlienPrimaryKeyID )
            World.Instance.GlobalLastAlienPrimaryKeyID = toReturn.PrimaryKeyID;
        return toReturn;
    }

    /// <summary>
    /// Scans every bleat in the world and counts the RacialBleat entries whose Author is this exact
    /// instance, so the cost grows with the size of AllBleatsEver.
    /// </summary>
    public int GetNumberOfBleats()
    {
        int toReturn = 0;
        foreach ( IBleat ib in World.Instance.AllBleatsEver )
        {
            if ( !( ib is RacialBleat ) )
            {
                continue;
            }
            RacialBleat rb = (RacialBleat)ib;
            if ( rb.Author != this )
                continue;

            toReturn++;
        }
        return toReturn;
    }

    #region Evuck
    /// <summary>
    /// Shared across calls, so EvuckPickNewDisposition clears it before filling and again after
    /// drawing, keeping old entries out of the next pick.
    /// </summary>
    private static readonly ZenmevelRandomDrawBag<EvuckCouncilMemberDisposition> tempStatic_EvuckPickNewDisposition = ZenmevelRandomDrawBag<EvuckCouncilMemberDisposition>.Create();
    public EvuckCouncilMemberDisposition EvuckPickNewDisposition()
    {
        // Without an Evuck homeworld to measure compatibility against, no disposition is chosen.
        MetaMapNode evuckHomeworld = World.Instance.FindEvuckHomeworld_SettingItIfNecessary();
        if ( evuckHomeworld == null )
            return EvuckCouncilMemberDisposition.None;

        tempStatic_EvuckPickNewDisposition.Clear();

        RaceState evuckData = RaceType.Evuck.GetData().State;

        //things that affect it
        float compatibilityWarmongerRatio;
        float compatibilityPeaceableRatio;
        float wellbeingRatio;
        int numberOfTimesWeLostAPlanet;
        int numberOfOtherCouncilMembers;
        float positiveFederationAttitude = 0;
        float negativeFederationAttitude = 0;
        float positiveInfluenceRatio;
        float negativeInfluenceRatio;


        #region Things it affects

        // Compatibility is split around 1: below 1 only the warmonger ratio is set, and at or
        // above 1 only the peaceable ratio is set. For example, 0.5 gives a warmonger ratio of
        // 0.5, which adds 50 to the Warmonger weight. A compatibility of 1.5 gives a peaceable
        // ratio of 0.5, which adds 25 to BusinessMinded and 15 to Peaceable.
        float compatibilityWithEvuckish = evuckData.GetCompatibilityForNonRCISpecific( evuckHomeworld );
        if ( compatibilityWithEvuckish < 1f )
        {
            compatibilityWarmongerRatio = 1f - compatibilityWithEvuckish;
            compatibilityPeaceableRatio = 0;
        }
        else
        {
            compatibilityWarmongerRatio = 0f;
            compatibilityPeaceableRatio = compatibilityWithEvuckish - 1f;
        }

        // Only wellbeing below 0.5 counts; a wellbeing of 0.25 gives a ratio of 0.25 and adds 25
        // to the Isolationist weight.
        float evuckWellbeing = evuckData.GetRacialWellbeingMultiplier();
        if ( evuckWellbeing < 0.5f )
            wellbeingRatio = 0.5f - evuckWellbeing;
        else
            wellbeingRatio = 0f;

        numberOfTimesWeLostAPlanet = evuckData.NumberOfTimesLostAPlanet;
        numberOfOtherCouncilMembers = World.Instance.NumberOfEvuckCouncilDeaths;

        // Influence is split by sign the same way, so one of the two ratios is always 0.
        float totalInfluence = evuckData.Influence;
        if ( totalInfluence < 0 )
        {
            negativeInfluenceRatio = -totalInfluence;
            positiveInfluenceRatio = 0;
        }
        else
        {
            negativeInfluenceRatio = 0;
            positiveInfluenceRatio = totalInfluence;
        }

        // Sums the Evuck attitude toward each other race in the Federation into two totals. The
        // positive total is never below 0, and the negative total is never above 0 because it adds
        // the negative attitudes as they are.
        World.Instance.DoForRacesMeeting( null, delegate( RaceState race )
        {
            if ( race.TypeData.Type == RaceType.Evuck )
                return;
            if ( race.CurrentAlliance != AllianceType.Federation )
                return;

            float attitude = evuckData.GetAttitude( race.TypeData.Type );
            if ( attitude == 0 )
                return;

            if ( attitude > 0 )
                positiveFederationAttitude += attitude;
            else
                negativeFederationAttitude += attitude;
        } );
        #endregion



        // Walks every disposition from Warmonger up to Length. Any value without a case below
        // keeps a weight of 0 and is skipped.
        EvuckCouncilMemberDisposition typeToUse = EvuckCouncilMemberDisposition.Warmonger;

        //all right, now we've got all the info we could want
        for ( ; typeToUse < EvuckCouncilMemberDisposition.Length; typeToUse++ )
        {
            // With no lost planets, no council deaths, compatibility exactly 1, wellbeing of at
            // least 0.5, zero influence, no Federation attitudes and no bribes, the weights come
            // out as Warmonger 1, Defensive 10, BusinessMinded 2, Peaceable 1 and Isolationist 10.
            int bagValue = 0;
            switch ( typeToUse )
            {
                case EvuckCouncilMemberDisposition.Warmonger:
                    bagValue = 1;
                    bagValue += Mathf.CeilToInt( compatibilityWarmongerRatio * 100 );
                    bagValue += numberOfTimesWeLostAPlanet * 20;
                    bagValue += numberOfOtherCouncilMembers * 5;
                    break;

                case EvuckCouncilMemberDisposition.Defensive:
                    bagValue = 10;
                    bagValue += numberOfTimesWeLostAPlanet * 30;
                    bagValue += numberOfOtherCouncilMembers * 10;
                    break;

                case EvuckCouncilMemberDisposition.BusinessMinded:
                    bagValue = 2;
                    bagValue += Mathf.CeilToInt( compatibilityPeaceableRatio * 50 );
                    // Losses can push a weight below 1. For example, one lost planet takes
                    // BusinessMinded from 2 to -3, and the check below then drops it.
                    bagValue -= numberOfTimesWeLostAPlanet * 5;
                    bagValue -= numberOfOtherCouncilMembers;
                    bagValue += (int)this.BribePoints / 20;
                    break;

                case EvuckCouncilMemberDisposition.Peaceable:
                    bagValue = 1;
                    bagValue += Mathf.CeilToInt( compatibilityPeaceableRatio * 30 );
                    bagValue -= numberOfTimesWeLostAPlanet * 10;
                    bagValue -= numberOfOtherCouncilMembers * 5;
                    bagValue += (int)this.BribePoints / 25;
                    bagValue += Mathf.RoundToInt( positiveFederationAttitude / 5 );
                    bagValue -= Mathf.RoundToInt( negativeFederationAttitude / 10 );
                    bagValue += Mathf.RoundToInt( positiveInfluenceRatio / 5 );
                    break;

                case EvuckCouncilMemberDisposition.Isolationist:
                    bagValue = 10;
                    bagValue += Mathf.RoundToInt( negativeFederationAttitude / 5 );
                    bagValue += Mathf.RoundToInt( negativeInfluenceRatio / 5 );
                    bagValue += Mathf.CeilToInt( wellbeingRatio * 100 );
                    break;

            }

            // A disposition whose weight is zero or negative is left out of the bag entirely
            // rather than entered with no chance.
            if ( bagValue <= 0 )
                continue;

            tempStatic_EvuckPickNewDisposition.AddItem( typeToUse, bagValue );
        }

        // If every weight was nonpositive the bag is empty, and None is returned instead of
        // drawing.
        if ( !tempStatic_EvuckPickNewDisposition.GetHasItems() )
            return EvuckCouncilMemberDisposition.None;


        EvuckCouncilMemberDisposition toReturn = tempStatic_EvuckPickNewDisposition.PickRandomItemAndReplace( Configuration.PermanentRandom );
        tempStatic_EvuckPickNewDisposition.Clear();

        return toReturn;
    }
    #endregion

    /// <summary>
    /// Idempotent: only the first call marks the alien dead, so the Evuck death count that raises
    /// later Warmonger and Defensive weights is counted once per alien.
    /// </summary>
    public void EnsureIsDead()
    {
        if ( !this.IsDead )
        {
            this.IsDead = true;
            if ( this.Race == RaceType.Evuck )
                World.Instance.NumberOfEvuckCouncilDeaths++;
        }
    }
    #region Shared data
    /// <summary>
    /// Read-only view; SerializeTo writes this value, and DeserializeFrom restores it into the
    /// backing field.
    /// </summary>
    public int Leverage { get { return this._leverage; } }
    /// <summary>
    /// A zero amount records nothing and returns 0. A gain is recorded as GainLeverage with the raw
    /// amount. A loss is recorded as LeverageCost with the absolute value in grouped format, so
    /// -1500 shows as 1,500 under a culture that uses commas. With DoPredictionOnly the consequence
    /// is still recorded, but the stored value is left unchanged. The amount is returned as given.
    /// </summary>
    public int ShiftLeverage( int Amount, bool DoPredictionOnly )
    {
        if ( Amount == 0 )
            return 0;
        if ( Amount > 0 )
            Contract.AddConsequence( ConsequenceType.GainLeverage, DoPredictionOnly, Name, Amount.ToString() );
        else
            Contract.AddConsequence( ConsequenceType.LeverageCost, DoPredictionOnly, Name, ( -Amount ).ToString( "#,##0" ) );

        if ( !DoPredictionOnly )
            this._leverage += Amount;

        return Amount;
    }
    /// <summary>
    /// Records the LostAllLeverage consequence even when leverage is already 0, and resets the
    /// value only when this is not a prediction.
    /// </summary>
    public void ClearLeverage( bool DoPredictionOnly )
    {
        Contract.AddConsequence( ConsequenceType.LostAllLeverage, DoPredictionOnly, Name );

        if ( !DoPredictionOnly )
            this._leverage = 0;
    }
    #endregion

}
