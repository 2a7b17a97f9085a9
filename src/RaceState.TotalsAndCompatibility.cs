/*
 * Recomputes a race's per-ship-scale attack, hull and shield multipliers and its autoresolve base
 * multiplier, and answers questions about the planets the race owns. The recalculation resets
 * everything to 1 and then multiplies in bonuses: researched techs and system-wide buildings for
 * ordinary races, or the world's player techs and unlocked flagship abilities for the None race.
 * In Betrayal mode it then syncs the player race and None to the larger of each value. The queries
 * walk World.Instance.AllPlanets, keep major dockable nodes whose owner type matches this race,
 * and sum or pick from them. Compatibility is built in layers from the race's base table, the
 * Environmental RCI shift, adjuster buildings and the race's terraforming kit.
 */
using System;


public partial class RaceState
{
	/// <summary>
	/// Every value is reset to 1 before anything is multiplied in, so calling this again does not
	/// compound earlier bonuses. Each tech multiplies in, so two techs with a 1.1 attack factor
	/// give 1.1 × 1.1 = 1.21. Index s runs over the attack array's length and is also used for the
	/// hull and shield arrays.
	/// </summary>
	public void RecalculateHullAndShieldMultipliers()
	{
		PrecalculatedAutoresolveAttackPowerMultiplier_Base = 1f;
		for ( int s = 0; s < PrecalculatedAttackPowerMultiplier.Length; s++ )
        {
            PrecalculatedAttackPowerMultiplier[s] = 1f;
            PrecalculatedHullMultiplier[s] = 1f;
            PrecalculatedShieldMultiplier[s] = 1f;
        }

        // Ordinary races take bonuses from their own ResearchedTechs. Here
        // ShipMultiplier_AttackForAI_DefenseForPlayer raises attack; the None branch below applies
        // the same field to hull instead.
        if (TypeData.Type != RaceType.None)
        {
            for ( int i = 0; i < ResearchedTechs.Count; i++ )
        	{
        		TechType type = ResearchedTechs[i];
                if (type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer != 1f)
				{
					for ( int s = 0; s < PrecalculatedAttackPowerMultiplier.Length; s++ )
                        PrecalculatedAttackPowerMultiplier[s] *= type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;
					PrecalculatedAutoresolveAttackPowerMultiplier_Base *= type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;
				}
                // ShipScale.Length means the tech boosts no particular scale. Any other value is
                // cast to an index, so only that scale's entry changes. The autoresolve base
                // receives Mat.AdjustSeverityAround1Float(value, 7f) rather than the raw factor.
                if (type.GetData().SpecialBoostForScale != ShipScale.Length)
                {
                    if (type.GetData().SpecialBoost_HullMultiplier != 1f)
                    {
                        PrecalculatedHullMultiplier[(int)type.GetData().SpecialBoostForScale] *= type.GetData().SpecialBoost_HullMultiplier;
                        PrecalculatedAutoresolveAttackPowerMultiplier_Base *= Mat.AdjustSeverityAround1Float(type.GetData().SpecialBoost_HullMultiplier, 7f);
                    }
                    if (type.GetData().SpecialBoost_AttackMultiplier != 1f)
                    {
                        PrecalculatedAttackPowerMultiplier[(int)type.GetData().SpecialBoostForScale] *= type.GetData().SpecialBoost_AttackMultiplier;
                        PrecalculatedAutoresolveAttackPowerMultiplier_Base *= Mat.AdjustSeverityAround1Float(type.GetData().SpecialBoost_AttackMultiplier, 7f);
                    }
                }
			}
        	// Each building instance multiplies in once. Three buildings with a 1.05 multiplier
        	// give 1.05³ ≈ 1.158 on every scale and on the autoresolve base.
        	DoForPlanets(delegate(MetaMapNode P)
			{
				for (int i = 0; i < NodeBuildingTypeData.SystemWideShipAttackBoosts.Count; i++)
				{
					int buildingCount = P.Buildings[NodeBuildingTypeData.SystemWideShipAttackBoosts[i].Type];
					if ( buildingCount <= 0 )
						continue;
					float sswam = NodeBuildingTypeData.SystemWideShipAttackBoosts[i].SystemWideShipAttackMultiplier;
					for (int j = 0; j < buildingCount; j++)
					{
						for ( int s = 0; s < PrecalculatedAttackPowerMultiplier.Length; s++ )
							PrecalculatedAttackPowerMultiplier[s] *= sswam;
						PrecalculatedAutoresolveAttackPowerMultiplier_Base *= sswam;
					}
				}
			} );
		}
        // The None race reads World.Instance.PlayerTechs rather than its own ResearchedTechs.
        if (TypeData.Type == RaceType.None)
        {
            for ( int i = 0; i < World.Instance.PlayerTechs.Count; i++ )
        	{
        		TechType type = World.Instance.PlayerTechs[i];
                if (type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer != 1f)
				{
					// In this branch the attack-or-defense field raises hull on every scale, while
					// the autoresolve base still takes the raw factor.
					for ( int s = 0; s < PrecalculatedHullMultiplier.Length; s++ )
                        PrecalculatedHullMultiplier[s] *= type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;
					PrecalculatedAutoresolveAttackPowerMultiplier_Base *= type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer;
				}
                // Shield multipliers are only changed here. Ordinary races keep all shield values
                // at 1.
                if ( type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer_Shield != 1f)
				{
					for ( int s = 0; s < PrecalculatedShieldMultiplier.Length; s++ )
                        PrecalculatedShieldMultiplier[s] *= type.GetData().ShipMultiplier_AttackForAI_DefenseForPlayer_Shield;
				}
                if (type.GetData().SpecialBoostForScale != ShipScale.Length)
                {
                    if (type.GetData().SpecialBoost_HullMultiplier != 1f)
                    {
                        PrecalculatedHullMultiplier[(int)type.GetData().SpecialBoostForScale] *= type.GetData().SpecialBoost_HullMultiplier;
                        PrecalculatedAutoresolveAttackPowerMultiplier_Base *= Mat.AdjustSeverityAround1Float(type.GetData().SpecialBoost_HullMultiplier, 7f);
                    }
                    if (type.GetData().SpecialBoost_AttackMultiplier != 1f)
                    {
                        PrecalculatedAttackPowerMultiplier[(int)type.GetData().SpecialBoostForScale] *= type.GetData().SpecialBoost_AttackMultiplier;
                        PrecalculatedAutoresolveAttackPowerMultiplier_Base *= Mat.AdjustSeverityAround1Float(type.GetData().SpecialBoost_AttackMultiplier, 7f);
                    }
                }
			}

			// Each unlocked ability adds a small bonus to every scale, and an ability type not
			// listed leaves all three factors at 1. Two DirectFireWeapon abilities give attack
			// 1.01² = 1.0201 and autoresolve 1.1² = 1.21.
			for ( int j = 0; j < World.Instance.PlayerUnlockedSpecialAbilities.Count; j++ )
			{
				float attackForAll = 1f;
				float hullForAll = 1f;
				float autoresolveForAll = 1f;

				switch ( World.Instance.PlayerUnlockedSpecialAbilities[j].GetData().FlagshipAbilityType )
				{
					case PlayerFlagshipAbilityType.DirectFireWeapon:
						attackForAll = 1.01f;
						autoresolveForAll = 1.1f;
						break;
					case PlayerFlagshipAbilityType.Offensive:
						attackForAll = 1.005f;
						autoresolveForAll = 1.05f;
						break;
					case PlayerFlagshipAbilityType.Operations:
						hullForAll = 1.005f;
						autoresolveForAll = 1.05f;
						break;
					case PlayerFlagshipAbilityType.Specialty:
						hullForAll = 1.004f;
						autoresolveForAll = 1.04f;
						break;
				}

				for ( int s = 0; s < PrecalculatedAttackPowerMultiplier.Length; s++ )
					PrecalculatedAttackPowerMultiplier[s] *= attackForAll;
				for ( int s = 0; s < PrecalculatedHullMultiplier.Length; s++ )
					PrecalculatedHullMultiplier[s] *= hullForAll;
				PrecalculatedAutoresolveAttackPowerMultiplier_Base *= autoresolveForAll;
			}
        }
		//and now, since we have one racestate for the player and one for None, transfer the bonus between them here
		switch ( World.Instance.GameMode )
		{
			// Only Betrayal mode shares values; other modes keep each race's results as computed.
			// The sharing uses whatever values the other race holds at this moment, so the race
			// recalculated last brings both up to date.
			case GameModeType.Betrayal_EXP1:
				if ( TypeData.Type == RaceType.None )
					MutuallyShareAutoResolveWithOtherRace(World.Instance.PlayerRace.GetData().State);
				else if ( TypeData.Type == World.Instance.PlayerRace )
					MutuallyShareAutoResolveWithOtherRace(RaceType.None.GetData().State);
				break;
		}
	}

