/*
 * Holds small scope objects whose methods are passed as per-item callbacks to RaceState's planet,
 * outpost, race and armada walks, with the static scratch buffers they use. A caller creates a
 * scope and sets its public fields, such as owner, thresholds, the target list or a parentScope.
 * It then lets the walk call one method per item and reads back what the scope gathered: a latched
 * flag, a running sum or count, the best candidate so far, or an appended list. Scopes that hold a
 * parentScope get their owning race through it. The static buffers are shared by every RaceState,
 * so their contents last only until the next user changes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class RaceState {
	/// <summary>
	/// TechTheftTargetScope clears and refills this buffer. After a walk it holds only the planet
	/// IDs gathered for the last race that set a new stealable-tech record.
	/// </summary>
	private static readonly List<int> tempStatic_ChooseActionsTargets = new List<int>();
	/// <summary>
	/// These fields are static, so one draw bag, list and array of each kind is shared by every
	/// RaceState instance.
	/// </summary>
	private static readonly ZenmevelRandomDrawBag<RaceActionType> tempStatic_ChoosePeaceableActions = ZenmevelRandomDrawBag<RaceActionType>.Create();
	private static readonly ZenmevelRandomDrawBag<RaceActionType> tempStatic_ChooseMilitaryActions = ZenmevelRandomDrawBag<RaceActionType>.Create();
	private static readonly List<TechType> tempStatic_GetTechsICouldStealFrom = new List<TechType>();
	private static readonly List<AbilityUseResultType> tempStatic_GetMustBeFriendlyTowards = new List<AbilityUseResultType>();
	private static readonly List<PlanetRawResourceType> tempStatic_ResourceBleats = new List<PlanetRawResourceType>();
	private static readonly List<AbilityUseResultType> tempStatic_GetMayGoToWar = new List<AbilityUseResultType>();
	private static List<NavyPriorityTypeData> workingNavyPriorityTypes = new List<NavyPriorityTypeData>();
	/// <summary>
	/// Sized by ShipPriorityType.Length, so there is one int slot for each priority type value.
	/// </summary>
	private static readonly ZenmevelEnumIndexedArray_ShipPriorityType< int > tempStatic_ReevaluateAllShipPriorities_Current = new ZenmevelEnumIndexedArray_ShipPriorityType< int > (ShipPriorityType.Length);
	private static readonly ZenmevelEnumIndexedArray_ShipPriorityType< int > tempStatic_ReevaluateAllShipPriorities_Desired = new ZenmevelEnumIndexedArray_ShipPriorityType< int > (ShipPriorityType.Length);
	private static readonly List<int> tempStatic_priorityRaidingTargetIDs = new List<int>();
	private static List<MetaMapNode> workingNodes = new List<MetaMapNode>();
	private static readonly List<TechType> tempStatic_GetRandomResearchableTechs = new List<TechType>();
	private static readonly List<AbilityUseResultType> tempStatic_GetCanDeclareWarOn = new List<AbilityUseResultType>();
	private static readonly List<AbilityUseResultType> tempStatic_GetIsEligibleForBoarineManipulation = new List<AbilityUseResultType>();
	private static List<TechType> workingTechTypes = new List<TechType>();

	/// <summary>
	/// Looks for one node whose literal RCI value for BarType is strictly below the quest's per-bar
	/// MustHavePlanetWithRCIValueAtMostToStart entry. A value equal to the threshold does not
	/// count: with threshold 30, the values 35, 30 and 12 only set foundIt on 12.
	/// </summary>
	private sealed class RCIAtMostCheckScope {
		public bool foundIt;
		public RCIBarType BarType;
		public QuestType Quest;
		public RCIAtMostCheckScope() {
		}

		public void CheckNodeBelowMaximum( MetaMapNode node ) {
			// foundIt only ever turns true. Once it is set, later nodes skip the lookup, and a
			// fresh scope is needed for each new check.
			if ( foundIt ) return;
			float value = node.GetRCIImpact( this.BarType, RCIImpact.QuestEligibilityOnly_LiteralValue );
			// The threshold array is indexed by the bar enum cast to int, so it needs one entry
			// per RCIBarType value.
			if ( value < this.Quest.GetData().MustHavePlanetWithRCIValueAtMostToStart [ (int)this.BarType ] ) foundIt = true;
		}
	}
	/// <summary>
	/// Mirrors the at-most check but needs a value strictly above
	/// MustHavePlanetWithRCIValueAtLeastToStart. With threshold 30, only values of 31 or more latch
	/// foundIt.
	/// </summary>
	private sealed class RCIAtLeastCheckScope {
		public bool foundIt;
		public RCIBarType BarType;
		public QuestType Quest;
		public RCIAtLeastCheckScope() {
		}
		public void CheckNodeAboveMinimum( MetaMapNode node ) {
			if ( foundIt ) return;
			float value = node.GetRCIImpact( this.BarType, RCIImpact.QuestEligibilityOnly_LiteralValue );
			if ( value > this.Quest.GetData().MustHavePlanetWithRCIValueAtLeastToStart [ (int)this.BarType ] ) foundIt = true;
		}
	}
	/// <summary>
	/// Sums ground power over major dockable nodes only. Nodes owned by the owner's race add their
	/// local ground power, and every other node adds the power the owner's race can attack it with.
	/// </summary>
	private sealed class GroundPowerScope {
		public double result;
		public RaceState owner;
		public GroundPowerScope() {
		}
		public void AddNodeGroundPower( MetaMapNode Node ) {
			if ( !Node.TypeData.IsMajorDockableNode ) return;
			if (Node.Owner.Type == owner.TypeData.Type)
				this.result += Node.GetEffectiveLocalGroundPower(false);
			else
				this.result += Node.GetEffectiveAttackerGroundPowerForRace( this.owner.TypeData.Type );
		}
	}
	/// <summary>
	/// Finds the other race with the lowest effective armada power, among races that own at least
	/// one planet and that the owner is not bound to be friendly towards.
	/// </summary>
	private sealed class TargetOfOpportunityScope {
		public RaceState bestTargetOfOpportunity;
		public int bestTargetPower;
		public RaceState owner;
		public TargetOfOpportunityScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.owner ) return;
			if ( race.GetNumberOfOwnedPlanets() <= 0 ) return;
			if ( this.owner.GetMustBeFriendlyTowards( race.TypeData.Type ) ) return;
			int power = race.GetTotalEffectiveArmadaPower();
			// The first qualifying race is taken unconditionally, and later ones replace it only
			// if strictly weaker. Powers 40, 25, 25 leave the first 25 as the target.
			if ( this.bestTargetOfOpportunity != null && this.bestTargetPower <= power ) return;
			this.bestTargetOfOpportunity = race;
			this.bestTargetPower = power;
		}
	}
	/// <summary>
	/// Same weakest-race search as the target-of-opportunity scope, with two more filters: the
	/// owner's attitude must be below attitudeThreshold, and the race's power must not exceed
	/// myPowerThreshold.
	/// </summary>
	private sealed class WeakTargetScope {
		public int attitudeThreshold;
		public float myPowerThreshold;
		public RaceState bestTargetOfOpportunity;
		public int bestTargetPower;
		public RaceState owner;
		public WeakTargetScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.owner ) return;
			if ( race.GetNumberOfOwnedPlanets() <= 0 ) return;
			if ( this.owner.GetAttitude( race.TypeData.Type ) >= this.attitudeThreshold ) return;
			if ( this.owner.GetMustBeFriendlyTowards( race.TypeData.Type ) ) return;
			int power = race.GetTotalEffectiveArmadaPower();
			// A power equal to the threshold passes. With myPowerThreshold 100, a race at 100
			// stays in the search and one at 101 is skipped.
			if ( this.myPowerThreshold < power ) return;
			if ( this.bestTargetOfOpportunity != null && this.bestTargetPower <= power ) return;
			this.bestTargetOfOpportunity = race;
			this.bestTargetPower = power;
		}
	}
	/// <summary>
	/// Tracks the race with the most techs the owner could steal, needing at least four. Races are
	/// compared by count, and ties keep the earlier race.
	/// </summary>
	private sealed class TechTheftTargetScope {
		public int highestStealableTechsFoundYet;
		public RaceState owner;
		public TechTheftTargetScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.owner ) return;
			if ( !race.GetIsStillAlive( false ) ) return;
			int stealableCount = this.owner.GetTechsICouldStealFrom( race ).Count;
			// Both checks must pass before the record moves. A race with 3 stealable techs never
			// raises highestStealableTechsFoundYet, even from zero.
			if ( stealableCount <= this.highestStealableTechsFoundYet ) return;
			if ( stealableCount < 4 ) return;
			this.highestStealableTechsFoundYet = stealableCount;
			// The shared buffer is cleared at each new record, so after a full walk it lists only
			// the record holder's planets.
			RaceState.tempStatic_ChooseActionsTargets.Clear();
			// Collects the primary keys of that race's planets that have at least one eligible
			// disease.
			race.DoForPlanets( new MetaMapNode.ProcessorDelegate( delegate( MetaMapNode node ) {
				if ( node.GetEligibleDiseases( false ).Count <= 0 ) return;
				RaceState.tempStatic_ChooseActionsTargets.Add( node.PrimaryKeyID );
			} ) );
		}
	}
	/// <summary>
	/// Adds 25 to counter for each diseased planet. firstDiseaseFound is overwritten each time, so
	/// it ends up holding the disease of the most recently visited diseased planet.
	/// </summary>
	private sealed class DiseaseCountScope {
		public DiseaseType firstDiseaseFound;
		public int counter;
		public DiseaseCountScope() {
		}

		public void CountDisease( MetaMapNode planet ) {
			if ( planet.CurrentDisease == DiseaseType.None ) return;
			this.firstDiseaseFound = planet.CurrentDisease;
			this.counter += 25;
		}
	}
	/// <summary>
	/// Predicate that matches a node only when it is owned by the owner's race data and is of
	/// exactly OutpostType.
	/// </summary>
	private sealed class OwnedOutpostMatchScope {
		public RaceState owner;
		public MetaMapNodeType OutpostType;
		public OwnedOutpostMatchScope() {
		}

		public bool IsMatchingOutpost( MetaMapNode Node ) {
			if (!(Node.Owner == this.owner.TypeData)) return false;
			if ( Node.TypeData.Type != this.OutpostType ) return false;
			return true;
		}
	}
	/// <summary>
	/// Appends planets not owned by the owner whose wellbeing multiplier is below 0.5. The caller
	/// must assign eligiblePlanets first, and nothing is deduplicated.
	/// </summary>
	private sealed class LowWellbeingPlanetScope {
		public List<MetaMapNode> eligiblePlanets;
		public RaceState owner;
		public LowWellbeingPlanetScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			if (planet.Owner == this.owner.TypeData) return;
			if ( planet.GetWellbeingMultiplier() >= 0.5f ) return;
			this.eligiblePlanets.Add( planet );
		}
	}
	/// <summary>
	/// Collects owner race types whose attitude towards this owner is at least 50 and whose planet
	/// holds anti-federation demonstrators or insurgents.
	/// </summary>
	private sealed class FriendlyInsurgentRaceScope {
		public List<RaceType> eligibleRaces;
		public RaceState owner;
		public FriendlyInsurgentRaceScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			// The Contains check keeps each race at most once, even when several of its planets
			// qualify.
			if ( this.eligibleRaces.Contains( planet.Owner.Type ) ) return;
			if ( planet.Owner.State.GetAttitude( this.owner.TypeData.Type ) < 50f ) return;
			if ( planet.Stockpile[StockpileItemType.AntiFederationDemonstrators] <= 0f && planet.Stockpile[StockpileItemType.AntiFederationInsurgents] <= 0f ) return;
			this.eligibleRaces.Add( planet.Owner.Type );
		}
	}
	/// <summary>
	/// Keeps the first non-null fleet whose first defense armada has Picket priority. Only index 0
	/// is inspected, and later fleets are ignored once one is found.
	/// </summary>
	private sealed class PicketFleetScope {
		public MetaMapNode fleetToSend;
		public PicketFleetScope() {
		}

		public void ConsiderFleet( MetaMapNode fleet ) {
			if ( this.fleetToSend != null ) return;
			if ( fleet == null ) return;
			if ( fleet.DefenseArmadas.Count <= 0 ) return;
			if ( fleet.DefenseArmadas [ 0 ].CurrentPriority != ShipPriorityType.Picket ) return;
			this.fleetToSend = fleet;
		}
	}
	/// <summary>
	/// Appends every node whose type is PotentialOutpostLocation to eligibleTargets, which the
	/// caller must supply.
	/// </summary>
	private sealed class OutpostLocationScope {
		public RaceState.PicketFleetScope parentScope;
		public List<MetaMapNode> eligibleTargets;
		public OutpostLocationScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( node.TypeData.Type != MetaMapNodeType.PotentialOutpostLocation ) return;
			this.eligibleTargets.Add( node );
		}
	}
	/// <summary>
	/// Counts intact major dockable planets whose owner's alliance is not Federation. Destroyed
	/// planets are skipped before the owner is looked at.
	/// </summary>
	private sealed class NonFederationPlanetScope {
		public int nonFederationPlanets;
		public NonFederationPlanetScope() {
		}

		public void CountPlanet( MetaMapNode P ) {
			if ( !P.TypeData.IsMajorDockableNode || P.TypeData.IsDestroyedPlanet ) return;
			if ( P.Owner.State.CurrentAlliance != AllianceType.Federation ) this.nonFederationPlanets++;
		}
	}
	/// <summary>
	/// Acts as parent scope for the monthly checks below, giving them the owner.
	/// </summary>
	private sealed class MonthlyUpdateScope {
		public bool stateForced;
		public RaceState owner;
		public MonthlyUpdateScope() {
		}

		/// <summary>
		/// Any node event whose data forces a status other than Normal sets the owner's
		/// CurrentState at once. When several nodes force a status, the last one visited wins.
		/// </summary>
		public void CheckForcedStatus( MetaMapNode node ) {
			if ( node.CurrentEvent == null ) return;
			if ( node.CurrentEvent.Type.GetData().ForcesRaceStatus == RaceStatus.Normal ) return;
			this.stateForced = true;
			this.owner.CurrentState = node.CurrentEvent.Type.GetData().ForcesRaceStatus;
		}
	}
	/// <summary>
	/// Rolls for a mutual truce with each race the owner is attacking.
	/// </summary>
	private sealed class TruceCheckScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public int myNumberOfShips;
		public TruceCheckScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.parentScope.owner ) return;
			if ( !this.parentScope.owner.GetIsAttacking( race ) ) return;
			// Truce is only possible when my power is at most the rival's effective armada
			// power; if I am stronger the roll is skipped.
			if ( this.myNumberOfShips <= race.GetTotalEffectiveArmadaPower() ) {
				// The chance is attitude plus 90. At attitude -30 the chance is 60, and at -90 or
				// lower the race is skipped.
				float truceChance = this.parentScope.owner.GetAttitude( race.TypeData.Type ) + 90f;
				if ( truceChance <= 0f ) return;
				// Next(0, 100) yields 0 to 99, so a chance of 60 succeeds on 60 of the 100
				// possible rolls. An attitude of 10 or more gives a chance of at least 100, which
				// always succeeds.
				if ( truceChance <= (float)Configuration.PermanentRandom.Next( 0, 100 ) ) return;
				// Both sides are locked into the truce for the same 60 months.
				this.parentScope.owner.ForcedIntoTruceForXMonths = 60;
				race.ForcedIntoTruceForXMonths = 60;
			}
		}
	}
	/// <summary>
	/// Queues at most one Attack_LowAttitude action per walk.
	/// </summary>
	private sealed class LowAttitudeAttackScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public int mySmallShipThreshold;
		public double myGroundTroupThreshold;
		public bool foundMatch;
		public LowAttitudeAttackScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( this.foundMatch ) return;
			if ( race == this.parentScope.owner ) return;
			// The race is considered only when GetCanDeclareWarOn returns false for it.
			if ( this.parentScope.owner.GetCanDeclareWarOn( race, false ) ) return;
			// Attitude must be at or below the owner type's WarAttitudeThreshold. The target's
			// armada and ground power must both be within the owner's thresholds.
			if ( this.parentScope.owner.GetAttitude( race.TypeData.Type ) > this.parentScope.owner.TypeData.WarAttitudeThreshold ) return;
			if ( race.GetTotalEffectiveArmadaPower() > this.mySmallShipThreshold ) return;
			if ( race.GetEffectiveTotalGroundPower() > this.myGroundTroupThreshold ) return;
			// With two or more military actions already running, the action at index 0 is ended
			// first. If that fails, this race is skipped and the walk moves on to the next race.
			if ( this.parentScope.owner.CurrentMilitaryActions.Count >= 2 ) {
				if ( !this.parentScope.owner.EndAction( 0, true, false ) ) return;
			}
			// foundMatch is set before the action is added, so no second race is tried even if
			// TryToAddNewAction rejects this one.
			this.foundMatch = true;
			RaceAction action = RaceAction.Create( this.parentScope.owner, RaceActionType.Attack_LowAttitude );
			this.parentScope.owner.TryToAddNewAction( action, race.TypeData.Type );
		}
	}
	/// <summary>
	/// Like the low-attitude attack, but it needs attitude at or below -500 and checks only armada
	/// power, not ground power.
	/// </summary>
	private sealed class UtterHatredAttackScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public int myShipThreshold;
		public bool foundMatch;
		public UtterHatredAttackScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( this.foundMatch ) return;
			if ( race == this.parentScope.owner ) return;
			if ( this.parentScope.owner.GetCanDeclareWarOn( race, false ) ) return;
			if ( this.parentScope.owner.GetAttitude( race.TypeData.Type ) > -500f ) return;
			if ( race.GetTotalEffectiveArmadaPower() > this.myShipThreshold ) return;
			if ( this.parentScope.owner.CurrentMilitaryActions.Count >= 2 ) {
				if ( !this.parentScope.owner.EndAction( 0, true, false ) ) return;
			}
			this.foundMatch = true;
			RaceAction action = RaceAction.Create( this.parentScope.owner, RaceActionType.Attack_UtterHatred );
			this.parentScope.owner.TryToAddNewAction( action, race.TypeData.Type );
		}
	}
	/// <summary>
	/// Every other race whose armada power is within myThreshold gets a Weakling attitude shift.
	/// Nothing stops the walk early.
	/// </summary>
	private sealed class WeaklingAttitudeScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public int myThreshold;
		public WeaklingAttitudeScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.parentScope.owner ) return;
			if ( race.GetTotalEffectiveArmadaPower() > this.myThreshold ) return;
			this.parentScope.owner.ShiftAttitude( race.TypeData.Type, AttitudeFactorType.Weakling, 0.1f, false );
		}
	}
	/// <summary>
	/// Latches true when any node has compatibility below 1 and wellbeing below 0.5.
	/// </summary>
	private sealed class NegativeCompatibilityScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public bool foundNegativeCompatAndWellbeing;
		public NegativeCompatibilityScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( this.parentScope.owner.GetCompatibilityForNonRCISpecific( node ) >= 1f ) return;
			if ( node.GetWellbeingMultiplier() >= 0.5f ) return;
			this.foundNegativeCompatAndWellbeing = true;
		}
	}
	/// <summary>
	/// Needs compatibility strictly above 1 and wellbeing strictly above 0.5. A node sitting
	/// exactly at 1 or 0.5 triggers neither this nor the negative check.
	/// </summary>
	private sealed class PositiveCompatibilityScope {
		public bool foundPositiveCompatAndWellbeing;
		public RaceState owner;
		public PositiveCompatibilityScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( this.owner.GetCompatibilityForNonRCISpecific( node ) <= 1f ) return;
			if ( node.GetWellbeingMultiplier() <= 0.5f ) return;
			this.foundPositiveCompatAndWellbeing = true;
		}
	}
	/// <summary>
	/// For a fixed race, looks for a third race the owner dislikes that is at war with that race in
	/// either direction. The first match shifts the owner's attitude towards the race once.
	/// </summary>
	private sealed class EnemyOfMyEnemyScope {
		public bool foundMatch;
		public RaceState race;
		public RaceState owner;
		public EnemyOfMyEnemyScope() {
		}

		public void ConsiderThirdRace( RaceState thirdRace ) {
			if ( this.foundMatch ) return;
			if ( thirdRace == this.race || thirdRace == this.owner ) return;
			if ( this.owner.GetAttitude( thirdRace.TypeData.Type ) >= 0f ) return;
			if ( !this.race.GetIsAttacking( thirdRace ) && !thirdRace.GetIsAttacking( this.race ) ) return;
			this.foundMatch = true;
			this.owner.ShiftAttitude( this.race.TypeData.Type, AttitudeFactorType.EnemyOfMyEnemy, 0.1f, false );
		}
	}
	/// <summary>
	/// Has no stop flag, so each qualifying third race adds its own FriendOfMyFriend shift towards
	/// race.
	/// </summary>
	private sealed class FriendOfMyFriendScope {
		public RaceState race;
		public RaceState owner;
		public FriendOfMyFriendScope() {
		}

		public void ConsiderThirdRace( RaceState thirdRace ) {
			if ( thirdRace == this.race || thirdRace == this.owner ) return;
			if ( this.race.GetAttitude( thirdRace.TypeData.Type ) < 50f ) return;
			if ( this.owner.GetAttitude( thirdRace.TypeData.Type ) < 0f ) return;
			// The race must like the third race more than the owner does. At race 70 and owner 20
			// the shift applies, and at 60 and 60 it does not.
			if ( this.race.GetAttitude( thirdRace.TypeData.Type ) <= this.owner.GetAttitude( thirdRace.TypeData.Type ) ) return;
			this.owner.ShiftAttitude( this.race.TypeData.Type, AttitudeFactorType.FriendOfMyFriend, 0.1f, false );
		}
	}
	/// <summary>
	/// anyFound latches when a race other than Andor, Evuck or Peltian is in the Federation.
	/// Boarine and Burlust fall through to default and are treated like any other race.
	/// </summary>
	private sealed class FederationMemberCheckScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public bool anyFound;
		public FederationMemberCheckScope() {
		}

		public void ConsiderRace( RaceState race ) {
			switch ( race.TypeData.Type ) {
				case RaceType.Andor:
				case RaceType.Evuck:
				case RaceType.Peltian:
					break;
				case RaceType.Boarine:
				case RaceType.Burlust:
				default:
					if ( race.CurrentAlliance != AllianceType.Federation ) return;
					this.anyFound = true;
					break;
			}
		}
	}
	/// <summary>
	/// Same latch, excluding Acutian, Burlust and Thoraxian instead.
	/// </summary>
	private sealed class OtherFederationMemberCheckScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public bool anyFound;
		public OtherFederationMemberCheckScope() {
		}

		public void ConsiderRace( RaceState race ) {
			switch ( race.TypeData.Type ) {
				case RaceType.Acutian:
				case RaceType.Burlust:
				case RaceType.Thoraxian:
					break;
				default:
					if ( race.CurrentAlliance != AllianceType.Federation ) return;
					this.anyFound = true;
					break;
			}
		}
	}
	/// <summary>
	/// Raises highestEffectivePower to the largest armada power among other races. If none exceeds
	/// the caller's starting value, that value is left as it was.
	/// </summary>
	private sealed class HighestPowerScope {
		public RaceState.MonthlyUpdateScope parentScope;
		public int highestEffectivePower;
		public HighestPowerScope() {
		}

		public void ConsiderRace( RaceState race ) {
			if ( race == this.parentScope.owner ) return;
			int power = race.GetTotalEffectiveArmadaPower();
			if ( power <= this.highestEffectivePower ) return;
			this.highestEffectivePower = power;
		}
	}
	/// <summary>
	/// Latches true when any planet's current event data has PreventAttitudeChanges set.
	/// </summary>
	private sealed class AttitudeLockScope {
		public bool preventAttitudeChanges;
		public AttitudeLockScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			if ( planet.CurrentEvent == null ) return;
			if ( !planet.CurrentEvent.Type.GetData().PreventAttitudeChanges ) return;
			this.preventAttitudeChanges = true;
		}
	}
	/// <summary>
	/// Appends node IDs to the caller's list, and no method checks for duplicates. A node added by
	/// two of these methods appears twice.
	/// </summary>
	private sealed class RaidingTargetScope {
		public List<int> priorityRaidingTargetIDs;
		public RaceState owner;
		public RaidingTargetScope() {
		}

		public void AddPlanetTarget( MetaMapNode planet ) {
			this.priorityRaidingTargetIDs.Add( planet.PrimaryKeyID );
		}
		public void ConsiderOtherRace( RaceState Other ) {
			if ( Other == this.owner ) return;
			// Races in the same real alliance are skipped. Two races whose alliance is None are
			// not treated as allies.
			if ( Other.CurrentAlliance != AllianceType.None && Other.CurrentAlliance == this.owner.CurrentAlliance ) return;
			int outpostCount = Other.GetNumberOfOwnedOutposts();
			if ( outpostCount <= 0 ) return;
			bool isValid = false;
			// Any one of these conditions is enough. Two outposts at attitude -50 do not qualify,
			// three outposts at -30 do, and any count qualifies at -90 or lower.
			if ( this.owner.GetIsAttacking( Other ) )
				isValid = true;
			else if ( Other.GetIsAttacking( this.owner ) )
				isValid = true;
			else if ( this.owner.GetAttitude( Other.TypeData.Type ) <= -90f )
				isValid = true;
			else if ( outpostCount >= 3 && this.owner.GetAttitude( Other.TypeData.Type ) <= -25f )
				isValid = true;

			if ( isValid ) {
				RaceState j = Other;
				if ( j != null ) j.DoForOutposts( delegate( MetaMapNode outpost ) {
					this.priorityRaidingTargetIDs.Add( outpost.PrimaryKeyID );
				} );
			}
		}
		public void AddPlayerDockableTarget( MetaMapNode node ) {
			if ( !node.GetIsPlayerOwned( true ) ) return;
			if ( !node.TypeData.IsDockableNode ) return;
			this.priorityRaidingTargetIDs.Add( node.PrimaryKeyID );
		}
		public void AddOutpostTarget( MetaMapNode outpost ) {
			this.priorityRaidingTargetIDs.Add( outpost.PrimaryKeyID );
		}
	}
	/// <summary>
	/// Serves two walks over armadas: one checks for a defender already heading to planet, and the
	/// other picks an armada that could be sent.
	/// </summary>
	private sealed class PlanetDefenseScope {
		public bool foundIncomingDefenseFleet;
		public Armada foundArmada;
		public MetaMapNode planet;
		public PlanetDefenseScope() {
		}

		public void CheckIncomingDefenseFleet( Armada armada ) {
			if ( this.foundIncomingDefenseFleet ) return;
			if ( !armada.ParentNode.TypeData.IsFleetNode ) return;
			if ( armada.ParentNode.Destination != this.planet ) return;
			if ( armada.CurrentPriority != ShipPriorityType.DefendPlanet ) return;
			this.foundIncomingDefenseFleet = true;
		}
		public void FindAvailableArmada( Armada armada ) {
			if ( this.foundArmada != null ) return;
			if ( armada.WorkingHaveAlreadyAssignedPriorityThisCycle ) return;
			if ( !armada.ParentNode.TypeData.IsFleetNode ) return;
			// Only fleets already travelling with DefendPlanet priority are excluded. A
			// DefendPlanet fleet with no destination can still be chosen.
			if ( armada.ParentNode.Destination != null && armada.CurrentPriority == ShipPriorityType.DefendPlanet ) return;
			this.foundArmada = armada;
		}
	}
	/// <summary>
	/// Picks the planet with the most defense armadas, skipping any with one or none. Ties keep the
	/// earlier planet.
	/// </summary>
	private sealed class BorrowFromPlanetScope {
		public RaceState.PlanetDefenseScope parentScope;
		public MetaMapNode bestPlanetToBorrowFrom;
		public BorrowFromPlanetScope() {
		}

		public void ConsiderPlanet( MetaMapNode otherPlanet ) {
			if ( otherPlanet.DefenseArmadas.Count <= 1 ) return;
			if ( this.bestPlanetToBorrowFrom != null && this.bestPlanetToBorrowFrom.DefenseArmadas.Count >= otherPlanet.DefenseArmadas.Count ) return;
			this.bestPlanetToBorrowFrom = otherPlanet;
		}
	}
	/// <summary>
	/// Picks the outpost with the most defense armadas. Any outpost with at least one qualifies,
	/// and ties keep the earlier one.
	/// </summary>
	private sealed class BorrowFromOutpostScope {
		public RaceState.PlanetDefenseScope parentScope;
		public MetaMapNode bestOutpostToBorrowFrom;
		public BorrowFromOutpostScope() {
		}

		public void ConsiderOutpost( MetaMapNode outpost ) {
			if ( outpost.DefenseArmadas.Count <= 0 ) return;
			if ( this.bestOutpostToBorrowFrom != null && this.bestOutpostToBorrowFrom.DefenseArmadas.Count >= outpost.DefenseArmadas.Count ) return;
			this.bestOutpostToBorrowFrom = outpost;
		}
	}
	/// <summary>
	/// Counts nodes that GetIsPlayerOwned(true) reports as player owned and that are dockable.
	/// </summary>
	private sealed class PlayerOutpostCountScope {
		public RaceState.RaidingTargetScope parentScope;
		public int playerOutpostCount;
		public PlayerOutpostCountScope() {
		}

		public void CountNode( MetaMapNode node ) {
			if ( !node.GetIsPlayerOwned( true ) ) return;
			if ( !node.TypeData.IsDockableNode ) return;
			this.playerOutpostCount++;
		}
	}
	/// <summary>
	/// Spreads an influence action's cost to other races by attitude. Losses build up in a per-race
	/// accumulator and become 0.5 influence shifts each time a full step is reached.
	/// </summary>
	private sealed class InfluenceLossScope {
		public RaceState owner;
		public float Amount;
		public bool DoPredictionOnly;
		public InfluenceLossScope() {
		}

		public void ApplyToDislikingRace( RaceState race ) {
			if ( race == this.owner ) return;
			float currentAttitude = race.GetAttitude( this.owner.TypeData.Type );
			if ( currentAttitude >= 0f ) return;
			float origLost = race.InfluenceLostWithRacesIDislike;
			// Amount 20 at attitude -60 adds 12. With 3 already stored the total is 15, giving one
			// shift and leaving 5.
			race.InfluenceLostWithRacesIDislike += this.Amount * -currentAttitude / 100f;
			float step = 10f;
			int limit = 1;
			// Evuck and Burlust use step 5 and up to two shifts per call, so a total of 15 gives
			// two shifts and leaves 5. Other races get at most one shift per call at step 10.
			if ( race.TypeData.Type== RaceType.Evuck || race.TypeData.Type == RaceType.Burlust ) {
				step = 5f;
				limit = 2;
			}
			int count = 0;
			while ( race.InfluenceLostWithRacesIDislike >= step && count < limit ) { //while loop to allow for greater-than-step losses
				race.InfluenceLostWithRacesIDislike -= step;
				race.ShiftInfluence( InfluenceFactorType.EnemyOfMyEnemy, 0.5f, this.DoPredictionOnly );
				count++;
			}
			// In prediction mode the accumulator is restored, so only the flag passed to
			// ShiftInfluence decides whether anything sticks.
			if ( this.DoPredictionOnly )
				race.InfluenceLostWithRacesIDislike = origLost;
		}
		public void ApplyToLikingRace( RaceState race ) {
			if ( race == this.owner ) return;
			float currentAttitude = race.GetAttitude( this.owner.TypeData.Type );
			if ( currentAttitude <= 0f ) return;
			float origLost= race.InfluenceLostWithRacesILike;
			// Amount 50 at attitude 80 adds 40. At step 30 that is one shift, leaving 10. There is
			// no per-call cap here.
			race.InfluenceLostWithRacesILike += this.Amount * currentAttitude / 100f;
			float step = 30f;
			if ( race.TypeData.Type == RaceType.Skylaxian || race.TypeData.Type == RaceType.Andor )
				step = 10f;

			while ( race.InfluenceLostWithRacesILike >= step ) { //while loop to allow for greater-than-step losses
				race.InfluenceLostWithRacesILike -= step;
				race.ShiftInfluence( InfluenceFactorType.HarmingMyFriends, 0.5f, this.DoPredictionOnly );
			}
			if ( this.DoPredictionOnly )
				race.InfluenceLostWithRacesILike = origLost;
		}
		/// <summary>
		/// Adds a tenth of Amount to the planet's PeltianVotingProxies, but only outside prediction
		/// mode.
		/// </summary>
		public void AddVotingProxies( MetaMapNode planet ) {
			if ( !this.DoPredictionOnly )
				planet.PeltianVotingProxies += this.Amount / 10f;
		}
	}
	/// <summary>
	/// Keeps a sum and a count so the caller can average. Both stay zero when no node is visited.
	/// </summary>
	private sealed class WellbeingTotalScope {
		public float total;
		public int count;
		public WellbeingTotalScope() {
		}

		public void AddNode( MetaMapNode node ) {
			this.count++;
			this.total += node.GetWellbeingMultiplier();
		}
	}
	/// <summary>
	/// Sums the owner's non-RCI compatibility over every node visited.
	/// </summary>
	private sealed class CompatibilityTotalScope {
		public float total;
		public RaceState owner;
		public CompatibilityTotalScope() {
		}

		public void AddNode( MetaMapNode node ) {
			this.total += this.owner.GetCompatibilityForNonRCISpecific( node );
		}
	}
	/// <summary>
	/// Adds 10 for each other race the owner rates at 0 or below. A race at exactly 0 also scores
	/// in the non-hostile scope.
	/// </summary>
	private sealed class DislikedRaceScoreScope {
		public int result;
		public RaceState owner;
		public DislikedRaceScoreScope() {
		}

		public void ConsiderRace( RaceState OtherRace ) {
			if ( OtherRace == this.owner ) return;
			if ( this.owner.GetAttitude( OtherRace.TypeData.Type ) > 0f ) return;
			this.result += 10;
		}
	}
	/// <summary>
	/// Adds 8 for each other race the owner rates at 10 or more.
	/// </summary>
	private sealed class LikedRaceScoreScope {
		public int result;
		public RaceState owner;
		public LikedRaceScoreScope() {
		}

		public void ConsiderRace( RaceState OtherRace ) {
			if ( OtherRace == this.owner ) return;
			if ( this.owner.GetAttitude( OtherRace.TypeData.Type ) < 10f ) return;
			this.result += 8;
		}
	}
	/// <summary>
	/// Adds 4 for each other race the owner rates at 0 or more.
	/// </summary>
	private sealed class NonHostileRaceScoreScope {
		public int result;
		public RaceState owner;
		public NonHostileRaceScoreScope() {
		}

		public void ConsiderRace( RaceState OtherRace ) {
			if ( OtherRace == this.owner ) return;
			if ( this.owner.GetAttitude( OtherRace.TypeData.Type ) < 0f ) return;
			this.result += 4;
		}
	}
	/// <summary>
	/// This and the next four scopes each add up one node's RCI impact for a fixed bar and
	/// senate-issue kind.
	/// </summary>
	private sealed class ProInfrastructureScope {
		public float result;
		public ProInfrastructureScope() {
		}

		public void AddNode( MetaMapNode Node ) {
			this.result += Node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.ProvokesSenateIssue_ProInfrastructure );
		}
	}
	private sealed class AntiTaxScope {
		public float result;
		public AntiTaxScope() {
		}

		public void AddNode( MetaMapNode Node ) {
			this.result += Node.GetRCIImpact( RCIBarType.Economic, RCIImpact.ProvokesSenateIssue_AntiTax );
		}
	}
	private sealed class AntiCrimeScope {
		public float result;
		public AntiCrimeScope() {
		}

		public void AddNode( MetaMapNode Node ) {
			this.result += Node.GetRCIImpact( RCIBarType.PublicOrder, RCIImpact.ProvokesSenateIssue_AntiCrime );
		}
	}
	private sealed class ProEnvironmentScope {
		public float result;
		public ProEnvironmentScope() {
		}

		public void AddNode( MetaMapNode Node ) {
			this.result += Node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.ProvokesSenateIssue_ProEnvironment );
		}
	}
	private sealed class ProHealthcareScope {
		public float result;
		public ProHealthcareScope() {
		}

		public void AddNode( MetaMapNode Node ) {
			this.result += Node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.ProvokesSenateIssue_ProHealthcare );
		}
	}
	/// <summary>
	/// Only Normal and Skirmisher armadas count here, and every other armada type adds nothing. The
	/// three scopes below filter the same way.
	/// </summary>
	private sealed class BaseArmadaPowerScope {
		public int result;
		public BaseArmadaPowerScope() {
		}

		public void AddShip( Armada ship ) {
			switch ( ship.GetArmadaType() ) {
				case ArmadaType.Normal:
				case ArmadaType.Skirmisher:
					this.result += ship.BasePowerLevel;
					break;
			}
		}
	}
	/// <summary>
	/// Sums base power and counts qualifying armadas in one pass, so callers can get both together.
	/// </summary>
	private sealed class ArmadaPowerAndCountScope {
		public int armadaCount;
		public int basePowerLevel;
		public ArmadaPowerAndCountScope() {
		}

		public void AddShip( Armada ship ) {
			switch ( ship.GetArmadaType() ) {
				case ArmadaType.Normal:
				case ArmadaType.Skirmisher:
					this.basePowerLevel += ship.BasePowerLevel;
					this.armadaCount++;
					break;
			}
		}
	}
	/// <summary>
	/// Uses each armada's effective power level instead of its base level.
	/// </summary>
	private sealed class EffectiveArmadaPowerScope {
		public int result;
		public EffectiveArmadaPowerScope() {
		}

		public void AddShip( Armada ship ) {
			switch ( ship.GetArmadaType() ) {
				case ArmadaType.Normal:
				case ArmadaType.Skirmisher:
					this.result += ship.GetEffectivePowerLevel();
					break;
			}
		}
	}
	private sealed class ArmadaCountScope {
		public int result;
		public ArmadaCountScope() {
		}

		public void AddShip( Armada ship ) {
			switch ( ship.GetArmadaType() ) {
				case ArmadaType.Normal:
				case ArmadaType.Skirmisher:
					this.result++;
					break;
			}
		}
	}
	/// <summary>
	/// Latches true when any node owned by the owner's race carries a current event of eventType.
	/// </summary>
	private sealed class OwnedNodeEventScope {
		public bool result;
		public RaceState owner;
		public NodeEventType eventType;
		public OwnedNodeEventScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( node.Owner.Type != this.owner.TypeData.Type ) return;
			if ( node.CurrentEvent == null ) return;
			if ( node.CurrentEvent.Type != this.eventType ) return;
			this.result = true;
		}
	}
	/// <summary>
	/// Latches true when any visited node has exactly diseaseType as its current disease.
	/// </summary>
	private sealed class DiseasePresenceScope {
		public bool result;
		public DiseaseType diseaseType;
		public DiseasePresenceScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( node.CurrentDisease != this.diseaseType ) return;
			this.result = true;
		}
	}
	/// <summary>
	/// Latches on the first planet whose current disease has CausesPacifism set. Planets with no
	/// disease are skipped before any data lookup.
	/// </summary>
	private sealed class PacifismDiseaseScope {
		public bool result;
		public PacifismDiseaseScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			if ( this.result ) return;
			if ( planet.CurrentDisease == DiseaseType.None ) return;
			if ( !planet.CurrentDisease.GetData().CausesPacifism ) return;
			this.result = true;
		}
	}
	/// <summary>
	/// Latches when any visited planet has no HiveQueen.
	/// </summary>
	private sealed class QueenlessPlanetScope {
		public bool foundQueenlessPlanet;
		public QueenlessPlanetScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			if ( planet.HiveQueen != null ) return;
			this.foundQueenlessPlanet = true;
		}
	}
	/// <summary>
	/// Counts races not flagged IsNotSpacefaring.
	/// </summary>
	private sealed class SpacefaringCountScope {
		public int spacefaringCount;
		public SpacefaringCountScope() {
		}

		public void CountRace( RaceState race ) {
			if ( race.IsNotSpacefaring ) return;
			this.spacefaringCount++;
		}
	}
	/// <summary>
	/// The caller must start distanceToMyNearestPlanet at -1, meaning none yet. With the default of
	/// 0, no distance would ever replace it.
	/// </summary>
	private sealed class NearestPlanetDistanceScope {
		public int distanceToMyNearestPlanet;
		public MetaMapNode Outpost;
		public NearestPlanetDistanceScope() {
		}

		public void ConsiderPlanet( MetaMapNode planet ) {
			int distance = planet.GetDistanceTo( this.Outpost, false );
			if ( this.distanceToMyNearestPlanet == -1 || this.distanceToMyNearestPlanet > distance )
				this.distanceToMyNearestPlanet = distance;
		}
	}
	/// <summary>
	/// Keeps the first node that the owner's GetIsOutpostIntrusive accepts.
	/// </summary>
	private sealed class IntrusiveOutpostScope {
		public MetaMapNode foundItem;
		public RaceState owner;
		public IntrusiveOutpostScope() {
		}

		public void ConsiderNode( MetaMapNode node ) {
			if ( this.foundItem != null ) return;
			if ( !this.owner.GetIsOutpostIntrusive( node ) ) return;
			this.foundItem = node;
		}
	}
}
