/*
 * Holds a fixed description of every node event type and the rules for running it on a map node.
 * Initialize builds one NodeEventTypeData per enum value into the static Lookup array. Each
 * constructor fills its fields through one switch on the type, then loads the localized text and
 * icons. GetLikelihoodFor turns a node's eligibility and RCI impacts into an integer weight.
 * DoEventStartLogic applies one-time effects when an event begins, DoEventStepLogic reports
 * whether it still applies, DoEventMonthLogic applies monthly effects and can shorten the
 * remaining duration, and DoEventEndLogic applies the penalty when it expires. Most methods read
 * and write state on the node passed in, including its CurrentEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every field except SoundsOnStart is readonly, so each entry's settings are fixed once its
/// constructor's switch has run.
/// </summary>
public class NodeEventTypeData {
		public readonly NodeEventType Type;
		public readonly NodeEventCategory Category;
		public readonly bool PreventAttitudeChanges;
		/// <summary>
		/// Only LargeScaleBankingFailure sets this, to RaceStatus.InternalWar; every other type
		/// keeps the enum's default value.
		/// </summary>
		public readonly RaceStatus ForcesRaceStatus;
		/// <summary>
		/// Set only for the five SpaceInstallationBased types. GetLikelihoodFor uses it to keep
		/// these events off major dockable nodes and every other event off nodes that are not major
		/// dockable.
		/// </summary>
		public readonly bool IsForOutposts;
		/// <summary>
		/// Set only by SuddenCollisionWithSpaceJunk and RadiationBurst.
		/// </summary>
		public readonly bool MakesOutpostHalfAsEffective;
		public readonly NodeBuildingType PreventedBy;
		/// <summary>
		/// Name and Description stay empty for None and Length, because those entries skip the
		/// localization step at the end of the constructor.
		/// </summary>
		public readonly string Name = "";
		public readonly string Description = "";
		public readonly GameImage NotificationIcon;
		public readonly GameImage CategoryIcon;
		/// <summary>
		/// An empty list means no race restriction. GetLikelihoodFor checks the owner's race only
		/// when the list has entries.
		/// </summary>
		public readonly List<RaceType> EligibleRaces = new List<RaceType>();
		/// <summary>
		/// Works like EligibleRaces: an empty list means any planet type. It is filled only by the
		/// environmental cases.
		/// </summary>
		public readonly List<PlanetType> EligiblePlanetTypes = new List<PlanetType>();
		/// <summary>
		/// The four multipliers start at the neutral 1f. A case sets one only to change it, for
		/// example 0f to stop births or deaths entirely, or 4f to quadruple deaths.
		/// </summary>
		public readonly float AFAEnrollmentMultiplier = 1f;
		public readonly float ShipProductionMultiplier = 1f;
		public readonly float BirthRateMultiplier = 1f;
		public readonly float DeathRateMultiplier = 1f;
		/// <summary>
		/// Bars listed in PreventsDecline or PreventsRise are the ones the event pins. The booms
		/// add Economic to the first list and the matching crashes add it to the second.
		/// </summary>
		public readonly List<RCIBarType> PreventsDecline = new List<RCIBarType>();
		public readonly List<RCIBarType> PreventsRise = new List<RCIBarType>();
		public readonly bool IsConsideredMinorEvent = false;
		/// <summary>
		/// When false, GetLikelihoodFor gives 0 on nodes that are not player-owned and whose owner
		/// is not spacefaring.
		/// </summary>
		public readonly bool CanHitNonSpacefaring = false;
		/// <summary>
		/// Starts as the general new-event sound set. Explosive and outpost-loss cases replace it
		/// in the constructor.
		/// </summary>
		public string[] SoundsOnStart = Configuration.EventSounds_GeneralNewEvent;

		public NodeEventTypeData(NodeEventType Type) {
			this.Type = Type;
			// Cleared only for None and Length, so those placeholder entries skip the name,
			// description and icon loading below.
			bool hasInitializationCompleted = true;
			switch (this.Type) {
					// None and Length still get an entry, because Initialize creates one for every
					// index. These entries keep all field defaults.
					case NodeEventType.None:
					case NodeEventType.Length:
						hasInitializationCompleted = false;
						break;
					case NodeEventType.PatritotismRises:
						this.Category = NodeEventCategory.Military;
						// Fills EligibleRaces with every race from Acutian up to Length except the
						// four listed. This is an exclude-list, unlike SetEligibleRaces, which
						// keeps only the races it is given.
						this.SetEligibleRacesExcept(RaceType.Burlust, RaceType.Thoraxian,
								RaceType.Acutian, RaceType.Andor);
						this.AFAEnrollmentMultiplier = 1.5f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.MilitaryProductionSlowDown:
						this.Category = NodeEventCategory.Military;
						this.SetEligibleRacesExcept(
								RaceType.Acutian, RaceType.Thoraxian);
						this.ShipProductionMultiplier = 0.25f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SoldiersStrike:
						this.Category = NodeEventCategory.Military;
						this.SetEligibleRacesExcept(RaceType.Burlust, RaceType.Thoraxian,
								RaceType.Acutian, RaceType.Andor);
						this.ShipProductionMultiplier = 0.75f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SplinterFactionsAttacking:
						this.Category = NodeEventCategory.Military;
						// No race or planet filter is set here. Whether this event can occur
						// instead depends on a piratical race existing, which
						// GetIsNotCurrentlyValid checks.
						this.DeathRateMultiplier = 4f;
						break;
					case NodeEventType.CitizensTurnAgainstSoldiers:
						this.Category = NodeEventCategory.Military;
						this.SetEligibleRacesExcept(RaceType.Thoraxian, RaceType.Andor, RaceType.Burlust);
						break;
					case NodeEventType.Coup:
						this.Category = NodeEventCategory.Military;
						this.SetEligibleRacesExcept(RaceType.Thoraxian, RaceType.Andor, RaceType.Evuck);
						this.PreventAttitudeChanges = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.WorkersTurnAgainstTheQueen:
						this.Category = NodeEventCategory.Military;
						// Only Thoraxian-owned nodes qualify. BirthRateMultiplier 0f stops births
						// while the death rate doubles.
						this.SetEligibleRaces(RaceType.Thoraxian);
						this.BirthRateMultiplier = 0f;
						this.DeathRateMultiplier = 2f;
						break;
					case NodeEventType.SoldierInfightingBrawl:
						this.Category = NodeEventCategory.Military;
						this.SetEligibleRaces(RaceType.Burlust);
						this.DeathRateMultiplier = 6f;
						break;
					case NodeEventType.StockMarketBoom:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust);
						this.PreventsDecline.Add(RCIBarType.Economic);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.StockMarketCrash:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust);
						this.PreventsRise.Add(RCIBarType.Economic);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.AgroSharesBoom:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRaces(RaceType.Peltian);
						this.PreventsDecline.Add(RCIBarType.Economic);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.AgroSharesCrash:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRaces(RaceType.Peltian);
						this.PreventsRise.Add(RCIBarType.Economic);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.CasinoProfiteeringBoom:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRaces(RaceType.Burlust);
						this.PreventsDecline.Add(RCIBarType.Economic);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.BacklashAgainstCasinos:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRaces(RaceType.Burlust);
						this.PreventsRise.Add(RCIBarType.Economic);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.LargeScaleBankingFailure:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian, RaceType.Burlust);
						this.PreventsRise.Add(RCIBarType.Economic);
						// This is the only case that forces a race status. It also halves ship
						// production and blocks any rise in the Economic bar.
						this.ForcesRaceStatus = RaceStatus.InternalWar;
						this.ShipProductionMultiplier = 0.5f;
						break;
					case NodeEventType.BlueCollarWorkersWidespreadStrike:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Thoraxian, RaceType.Skylaxian, RaceType.Evuck);
						this.DeathRateMultiplier = 2f;
						this.IsConsideredMinorEvent = true;
						this.ShipProductionMultiplier = 0.1f;
						break;
					case NodeEventType.PlagueOfLocusts:
						this.Category = NodeEventCategory.Commercial;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Acutian, RaceType.Peltian);
						this.PreventsRise.Add(RCIBarType.Economic);
						break;
					case NodeEventType.AncientArtifactFound:
						this.Category = NodeEventCategory.Commercial;
						this.CanHitNonSpacefaring = true;
						break;
					case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
						this.Category = NodeEventCategory.Commercial;
						this.PreventsDecline.Add(RCIBarType.Economic);
						this.SetEligibleRacesExcept(RaceType.Burlust, RaceType.Thoraxian);
						break;
					case NodeEventType.HousingBoom:
						this.Category = NodeEventCategory.Residential;
						// DeathRateMultiplier 0f means no deaths for as long as the event lasts.
						this.DeathRateMultiplier = 0f;
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.BabyBoom:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.BirthRateMultiplier = 2f;
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SuddenDropInBirthRate:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.BirthRateMultiplier = 0.5f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.GlobalFactoryMalfunction:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRaces(RaceType.Acutian, RaceType.Andor);
						this.BirthRateMultiplier = 0.5f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.NuclearPlantAccident:
						this.Category = NodeEventCategory.Industrial;
						// Replaces the default sound set, so this event starts with the explosive
						// sounds.
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						break;
					case NodeEventType.BiologicalWeaponTestGoneWrong:
						this.Category = NodeEventCategory.Industrial;
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor, RaceType.Skylaxian, RaceType.Peltian);
						break;
					case NodeEventType.RevoltAgainstTheAristocracy:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Thoraxian);
						this.AFAEnrollmentMultiplier = 3f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.FarmersMassSuicide:
						this.Category = NodeEventCategory.Industrial;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor, RaceType.Thoraxian, RaceType.Peltian);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.PeltianFarmersMassSuicide:
						this.Category = NodeEventCategory.Industrial;
						this.SetEligibleRaces(RaceType.Peltian);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.RepairPartsShortage:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRaces(RaceType.Acutian, RaceType.Andor);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.GeneralRiseInSuicideRate:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Andor, RaceType.Acutian, RaceType.Thoraxian);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.MassRiots:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Thoraxian, RaceType.Burlust);
						this.AFAEnrollmentMultiplier = 1.25f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.MassBrawls:
						this.Category = NodeEventCategory.Residential;
						this.SetEligibleRaces(RaceType.Burlust);
						this.DeathRateMultiplier = 2f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.DiseaseAppears:
						this.Category = NodeEventCategory.Medical;
						break;
					case NodeEventType.PlanetGainsVaccineForDisease:
						this.Category = NodeEventCategory.Medical;
						break;
					case NodeEventType.MedicalDoctorsToTheRescue:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						break;
					case NodeEventType.DiseaseRelapse:
						this.Category = NodeEventCategory.Medical;
						break;
					case NodeEventType.TechnologyResearchStagnation:
						this.Category = NodeEventCategory.Industrial;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
						this.Category = NodeEventCategory.SpaceInstallationBased;
						this.SoundsOnStart = Configuration.MetaMapOutpostDestroyed_Sounds;
						// Marks an outpost-only event. GetLikelihoodFor returns a fixed weight of
						// 1 for it.
						this.IsForOutposts = true;
						break;
					case NodeEventType.SuddenCollisionWithSpaceJunk:
						this.Category = NodeEventCategory.SpaceInstallationBased;
						this.SoundsOnStart = Configuration.MetaMapOutpostDestroyed_Sounds;
						this.IsForOutposts = true;
						this.MakesOutpostHalfAsEffective = true;
						break;
					case NodeEventType.IncomingAsteroid:
						this.Category = NodeEventCategory.SpaceInstallationBased;
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						this.IsForOutposts = true;
						break;
					case NodeEventType.DepressurizationEvent:
						this.Category = NodeEventCategory.SpaceInstallationBased;
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						this.IsForOutposts = true;
						break;
					case NodeEventType.RadiationBurst:
						this.Category = NodeEventCategory.SpaceInstallationBased;
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						this.IsForOutposts = true;
						this.MakesOutpostHalfAsEffective = true;
						break;
					case NodeEventType.Wildfires:
						this.Category = NodeEventCategory.Environmental;
						// Restricts the event to these two planet types. Other planet types get a
						// likelihood of 0.
						this.EligiblePlanetTypes.Add(PlanetType.Terrestrial);
						this.EligiblePlanetTypes.Add(PlanetType.OverIndustrialized);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SmallCreatureBeginsToOverReproduce:
						this.Category = NodeEventCategory.Environmental;
						this.EligiblePlanetTypes.Add(PlanetType.Terrestrial);
						this.EligiblePlanetTypes.Add(PlanetType.OverIndustrialized);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.MeteorStrike:
						this.Category = NodeEventCategory.Environmental;
						this.SoundsOnStart = Configuration.EventSounds_ExplosiveEvent;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SeaLevelDropping:
						this.Category = NodeEventCategory.Environmental;
						this.EligiblePlanetTypes.Add(PlanetType.Terrestrial);
						this.EligiblePlanetTypes.Add(PlanetType.OverIndustrialized);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.PlantlifeIsSurging:
						this.Category = NodeEventCategory.Environmental;
						this.EligiblePlanetTypes.Add(PlanetType.Terrestrial);
						this.EligiblePlanetTypes.Add(PlanetType.OverIndustrialized);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.DisappearingRainforest:
						this.Category = NodeEventCategory.Environmental;
						this.EligiblePlanetTypes.Add(PlanetType.Terrestrial);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.GlobalCooling:
						this.Category = NodeEventCategory.Environmental;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.GlobalWarming:
						this.Category = NodeEventCategory.Environmental;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.Typhoon:
						this.Category = NodeEventCategory.Environmental;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.NewDangerousHallucinogenicDrugCraze:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.MassInsanityHitsThePlanet:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.IsConsideredMinorEvent = true;
						this.ShipProductionMultiplier = 0.5f;
						break;
					case NodeEventType.GeneticTestingLeadsToASuperBreed:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.WidespreadFlooding:
						this.Category = NodeEventCategory.Environmental;
						// Uses an exclude-list over planet types, so every planet type from
						// Terrestrial up to Length qualifies except these four.
						this.SetEligiblePlanetsExcept(PlanetType.TransitionDesert, PlanetType.IceDwarf,
							PlanetType.HeliosalDesert, PlanetType.IronSilicate);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.ScientificBreakthrough:
						this.Category = NodeEventCategory.Industrial;
						this.CanHitNonSpacefaring = true;
						break;
					case NodeEventType.ResourceMotherloadFound:
						this.Category = NodeEventCategory.Industrial;
						this.CanHitNonSpacefaring = true;
						break;
					case NodeEventType.RadiationEvent:
						this.Category = NodeEventCategory.Industrial;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.PollutionOvertakesPlanet:
						this.Category = NodeEventCategory.Industrial;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.DeathRateMultiplier = 1.5f;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.SignificantMedicalBreakthrough:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.PreventsDecline.Add(RCIBarType.Medical);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						this.DeathRateMultiplier = 0f;
						break;
					case NodeEventType.IncreasedVolcanicActivity:
						this.Category = NodeEventCategory.Environmental;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.ShortageOfDoctors:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.DrugResearchGoneBadKillsMillions:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						break;
					case NodeEventType.DrugResearchBreakthrough:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						this.CanHitNonSpacefaring = true;
						this.IsConsideredMinorEvent = true;
						break;
					case NodeEventType.AncientArtifactFoundDiseaseSpreads:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRacesExcept(RaceType.Acutian, RaceType.Andor);
						break;
					case NodeEventType.AncientArtifactFoundVirusSpreads:
						this.Category = NodeEventCategory.Medical;
						this.SetEligibleRaces(RaceType.Acutian, RaceType.Andor);
						break;
					case NodeEventType.BountyForResourceType:
						this.Category = NodeEventCategory.Industrial;
						break;
					case NodeEventType.DesperateNeedForResourceType:
						this.Category = NodeEventCategory.Industrial;
						break;
					// Any enum value without a case aborts construction, so a new NodeEventType
					// needs a case here before Initialize can complete.
					default:
						throw new Exception("NodeEventTypeData.ctor: no switch case defined for '" + this.Type + "'!");
			}

			// The text and image keys are built from the enum names. For example, MeteorStrike
			// reads "NodeEventType_Name_MeteorStrike" and loads "Misc/Events/MeteorStrike" at size
			// 32. Language.Current and Game.Instance must therefore exist before Initialize runs.
			if (hasInitializationCompleted) {
				this.Name = Language.Current.GetValue("NodeEventType_Name_" + this.Type);
				this.Description = Language.Current.GetValue("NodeEventType_Desc_" + this.Type);
				this.NotificationIcon = Game.Instance.LoadImage("Misc/Events/" + this.Type, 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
				this.CategoryIcon = Game.Instance.LoadImage("Misc/Events/Categories/" + this.Category, 24, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
				// With null arguments, every case in DoEventMonthLogic first checks Node or Event
				// for null and does nothing. Only the default branch acts, and it logs any type
				// that has no month case.
				if (Game.Instance.IsDeveloperMode) {
					this.DoEventMonthLogic(null, 0, null);
				}
			}
		}
	
		/// <summary>
		/// Indexed by casting the enum to int. Every slot stays null until Initialize runs.
		/// </summary>
		public static NodeEventTypeData[] Lookup = new NodeEventTypeData[(int)NodeEventType.Length];
		/// <summary>
		/// The flag is set before the loop, so a second call returns at once. If a constructor
		/// throws, a later call does not retry.
		/// </summary>
		private static bool HasInitialized = false;
		public static void Initialize() {
			if ( HasInitialized ) {
				return;
			}
			HasInitialized = true;
			// Builds one entry for each value from None up to, but not including, Length. The
			// entry for each type therefore sits at index (int)type.
			for( NodeEventType type = NodeEventType.None; type < NodeEventType.Length; type++ ) {
				Lookup[(int)type] = new NodeEventTypeData( type );
			}
		}
		public void PreloadAllImages() {
		}
	
		/// <summary>
		/// Walks every race from Acutian to Length and adds each one not in ExcludeList. Races are
		/// added in enum order and no duplicates are possible.
		/// </summary>
		private void SetEligibleRacesExcept(params RaceType[] ExcludeList) {
			for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ ) {
				if ( !Configuration.ArrayContains( ExcludeList, type ) ) {
					this.EligibleRaces.Add( type );
				}
			}
		}
		
		/// <summary>
		/// The inverse of SetEligibleRacesExcept. Only races found in List are added, still in enum
		/// order, so a race passed twice is added once.
		/// </summary>
		private void SetEligibleRaces(params RaceType[] List) {
			for ( RaceType type = RaceType.Acutian; type < RaceType.Length; type++ ) {
				if ( Configuration.ArrayContains( List, type ) ) {
					this.EligibleRaces.Add( type );
				}
			}
		}
		
		/// <summary>
		/// Adds every planet type from Terrestrial to Length that is not in ExcludeList.
		/// </summary>
		private void SetEligiblePlanetsExcept(params PlanetType[] ExcludeList) {
			for ( PlanetType type = PlanetType.Terrestrial; type < PlanetType.Length; type++ ) {
				if ( !Configuration.ArrayContains( ExcludeList, type ) ) {
					this.EligiblePlanetTypes.Add( type );
				}
			}
		}
		
		/// <summary>
		/// Returns an integer weight for this event on the node, where 0 means it cannot occur.
		/// First come hard eligibility filters, then a sum of RCI impacts, then a type-specific
		/// adjustment that either modifies that sum or replaces it with a fixed number.
		/// </summary>
		public int GetLikelihoodFor(MetaMapNode Node) {
			// Outpost events and planet events are mutually exclusive, split by
			// IsMajorDockableNode. An outpost event on a major dockable node, or a planet event on
			// any other node, gets 0.
			if ( this.IsForOutposts && Node.TypeData.IsMajorDockableNode ) {
				return 0;
			} else if ( !this.IsForOutposts && !Node.TypeData.IsMajorDockableNode ) {
				return 0;
			} else if ( this.EligiblePlanetTypes.Count > 0 && 
					!this.EligiblePlanetTypes.Contains( Node.PlanetTypeData.Type ) ) {
				return 0;
			} else if ( this.EligibleRaces.Count > 0 &&	!this.EligibleRaces.Contains( Node.Owner.Type ) ) {
				return 0;
			} else if ( this.PreventedBy != NodeBuildingType.None && Node.Buildings[ this.PreventedBy ] > 0 ) {
				return 0;
			} else if ( !this.CanHitNonSpacefaring && !Node.GetIsPlayerOwned( true ) && !Node.Owner.State.IsSpacefaring ) {
				return 0;
			} else if ( this.GetIsNotCurrentlyValid(Node) ) {
				return 0;
			}
		
			// Walks the RCI bars from Economic to Length in enum order. Order matters: a
			// multiplicative impact only scales what earlier bars added. For example, an additive
			// 2.3 becomes 3, and a later multiplicative 1.5 gives ceil(4.5) = 5. The same
			// multiplier applied first would leave 0.
			int result = 0;
			RCIBarType bar;
			RCIImpactResult impactResult;
			float impactValue;
			for ( bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++ ) {
				impactValue = Node.GetRCIImpact( bar, RCIImpact.EventLikelihood, this.Type, out impactResult );
				switch ( impactResult ) {
					case RCIImpactResult.None: break;
					case RCIImpactResult.Additive: result += Mathf.CeilToInt(impactValue); break;
					case RCIImpactResult.Multiplicative: result = Mathf.CeilToInt(result * impactValue); break;
					// A Boolean impact only matters while the running total is still 0. Once an
					// earlier bar has added something, it has no effect.
					case RCIImpactResult.Boolean:
						//we don't want to hit anthing in this case
						if ( result == 0 ) {
							return 0;
						}
						break;
					}
			}

			// Types without a case here return the RCI total unchanged. Several cases return fixed
			// numbers and ignore that total.
			switch ( this.Type ) {
					case NodeEventType.PatritotismRises:
						// The weight comes from the stockpile instead of the RCI total. For
						// example, 250 demonstrators plus 130 insurgents gives ceil(3.8) = 4.
						return Mathf.CeilToInt( 0.01f * (Node.Stockpile[StockpileItemType.AntiFederationDemonstrators]
								+ Node.Stockpile[StockpileItemType.AntiFederationInsurgents]) );
					case NodeEventType.MilitaryProductionSlowDown:
						// One tenth of the owner's base armada power, capped at 10. A power of 57
						// gives ceil(5.7) = 6, and a power of 300 gives 30, which is clamped to
						// 10.
						int bonus = Mathf.CeilToInt( 0.1f * Node.Owner.State.GetTotalBaseArmadaPower() );
						if ( bonus > 10 ) {
							bonus = 10;
						}
						return bonus;
					case NodeEventType.SplinterFactionsAttacking:
						if ( World.Instance.GetRandomSpacefaringPotentialPiraticalRace( Node.Owner.Type ) == RaceType.None ) {
							return 0;
						}
						return result;
					case NodeEventType.CitizensTurnAgainstSoldiers:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) {
							// Integer halving rounds down, so a total of 7 becomes 3 and a total
							// of 1 becomes 0.
							result /= 2;
						}
						return result;
					case NodeEventType.WorkersTurnAgainstTheQueen:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) {
							result /= 2;
						}
						return result;
					case NodeEventType.SoldierInfightingBrawl:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) {
							result /= 2;
						}
						return result;
					case NodeEventType.AncientArtifactFound:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: return 0;
							default:return 3;
						}
						break;
					case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: return 0;
							default:return result;
						}
						break;
					case NodeEventType.HousingBoom:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: return 0;
							default:
								if ( Node.Buildings[NodeBuildingType.CompactHousing] > 0 ) {
									// Compact housing raises the fixed weight from 15 to 24. Both
									// values replace the RCI total.
									return 12 + 12;
								}
								return 15;
						}
						break;
					case NodeEventType.BabyBoom:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: return 0;
							default:return result;
						}
						break;
					case NodeEventType.SuddenDropInBirthRate:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike:
								// This event can only happen during InternalWar or Warlike states,
								// when it gets the RCI total plus 3. Every other state gives 0.
								result += 3;
								return result;
							default:return 0;
						}
						break;
					case NodeEventType.GlobalFactoryMalfunction:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 3; break;
						}
						return result;
					case NodeEventType.NuclearPlantAccident:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 7; break;
						}
						// The war bonus of 7 is added before the halving. For example, 5 + 7 = 12
						// becomes 6 with the safer-nuclear tech.
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.SaferNuclearPowerGeneration )) {
							result /= 2;
						}
						return result;
					case NodeEventType.BiologicalWeaponTestGoneWrong:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 10; break;
						}
						return result;
					case NodeEventType.RevoltAgainstTheAristocracy:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.Warlike: return 0;
						}
						return result;
					case NodeEventType.FarmersMassSuicide:
						if ( Node.Owner.State.GetCompatibilityFor(RCIBarType.Environmental, Node,
								RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) < 1f ) {
							// Applies only when environmental compatibility is below 1. The
							// quarter compatibility is scaled by -10 and rounded up, so -0.35 adds
							// ceil(3.5) = 4 and 0.2 adds ceil(-2) = -2.
							result += Mathf.CeilToInt( -10f * 
								Node.Owner.State.GetQuarterCompatibilityFor(RCIBarType.Environmental, Node,
									RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) );
						}
						return result;
					case NodeEventType.PeltianFarmersMassSuicide:
						if ( Node.Owner.State.GetCompatibilityFor(RCIBarType.Environmental, Node,
								RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) < 1f ) {
							result += Mathf.CeilToInt( -10f * 
								Node.Owner.State.GetQuarterCompatibilityFor(RCIBarType.Environmental, Node,
									RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue ) );
						}
						return result;
					case NodeEventType.RepairPartsShortage:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.IndustrialAutomation ) ) {
							return 0;
						}
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 3; break;
						}
						return result;
					case NodeEventType.GeneralRiseInSuicideRate:
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 4; break;
						}
						return result;
					case NodeEventType.MassRiots:
						// A virtual reality center blocks riots outright. Otherwise the war bonus
						// of 10 is added before passification gas halves the total.
						if ( Node.Buildings[NodeBuildingType.VirtualRealityCenters] > 0 ) {
							return 0;
						}
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 10; break;
						}
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) {
							result /= 2;
						}
						return result;
					case NodeEventType.MassBrawls:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.PassificationGas ) ) {
							result /= 2;
						}
						return result;
					case NodeEventType.DiseaseAppears: 
						// Requires a disease the node can catch. GetEligibleDiseases is called
						// with false here and with true for relapses.
						if ( Node.GetEligibleDiseases(false).Count <= 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.PlanetGainsVaccineForDisease:
						// Needs a current disease whose data still reports itself eligible for
						// this node.
						if ( Node.CurrentDisease== DiseaseType.None ) {
							return 0;
						}
						if ( !Node.CurrentDisease.GetData().GetIsEligibleFor( Node, true ) ) {
							return 0;
						}
						return result;
					case NodeEventType.MedicalDoctorsToTheRescue:
						if ( Node.CurrentDisease== DiseaseType.None ) {
							return 0;
						}
						return result;
					case NodeEventType.DiseaseRelapse:
						// A relapse needs the node to be currently disease-free and to have at
						// least one disease eligible in relapse mode.
						if ( Node.CurrentDisease != DiseaseType.None ) {
							return 0;
						}
						if ( Node.GetEligibleDiseases(true).Count <= 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.TechnologyResearchStagnation:
						if ( Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
								Node.Owner.State.GetEffectiveTechnologyPreference(), TechResearchCategory.None ) == TechType.None ) {
							return 0;
						}
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: result += 3; break;
						}
						return result;
					case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
						// The outpost events return fixed weights between 1 and 3.
						// IncomingAsteroid drops to 0 once the owner has the anti-meteor system.
						return 1;
					case NodeEventType.SuddenCollisionWithSpaceJunk:
						return 1;
					case NodeEventType.IncomingAsteroid:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.AntiMeteorSystem ) ) {
							return 0;
						}
						return 2;
					case NodeEventType.DepressurizationEvent:
						return 3;
					case NodeEventType.RadiationBurst:
						return 1;
					case NodeEventType.SmallCreatureBeginsToOverReproduce:
						if ( Node.Buildings[NodeBuildingType.EcologyStation] > 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.MeteorStrike:
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.AntiMeteorSystem ) ) {
							return 0;
						}
						return 8;
					case NodeEventType.GlobalCooling:
						if ( Node.Buildings[NodeBuildingType.SolettaArray] > 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.GlobalWarming:
						if ( Node.Buildings[NodeBuildingType.SolarShield] > 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.NewDangerousHallucinogenicDrugCraze:
						return 5;
					case NodeEventType.GeneticTestingLeadsToASuperBreed:
						// Blocked when wellbeing is below 0.5 or when both splicing techs are
						// already researched. At exactly 0.5 this event is allowed, while
						// DrugResearchBreakthrough below uses <= and is not.
						if ( Node.GetWellbeingMultiplier() < 0.5f ) {
							return 0;
						}
						if ( Node.Owner.State.ResearchedTechs.Contains( TechType.GeneSplicing )
							&& Node.Owner.State.ResearchedTechs.Contains( TechType.SuperSplicing ) ) {
							return 0;
						}
						return result;
					case NodeEventType.ScientificBreakthrough:
						if ( Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
								Node.Owner.State.GetEffectiveTechnologyPreference(), TechResearchCategory.None ) == TechType.None ) {
							return 0;
						}
						switch ( Node.Owner.State.CurrentState ) {
							case RaceStatus.InternalWar:
							case RaceStatus.Warlike: return 0;
							default: return result;
						}
						break;
					case NodeEventType.RadiationEvent:
						return 8;
					case NodeEventType.IncreasedVolcanicActivity:
						if ( Node.Buildings[NodeBuildingType.CoreCoolers] > 0 ) {
							return 0;
						}
						return result;
					case NodeEventType.DrugResearchBreakthrough:
						if ( Node.GetWellbeingMultiplier() <= 0.5f ) {
							return 0;
						}
						return result;
					case NodeEventType.AncientArtifactFoundDiseaseSpreads:
						if ( Node.GetEligibleDiseases(false).Count <= 0 ) {
							return 0;
						}
						return 4;
					case NodeEventType.AncientArtifactFoundVirusSpreads:
						if ( Node.GetEligibleDiseases(false).Count <= 0 ) {
							return 0;
						}
						return 4;
					case NodeEventType.BountyForResourceType:
					case NodeEventType.DesperateNeedForResourceType:
						// Both resource events always get 0 from this method.
						return 0;
			}
		
			// Reached by every type that has no case in the switch above, returning the RCI total
			// as is.
			return result;
		}
	
		/// <summary>
		/// Applies the one-time effects when an event begins on Node. Types with no case here do
		/// nothing at start.
		/// </summary>
		public void DoEventStartLogic(MetaMapNode Node) {
			TechType tech;
			MetaMapNode node;
			RaceAction act;
			switch ( this.Type ) {
					case NodeEventType.AncientArtifactFound:
						// The tech comes from the owner's preferred research pool. A None result
						// skips the whole effect.
						tech = Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
								Node.Owner.State.GetEffectiveTechnologyPreference(), TechResearchCategory.None );
						if ( tech != TechType.None ) {
							if ( !Node.Owner.State.ResearchedTechs.Contains( tech ) ) {
								node = Node.Owner.State.GetMostCompatibleOwnedPlanet();
								if ( node != null ) {
									act = RaceAction.Create( Node.Owner.State,
											RaceActionType.TechnologyHasBeenDiscoveredFromAncientArtifact );
									act.RelatedTechType = tech;
									node.Owner.State.PassiveLogAction( act );
								}
							}
							// The discovery is logged only when the tech was not already
							// researched, which is why the check comes before UnlockTech. The log
							// goes through the owner's most compatible owned planet, and the
							// unlock happens even when no such planet exists.
							Node.Owner.State.UnlockTech( tech );
						}
						break;
					case NodeEventType.DiseaseAppears:
						Node.InfectWithRandomEligibleDisease();
						break;
					case NodeEventType.DiseaseRelapse:
						List<DiseaseType> eligibleDiseases = Node.GetEligibleDiseases( true );
						if ( eligibleDiseases.Count <= 0 ) {
							return;
						}
						// Picks one relapse-eligible disease at random and runs its start logic on
						// this node. An empty list ends the method without effect.
						eligibleDiseases[ Configuration.PermanentRandom.Next( 0, eligibleDiseases.Count ) ].GetData().DoDiseaseStartLogic( Node );
						break;
					case NodeEventType.PlanetGainsVaccineForDisease:
						if ( Node.CurrentDisease== DiseaseType.None ) {
							return;
						}
						// A disease with no preventing tech gives nothing to unlock. Otherwise
						// that tech is logged if new and then unlocked.
						if ( Node.CurrentDisease.GetData().PreventedBy == TechType.None ) {
							return;
						}
						if ( !Node.Owner.State.ResearchedTechs.Contains(
									Node.CurrentDisease.GetData().PreventedBy ) ) {
							node = Node.Owner.State.GetMostCompatibleOwnedPlanet();
							if ( node != null ) {
								act = RaceAction.Create( Node.Owner.State,
										RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough );
								act.RelatedTechType = Node.CurrentDisease.GetData().PreventedBy;
								node.Owner.State.PassiveLogAction( act );
							}
						}
						Node.Owner.State.UnlockTech( Node.CurrentDisease.GetData().PreventedBy );
						break;
					case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
						// This outpost is flagged as destroyed. The other outpost events mark the
						// node derelict instead.
						Node.HasBeenDestroyedByMetaMapAOE = true;
						break;
					case NodeEventType.IncomingAsteroid:
						// After the node turns derelict, the owner's armada priorities are
						// recomputed against the changed map.
						Node.IsDerelict = true;
						Node.Owner.State.ReevaluateAllArmadaPriorities();
						break;
					case NodeEventType.DepressurizationEvent:
						Node.IsDerelict = true;
						Node.Owner.State.ReevaluateAllArmadaPriorities();
						break;
					case NodeEventType.MeteorStrike:
						// Kills a random share drawn between 0.1 and 0.45 of the population,
						// rounded up. For example, 200 people at 0.3 lose 60.
						Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
								* Configuration.PermanentRandom.NextFloat( 0.1f, 0.45f ) ),
								false, true, false, false );
						break;
					case NodeEventType.BiologicalWeaponTestGoneWrong:
						RaceType race = RaceType.None;
						// Zeroes every minority count, of every kind, for each race that has a
						// minority table. Races without one are skipped.
						for ( ; race < RaceType.Length; race++ ) {
							if ( Node.MinorityPopulation[race] == null ) {
								continue;
							}
							for ( MinorityPopulationType type = MinorityPopulationType.None; type < MinorityPopulationType.Length; type++ ) {
								Node.MinorityPopulation[race][type] = 0;
							}
						}
						// The half is taken from GetTotalPopulation(true) after the minority
						// entries were zeroed. For example, a count of 200 loses 100.
						Node.KillPopulation( Node.GetTotalPopulation( true ) / 2,
								false, true, true, false );
						break;
					case NodeEventType.GeneticTestingLeadsToASuperBreed:
						// Each splicing tech is logged only if it was not already known. Both are
						// then unlocked unconditionally.
						if ( !Node.Owner.State.ResearchedTechs.Contains( TechType.GeneSplicing ) ) {
							node = Node.Owner.State.GetMostCompatibleOwnedPlanet();
							if ( node != null ) {
								act = RaceAction.Create( Node.Owner.State,
										RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough );
								act.RelatedTechType = TechType.GeneSplicing;
								node.Owner.State.PassiveLogAction( act );
							}
						}
						if ( !Node.Owner.State.ResearchedTechs.Contains( TechType.SuperSplicing ) ) {
							node = Node.Owner.State.GetMostCompatibleOwnedPlanet();
							if ( node != null ) {
								act = RaceAction.Create( Node.Owner.State,
										RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough );
								act.RelatedTechType = TechType.SuperSplicing;
								node.Owner.State.PassiveLogAction( act );
							}
						}
						Node.Owner.State.UnlockTech( TechType.GeneSplicing );
						Node.Owner.State.UnlockTech( TechType.SuperSplicing );
						break;
					case NodeEventType.ScientificBreakthrough:
						// A new tech is picked here, separately from the check in
						// GetLikelihoodFor. It is unlocked first and then logged on the event
						// node's own owner.
						tech = Node.Owner.State.GetRandomResearchableTechAndTryAgainIfBlankInPriorityGroup(
								Node.Owner.State.GetEffectiveTechnologyPreference(), TechResearchCategory.None );
						Node.Owner.State.UnlockTech( tech );
						act = RaceAction.Create( Node.Owner.State,
								RaceActionType.TechnologyHasBeenDiscoveredInBreakthrough );
						act.RelatedTechType = tech;
						Node.Owner.State.PassiveLogAction( act );
						break;
					case NodeEventType.RadiationEvent:
						// Robotic owners lose between 5% and 15% of their population. Any other
						// owner loses 15 points of Economic instead.
						if ( Node.Owner.IsRobotic ) {
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
									* Configuration.PermanentRandom.NextFloat( 0.05f, 0.15f ) ),
									false, true, false, false );
						} else {
							Node.ShiftRCIValue( RCIBarType.Economic, -15f );
						}
						break;
					case NodeEventType.AncientArtifactFoundDiseaseSpreads:
					case NodeEventType.AncientArtifactFoundVirusSpreads:
						Node.InfectWithRandomEligibleDisease();
						Node.ShiftRCIValue( RCIBarType.Medical, -20f );
						break;
					case NodeEventType.BountyForResourceType:
						List<PlanetRawResourceType> lowStockResources = new List<PlanetRawResourceType>();
						// Candidates are raw resources with fewer than 5000 stored. If there are
						// none, RelatedResource keeps its previous value.
						for ( PlanetRawResourceType rawType = PlanetRawResourceType.Cesium; rawType < PlanetRawResourceType.Length; rawType++ ) {
							if ( Node.GetStoredResourceAmount( rawType ) >= 5000 )
								continue;
							lowStockResources.Add( rawType );
						}
						if ( lowStockResources.Count > 0 ) {
							Node.CurrentEvent.RelatedResource = lowStockResources[ Configuration.PermanentRandom.Next( 0, lowStockResources.Count ) ];
						}
						// Counter is set to 10 even when no resource was chosen.
						Node.CurrentEvent.Counter = 10;
						break;
					case NodeEventType.DesperateNeedForResourceType:
						List<PlanetRawResourceType> neededResources = new List<PlanetRawResourceType>();
						// A resource counts as needed when fewer than 1000 are stored, no trade
						// route brings it in, and some planet in the world could still supply it.
						for ( PlanetRawResourceType rawType = PlanetRawResourceType.Cesium; rawType < PlanetRawResourceType.Length; rawType++ ) {
							if ( Node.GetStoredResourceAmount( rawType ) >= 1000 ||
									Node.GetIncomingTradeRouteCount( rawType ) != 0 ) {
								continue;
							}
							int foundOtherPlanet = 0;
							// The closure stops checking once a supplier is found. A supplier has
							// spare outgoing route capacity (max greater than count) for this
							// resource and can form a route with Node.
							World.Instance.DoForPlanets( delegate( MetaMapNode planet ) {
								if ( foundOtherPlanet != 0 ) {
									return;
								}
								if ( planet.GetOutgoingTradeRouteMax( rawType ) 
										<= planet.GetOutgoingTradeRouteCount( rawType ) ) {
									return;
								}
								if ( !Node.GetMayFormTradeRouteWith( planet ) ) {
									return;
								}
								foundOtherPlanet = 1;
							} );
							if ( foundOtherPlanet != 0 ) {
								neededResources.Add( rawType );
							}
						}
						if ( neededResources.Count > 0 ) {
							Node.CurrentEvent.RelatedResource = neededResources[ Configuration.PermanentRandom.Next( 0, neededResources.Count ) ];
						}
						break;
			}
		}

		/// <summary>
		/// Runs each step of an active event. It returns true when the event no longer applies, and
		/// false otherwise, including after the per-type work below.
		/// </summary>
		public bool DoEventStepLogic(MetaMapNode Node) {
			if ( this.GetIsNotCurrentlyValid(Node) ) {
				return true;
			}
			switch ( this.Type ) {
					case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
						if ( Node != null ) {
							// Every refugee of every race with a minority table is reclassified as
							// an expatriate, leaving the refugee count at 0.
							for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ ) {
								if ( Node.MinorityPopulation[race] == null ) {
									continue;
								}
								Node.MinorityPopulation[race][MinorityPopulationType.Expatriate] 
										+= Node.MinorityPopulation[race][MinorityPopulationType.Refugee];
								Node.MinorityPopulation[race][MinorityPopulationType.Refugee] = 0;
							}
						}
						break;
					case NodeEventType.DesperateNeedForResourceType:
						if ( Node != null ) {
							// Ends the event as soon as any trade route brings in the resource it
							// asked for, then stops walking the remaining routes.
							Node.DoForTradeRoutes( delegate( TradeRoute Route,
									MetaMapNode Partner, PlanetRawResourceType Incoming,
									PlanetRawResourceType Outgoing ) {
								if ( Incoming == Node.CurrentEvent.RelatedResource ) {
									Node.EndCurrentEvent( false );
									return ProcessorDelegateReturnType.Break;
								}
								return ProcessorDelegateReturnType.Continue;
							} );
						}
						break;
			}
			return false;
		}
		/// <summary>
		/// Only SplinterFactionsAttacking can become invalid, which happens when no spacefaring
		/// piratical race is available for the owner's race.
		/// </summary>
		private bool GetIsNotCurrentlyValid(MetaMapNode Node) {
			switch ( this.Type ) {
					case NodeEventType.SplinterFactionsAttacking:
						if ( World.Instance.GetRandomSpacefaringPotentialPiraticalRace( Node.Owner.Type ) == RaceType.None ) {
							return true;
						}
						break;
			}
			return false;
		}
		/// <summary>
		/// Applies one month of an active event. Event can be null, and most duration changes check
		/// for that. Setting CurrentEventRemainingMonths to 1 leaves one more month, and setting it
		/// to 0 leaves none.
		/// </summary>
		public void DoEventMonthLogic(MetaMapNode Node, int Month, NodeEvent Event) {
			int change;
			RaceType race;
			MetaMapNode tempNode;
			switch ( this.Type ) {
					case NodeEventType.PatritotismRises:
						if ( Node != null ) {
							// Each month one fifth of the civilians, rounded down, become ground
							// soldiers. For example, 1000 civilians give 200, and the next month
							// 800 give 160. With no civilians left, the event ends.
							if ( Node.Population[ProfessionType.Civilians] == 0 ) {
								Event.CurrentEventRemainingMonths = 0;
							}
							change = Node.Population[ProfessionType.Civilians] / 5;
							Node.Population[ProfessionType.Civilians] -= change;
							Node.Population[ProfessionType.GroundSoldiers] += change;
						}
						break;
					case NodeEventType.SoldiersStrike:
						if ( Node != null ) {
							if ( Node.Population[ProfessionType.GroundSoldiers] == 0 ) {
								Event.CurrentEventRemainingMonths = 0;
							}
							change = Node.Population[ProfessionType.GroundSoldiers] / 10;
							// Moves a tenth of the soldiers back to civilians, but at least one
							// while any remain. For example, 7 soldiers give 0, which is raised to
							// 1. The event ends once nothing can move.
							if ( change <= 0 && Node.Population[ProfessionType.GroundSoldiers] >= 1 ) {
								change = 1;
							}
							Node.Population[ProfessionType.GroundSoldiers] -= change;
							Node.Population[ProfessionType.Civilians] += change;
							if ( change <= 0 && Event != null ) {
								Event.CurrentEventRemainingMonths = 0;
							}
						}
						break;
					case NodeEventType.SplinterFactionsAttacking:
						if ( Node != null ) {
							bool foundFleetToBuff = false;
							// Looks for a pirate fleet that is docked at this node and scheduled
							// to fight it. It stops at the first one whose lead armada it
							// strengthens.
							World.Instance.DoForNodesMeeting( null, delegate( MetaMapNode node ) {
								if ( foundFleetToBuff ) {
									return;
								}
								if ( node.TypeData.Type != MetaMapNodeType.PirateFleet ) {
									return;
								}
								if (node.ScheduledAutoResolveCombatWithNodeID != Node.PrimaryKeyID) {
									return;
								}
								if (node.GetNodeIsDockedAt() != Node) {
									return;
								}
								// Only a lead armada below 97 base power gets the +3, so repeated
								// months stop strengthening a fleet once it reaches that level.
								if ( node.DefenseArmadas.Count > 0 && node.DefenseArmadas[0].BasePowerLevel 
										< 97 ) {
									node.DefenseArmadas[0].AddPower( 3 );
									foundFleetToBuff = true;
								}
							} );
							// With no fleet strengthened, a new pirate fleet of a random piratical
							// race spawns at the node and is scheduled to fight it. Nothing spawns
							// if no such race exists.
							if ( !foundFleetToBuff ) {
								race = World.Instance.GetRandomSpacefaringPotentialPiraticalRace( Node.Owner.Type );
								if ( race != RaceType.None ) {
									tempNode = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.PirateFleet, Node.Location, race.GetData() );
									tempNode.PopulateAsPirateEsqueFleet( 1, 3 );
									tempNode.ScheduleAutoResolveCombatAgainst( Node );
								}
							}
							// Separately, in 10 of the 100 values of Next(0, 100), one random
							// building is destroyed each month.
							if ( Configuration.PermanentRandom.Next( 0, 100 ) < 10 ) {
								Node.DestroyRandomBuilding();
							}
						}
						break;
					case NodeEventType.HousingBoom:
						if ( Node != null ) {
							// Public order rises a little each month while the environment slowly
							// declines.
							Node.ShiftRCIValue( RCIBarType.PublicOrder, 0.8f * 1f );
							Node.ShiftRCIValue( RCIBarType.Environmental, -0.26400003f );
						}
						break;
					case NodeEventType.RepairPartsShortage:
						if ( Node != null ) {
							// For non-robotic owners this event is cut to a final month with no
							// effect. Robotic owners lose 3 population and 0.4 Medical each month.
							if ( !Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else {
								Node.KillPopulation( 3, false, true, false, false );
								Node.ShiftRCIValue( RCIBarType.Medical, -0.4f * 1f );
							}
						}
						break;
					case NodeEventType.GeneralRiseInSuicideRate:
						if ( Node != null ) {
							// The reverse of RepairPartsShortage: robotic owners get only a final
							// month, while every other owner loses 1 population and some Medical
							// each month.
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else {
								Node.KillPopulation( 1, false, true, false, false );
								Node.ShiftRCIValue( RCIBarType.Medical, -0.24000001f );
							}
						}
						break;
					case NodeEventType.MassRiots:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.PublicOrder, -8f * 0.2f );
						}
						break;
					case NodeEventType.MassBrawls:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.PublicOrder, -16f * 0.2f );
						}
						break;
					case NodeEventType.MedicalDoctorsToTheRescue:
						if ( Node != null ) {
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else {
								// Cures a fifth of the node's literal Medical impact, rounded up.
								// For example, an impact of 12 cures ceil(2.4) = 3. A zero or
								// negative impact cures nobody.
								change = Mathf.CeilToInt( Node.GetRCIImpact( RCIBarType.Medical,
										RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue ) / 5f );
								if ( change > 0 ) {
									Node.CureInfected( change );
								}
							}
						}
						break;
					case NodeEventType.WidespreadFlooding:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -0.8f * 1f );
							// Owners with either the anti-grav suit or jet packs avoid the deaths.
							// Otherwise 0.8% of the population dies, so 1000 people lose 8.
							if ( !Node.Owner.State.ResearchedTechs.Contains( TechType.AntiGravSuit ) &&
									!Node.Owner.State.ResearchedTechs.Contains( TechType.PersonalJetPacks ) ) {
								Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation()
										* 0.01f * 0.8f ), false, true, false, false );
							}
						}
						break;
					case NodeEventType.IncreasedVolcanicActivity:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -0.4f * 1f );
							// Kills 3.2% of the population each month with no tech protection. For
							// example, 1000 people lose 32.
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
									* 0.04f * 0.8f ), false, true, false, false );
						}
						break;
					case NodeEventType.DrugResearchBreakthrough:
						if ( Node != null ) {
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else Node.ShiftRCIValue( RCIBarType.Medical, 1.6f * 1f );
						}
						break;
					case NodeEventType.SignificantMedicalBreakthrough:
						if ( Node != null ) {
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else Node.ShiftRCIValue( RCIBarType.Medical, 4f * 1f );
						}
						break;
					case NodeEventType.DrugResearchGoneBadKillsMillions:
						if ( Node != null ) {
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else {
								Node.ShiftRCIValue( RCIBarType.Medical, -4f * 1f );
								// The random share between 0.03 and 0.6 is scaled by 0.8. For
								// example, 1000 people at 0.25 lose 200.
								Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation()
										* Configuration.PermanentRandom.NextFloat( 0.03f, 0.6f ) 
										* 0.8f ), false, true, false, false );
							}
						}
						break;
					case NodeEventType.ResourceMotherloadFound:
						if ( Node != null ) {
							List<PlanetRawResourceType> abundantResources = new List<PlanetRawResourceType>();
							for ( PlanetRawResourceType type = PlanetRawResourceType.Cesium; type < PlanetRawResourceType.Length; type++ ) {
								// Only resources the node generates at 200 or more per month
								// qualify. One of them at random gains 40 stored units, and
								// nothing happens when none qualify.
								if ( Node.ResourceGenerationPerMonth[type] >= 200 ) {
									abundantResources.Add( type );
								}
							}
							if ( abundantResources.Count <= 0 ) {
								return;
							}
							Node.AddToStoredResourceAmount( abundantResources[ Configuration.PermanentRandom.Next( 0, abundantResources.Count ) ],
									Mathf.CeilToInt( 40 ) );
						}
						break;
					case NodeEventType.SeaLevelDropping:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -1.6f * 1f );
							// Every owner loses Environmental, but only Boarine owners also lose
							// 2.4% of their population.
							if ( Node.Owner.Type == RaceType.Boarine ) {
								Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
										* 0.03f * 0.8f ), false, true, false, false );
							}
						}
						break;
					case NodeEventType.SmallCreatureBeginsToOverReproduce:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -1.6f * 1f );
							// Acutian owners gain Economic while every other owner loses the same
							// amount. Peltian owners additionally lose 2.4% of their population.
							if ( Node.Owner.Type == RaceType.Acutian ) {
								Node.ShiftRCIValue( RCIBarType.Economic, 0.8f * 1f );
							} else Node.ShiftRCIValue( RCIBarType.Economic, -0.8f * 1f );
							if ( Node.Owner.Type == RaceType.Peltian ) {
								Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
										* 0.03f * 0.8f ), false, true, false, false );
							}
						}
						break;
					case NodeEventType.PlantlifeIsSurging:
						if ( Node != null ) {
							// Environmental rises by 4 for everyone. The Economic change of 2.4 is
							// positive only for Peltian owners.
							Node.ShiftRCIValue( RCIBarType.Environmental, 2 * 2 * 1f );
							if ( Node.Owner.Type == RaceType.Peltian ) {
								Node.ShiftRCIValue( RCIBarType.Economic, 1.2f * 2 * 1f );
							} else Node.ShiftRCIValue( RCIBarType.Economic, -1.2f * 2 * 1f );
						}
						break;
					case NodeEventType.DisappearingRainforest:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -2 * 2 * 1f );
							Node.ShiftRCIValue( RCIBarType.Economic, 0.8f * 1f );
							if ( !Node.Owner.IsRobotic ) {
								Node.ShiftRCIValue( RCIBarType.Medical, -1f * 4 * 1f );
							}
						}
						break;
					case NodeEventType.GlobalCooling:
						if ( Node != null ) {
							// GlobalCooling favors Boarine and GlobalWarming below favors Burlust,
							// each gaining 4 Environmental and 4 Medical. Every other owner loses
							// 2.4 Environmental.
							if ( Node.Owner.Type == RaceType.Boarine ) {
								Node.ShiftRCIValue( RCIBarType.Environmental, 2 * 2 * 1f );
								Node.ShiftRCIValue( RCIBarType.Medical, 1f * 4 * 1f );
							} else Node.ShiftRCIValue( RCIBarType.Environmental, -1.2f * 2 * 1f );
						}
						break;
					case NodeEventType.GlobalWarming:
						if ( Node != null ) {
							if ( Node.Owner.Type == RaceType.Burlust ) {
								Node.ShiftRCIValue( RCIBarType.Environmental, 2 * 2 * 1f );
								Node.ShiftRCIValue( RCIBarType.Medical, 1f * 4 * 1f );
							} else Node.ShiftRCIValue( RCIBarType.Environmental, -1.2f * 2 * 1f );
						}
						break;
					case NodeEventType.NewDangerousHallucinogenicDrugCraze:
						if ( Node != null ) {
							if ( Node.Owner.IsRobotic ) {
								if ( Event != null && Event.CurrentEventRemainingMonths > 1 ) {
									Event.CurrentEventRemainingMonths = 1;
								}
							} else {
								// One random magnitude, scaled by 0.8, and one random sign are
								// drawn each month. Public order and Medical move together by the
								// same amount, in the same direction.
								float f = Configuration.PermanentRandom.Next( 6, 9 ) * 0.8f;
								if ( Configuration.PermanentRandom.NextBool() ) {
									f = -f;
								}
								Node.ShiftRCIValue( RCIBarType.PublicOrder, f );
								Node.ShiftRCIValue( RCIBarType.Medical, f );
							}
						}
						break;
					case NodeEventType.MassInsanityHitsThePlanet:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.PublicOrder, -8f * 2 * 0.2f );
						}
						break;
					case NodeEventType.StockMarketBoom:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, 1.6f );
						break;
					case NodeEventType.StockMarketCrash:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, -1.6f );
						break;
					case NodeEventType.AgroSharesBoom:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, 1.6f );
						break;
					case NodeEventType.AgroSharesCrash:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, -1.6f );
						break;
					case NodeEventType.CasinoProfiteeringBoom:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, 1.6f );
						break;
					case NodeEventType.BacklashAgainstCasinos:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, -1.6f );
						break;
					case NodeEventType.LargeScaleBankingFailure:
						// The largest monthly Economic drop among the commercial events: -1 * 2 *
						// 4 = -8 per month.
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, -1f * 2 * 4 * 1f );
						break;
					case NodeEventType.BlueCollarWorkersWidespreadStrike:
						if ( Node != null ) Node.ShiftRCIValue( RCIBarType.Economic, -5.6f );
						break;
					case NodeEventType.PlagueOfLocusts:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Economic, -3.2f );
							Node.ShiftRCIValue( RCIBarType.Medical, -3.2f );
							Node.ShiftRCIValue( RCIBarType.Environmental, -3.2f );
						}
						break;
					case NodeEventType.PlanetBecomesRecognizedAsTourismHotSpot:
						if ( Node != null ) {
							// Each other race except Burlust and Thoraxian warms to the owner by
							// 0.8, provided neither side is attacking the other. The owner itself
							// is skipped by the reference check.
							Node.Owner.State.DoForRaces( delegate( RaceState OtherRace ) {
								switch ( OtherRace.TypeData.Type ) {
										case RaceType.Burlust:
										case RaceType.Thoraxian: break;
										default:
											if ( OtherRace != Node.Owner.State
													&& !OtherRace.GetIsAttacking( Node.Owner.State )
													&& !Node.Owner.State.GetIsAttacking( OtherRace ) ) {
												OtherRace.ShiftAttitude( Node.Owner.Type,
														AttitudeFactorType.LovesYourTourism, 2f*0.4f );
											}
											break;
								}
							} );
						}
						break;
					case NodeEventType.NuclearPlantAccident:
						if ( Node != null ) {
							// A random count from 5 to 10 (NextInclus), scaled by 0.8 and rounded.
							// For example, 7 gives 5.6, which rounds to 6 deaths.
							int deaths = Mathf.RoundToInt( Configuration.PermanentRandom.NextInclus( 5, 10 )
									* 0.8f );
							Node.KillPopulation( deaths, true, true, true, false );
							Node.ShiftRCIValue( RCIBarType.Environmental, -5.6f );
						}
						break;
					case NodeEventType.RevoltAgainstTheAristocracy:
						// The kill count scales with population. For example, 1000 gives 1000 /
						// 250 * 0.8 = 3.2, rounded up to 4.
						if ( Node != null ) Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( true ) / 250
								* 0.8f), false, true, true, false );
						break;
					case NodeEventType.FarmersMassSuicide:
						if ( Node != null ) {
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( true ) / 250
									* 0.8f), false, true, true, false );
							Node.ShiftRCIValue( RCIBarType.Economic, -1.6f );
						}
						break;
					case NodeEventType.PeltianFarmersMassSuicide:
						if ( Node != null ) {
							// Uses a divisor of 75 instead of 250, so Peltian farmers die faster.
							// For example, 750 gives 10 * 0.8 = 8 deaths and a larger Economic
							// loss.
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation( true ) / 75
									* 0.8f), false, true, true, false );
							Node.ShiftRCIValue( RCIBarType.Economic, -4.8f );
						}
						break;
					case NodeEventType.Wildfires:
						if ( Node != null ) {
							// Kills a random 1% to 5% of the population each month, rounded up.
							// Typhoon below does the same and also lowers Environmental.
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
									* Configuration.PermanentRandom.NextFloat( 0.01f, 0.05f ) ),
									false, true, false, false );
						}
						break;
					case NodeEventType.Typhoon:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Environmental, -1.6f );
							Node.KillPopulation( Mathf.CeilToInt( Node.GetTotalPopulation() 
									* Configuration.PermanentRandom.NextFloat( 0.01f, 0.05f ) ),
									false, true, false, false );
						}
						break;
					case NodeEventType.ShortageOfDoctors:
						if ( Node != null ) {
							Node.ShiftRCIValue( RCIBarType.Medical, -0.125f );
						}
						break;
					case NodeEventType.CitizensTurnAgainstSoldiers:
						if ( Node != null ) {
							// A personnel transport is removed while any remain. Deaths happen
							// only while more than one ground soldier is left, so the last soldier
							// is never killed here.
							if ( Node.Stockpile[ StockpileItemType.PersonnelTransports ] > 0f ) {
								Node.Stockpile[ StockpileItemType.PersonnelTransports ]--;
							}
							if ( Node.Population[ProfessionType.GroundSoldiers] > 1 ) {
								Node.KillPopulation( ProfessionType.GroundSoldiers, 1, false, true, false, false );
								Node.KillPopulation( 1, false, true, true, false );
							}
						}
						break;
					case NodeEventType.Coup:
						if ( Node != null ) {
							// A single value from Next(-5, 5) is applied to the owner's attitude
							// toward every race. Zero or above uses the positive coup factor.
							int randomShift = Configuration.PermanentRandom.Next( -5, 5 );
							World.Instance.DoForRacesMeeting( null, delegate( RaceState Race ) {
								Node.Owner.State.ShiftAttitude( Race.TypeData.Type,
										randomShift >= 0 ? AttitudeFactorType.OurCoupPositive :
										AttitudeFactorType.OurCoupNegative, randomShift );
							} );
							Node.KillPopulation( ProfessionType.GroundSoldiers, 1, false, true, false, false );
							Node.KillPopulation( 2, false, true, true, false );
						}
						break;
					case NodeEventType.WorkersTurnAgainstTheQueen:
						if ( Node != null ) {
							// Runs the hive queen's death logic only when the node has a queen.
							if ( Node.HiveQueen != null ) {
								Node.DoHiveQueenDeathLogic( false, false );
							}
						}
						break;
					case NodeEventType.SoldierInfightingBrawl:
						if ( Node != null ) {
							Node.KillPopulation( ProfessionType.GroundSoldiers, 2, false, true, false, false );
							Node.KillPopulation( 2, false, true, true, false );
							// A roll below 5 from Next(0, 100) kills one warlord. A second roll
							// below 30 picks the prime warlord, otherwise a coin flip picks the
							// first or second non-prime one. Over 100 values each, the prime dies
							// 1.5% of months and each non-prime 1.75%.
							if ( Configuration.PermanentRandom.Next( 0, 100 ) < 5 ) {
								if ( Configuration.PermanentRandom.Next( 0, 100 ) < 30 ) {
									Node.DoBurlustWarlordDeathLogic( Node.GetPrimeBurlustWarlord(), false, false, true );
								} else if ( Configuration.PermanentRandom.NextBool() ) {
									Node.DoBurlustWarlordDeathLogic( Node.GetFirstNonPrimeBurlustWarlord(), false, false, true );
								} else {
									Node.DoBurlustWarlordDeathLogic( Node.GetSecondNonPrimeBurlustWarlord(), false, false, true );
								}
							}
						}
						break;
					case NodeEventType.AncientArtifactFound:
					case NodeEventType.BiologicalWeaponTestGoneWrong:
					case NodeEventType.DiseaseAppears:
					case NodeEventType.PlanetGainsVaccineForDisease:
					case NodeEventType.DiseaseRelapse:
					case NodeEventType.NavigationAccidentInstallationCrashesIntoMoon:
					case NodeEventType.SuddenCollisionWithSpaceJunk:
					case NodeEventType.IncomingAsteroid:
					case NodeEventType.DepressurizationEvent:
					case NodeEventType.GeneticTestingLeadsToASuperBreed:
					case NodeEventType.ScientificBreakthrough:
					case NodeEventType.RadiationEvent:
					case NodeEventType.AncientArtifactFoundDiseaseSpreads:
					case NodeEventType.AncientArtifactFoundVirusSpreads:
					case NodeEventType.MeteorStrike:
						// These types act once, at start or through their fields. Capping the
						// remaining months at 1 stops them from lasting longer.
						if ( Event != null ) {
							if ( Event.CurrentEventRemainingMonths > 1 ) {
								Event.CurrentEventRemainingMonths = 1;
							}
						}
						break;
					// These types have no monthly work. Their effect comes from their fields, the
					// likelihood weight, or the start logic.
					case NodeEventType.MilitaryProductionSlowDown:
					case NodeEventType.BabyBoom:
					case NodeEventType.SuddenDropInBirthRate:
					case NodeEventType.GlobalFactoryMalfunction:
					case NodeEventType.TechnologyResearchStagnation:
					case NodeEventType.RadiationBurst:
					case NodeEventType.PollutionOvertakesPlanet:
					case NodeEventType.BountyForResourceType:
					case NodeEventType.DesperateNeedForResourceType:
						//do nothing
						break;
					// Logs any type that has no case here, which the developer-mode call in the
					// constructor relies on.
					default:
						ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No DoEventMonthLogic defined for " + this.Type, Verbosity.Displayed );
						break;
			}
		}
	
		/// <summary>
		/// Only DesperateNeedForResourceType has an end effect, and only when FromNormalExpiration
		/// is true. It costs 50 Economic and 25 public order.
		/// </summary>
		public void DoEventEndLogic(MetaMapNode Node, bool FromNormalExpiration) {
			switch ( this.Type ) {
					case NodeEventType.DesperateNeedForResourceType:
						if ( FromNormalExpiration ) {
							Node.ShiftRCIValue( RCIBarType.Economic, -50 );
							Node.ShiftRCIValue( RCIBarType.PublicOrder, -25 );
						}
						break;
			}
		}
}