	/// <summary>
	/// Raises each value on both races to the larger of the pair, so afterwards the two hold
	/// identical autoresolve, attack, hull and shield values. A null or identical Other does
	/// nothing. The per-scale loop uses this race's attack array length for all six arrays.
	/// </summary>
	public void MutuallyShareAutoResolveWithOtherRace( RaceState Other )
	{
		if ( Other == null ) return;
		if ( Other == this ) return;

		if ( Other.PrecalculatedAutoresolveAttackPowerMultiplier_Base > PrecalculatedAutoresolveAttackPowerMultiplier_Base )
			PrecalculatedAutoresolveAttackPowerMultiplier_Base = Other.PrecalculatedAutoresolveAttackPowerMultiplier_Base;
		else if ( PrecalculatedAutoresolveAttackPowerMultiplier_Base > Other.PrecalculatedAutoresolveAttackPowerMultiplier_Base )
			Other.PrecalculatedAutoresolveAttackPowerMultiplier_Base = PrecalculatedAutoresolveAttackPowerMultiplier_Base;

		for ( int i = 0; i < PrecalculatedAttackPowerMultiplier.Length; i++ )
		{
			if ( Other.PrecalculatedAttackPowerMultiplier[i] > PrecalculatedAttackPowerMultiplier[i] )
				PrecalculatedAttackPowerMultiplier[i] = Other.PrecalculatedAttackPowerMultiplier[i];
			else if ( PrecalculatedAttackPowerMultiplier[i] > Other.PrecalculatedAttackPowerMultiplier[i] )
				Other.PrecalculatedAttackPowerMultiplier[i] = PrecalculatedAttackPowerMultiplier[i];

			if ( Other.PrecalculatedHullMultiplier[i] > PrecalculatedHullMultiplier[i] )
				PrecalculatedHullMultiplier[i] = Other.PrecalculatedHullMultiplier[i];
			else if ( PrecalculatedHullMultiplier[i] > Other.PrecalculatedHullMultiplier[i] )
				Other.PrecalculatedHullMultiplier[i] = PrecalculatedHullMultiplier[i];
			
			if ( Other.PrecalculatedShieldMultiplier[i] > PrecalculatedShieldMultiplier[i] )
				PrecalculatedShieldMultiplier[i] = Other.PrecalculatedShieldMultiplier[i];
			else if ( PrecalculatedShieldMultiplier[i] > Other.PrecalculatedShieldMultiplier[i] )
				Other.PrecalculatedShieldMultiplier[i] = PrecalculatedShieldMultiplier[i];
		}
	}

