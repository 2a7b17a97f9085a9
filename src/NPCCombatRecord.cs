/*
 * Adds up per-day combat totals for NPC attackers, keeping one NPCCombatRecordLineItem for each
 * pair of attacking race and attacking node type. Each Record method finds or appends the matching
 * line through GetLineItemFor and adds to one field; the "refrained" methods instead overwrite a
 * field with -1. Armadas are resolved to their parent node's owner race and node type, while
 * invasion records use the given race with the AttackFleet node type. ClearForNewDay zeroes the
 * values but keeps the lines, and serialization writes a count followed by each line in a fixed
 * field order.
 */
using System.Collections.Generic;

public class NPCCombatRecord
{
    /// <summary>
    /// Lines appear in the order their pairs were first recorded; GetLineItemFor never appends a
    /// second line for a pair it already finds.
    /// </summary>
    public readonly List<NPCCombatRecordLineItem> LineItems =
        new List<NPCCombatRecordLineItem>( );

    private NPCCombatRecord( )
    {
    }

    public static NPCCombatRecord Create( )
    {
        NPCCombatRecord m = new NPCCombatRecord( );

        return m;
    }

    public void SerializeTo(
        ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The count comes first so DeserializeFrom knows how many lines to read; an empty record
        // writes only a zero.
        Buffer.AddItem( LineItems.Count );
        for ( int i = 0; i < LineItems.Count; i++ )
            LineItems[i].SerializeTo( Buffer, IsForSendingOverNetwork );
    }

