/*
 * Models a group of identical ships of one type that belong to a parent ship, tracking the current
 * count, pilot type and building race. Stats come from the matching ShipDesign, looked up in World
 * on each call. Deployed members are found by scanning the combat side's ships for drones tagged
 * with the parent's ID and this squadron's index. Side is not serialized; it is handed in on load.
 */
using System;

public class Squadron
{
    public ShipType Type;
    public int CurrentCount;
    public PilotType PilotType;
    public RaceType CreatingRace;
    public bool IsTemporarySquadron;
    public CombatSide Side;
    public int AutoResolveTempLostHealth;

    /// <summary>
    /// Read fresh on every access, so null here means no combat is running.
    /// </summary>
    private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

    private Squadron(ShipType Type)
    {
        this.Type = Type;
    }
    /// <summary>
    /// CurrentCount starts at 0 and Side starts null.
    /// </summary>
    public static Squadron Create(ShipType Type, PilotType PilotType, RaceType CreatingRace)
    {
        return new Squadron(Type)
        {
            CreatingRace = CreatingRace,
            PilotType = PilotType,
        };
    }

    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // Write order is Type, CurrentCount, PilotType, CreatingRace, then IsTemporarySquadron,
        // and DeserializeFrom must read in the same order. Side and AutoResolveTempLostHealth are
        // not written.
        Buffer.AddItem((int)this.Type);
        Buffer.AddItem(this.CurrentCount);
        Buffer.AddItem((int)this.PilotType);
        Buffer.AddItem((int)this.CreatingRace);
        Buffer.AddItem(this.IsTemporarySquadron);
    }

    public static Squadron DeserializeFrom(CombatSide Side, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        ShipType type = (ShipType)InputBuffer.ReadInt32();
        // Object initializer assignments run in written order, so the reads follow the serialized
        // order. Reordering these lines would put values into the wrong fields.
        return new Squadron(type)
        {
            Side = Side,
            CurrentCount = InputBuffer.ReadInt32(),
            PilotType = (PilotType)InputBuffer.ReadInt32(),
            CreatingRace = (RaceType)InputBuffer.ReadInt32(),
            IsTemporarySquadron = InputBuffer.ReadBool(),
        };
    }

    public void DoForModifiers( ShipModifierTypeData.ProcessorDelegate Processor)
    {
        ShipDesign design = this.GetDesignOrNull();
        if (design != null)
            design.DoForModifiers(this.Side, this.PilotType, Processor);
    }
    public float GetEffectMagnitude(ShipModifierEffectType Effect)
    {
        ShipDesign design = this.GetDesignOrNull();
        // With no design the magnitude is 1, so GetDeploymentSpeedMulitplier starts from 2 in that
        // case.
        if (design == null)
            return 1f;
        return design.GetEffectMagnitude(this.Side, this.PilotType, Effect);
    }

    public delegate void ProcessorDelegate(Squadron Item);
    public float GetDeploymentSpeedMulitplier()
    {
        float result = 1f;
        // For example, a magnitude of 0.2 gives 1.2. Two active penalty modifiers on a non-player
        // side then give 1.2 × 0.9 × 0.9 = 0.972. The final result never drops below 0.1.
        result *= 1f + this.GetEffectMagnitude(ShipModifierEffectType.DeploymentSpeed);

        //10% slower per active penalty modifier... for the AI only
        if (this.Side != null && this.Side.SideType != CombatSideType.Player &&
            this.Side.Race.GetData() != null && this.Side.Race.GetData().State != null )
        {
            int count = this.Side.Race.GetData().State.GetCountOfActiveModifiersOfType(MetagameModifierType.SquadronDeploymentSpeed_Penalty_10);
            for (int i = 0; i < count; i++)
                result *= 0.9f;
        }
        if (result < 0.1f)
            result = 0.1f;
        return result;
    }
    public ShipDesign GetDesignOrNull()
    {
        return World.Instance.GetDesignOrNull(this.Type, this.CreatingRace);
    }

    public bool GetIsAlreadyDeployed(int SquadronIndex, Ship ParentShip)
    {
        if (Combat == null)
            return false;
        // An empty squadron reports true without scanning any ships.
        if (this.CurrentCount <= 0)
            return true;
        return (this.GetFirstDeployedDrone(SquadronIndex, ParentShip) != null);
    }
    public Ship GetFirstDeployedDrone(int SquadronIndex, Ship ParentShip)
    {
        if (Combat == null)
            return null;
        if (this.CurrentCount <= 0)
            return null;
        if (this.Side == null)
            return null;

        Ship result = null;
        this.Side.DoForShips( delegate (Ship drone)
        {
            // Once a match is found, the remaining callbacks return at once, so the first drone
            // seen is kept.
            if (result != null)
                return;
            if (drone.SquadronIndex != SquadronIndex)
                return;
            // Drones must match this squadron's index, the parent ship's primary key and this ship
            // type.
            if (drone.DeployedByShipID != ParentShip.PrimaryKeyID)
                return;
            if (drone.Design.TypeData.Type != this.Type)
                return;

            result = drone;
        });
        return result;
    }

    public int GetMaximumShipsInSquadron()
    {
        // Only squadrons built by RaceType.None get the difficulty's player squadron size
        // multiplier. For example, a base of 4 with multiplier 2 gives 8, while any other race
        // gets 4.
        if (this.CreatingRace == RaceType.None)
            return this.Type.GetData().BaseShipsPerSquadron * World.Instance.DifficultyCombat.PlayerSquadronSizeMultiplier;
        else
            return this.Type.GetData().BaseShipsPerSquadron;
    }
}