    /// <summary>
    /// The news event fires only on a change into InternalWar, so setting InternalWar while already
    /// in it adds no second bleat.
    /// </summary>
    public RaceStatus CurrentState
	{
		get { return this._currentState; }
		set
		{
			//If this is a new Internal War, add the event to the news feed
			if ( this._currentState != RaceStatus.InternalWar && value == RaceStatus.InternalWar )
			{
				RacialBleat bleat = RacialBleat.Create( BleatType.InternalWarStarts, TypeData.Type, null );
				World.Instance.AddNewBleat( bleat );//intentionally not subject to a press freedom check
			}
			this._currentState = value;
		}
	}
	/// <summary>
	/// Checked in this order. PiteousPlight with missing PopulationGrowth techs comes first, then
	/// missing upgraded-ship techs. Next, if any other race scores 100 or more on scariness, the
	/// first missing military group among power, speed and ground wins. Otherwise
	/// BaseTechnologyPreference is returned.
	/// </summary>
	public TechnologyPriorityType GetEffectiveTechnologyPreference()
	{
		if ( this.GetHasCurrentActionOfType( RaceActionType.PiteousPlight ))
		{
			if ( this.GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType.PopulationGrowth ))
				return TechnologyPriorityType.PopulationGrowth;
		}

		//if we don't have the upgrades, but we do have a priority, prefer that to anything else
		if ( this.GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType.SpaceMilitaryUpgradedShips ))
			return TechnologyPriorityType.SpaceMilitaryUpgradedShips;

		//only a significant threat?  Ignore everything else and go military
		for ( int i = 0; i < World.Instance.Races.Count; i++ )
		{
			RaceState r = World.Instance.Races[i];
			if ( r.TypeData.Type == this.TypeData.Type ) continue;
			// Only the first race reaching the threshold is examined. When it finds no military
			// group missing, the break skips any further races and falls through to the base
			// preference.
			if ( r.GetScarinessScore( this ) >= 100 )
			{
				if ( this.GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType.SpaceMilitaryPower ))
					return TechnologyPriorityType.SpaceMilitaryPower;
				if ( this.GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType.SpaceMilitarySpeed ))
					return TechnologyPriorityType.SpaceMilitarySpeed;
				if ( this.GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment ))
					return TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;

				break;//dangerous, but not dangerous enough to overrule the loop above
			}
		}

		return this.BaseTechnologyPreference;
	}

	public bool GetIsMissingAnyTechsOfPriorityType( TechnologyPriorityType PriorityGroup )
	{
		// Computed once, so every tech is compared against the same year.
		float roughYear = Configuration.GetYearsForSolarMonths( World.Instance.SolarMonths );
		// Walks every tech from SolettaArray up to Length; None, before that range, is
		// never checked.
		for ( TechType type = TechType.SolettaArray; type < TechType.Length; type++ )
		{
			// A tech counts only if it is in the group, is not excluded from AI choice, may ever
			// be researched by this race and is already past its start year. The first such tech
			// not yet researched returns true.
			if ( type.GetData().PriorityGroup != PriorityGroup ) continue;
			if ( type.GetData().RacesWillNotChooseToResearchOnTheirOwn ) continue;
			if ( !type.GetData().GetMayEverBeResearchedBy( this, false ) ) continue;
			if ( type.GetData().MinYearForResearchStart > roughYear )
				continue;

			if ( !this.ResearchedTechs.Contains( type ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Searches peaceable actions before military ones and returns on the first action whose type
	/// matches.
	/// </summary>
	public bool GetHasCurrentActionOfType(RaceActionType Type)
	{
		for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ )
			if ( this.CurrentPeaceableActions[i].TypeData.Type == Type ) return true;
		for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ )
			if ( this.CurrentMilitaryActions[i].TypeData.Type == Type ) return true;

		return false;
	}
	/// <summary>
	/// An action is skipped only when it differs from Type both in IsAttackAction and in type. So
	/// an action counts when it targets Target and either has the same type or the same attack flag
	/// as Type.
	/// </summary>
	public bool GetHasCurrentActionOfType( RaceActionType Type, MetaMapNode Target )
	{
		bool isAttack = Type.GetData().IsAttackAction;
		for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ )
		{
			RaceAction action = this.CurrentPeaceableActions[i];
			if ( isAttack != action.TypeData.IsAttackAction && action.TypeData.Type != Type )
				continue;
			if ( action.TargetNode != Target )
				continue;

			return true;
		}
		for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ )
		{
			RaceAction action = this.CurrentMilitaryActions[i];
			if ( isAttack != action.TypeData.IsAttackAction && action.TypeData.Type != Type )
				continue;
			if ( action.TargetNode != Target )
				continue;

			return true;
		}
		return false;
	}

	/// <summary>
	/// True as soon as any owned major dockable planet has the given planet type. A null
	/// PlanetTypeData never matches.
	/// </summary>
	public bool GetHasPlanetOfType(PlanetType Type)
	{
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				if ( node.PlanetTypeData != null && node.PlanetTypeData.Type == Type )
					return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Sums GetCompatibilityForNonRCISpecific over owned major dockable planets, and returns 0 when
	/// the race owns none.
	/// </summary>
	public float GetTotalOwnedPlanetCompatibility()
	{
		float val = 0f;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				val += this.GetCompatibilityForNonRCISpecific( node );
		}
		return val;
	}

	/// <summary>
	/// Returns null when nothing is owned. The comparison is strictly greater, so on a tie the
	/// planet met first in AllPlanets stays. The current best's compatibility is recomputed on
	/// every comparison.
	/// </summary>
	public MetaMapNode GetMostCompatibleOwnedPlanet()
	{
		MetaMapNode returnVal = null;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				if ( returnVal == null || this.GetCompatibilityForNonRCISpecific( node ) > this.GetCompatibilityForNonRCISpecific( returnVal ) )
					returnVal = node;
			}
		}
		return returnVal;
	}

	/// <summary>
	/// Uses the same walk, keeping the planet with the lowest GetTotalStrengthForAutoresolve. Ties
	/// keep the earlier planet, and null is returned when nothing is owned.
	/// </summary>
	public MetaMapNode GetLeastDefendedPlanet()
	{
		MetaMapNode returnVal = null;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				if ( returnVal == null || node.GetTotalStrengthForAutoresolve() < returnVal.GetTotalStrengthForAutoresolve() )
					returnVal = node;
			}
		}
		return returnVal;
	}
	
	public int GetNumberOfOwnedPlanets()
	{
		int returnVal = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				returnVal++;
		}
		return returnVal;
	}

	/// <summary>
	/// Counts dockable nodes that are neither market-dockable nor major. A player-owned node counts
	/// for the None race or for a Betrayal-controlled race. A node not owned by the player counts
	/// only for a non-None race whose type matches the owner.
	/// </summary>
	public int GetNumberOfOwnedOutposts()
	{
		int returnVal = 0;
		for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllMetaMapNodes[i];
			if (!node.TypeData.IsDockableNode)
				continue;
			if ( node.TypeData.IsMarketDockable )
				continue;
			if ( node.TypeData.IsMajorDockableNode )
				continue;

			if ( node.GetIsPlayerOwned( true ) )
			{
				if ( this.TypeData.Type == RaceType.None )
				{
					returnVal++;
					continue;
				}
				else if ( this.IsBetrayalControlledRace )
				{
					returnVal++;
				}
			}
			else
			{
				if ( this.TypeData.Type == RaceType.None )
					continue;
				if ( node.Owner.Type == this.TypeData.Type )
				{
					returnVal++;
				}
			}
		}

		return returnVal;
	}

	/// <summary>
	/// Runs the RCI-specific compatibility through Mat.AdjustSeverityAround1Float with a factor of
	/// 4f.
	/// </summary>
	public float GetQuarterCompatibilityFor(RCIBarType BarType, MetaMapNode Node, RCIImpact Impact )
	{
		return Mat.AdjustSeverityAround1Float( this.GetCompatibilityFor( BarType, Node, Impact ), 4f ); 
	}

	/// <summary>
	/// The planet's base compatibility scaled by that node's RCI impact for the given bar and
	/// impact kind.
	/// </summary>
	public float GetCompatibilityFor(RCIBarType BarType, MetaMapNode Node, RCIImpact Impact)
	{
		float compatibility = this.GetCompatibilityForNonRCISpecific( Node );

        compatibility *= Node.GetRCIImpact( BarType, Impact );
		return compatibility;
	}

	public float GetQuarterCompatibilityForNonRCISpecific(MetaMapNode Node)
	{
		return Mat.AdjustSeverityAround1Float( this.GetCompatibilityForNonRCISpecific( Node ), 4f ); 
	}
	public float GetCompatibilityForNonRCISpecific(MetaMapNode Node)
	{
        return GetCompatibilityForNonRCISpecific(Node, null);
	}
	/// <summary>
	/// LogTarget is optional; when it is non-null, each step appends its formula and running
	/// result. The steps are applied in order: base value, environmental shift, adjuster buildings,
	/// then the terraforming kit. For example, an inherent 0.6 with a shift of -0.3 gives 0.3. Two
	/// adjuster buildings then add 0.4 for 0.7, and one kit adds 0.1 for 0.8.
	/// </summary>
	public float GetCompatibilityForNonRCISpecific( MetaMapNode Node, ZenmevelCharacterBuffer LogTarget )
	{
		if ( Node.PlanetTypeData.Type == PlanetType.None ) return 0f; // We can't be compatible if this isn't habitable

		float result = this.TypeData.Compatibility[ Node.PlanetTypeData.Type ];
		if ( LogTarget != null )
		{
			LogTarget.Add( Environment.NewLine ).Add( "= GetCompatibilityForNonRCISpecific" );
			LogTarget.Add( Environment.NewLine ).Add( "result = this.TypeData.Compatibility[Node.PlanetTypeData.Type] = " ).Add( result.ToString("0.##") );
		}

		float environmentalShift = Node.GetRCIImpact( RCIBarType.Environmental, RCIImpact.Compatibility ); // Which we adjust based on the status of the Environmental RCI bar

		if ( environmentalShift > 0f )
		{
			result += environmentalShift;// environmentalShift == ( Node.GetRCIValue( RCIBarType.Environmental ) - 50f ) / 50f;
			if ( LogTarget != null )
			{
				LogTarget.Add( Environment.NewLine ).Add( "since Environment > 50, result += ( Node.GetRCIValue( RCIBarType.Environmental ) - 50f ) / 50f = " ).Add( result.ToString("0.##") );
			}
		}
		else if ( environmentalShift < 0f )
		{
			result += environmentalShift;// environmentalShift == ( -Node.GetRCIValue( RCIBarType.Environmental ) / 50f )
			if ( LogTarget != null )
			{
				LogTarget.Add( Environment.NewLine ).Add( "since Environment < 0, result -= ( -Node.GetRCIValue( RCIBarType.Environmental ) / 50f ) = " ).Add( result.ToString("0.##") );
			}
			// The 0.1 floor applies only in the negative-shift branch and only to the value at
			// that point. Later building subtractions can still bring the result below 0.1.
			if ( result < 0.1f )
			{
				result = 0.1f;
				if ( LogTarget != null )
				{
					LogTarget.Add( Environment.NewLine ).Add( "result = Max(0.1,result) = " ).Add( result.ToString("0.##") );
				}
			}
		}

		// Starts at SolarShield, so enum values before it are never examined. Only buildings that
		// are present and flagged IsCompatibilityAdjuster change the result.
		for ( NodeBuildingType i = NodeBuildingType.SolarShield; i < NodeBuildingType.Length; i++ )
		{
			if ( Node.Buildings[i] <= 0 )
				continue;

			if ( !i.GetData().IsCompatibilityAdjuster )
				continue;

			// The branch depends on the inherent table value, not the running result. Poor matches
			// gain 0.2 per building, while races already at 1 or above lose 0.1 per building.
			if ( this.TypeData.Compatibility[ Node.PlanetTypeData.Type ] < 1f )
			{
				result += (float)Node.Buildings[i] * 0.2f;// the 0.2f is because we keep them for a long time, so we shouldn't overpay for it
				if ( LogTarget != null )
				{
					LogTarget.Add( Environment.NewLine ).Add( "since has " ).Add( Node.Buildings[i] ).Add( " " ).Add(i.ToString()).Add( " and inherent compat < 1, result += ( Node.Buildings[i] * 0.2f ) = " ).Add( result.ToString("0.##") );
				}
			}
			else
			{
				result -= (float)Node.Buildings[i] * 0.1f;
				if ( LogTarget != null )
				{
					LogTarget.Add( Environment.NewLine ).Add( "since has " ).Add( Node.Buildings[i] ).Add( " " ).Add(i.ToString()).Add( " and inherent compat >= 1, result -= ( Node.Buildings[i] * 0.1f ) = " ).Add( result.ToString("0.##") );
				}
			}
		}

		NodeBuildingType terraformingKitType = World.Instance.GetTerraformingKitForRace( this.TypeData.Type );

		// SolarShield stands for having no kit here. If the kit type is also a compatibility
		// adjuster, its buildings count in both steps.
		if ( terraformingKitType != NodeBuildingType.SolarShield && Node.Buildings[terraformingKitType] > 0 )
		{
			result += (float)Node.Buildings[terraformingKitType] * 0.1f;
			if ( LogTarget != null )
			{
				LogTarget.Add( Environment.NewLine ).Add( "result += ( Node.Buildings[terraformingKitType] * 0.1f ) = " ).Add( result.ToString("0.##") );
			}
		}

		return result;
	}

	/// <summary>
	/// Sums GetTotalPopulation over owned major dockable planets. The flag is passed through to
	/// decide whether minorities are included.
	/// </summary>
	public int GetSystemWideTotalPopulation(bool IncludeRacialMinorities)
	{
		int returnVal = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				returnVal += node.GetTotalPopulation( IncludeRacialMinorities );
		}
		return returnVal;
	}

	/// <summary>
	/// Same walk, summing GetTotalAdultPopulation.
	/// </summary>
	public int GetSystemWideTotalAdultPopulation()
	{
		int returnVal = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				returnVal += node.GetTotalAdultPopulation();
		}
		return returnVal;
	}

	/// <summary>
	/// Same walk, summing each planet's GetEquilibriumPopulation.
	/// </summary>
	public int GetSystemWideEquilibriumPopulation()
	{
		int returnVal = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				returnVal += node.GetEquilibriumPopulation();
		}
		return returnVal;
	}
    
    /// <summary>
    /// After RemoveAt the next element shifts into slot i, so i is stepped back to examine it.
    /// Without that, two adjacent matches would leave the second in place. No events or side
    /// effects are raised.
    /// </summary>
    public void RemoveAllActionsOfTypeSilently(RaceActionType ActionType)
    {
        for ( int i = 0; i < this.CurrentPeaceableActions.Count; i++ )
            if ( this.CurrentPeaceableActions[i].TypeData.Type == ActionType )
            {
                this.CurrentPeaceableActions.RemoveAt(i);
                i--;
            }
        for ( int i = 0; i < this.CurrentMilitaryActions.Count; i++ )
            if ( this.CurrentMilitaryActions[i].TypeData.Type == ActionType )
            {
                this.CurrentMilitaryActions.RemoveAt(i);
                i--;
            }
    }

	/// <summary>
	/// Sums every ProfessionType index from 0 to Population.Length - 1 on each owned planet, so
	/// children and soldiers are included.
	/// </summary>
	public int GetTotalPopulationOfAllProfessions()
	{
		int val = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				for ( int j = 0; j < node.Population.Length; j++ )
				{
					val += node.Population[ (ProfessionType)j ];
				}
			}
		}

		return val;
	}
	/// <summary>
	/// Each ground soldier counts as 2 times the race's ground combat multiplier. 100 soldiers with
	/// a multiplier of 1.5 give 300. Ownership is tested by comparing P.Owner with this.TypeData by
	/// reference, not by Type.
	/// </summary>
	public double GetEffectiveTotalGroundPower()
    {
        double result = 0;

        World.Instance.DoForPlanets(delegate (MetaMapNode P)
            {
                if (P.Owner != this.TypeData) return;
                result += P.Population[ProfessionType.GroundSoldiers] * 2.0 * this.GetGroundCombatMultiplier();
            });
        return result;
    }
    /// <summary>
    /// A value of 0 or less is treated as not yet computed and triggers
    /// RecalculatePreCyclePerCycleStuff. If that still yields 0 or less, every call recalculates
    /// again.
    /// </summary>
    public float GetGroundCombatMultiplier()
    {
        if (PrecalculatedGroundCombatMultiplier <= 0) this.RecalculatePreCyclePerCycleStuff();
        return PrecalculatedGroundCombatMultiplier;
    }

    /// <summary>
    /// Sums one profession's head count across owned major dockable planets.
    /// </summary>
    public int GetTotalPopulationOfProfession(ProfessionType Profession)
	{
		int val = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				val += node.Population[Profession];
		}
		return val;
	}
	/// <summary>
	/// Adds the nine child brackets Children1 to Children9 on each owned planet.
	/// </summary>
	public int GetTotalPopulationOfChildren()
	{
		int val = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				val += node.Population[ProfessionType.Children1] + node.Population[ProfessionType.Children2]
					+ node.Population[ProfessionType.Children3] + node.Population[ProfessionType.Children4]
					+ node.Population[ProfessionType.Children5] + node.Population[ProfessionType.Children6]
					+ node.Population[ProfessionType.Children7] + node.Population[ProfessionType.Children8]
					+ node.Population[ProfessionType.Children9];
			}
		}
		return val;
	}
	/// <summary>
	/// Sums the PersonnelTransports stockpile across owned planets as a float.
	/// </summary>
	public float GetTotalPopulationOfPersonnelTransports()
	{
		float val = 0;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				val += node.Stockpile[StockpileItemType.PersonnelTransports];
		}
		return val;
	}

	/// <summary>
	/// Sums any stockpile item across owned major dockable planets, giving 0 when none are owned.
	/// </summary>
	public float GetTotalStockpileOfResource(StockpileItemType Resource)
	{
		float val = 0f;
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
				val += node.Stockpile[Resource];
		}
		return val;
	}

	/// <summary>
	/// Returns the first owned planet in AllPlanets order whose stockpile of the resource is above
	/// zero, or null if there is none.
	/// </summary>
	public MetaMapNode GetPlanetWithResource(StockpileItemType Resource)
	{
		for ( int i = 0; i < World.Instance.AllPlanets.Count; i++ )
		{
			MetaMapNode node = World.Instance.AllPlanets[i];
			if (!node.TypeData.IsMajorDockableNode)
				continue;
			if ( node.Owner.Type == this.TypeData.Type )
			{
				if ( node.Stockpile[Resource] > 0 )
					return node;
			}
		}
		return null;
	}
}