    public static NPCCombatRecord DeserializeFrom(
        ZenmevelDeserializationBuffer InputBuffer,
        bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion )
    {
        NPCCombatRecord m = new NPCCombatRecord( );

        int count = InputBuffer.ReadInt32( );
        for ( int i = 0; i < count; i++ )
            m.LineItems.Add( NPCCombatRecordLineItem.DeserializeFrom(
                InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

        return m;
    }

    /// <summary>
    /// Lines are kept and only their values reset, including any -1 markers, so the race and
    /// node-type pairs persist across days.
    /// </summary>
    public void ClearForNewDay( )
    {
        for ( int i = 0; i < LineItems.Count; i++ )
            LineItems[i].ClearForNewDay( );
    }

    private NPCCombatRecordLineItem GetLineItemFor( Armada armada )
    {
        // An armada is credited to the node it belongs to, so that node's owner race and type
        // choose the line.
        return GetLineItemFor( armada.ParentNode );
    }

    private NPCCombatRecordLineItem GetLineItemFor( MetaMapNode node )
    {
        RaceType race = node.Owner.Type;
        MetaMapNodeType type = node.TypeData.Type;

        return GetLineItemFor( race, type );
    }

    /// <summary>
    /// Linear search on both keys. On a miss a zeroed line is appended and returned, so callers
    /// always get a line: the first AttackFleet record for a race creates it and later ones reuse
    /// it.
    /// </summary>
    public NPCCombatRecordLineItem GetLineItemFor( RaceType AttackingRace,
                                                   MetaMapNodeType AttackingNodeType )
    {
        for ( int i = 0; i < LineItems.Count; i++ )
        {
            NPCCombatRecordLineItem line = LineItems[i];
            if ( line.AttackingRace != AttackingRace )
                continue;
            if ( line.AttackingNodeType != AttackingNodeType )
                continue;

            return line;
        }

        NPCCombatRecordLineItem
            newLine = NPCCombatRecordLineItem.Create( AttackingRace, AttackingNodeType );
        LineItems.Add( newLine );
        return newLine;
    }

    public void RecordDamageDoneToDefendingFleet(
        Armada Attacker, Armada Defender, double Damage )
    {
        NPCCombatRecordLineItem line = GetLineItemFor( Attacker );
        line.PowerDamageDoneToDefendingFleets += Damage;
    }

    public void RecordDamageTakenFromDefendingFleet(
        Armada Attacker, Armada Defender, double Damage )
    {
        NPCCombatRecordLineItem line = GetLineItemFor( Attacker );
        line.PowerDamageTakenFromDefendingFleets += Damage;
    }

    public void RecordDamageTakenFromDefendingPlanet( MetaMapNode Attacker,
                                                      MetaMapNode Defender,
                                                      double Damage )
    {
        NPCCombatRecordLineItem line = GetLineItemFor( Attacker );
        line.PowerDamageTakenFromPlanetaryDefenses += Damage;
    }

    public void RecordPopulationKilledByOrbitalBombardment( MetaMapNode Attacker,
                                                            MetaMapNode Defender,
                                                            double Damage )
    {
        NPCCombatRecordLineItem line = GetLineItemFor( Attacker );
        line.PopulationDamageDoneToPlanetByBombardment += Damage;
    }

    public void RecordHonorableAttackerRefrainedFromOrbitalBombardment( MetaMapNode Attacker,
                                                                        MetaMapNode Defender )
    {
        NPCCombatRecordLineItem line = GetLineItemFor( Attacker );
        // Overwrites whatever bombardment total the line held with -1, which stays until the next
        // ClearForNewDay unless another bombardment record adds to it.
        line.PopulationDamageDoneToPlanetByBombardment = -1;
    }

    public void RecordPopulationKilledByInvasion( RaceType Attacker,
                                                  MetaMapNode Defender,
                                                  double Damage )
    {
        // Invasions are keyed by race alone with the AttackFleet node type, not by the attacking
        // node.
        NPCCombatRecordLineItem line =
            GetLineItemFor( Attacker, MetaMapNodeType.AttackFleet );
        line.PopulationDamageDoneToPlanetByInvasion += Damage;
    }

    public void RecordPopulationLostInInvasion( RaceType Attacker,
                                                MetaMapNode Defender,
                                                double Damage )
    {
        NPCCombatRecordLineItem line =
            GetLineItemFor( Attacker, MetaMapNodeType.AttackFleet );
        line.PopulationDamageTakenInInvasion += Damage;
    }

    public void RecordAndorAttackerRefrainedFromInvasion( RaceType Attacker,
                                                          MetaMapNode Defender )
    {
        NPCCombatRecordLineItem line =
            GetLineItemFor( Attacker, MetaMapNodeType.AttackFleet );
        // Same -1 marker as the bombardment case, written into the invasion damage field.
        line.PopulationDamageDoneToPlanetByInvasion = -1;
    }
}

/// <summary>
/// One line of totals, keyed by AttackingRace and AttackingNodeType; the six totals are kept in
/// memory as doubles.
/// </summary>
public class NPCCombatRecordLineItem
{
    public RaceType AttackingRace;
    public MetaMapNodeType
        AttackingNodeType; //Note that this may not be ANY to any degree, it specifically tracks the type of the node with the attacking armada

    public double PowerDamageDoneToDefendingFleets;
    public double PowerDamageTakenFromDefendingFleets;
    public double PowerDamageTakenFromPlanetaryDefenses;
    public double PopulationDamageDoneToPlanetByBombardment;
    public double PopulationDamageDoneToPlanetByInvasion;
    public double PopulationDamageTakenInInvasion;

    private NPCCombatRecordLineItem( )
    {
    }

    public static NPCCombatRecordLineItem Create( RaceType AttackingRace,
                                                  MetaMapNodeType AttackingArmadaType )
    {
        // The factory's AttackingArmadaType parameter is stored as AttackingNodeType, and all
        // totals start at zero.
        return new NPCCombatRecordLineItem( )
               {AttackingRace = AttackingRace, AttackingNodeType = AttackingArmadaType};
    }

    public void SerializeTo(
        ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // Race and node type are written as ints, then the six totals narrowed to float, so values
        // read back only at float precision. DeserializeFrom reads in this exact order, so any
        // change here must be matched there.
        Buffer.AddItem( (int)AttackingRace );
        Buffer.AddItem( (int)AttackingNodeType );
        Buffer.AddItem( (float)PowerDamageDoneToDefendingFleets );
        Buffer.AddItem( (float)PowerDamageTakenFromDefendingFleets );
        Buffer.AddItem( (float)PowerDamageTakenFromPlanetaryDefenses );
        Buffer.AddItem( (float)PopulationDamageDoneToPlanetByBombardment );
        Buffer.AddItem( (float)PopulationDamageDoneToPlanetByInvasion );
        Buffer.AddItem( (float)PopulationDamageTakenInInvasion );
    }

    public static NPCCombatRecordLineItem DeserializeFrom(
        ZenmevelDeserializationBuffer InputBuffer,
        bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion )
    {
        // Object initializers run in the order written, which keeps the reads in step with
        // SerializeTo's write order.
        return new NPCCombatRecordLineItem( )
               {
                   AttackingRace = (RaceType)InputBuffer.ReadInt32( ),
                   AttackingNodeType = (MetaMapNodeType)InputBuffer.ReadInt32( ),
                   PowerDamageDoneToDefendingFleets = InputBuffer.ReadFloat( ),
                   PowerDamageTakenFromDefendingFleets = InputBuffer.ReadFloat( ),
                   PowerDamageTakenFromPlanetaryDefenses = InputBuffer.ReadFloat( ),
                   PopulationDamageDoneToPlanetByBombardment = InputBuffer.ReadFloat( ),
                   PopulationDamageDoneToPlanetByInvasion = InputBuffer.ReadFloat( ),
                   PopulationDamageTakenInInvasion = InputBuffer.ReadFloat( )
               };
    }

    /// <summary>
    /// Zeroes every total, which also clears any -1 refrained markers, while the race and node-type
    /// keys stay unchanged.
    /// </summary>
    public void ClearForNewDay( )
    {
        PowerDamageDoneToDefendingFleets = 0;
        PowerDamageTakenFromDefendingFleets = 0;
        PowerDamageTakenFromPlanetaryDefenses = 0;
        PopulationDamageDoneToPlanetByBombardment = 0;
        PopulationDamageDoneToPlanetByInvasion = 0;
        PopulationDamageTakenInInvasion = 0;
    }
}
