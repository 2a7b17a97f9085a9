using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Armada
{
  /** Power Level */
  public int BasePowerLevel;
  
  /// <summary>
  /// Set from 1 to 999999999 in Create, so a seed of 0 comes from a deserialized save or from a
  /// constructor other than Create.
  /// </summary>
  public int RandomSeed;

  public ShipPriorityType CurrentPriority = ShipPriorityType.None;
  public ShipType SpecialCenterpieceType = ShipType.None;

  /** This helps the EA reinforcement combat, to show dead armadas. Other armadas should only ever have this as 0 */
  public int LostInThisCombat_Flagships = 0;
  /** This helps the EA reinforcement combat, to show dead armadas. Other armadas should only ever have this as 0 */
  public float LostInThisCombat_NonFlagshipPower = 0;

  public bool IsEmergencyReserveSquadronArmada = false;

  public float AutoresolveProgressTowardsTakingPowerDamage = 0;
  public float ProgressTowardsImprovementFromMilitaryOutpost = 0;

  public MetaMapNode ParentNode = null;
  /// <summary>
  /// Static and never reset, so debug IDs keep rising across every armada made in a run, loaded
  /// ones included.
  /// </summary>
  private static int nextDebugID = 0;
  public int debugID;
  public bool haveDoneOnDeathParticles = false;

  public NonSimNodeDecoration Decoration = new NonSimNodeDecoration();

  public int NonSimBeamOutgoing_NodeID = -1;
  public Armada NonSimBeamOutgoing_Armada;
  public float NonSimBeamOutgoing_SecondsLeft = 0;

  public int NonSimBeamIncoming_NodeID = -1;
  public float NonSimBeamIncoming_SecondsLeft = 0;
  public int NumberOfNPCFleetAutoresolveRoundsAlreadyFoughtThisFrame = 0;

  public bool WorkingHaveAlreadyAssignedPriorityThisCycle = false;

  /// <summary>
  /// Private so that armadas come only from Create or DeserializeFrom.
  /// </summary>
  private Armada()
  {
    this.debugID = nextDebugID++;
  }

  /// <summary>
  /// This creates a new, never-preexisting Armada for newly created Nodes.
  /// </summary>
  public static Armada Create()
  {
    return Armada.Create( ShipType.None );
  }
  public static Armada Create( int BasePowerLevel )
  {
    Armada toReturn = Armada.Create( ShipType.None );
    toReturn.BasePowerLevel = BasePowerLevel;
    return toReturn;
  }
  public static Armada Create( ShipType SpecialCenterpieceType )
  {
    Armada toReturn = new Armada();
    toReturn.SpecialCenterpieceType = SpecialCenterpieceType;
    // The seed is drawn once here, then stored and restored by the serialize methods.
    toReturn.RandomSeed = Configuration.PermanentRandom.Next( 1, 1000000000 );

    return toReturn;
  }

  /// <summary>
  /// The write order must match the read order in DeserializeFrom exactly; a new field goes at the
  /// end, with a matching version check on read.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
  {
    Buffer.AddItem( this.BasePowerLevel );
    Buffer.AddItem( this.RandomSeed );
    Buffer.AddItem( (int)this.CurrentPriority );
    Buffer.AddItem( (int)this.SpecialCenterpieceType );
    Buffer.AddItem( this.LostInThisCombat_Flagships );
    Buffer.AddItem( this.LostInThisCombat_NonFlagshipPower );
    Buffer.AddItem( this.IsEmergencyReserveSquadronArmada );
    Buffer.AddItem( this.AutoresolveProgressTowardsTakingPowerDamage );
    Buffer.AddItem( this.ProgressTowardsImprovementFromMilitaryOutpost );
  }
  /// <summary>
  /// Each version check skips a field that older saves never wrote, so those fields keep their
  /// defaults; ParentNode is passed in because it is not saved.
  /// </summary>
  public static Armada DeserializeFrom( MetaMapNode ParentNode, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
  {
    Armada toReturn = new Armada();
    toReturn.ParentNode = ParentNode;

    // Saves from before Stuffs_and_Things start with an extra int, which is read and discarded to
    // keep the later reads aligned.
    if ( DeserializingWorldVersion < WorldSerializationVersion.Stuffs_and_Things )
      InputBuffer.ReadInt32(); //obsolete value from older saves

    toReturn.BasePowerLevel = InputBuffer.ReadInt32();
    toReturn.RandomSeed = InputBuffer.ReadInt32();
    toReturn.CurrentPriority = (ShipPriorityType)InputBuffer.ReadInt32();
    toReturn.SpecialCenterpieceType = (ShipType)InputBuffer.ReadInt32();
    toReturn.LostInThisCombat_Flagships = InputBuffer.ReadInt32();
    toReturn.LostInThisCombat_NonFlagshipPower = InputBuffer.ReadFloat();

    if ( DeserializingWorldVersion >= WorldSerializationVersion._48_EmergencyReserveSquadrons )
      toReturn.IsEmergencyReserveSquadronArmada = InputBuffer.ReadBool();
    if ( DeserializingWorldVersion >= WorldSerializationVersion._65_AutoresolveGranularity )
      toReturn.AutoresolveProgressTowardsTakingPowerDamage = InputBuffer.ReadFloat();
    if ( DeserializingWorldVersion >= WorldSerializationVersion._138_ProgressTowardsImprovementFromMilitaryOutpost )
      toReturn.ProgressTowardsImprovementFromMilitaryOutpost = InputBuffer.ReadFloat();

    return toReturn;
  }

  #region GamingProperties
  /** This is used for the proper flagship loss */
  public int GetFlagshipsToSeed()
  {
    // Rounds up, one flagship per 10 power: 25 gives 3 and 10 gives 1. Zero or negative power is
    // raised to 1.
    int toReturn = Mathf.CeilToInt( this.BasePowerLevel/10f );
    if ( toReturn < 1 ) toReturn = 1;
    return toReturn;
  }

  public ShipGroup IsConsideredShipGroup
  {
    get
    {
      if ( this.ParentNode == null ) return ShipGroup.Normal; //should never happen
      switch ( this.ParentNode.TypeData.Type )
      {
        case MetaMapNodeType.PirateFleet:
        case MetaMapNodeType.AFAFleet:
        case MetaMapNodeType.PirateBaseFleet:
        case MetaMapNodeType.PirateSalvageFleet:
          return ShipGroup.Pirate;
        case MetaMapNodeType.PlanetCracker: // always treated as normal
          return ShipGroup.Normal;
        default:
          return ShipGroup.Normal;
      }
    }
  }
  //Accounts for the pirate stuff
  public int GetEffectivePowerLevel()
  {
    // Rounded up after the race's multiplier is applied, so 33 power at 1.5 gives 50 (49.5 rounded
    // up).
    return Mathf.CeilToInt( this.BasePowerLevel * this.ParentNode.Owner.State.GetShipAutoResolveMultiplier( this.IsConsideredShipGroup ) );
  }
  public float GetEffectivePowerMultiplier()
  {
    return this.ParentNode.Owner.State.GetShipAutoResolveMultiplier( this.IsConsideredShipGroup );
  }

  public GameImage GetImage()
  {
    ArmadaType armadaType = this.GetArmadaType();
    // Betrayal and Obscura states override only the Normal armada look; special armada types keep
    // their own art.
    if ( armadaType == ArmadaType.Normal )
    {
      if ( this.ParentNode.Owner.State.IsBetrayalControlledRace )
        return Game.imgBetrayalControlledArmada;
      if ( this.ParentNode.Owner.State.IsObscuraInvadedRace )
        return Game.imgObscuraArmada;
    }

    // Uses the owner's race image if one loaded, otherwise the generic image, which may also be
    // null if that file was missing.
    GameImage image = armadaType.GetData().ImagesByRace[this.ParentNode.Owner.Type];
    if ( image != null ) return image;
    return armadaType.GetData().ImagesByRace[RaceType.None];
  }
  public ArmadaType GetArmadaType()
  {
    if ( ParentNode == null ) return ArmadaType.Normal;

    // This check runs before the switch, so pirate fleet nodes become Pirate here.
    if ( ParentNode.TypeData.IsPirateFleet ) return ArmadaType.Pirate;
    switch ( ParentNode.TypeData.Type )
    {
      case MetaMapNodeType.AFAFleet: return ArmadaType.AFA;
      case MetaMapNodeType.AssassinFleet: return ArmadaType.Assassin;
      case MetaMapNodeType.TradeFleet: return ArmadaType.FreighterEscort;
      case MetaMapNodeType.PotentialOutpostLocation: return ArmadaType.Normal;
      case MetaMapNodeType.OutpostBuildingFleet: return ArmadaType.OutpostConstructorEscort;
      case MetaMapNodeType.SkirmisherFleet: return ArmadaType.Skirmisher;
      default: return ArmadaType.Normal;
    }
  }
  #endregion

  /// <summary>
  /// Returns the priority actually in effect, which can differ from CurrentPriority;
  /// CurrentPriority itself is never changed here.
  /// </summary>
  public ShipPriorityType GetPriority( MetaMapNode ContainingNode )
  {
    switch ( CurrentPriority )
    {
      case ShipPriorityType.DefendPlanet:
        //if there's only invincible planets, nothing to defend
        bool foundNonInvinciblePlanet = false;
        // Only non-invincible planets count as worth defending, so an owner with only invincible
        // planets switches to Raiding.
        ContainingNode.Owner.State.DoForPlanets(
          delegate(MetaMapNode planet)
          {
            if ( foundNonInvinciblePlanet ) return;
            if ( planet.GetIsInvincible() ) return;
            foundNonInvinciblePlanet = true;
          } );
        if ( !foundNonInvinciblePlanet )
          return ShipPriorityType.Raiding;
        break;
      case ShipPriorityType.DefendAlliedPlanet:
        //if there's no allies, then picket in your territory
        bool foundDefendablePlanet = false;
        // Counts only allied planets that are under attack right now and not invincible; with none
        // found the armada pickets instead.
        World.Instance.DoForRacesMeeting(
          null,
          delegate(RaceState Race)
          {
            if ( foundDefendablePlanet )
              return;
            if ( Race.TypeData.Type == this.ParentNode.Owner.Type )
              return; //ignore us
            // Without this check, two races that both have no alliance would count as matching on
            // the next check.
            if ( Race.CurrentAlliance == AllianceType.None )
              return; //or anyone else not in an alliance
            if ( Race.CurrentAlliance != this.ParentNode.Owner.State.CurrentAlliance )
              return; //or anyone else not in our alliance
            Race.DoForPlanets(
              delegate(MetaMapNode planet)
              {
                if ( foundDefendablePlanet ) return;
                if ( planet.GetIsInvincible() ) return;

                //an alternate approach to me is to look for nearby attack fleets if this condition isn't met
                if ( !( planet.CurrentlyUnderAttackBy_ArmadaCount > 0 ) )
                  return;

                foundDefendablePlanet = true;
              } );
          } );
        if ( !foundDefendablePlanet )
          return ShipPriorityType.Picket;
        break;
      case ShipPriorityType.Raiding:
        // While raids are suppressed, raiders picket instead, then resume Raiding once the month
        // count reaches 0.
        if ( ContainingNode.Owner.State.SuppressRaidBehaviorForXMonths > 0 )
          return ShipPriorityType.Picket;
        break;
      case ShipPriorityType.Suppressing:
        break;
    }

    return CurrentPriority;
  }

  /// <summary>
  /// This can change the internal nodes that the current node points to, because some priorities require a node to be
  /// just a fleet node, which makes no sense for a standard attack fleet!
  /// </summary>
  public MetaMapNode DoOnPriorityChangeLogic( MetaMapNode CurrentlyPartOfNode, bool ForceDisconnectFromNonFleetNode )
  {
    MetaMapNode newNode;
    MetaMapNode possibleNewParent;
    // Branches on the effective priority, so for example a DefendPlanet armada with nothing to
    // defend follows the Raiding path.
    switch ( GetPriority( CurrentlyPartOfNode ) )
    {
      case ShipPriorityType.DefendPlanet:
        // An armada already on a major dockable node stays put unless the caller forces it loose.
        if ( CurrentlyPartOfNode.TypeData.IsMajorDockableNode && !ForceDisconnectFromNonFleetNode )
        {
          break; //we aren't changing anything here; the armada is what it is
        }

        // A non-fleet node or a shared fleet node gets the armada split into its own new
        // AttackFleet at the same place and with the same owner.
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 )
        {
          //add this to a separate node, because it's no longer something that can just pick to go away freely
          newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          // Removed before being added to the new node, so the armada never sits in two
          // DefenseArmadas lists.
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          newNode.AddDefenseArmada( this );
          CurrentlyPartOfNode = newNode;
        }

        // When the fleet is docked at a major dockable node with the same owner, it merges into
        // that node; population, stockpile and every armada there move across.
        possibleNewParent = CurrentlyPartOfNode.GetNodeIsDockedAt( false, false );
        if ( possibleNewParent != null &&
             possibleNewParent.TypeData.IsMajorDockableNode &&
             possibleNewParent.Owner == CurrentlyPartOfNode.Owner )
        {
          CurrentlyPartOfNode.TransferAllPopulationAndStockpileTo( possibleNewParent );
          possibleNewParent.AddDefenseShipRange( CurrentlyPartOfNode.DefenseArmadas );
          // Cleared after the copy so the fleet node no longer lists armadas that now belong to
          // the parent.
          CurrentlyPartOfNode.DefenseArmadas.Clear();
          CurrentlyPartOfNode = possibleNewParent;
        }
        break;
      case ShipPriorityType.DefendAlliedPlanet:
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 )
        {
          //add this to a separate node, because it's no longer something that can just pick to go away freely
          newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          newNode.AddDefenseArmada( this );
          CurrentlyPartOfNode = newNode;
        }
        break;
      case ShipPriorityType.DefendOutpost:
        // This is the outpost case, so only minor dockable nodes that are not derelict keep the
        // armada in place.
        if ( CurrentlyPartOfNode.TypeData.IsDockableNode && !CurrentlyPartOfNode.TypeData.IsMajorDockableNode &&
             !CurrentlyPartOfNode.IsDerelict &&
             !ForceDisconnectFromNonFleetNode ) break; //we aren't changing anything here; the armada is what it is

        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 )
        {
          //add this to a separate node, because it's no longer something that can just pick to go away freely
          newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          newNode.AddDefenseArmada( this );
          CurrentlyPartOfNode = newNode;
        }


        possibleNewParent = CurrentlyPartOfNode.GetNodeIsDockedAt( false, false );
        // Merges only into a minor dockable node with the same owner that can still be reinforced.
        if ( possibleNewParent != null &&
             possibleNewParent.TypeData.IsDockableNode &&
             !possibleNewParent.TypeData.IsMajorDockableNode &&
             possibleNewParent.GetMayBeReinforced( false ) &&
             possibleNewParent.Owner == CurrentlyPartOfNode.Owner )
        {
          CurrentlyPartOfNode.TransferAllPopulationAndStockpileTo( possibleNewParent );
          possibleNewParent.AddDefenseShipRange( CurrentlyPartOfNode.DefenseArmadas );
          CurrentlyPartOfNode.DefenseArmadas.Clear();
          CurrentlyPartOfNode = possibleNewParent;
        }
        break;
      case ShipPriorityType.PeacefulPatrolling:
      case ShipPriorityType.Picket:
      case ShipPriorityType.Raiding:
      case ShipPriorityType.Suppressing:
        // Roaming priorities need a fleet node holding only this armada.
        if ( !CurrentlyPartOfNode.TypeData.IsFleetNode || CurrentlyPartOfNode.DefenseArmadas.Count > 1 )
        {
          //add this to a separate node, because it's no longer something that can just pick to go away freely
          newNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AttackFleet, CurrentlyPartOfNode.Location, CurrentlyPartOfNode.Owner );
          CurrentlyPartOfNode.DefenseArmadas.Remove( this );
          newNode.AddDefenseArmada( this );
          CurrentlyPartOfNode = newNode;
        }
        break;
    }
    return CurrentlyPartOfNode;
  }

  public bool GetHasBeenDestroyed()
  {
    return this.BasePowerLevel <= 0;
  }

  public void DoArmadaDeathBleatLogic( MetaMapNode ContainingNode, MetaMapNode OpponentNode )
  {
  }

  public void DoConsistencyChecks()
  {
  }

  /// <summary>
  /// Returns the damage actually taken, capped at the current power: 7 power hit for 10 returns 7
  /// and leaves 0. Reaching 0 plays the death effects.
  /// </summary>
  public int LosePower( int Power )
  {
    if ( Power > this.BasePowerLevel )
      Power = this.BasePowerLevel;
    this.BasePowerLevel -= Power;
    if ( this.BasePowerLevel <= 0 )
    {
      this.BasePowerLevel = 0;
      this.DoOnDeathParticles();
    }
    return Power;
  }
  /// <summary>
  /// Power is capped at 100; nothing here limits it from below.
  /// </summary>
  public void AddPower( int Power )
  {
    this.BasePowerLevel += Power;
    if ( this.BasePowerLevel > 100 )
      this.BasePowerLevel = 100;
  }
  public float GetCurrentStrengthForAutoresolve()
  {
    return this.GetCurrentStrengthForAutoresolve( null );
  }
  /// <summary>
  /// Base power minus pending damage, times the race multiplier, times the node-type multiplier.
  /// Each step is logged when LogTarget is given.
  /// </summary>
  public float GetCurrentStrengthForAutoresolve( ZenmevelCharacterBuffer LogTarget )
  {
    float result = BasePowerLevel;
    if ( LogTarget != null ) LogTarget.Add( Environment.NewLine ).Add( "result += this.BasePowerLevel = " ).Add( result.ToString( "0.##" ) );
    result -= AutoresolveProgressTowardsTakingPowerDamage;
    if ( LogTarget != null ) LogTarget.Add( Environment.NewLine ).Add( "result -= this.AutoresolveProgressTowardsTakingPowerDamage = " ).Add( result.ToString( "0.##" ) );
    result *= this.ParentNode.Owner.State.GetShipAutoResolveMultiplier( this.IsConsideredShipGroup, LogTarget );
    if ( LogTarget != null ) LogTarget.Add( Environment.NewLine ).Add( "result *= this.ParentNode.Owner.State.GetShipAutoResolveMultiplier( this.IsConsideredShipGroup ) = " ).Add( result.ToString( "0.##" ) );
    //Armadas based on nodes that are more important are stronger, too.
    result *= this.ParentNode.TypeData.AutoresolveStrengthMultiplier;
    if ( LogTarget != null ) LogTarget.Add( Environment.NewLine ).Add( "result *= this.ParentNode.TypeData.AutoresolveStrengthMultiplier = " ).Add( result.ToString( "0.##" ) );
    return result;
  }

  private void DoOnDeathParticles()
  {
    if ( this.ParentNode == null ) return;
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers
    // The flag is set before the speed check, so an armada that dies at high speed never plays
    // these effects later.
    if ( haveDoneOnDeathParticles ) return;
    haveDoneOnDeathParticles = true;

    if ( World.Instance.SimulationSpeedSetByPlayer > 5f ) return; //no need to do this sort of thing periodically


    //particle
    Vector2 deathLocation = this.GetLocationOfVisualIcon();
    ParticlePattern particle = Configuration.MetaMapArmadaDeath_Particles[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaDeath_Particles.Length )];
    Game.Instance.DoSimpleMetamapParticle( particle, deathLocation.ToZenmevelPoint(), true );


    //sound
    string sound = Configuration.MetaMapArmadaDeath_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaDeath_Sounds.Length )];
    Game.Instance.PlaySound( sound, World.Instance.GetMetaMapContextualSoundMultiplier( deathLocation, MetamapSoundType.ShipsExploding ) );
  }

  /// <summary>
  /// Starts one second in the past so that the first shot is not held back by the 200 ms throttle.
  /// </summary>
  private DateTime TimeSinceLastFiringOnSomething = DateTime.Now.AddSeconds( -1 );

  public void DoFiringOnArmadaParticles( Armada Target )
  {
    if ( World.Instance.IsCurrentlyInNonPrimarySimStep ) return; //reduce lag
    if ( this.ParentNode == null ) return;
    if ( Target.ParentNode == null ) return;
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers
    // Shows at most one firing effect every 200 ms per armada, using wall-clock time rather than
    // game time.
    if ( TimeSinceLastFiringOnSomething.AddMilliseconds( 200 ) >= DateTime.Now ) return;
    TimeSinceLastFiringOnSomething = DateTime.Now;

    if ( World.Instance.SimulationSpeedSetByPlayer > 5f ) return; //no need to do this sort of thing periodically


    //beam
    Vector2 target = Target.GetLocationOfVisualIcon();

    // The node ID is stored as well as the target, so the beam can end once the target leaves that
    // node.
    NonSimBeamOutgoing_NodeID = Target.ParentNode.PrimaryKeyID;
    NonSimBeamOutgoing_Armada = Target;
    NonSimBeamOutgoing_SecondsLeft = 0.5f;

    //particle
    ParticlePattern particle = Configuration.MetaMapArmadaAttackArmada_Particles[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaAttackArmada_Particles.Length )];
    Game.Instance.DoSimpleMetamapParticle( particle, target.ToZenmevelPoint(), true );


    //sound
    string sound = Configuration.MetaMapArmadaAttackArmada_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaAttackArmada_Sounds.Length )];
    Game.Instance.PlaySound( sound, World.Instance.GetMetaMapContextualSoundMultiplier( target, MetamapSoundType.ShipsFighting ) );
  }

  public void DoFiringOnNodeParticles( MetaMapNode Target )
  {
    if ( World.Instance.IsCurrentlyInNonPrimarySimStep ) return; //reduce lag
    if ( this.ParentNode == null ) return;
    if ( Target == null ) return;
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers
    if ( TimeSinceLastFiringOnSomething.AddMilliseconds( 200 ) >= DateTime.Now ) return;
    TimeSinceLastFiringOnSomething = DateTime.Now;

    if ( World.Instance.SimulationSpeedSetByPlayer > 5f ) return; //no need to do this sort of thing periodically


    //beam
    Vector2 target = Target.Location;

    NonSimBeamOutgoing_NodeID = Target.PrimaryKeyID;
    NonSimBeamOutgoing_Armada = null;
    NonSimBeamOutgoing_SecondsLeft = 0.5f;

    //particle
    ParticlePattern particle = Configuration.MetaMapArmadaAttackArmada_Particles[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaAttackArmada_Particles.Length )];
    Game.Instance.DoSimpleMetamapParticle( particle, target.ToZenmevelPoint(), true );


    //sound
    string sound = Configuration.MetaMapArmadaAttackArmada_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaAttackArmada_Sounds.Length )];
    Game.Instance.PlaySound( sound, World.Instance.GetMetaMapContextualSoundMultiplier( target, MetamapSoundType.ShipsFighting ) );
  }


  /// <summary>
  /// There is no throttle here, unlike the outgoing effects, so every call while the other checks
  /// pass restarts the beam and plays a sound.
  /// </summary>
  public void DoBeingFiredOnByNodeParticles( MetaMapNode FiringNode )
  {
    if ( World.Instance.IsCurrentlyInNonPrimarySimStep ) return; //reduce lag
    if ( this.ParentNode == null ) return;
    if ( FiringNode == null ) return;
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers

    if ( World.Instance.SimulationSpeedSetByPlayer > 5f ) return; //no need to do this sort of thing periodically


    //beam
    NonSimBeamIncoming_NodeID = FiringNode.PrimaryKeyID;
    NonSimBeamIncoming_SecondsLeft = 0.5f;

    //sound
    string sound = Configuration.MetaMapArmadaAttackArmada_Sounds[Configuration.PermanentRandom.Next( 0, Configuration.MetaMapArmadaAttackArmada_Sounds.Length )];
    Game.Instance.PlaySound( sound, World.Instance.GetMetaMapContextualSoundMultiplier( this.ParentNode.Location, MetamapSoundType.ShipsFighting ) );
  }

  public Vector2 GetLocationOfVisualIcon()
  {
    Vector2 result;
    // Docked armadas draw at their node plus the decoration offset; armadas in autoresolve draw at
    // the opponent's node plus that offset.
    if ( ParentNode.TypeData.IsDockableNode )
    {
      result = ParentNode.Location;
      result.x += this.Decoration.CurrentOffset.x;
      result.y += this.Decoration.CurrentOffset.y;
    }
    else if ( ParentNode.ScheduledAutoResolveCombatWithNodeID >= 0 )
    {
      MetaMapNode parent = ParentNode.GetNodeIsAutoresolvingAgainst();
      if ( parent != null )
      {
        result = parent.Location;
        result.x += this.Decoration.CurrentOffset.x;
        result.y += this.Decoration.CurrentOffset.y;
      }
      else
        result = ParentNode.Location; // shouldn't happen; we are not auto-resolving against a node, but have an ID there.
    }
    else
      result = ParentNode.Location;
    return result;
  }

  public void RenderNonSimBeamShots()
  {
    if ( this.ParentNode == null ) return;

    RenderNonSimBeamShots_Outgoing();
    RenderNonSimBeamShots_Incoming();
  }
  public void RenderNonSimBeamShots_Outgoing()
  {
    // Time counts down even during combat, so beams run out while combat hides them.
    if ( this.NonSimBeamOutgoing_SecondsLeft <= 0 ) return;

    this.NonSimBeamOutgoing_SecondsLeft -= World.Instance.GetGameDeltaTime( true, true );
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers
    Vector2 targetLocation;

    //contained armada case
    if ( this.NonSimBeamOutgoing_Armada != null )
    {
      Armada armada = null;
      if ( this.NonSimBeamOutgoing_NodeID != -1 )
      {
        MetaMapNode node = World.Instance.FindMetaMapNodeByID( this.NonSimBeamOutgoing_NodeID );
        if ( node != null && node.DefenseArmadas.Contains( this.NonSimBeamOutgoing_Armada ) )
        {
          //armada is still here
          if ( this.NonSimBeamOutgoing_SecondsLeft > 0 )
          {
            //shot is still on
            armada = this.NonSimBeamOutgoing_Armada;
          }
        }
      }
      // The beam ends when the target has left the stored node, the node is gone, or the time has
      // run out.
      if ( armada == null || armada.ParentNode == null )
      {
        //we either lost it, or it's time for the beam to end
        this.NonSimBeamOutgoing_NodeID = -1;
        this.NonSimBeamOutgoing_Armada = null;
        this.NonSimBeamOutgoing_SecondsLeft = 0;
        return;
      }
      targetLocation = armada.GetLocationOfVisualIcon();
    }
    else
    {
      //contained node case
      if ( this.NonSimBeamOutgoing_NodeID != -1 )
      {
        MetaMapNode node = World.Instance.FindMetaMapNodeByID( this.NonSimBeamOutgoing_NodeID );
        if ( node == null )
        {
          this.NonSimBeamOutgoing_NodeID = -1;
          this.NonSimBeamOutgoing_Armada = null;
          this.NonSimBeamOutgoing_SecondsLeft = 0;
          return;
        }
        //we're still firing on the node
        targetLocation = node.Location;
      }
      else
        return;
    }
    Vector2 sourceLocation = this.GetLocationOfVisualIcon();


    ShotType type = ShotType.SolarMapLance;
    ShotTypeData shotData = type.GetData();
    shotData.AnimatorToCopy_Friend.UpdateNonSim( Game.Instance.GameDeltaTime );
    Shot.DrawBeam( Game.Instance.renderer, sourceLocation, targetLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint,
                   ColorMath.White, type, 1.0f, shotData.AnimatorToCopy_Friend.Image, this.ParentNode.Owner.ShipHueShift, DrawLayer.MetaMapParticlesUnsorted );
  }
  public void RenderNonSimBeamShots_Incoming()
  {
    if ( this.NonSimBeamIncoming_SecondsLeft <= 0 ) return;

    this.NonSimBeamIncoming_SecondsLeft -= World.Instance.GetGameDeltaTime( true, true );
    if ( World.Instance.CurrentCombat != null ) return;//this is already covered in the displayers
    float hueModifier;
    Vector2 sourceLocation;
    ShotType type;

    if ( this.NonSimBeamIncoming_NodeID != -1 )
    {
      MetaMapNode node = World.Instance.FindMetaMapNodeByID( this.NonSimBeamIncoming_NodeID );
      if ( node == null )
      {
        this.NonSimBeamIncoming_NodeID = -1;
        this.NonSimBeamIncoming_SecondsLeft = 0;
        return;
      }
      //we're still firing on the node
      sourceLocation = node.Location;
      if ( node.GetIsPlayerOwned( true ) )
      {
        hueModifier = 0.35f; //hue shift to green to be on our side
        type = ShotType.SolarMapLance;
      }
      else
      {
        hueModifier = -1f; //we just let out the enemy shot color on this; it's a danger to us, after all - so it stands out (as in, normal colors)
        type = ShotType.SolarMapIonCannon;
        int radius = node.GetEffectiveRadius();
        if ( radius > 3 ) //also, for big planets or stars, shift the source location around a bit so the beams aren't ALWAYS at the center.
        {
          ZenmevelPoint randomPoint = ZenmevelPoint.FromUnityVector2( sourceLocation );
          // Large sources pick a start point up to 3 units from their centre, so repeated beams do
          // not all come from one spot.
          randomPoint = randomPoint.GetRandomPointWithinDistance( Configuration.PermanentRandom, 0, 3 );
          sourceLocation = randomPoint.ToVector2();
        }
      }
    }
    else
      return;
    Vector2 targetLocation = GetLocationOfVisualIcon();


    ShotTypeData shotData = type.GetData();
    shotData.AnimatorToCopy_Friend.UpdateNonSim( Game.Instance.GameDeltaTime );
    Shot.DrawBeam( Game.Instance.renderer, sourceLocation, targetLocation, ZenmevelPoint.ZeroZeroPoint, ZenmevelPoint.ZeroZeroPoint,
                   ColorMath.White, type, 1.0f, shotData.AnimatorToCopy_Friend.Image, hueModifier, DrawLayer.MetaMapParticlesUnsorted );
  }

  public void AddPartialProgressTowardsImprovementFromMilitaryOutpost( float Amount )
  {
    this.ProgressTowardsImprovementFromMilitaryOutpost += Amount;
    // Whole units of progress become power and the fraction stays: 0.7 plus 0.6 adds 1 power and
    // keeps 0.3.
    while ( this.ProgressTowardsImprovementFromMilitaryOutpost >= 1 )
    {
      this.ProgressTowardsImprovementFromMilitaryOutpost--;
      this.AddPower( 1 );
    }
  }

  /// <summary>
  /// True while the fleet this armada belongs to is on its way somewhere.
  /// </summary>
  public bool IsInTransit
  {
    get { return this.ParentNode != null && this.ParentNode.TypeData.IsFleetNode && this.ParentNode.Destination != null; }
  }
  /// <summary>
  /// The node this armada's priority is about: where its fleet is heading, or where it is based.
  /// </summary>
  public MetaMapNode PriorityNode
  {
    get
    {
      if ( this.ParentNode == null )
        return null;
      if ( this.IsInTransit )
        return this.ParentNode.Destination;
      return this.ParentNode;
    }
  }
  public delegate void ProcessorDelegate( Armada Item );
}
