/*
 * Concludes a contract, either for real or as a preview, through one method, DoCompletionLogic.
 * The method runs in a fixed order: dispatch rewards, then preview-only credit and influence
 * estimates, then credit earned in combat. After that come effects for a win, chosen by the
 * contract's base type, or penalties for a loss, followed by upkeep, anger and honour effects, and
 * handling of rescued pilots. Each effect either goes through a call that receives
 * DoPredictionOnly or sits behind an explicit !DoPredictionOnly test, so the same path both builds
 * the consequence list shown before committing and changes world, race and node state when the
 * flag is false. LastCompletionLogicCall_Consequences is cleared at the start, seeded with
 * mid-combat consequences and scanned near the end. A real run ends by writing a logbook page,
 * showing the results window and, on a win, running the after-success mechanics. A small helper
 * class counts troop transports for one withdrawal case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public partial class Contract
{
    /// <summary>
    /// Do not use InitialConsequence for anything that you would call from inside here!
    /// </summary>
    public void DoCompletionLogic( ContractConclusionType ConclusionType, bool wasWithdraw, bool DoPredictionOnly = false, ConsequenceType InitialConsequence = ConsequenceType.None )
    {
        // Statistics are recorded only for a real conclusion, so previewing a contract any number
        // of times never counts toward the conclusion tally.
        if ( !DoPredictionOnly )
            StatisticSet.RecordContractConclusion( TypeData.Type, ConclusionType );
        // The list is reset on every call, previews included, so consequences from an earlier
        // preview or conclusion never carry into this one. The abetting scan near the end of the
        // method reads this list, so its contents must belong to this call alone.
        LastCompletionLogicCall_Consequences.Clear();
        // On a real conclusion during combat, the consequences collected while the battle ran are
        // copied in first. They therefore lead the list and are also visible to the abetting scan
        // later on.
        if ( !DoPredictionOnly && World.Instance.CurrentCombat != null )
        {
            // AddRange copies the entries of the combat's list into this one, so clearing this
            // list on a later call does not empty the combat's own list.
            LastCompletionLogicCall_Consequences.AddRange( World.Instance.CurrentCombat.MidCombatConsequences );
        }
        // Setting the player's simulation speed to zero pauses the game while the results are
        // presented. The same assignment is repeated in the final real-run block after the results
        // window is shown.
        if ( !DoPredictionOnly )
            World.Instance.SimulationSpeedSetByPlayer = 0f;

        // The caller's initial consequence is added before any other step here, so it appears at
        // the head of the newly built entries. The None default skips this step entirely.
        if ( InitialConsequence != ConsequenceType.None )
            AddConsequence( InitialConsequence, DoPredictionOnly );

        // Each dispatch contract reports how many solar months it has run. The second argument
        // converts those months to seconds, rounds them to a whole number and formats them as
        // hours and minutes for display.
        if ( TypeData.IsDispatch )
        {
            // The test fails only when an eternal dispatch is being previewed. A non-eternal
            // dispatch reports elapsed months in both modes, and an eternal one reports them only
            // on a real conclusion.
            if ( !TypeData.IsEternalDispatch || !DoPredictionOnly )
                AddConsequence( ConsequenceType.DispatchMonthsElapsed, DoPredictionOnly, GetDispatchMonthsElapsedDuringThisSpecificContract().ToString( "#,##0" ),
                    Configuration.ToHoursAndMinutesString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( GetDispatchMonthsElapsedDuringThisSpecificContract() ) ) ) );
        }

        // The accumulated dispatch totals are paid out only on a real conclusion. A positive
        // credit total is reported as a reward, a negative one as credit spent, and zero adds
        // neither consequence. Every other total below is reported only when it is above zero.
        if ( TypeData.IsDispatch &&
                !DoPredictionOnly )
        {
            //For dispatches, this is the first time they're considered actually done and we can do the actual rewards
            if ( this.DispatchCreditGained > 0f )
                AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, this.DispatchCreditGained.ToString( "#,##0.#" ) );
            else if ( this.DispatchCreditGained < 0f )
                AddConsequence( ConsequenceType.CreditSpent, DoPredictionOnly, this.DispatchCreditGained.ToString( "#,##0.#" ) );

            // Influence is logged with the owner of the contract's node, weighted by the stored
            // factor. A total of zero or less is skipped.
            if ( this.DispatchInfluenceGained > 0f )
                this.ParentNode.Owner.State.LogInfluenceConsequence( this.DispatchInfluenceFactor, this.DispatchInfluenceGained, DoPredictionOnly );
            // The loop starts at RaceType.Acutian and stops before RaceType.Length, so any enum
            // values ordered before Acutian are never visited. Each race whose stored loss is
            // above zero logs that loss against its own state.
            for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
                if ( this.DispatchInfluenceLostWithOtherRaces[race] > 0f )
                    race.GetData().State.LogInfluenceConsequence( this.DispatchInfluenceLostWithOtherRacesFactor, this.DispatchInfluenceLostWithOtherRaces[race], DoPredictionOnly );
            // Raw resources gained by the client planet are reported with the node name, the
            // amount and the display name of the contract's related resource.
            if ( this.DispatchClientResourcesGained > 0 )
                AddConsequence( ConsequenceType.PlanetGainedRawResources, DoPredictionOnly, this.ParentNode.Name, this.DispatchClientResourcesGained.ToString(), this.RelatedResourceType.GetData().Name );
            // The RCI shift uses the RCI type attached to the contract type, not a value stored on
            // this contract.
            if ( this.DispatchRCIGained > 0f )
                this.ParentNode.LogRCIShift( this.TypeData.RelatedRCIType, this.DispatchRCIGained, DoPredictionOnly );

            // The attitude block runs when either direction has a positive shift. Inside, each
            // direction is logged only when its own value is above zero.
            if ( this.DispatchAttitudeShiftFromClientToRelated > 0f ||
                    this.DispatchAttitudeShiftFromRelatedToClient > 0f )
            {
                // Only AttitudeDispatch_Increase selects the improving factor. Every other
                // contract type that reaches this line, including AttitudeDispatch_Decrease, uses
                // the deteriorating factor.
                AttitudeFactorType factor = this.TypeData.Type == ContractType.AttitudeDispatch_Increase ? AttitudeFactorType.DispatchImproveAttitude : AttitudeFactorType.DispatchDeteriorateAttitude;
                // This is the client owner's attitude toward the related race, moved by the
                // client-to-related total.
                if ( this.DispatchAttitudeShiftFromClientToRelated > 0f )
                    this.ParentNode.Owner.State.LogAttitudeConsequence( this.RelatedFirstRace, factor, this.DispatchAttitudeShiftFromClientToRelated, DoPredictionOnly );
                // This is the reverse direction: the related race's attitude toward the client
                // owner, moved by the related-to-client total.
                if ( this.DispatchAttitudeShiftFromRelatedToClient > 0f )
                    this.RelatedFirstRace.GetData().State.LogAttitudeConsequence( this.ParentNode.Owner.Type, factor, this.DispatchAttitudeShiftFromRelatedToClient, DoPredictionOnly );
            }

            // Resources credited to the player are reported with the amount and the related
            // resource name. No planet name is passed, unlike the client-side resource consequence
            // above.
            if ( this.DispatchPlayerResourcesGained > 0 )
                AddConsequence( ConsequenceType.PlayerGainedRawResources, DoPredictionOnly, this.DispatchPlayerResourcesGained.ToString(), this.RelatedResourceType.GetData().Name );
            // Space junk removed and unusable land converted are each reported against the
            // contract's node, and only when above zero.
            if ( this.DispatchSpaceJunkRemoved > 0 )
                AddConsequence( ConsequenceType.PlanetSpaceJunkRemoved, DoPredictionOnly, this.ParentNode.Name, this.DispatchSpaceJunkRemoved.ToString() );
            if ( this.DispatchUnusableLandConverted > 0 )
                AddConsequence( ConsequenceType.PlanetUnusableLandConverted, DoPredictionOnly, this.ParentNode.Name, this.DispatchUnusableLandConverted.ToString() );
        }

        // The preview block estimates what a dispatch will yield. The switch below picks a reward
        // weight and, for some contract types, an expected number of added months. The two blocks
        // after it turn per-day rates into per-month ranges and totals.
        if ( DoPredictionOnly )
        {
            // Set when the owner race already knows the related tech. It suppresses both the
            // credit estimate and the influence estimate.
            bool techAlreadyKnown = false;
            // Contract types not listed in the switch keep a weight of 1, so their per-day rates
            // are used unscaled.
            float weightMultiplier = 1f;
            // This stays at 0 for any type without a duration estimate, so the preview then
            // reports no extra months and the influence total adds nothing to the elapsed months.
            float expectedAddedMonths = 0f;
            // Only filled through out parameters below and not read later in this method.
            float expectedDuration;
            // This switch tests Type, not BaseType, so only the exact listed contract types pick
            // up a weight or a duration estimate.
            switch ( TypeData.Type )
            {
                case ContractType.CooperativeResearchTechnology:
                case ContractType.PersonalResearchTechnology_BlackMarket:
                case ContractType.LearnTechnologyFromRace:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
                    // The test is against the owner race's researched list, not the player's
                    // techs.
                    if ( ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        techAlreadyKnown = true;
                    // For every research-style type, the weight comes from the tech's reward
                    // multiplier per month. The expected dispatch duration with scientists then
                    // fills both out values, given the owner race and the node type.
                    weightMultiplier = TechTypeExtensionMethods.GetData( RelatedTechType ).GetEffectiveRewardMultiplierPerMonth();
                    TechTypeExtensionMethods.GetData( RelatedTechType ).GetExpectedTechDispatchDurationWithScientists( ParentNode.Owner.Type, ParentNode.TypeData.Type, out expectedDuration, out expectedAddedMonths, null );
                    break;
                case ContractType.ExpandUsableLandArea_NotPlayerOwned:
                case ContractType.ExpandUsableLandArea_PlayerOwned:
                    // Land expansion scales with the manufacturing multiplier taken from the
                    // player's techs, with RaceType.None passed as the race. It sets no expected
                    // added months.
                    weightMultiplier = World.Instance.GetManufacturingMultiplier( World.Instance.PlayerTechs, RaceType.None );
                    break;
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.PropertyDevelopment_PlayerOwned:
                    // Property development weights by the building's reward multiplier and asks
                    // the building for its expected duration with construction workers at this
                    // node.
                    weightMultiplier = RelatedBuildingType.GetData().GetEffectiveRewardMultiplierPerMonth();
                    RelatedBuildingType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, out expectedDuration, out expectedAddedMonths );
                    break;
                case ContractType.CooperativeSpaceOutpostDevelopment:
                    weightMultiplier = RelatedNodeType.GetData().GetEffectiveRewardMultiplierPerMonth();
                    // Cooperative outpost development passes false as the second argument, while
                    // the personal outpost variants below pass true. That is the only difference
                    // between the two branches.
                    RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, false, out expectedDuration, out expectedAddedMonths );
                    break;
                case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                    weightMultiplier = RelatedNodeType.GetData().GetEffectiveRewardMultiplierPerMonth();
                    RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, true, out expectedDuration, out expectedAddedMonths );
                    break;
                // Both space-junk harvest types are listed but change nothing, so they keep the
                // default weight of 1 and zero added months.
                case ContractType.HarvestSpaceJunk_NotPlayerOwned:
                    break;
                case ContractType.HarvestSpaceJunk_PlayerOwned:
                    break;
            }

            // Skipping both estimates when the tech is already known means the preview for such
            // research contracts shows no credit and no influence range.
            if ( !techAlreadyKnown )
            {
                //first, credits
                if ( TypeData.Dispatch_CreditMaxToGainPerDay != 0f )
                {
                    // Months elapsed so far. Unlike the influence block, the credit totals
                    // multiply by this figure only, and expected added months are shown separately
                    // rather than added.
                    float months = GetDispatchMonthsElapsedDuringThisSpecificContract();
                    // Example: a per-day minimum of 2 and maximum of 5 with weight 1.5 become 3
                    // and 7.5, and the factor of 20 below turns them into 60 and 150.
                    float minValue = TypeData.Dispatch_CreditMinToGainPerDay;
                    minValue *= weightMultiplier;
                    float maxValue = TypeData.Dispatch_CreditMaxToGainPerDay;
                    maxValue *= weightMultiplier;
                    // Each rate is multiplied by 20 on both ends of the range.
                    minValue *= 20f;
                    maxValue *= 20f;
                    // The sign of the configured maximum decides reward or cost for the whole
                    // range, so a contract whose maximum is negative is treated as spending
                    // credit.
                    bool reward = TypeData.Dispatch_CreditMaxToGainPerDay > 0f;
                    if ( !reward )
                    {
                        // For a cost, both ends are negated so the displayed amounts are positive.
                        // A maximum of -5 per day at weight 1 becomes -100 after the factor, then
                        // 100.
                        minValue = -minValue;
                        maxValue = -maxValue;
                    }

                    // An eternal dispatch shows only the scaled range, to two decimal places. Any
                    // other dispatch also shows elapsed months, both range ends, the range ends
                    // times months (60 and 150 over 4 months give 240 and 600) and the expected
                    // added months.
                    if ( TypeData.IsEternalDispatch )
                        AddConsequence( reward ? ConsequenceType.DispatchCreditRangeGained_Eternal : ConsequenceType.DispatchCreditRangeSpent_Eternal, DoPredictionOnly,
                            minValue.ToString( "#,##0.##" ),
                            maxValue.ToString( "#,##0.##" )
                            );
                    else
                        AddConsequence( reward ? ConsequenceType.DispatchCreditRangeGained : ConsequenceType.DispatchCreditRangeSpent, DoPredictionOnly,
                            GetDispatchMonthsElapsedDuringThisSpecificContract().ToString( "#,##0" ),
                            minValue.ToString( "#,##0" ),
                            maxValue.ToString( "#,##0" ),
                            (minValue * months).ToString( "#,##0" ),
                            (maxValue * months).ToString( "#,##0" ),
                            expectedAddedMonths.ToString( "0.##" )
                            );
                }

                //sometimes we also do influence...
                if ( TypeData.Dispatch_InfluenceToGainPerDay != 0f &&
                        !ParentNode.GetIsPlayerOwned() )
                {
                    // Influence counts the expected added months as well. With 3 months elapsed
                    // and 1.5 added, the total is multiplied by 4.5.
                    float months = GetDispatchMonthsElapsedDuringThisSpecificContract();
                    months += expectedAddedMonths;
                    // The per-day influence is weighted and then passed through the owner race's
                    // scaling, which receives whether the influence type to gain is a negative
                    // one.
                    float maxValue = TypeData.Dispatch_InfluenceToGainPerDay;
                    maxValue *= weightMultiplier;
                    maxValue = ParentNode.Owner.State.ScaleInfluenceShiftAccordingToCircumstances( TypeData.Dispatch_InfluenceTypeToGain.GetData().IsNegative, maxValue );
                    // Non-eternal dispatches multiply by 20 here. Eternal ones stay at the scaled
                    // per-day value, and their display multiplies by 20 instead.
                    if ( !TypeData.IsEternalDispatch )
                        maxValue *= 20f;
                    // For non-eternal dispatches the total is the scaled value times the months.
                    // Example: 0.5 per day at weight 2 gives 1, times 20 gives 20, and over 4.5
                    // months gives 90. For eternal dispatches the total equals the per-period
                    // value.
                    float totalValue = maxValue;
                    if ( !TypeData.IsEternalDispatch )
                        totalValue *= months;
                    // Nothing is shown when the scaled value is zero or below, or when the
                    // contract type names no influence type.
                    if ( maxValue > 0f && TypeData.Dispatch_InfluenceTypeToGain != InfluenceFactorType.None &&
                            !techAlreadyKnown )
                    {
                        // The eternal message multiplies by 20 at display time, so a scaled value
                        // of 1 is shown as "20". The message also includes the owner's current
                        // influence and the name of the influence range that value falls in.
                        if ( TypeData.IsEternalDispatch )
                            AddConsequence( TypeData.Dispatch_InfluenceTypeToGain.GetData().IsNegative ? ConsequenceType.DispatchInfluenceLost_Eternal : ConsequenceType.DispatchInfluenceGained_Eternal, DoPredictionOnly,
                                ( maxValue * 20f ).ToString( "0.###" ),
                                ParentNode.Owner.NamePlural, ParentNode.Owner.State.Influence.ToString(),
                                InfluenceRangeTypeData.GetRangeFor( ParentNode.Owner.State.Influence ).GetData().Name );
                        else
                            AddConsequence( TypeData.Dispatch_InfluenceTypeToGain.GetData().IsNegative ? ConsequenceType.DispatchInfluenceLost : ConsequenceType.DispatchInfluenceGained, DoPredictionOnly,
                                GetDispatchMonthsElapsedDuringThisSpecificContract().ToString( "#,##0" ),
                                maxValue.ToString( "0.###" ), totalValue.ToString( "#,##0" ),
                                ParentNode.Owner.State.Influence.ToString(), ParentNode.Owner.NamePlural, InfluenceRangeTypeData.GetRangeFor( ParentNode.Owner.State.Influence ).GetData().Name,
                                expectedAddedMonths.ToString()
                                );
                    }
                }
            }
        }

        // The hostile style takes precedence. When its multiplier is above zero, the friendly
        // branch below is not evaluated even if its own multiplier is set too.
        if ( TypeData.GainCreditHostileStyle > 0 )
        {
            // Zero unless a combat is running and earned credit, so a preview made outside combat
            // reports a gain of 0. Example: 40 credit earned at a multiplier of 2 gives 80.
            int value = 0;
            if ( World.Instance.CurrentCombat != null &&
                    World.Instance.CurrentCombat.CreditGainedInCombat > 0 )
                value = World.Instance.CurrentCombat.CreditGainedInCombat * TypeData.GainCreditHostileStyle;

            // The localized bonus text is built only for multipliers above 1. A multiplier of
            // exactly 1 passes an empty string.
            string bonusText =
                TypeData.GainCreditHostileStyle > 1 ?
                    string.Format( Language.Current.GetValue( "GainCreditAtMultiplierOfUsualRate" ), TypeData.GainCreditHostileStyle ) : "";
            // Credit is added to the world only on a real conclusion, while the consequence below
            // is recorded in both modes.
            if ( !DoPredictionOnly )
                World.Instance.Credit += value;

            AddConsequence( ConsequenceType.GainCreditHostileStyle, DoPredictionOnly,
                value.ToString(), bonusText );
        }
        else if ( TypeData.GainCreditFriendlyStyle > 0 )
        {
            // Same base calculation as the hostile branch: the combat's earned credit times the
            // friendly multiplier, or zero with no combat.
            int value = 0;
            if ( World.Instance.CurrentCombat != null &&
                    World.Instance.CurrentCombat.CreditGainedInCombat > 0 )
                value = World.Instance.CurrentCombat.CreditGainedInCombat * TypeData.GainCreditFriendlyStyle;

            // The bonus text follows the same rule as the hostile branch: only multipliers above 1
            // produce text.
            string bonusText =
                TypeData.GainCreditFriendlyStyle > 1 ?
                    string.Format( Language.Current.GetValue( "GainCreditAtMultiplierOfUsualRate" ), TypeData.GainCreditFriendlyStyle ) : "";
            // Winning before the scenario's turn limit doubles the value. Example: 40 credit at
            // multiplier 2 gives 80, and a win on turn 5 of a 10-turn limit makes it 160. A win on
            // the limit turn itself is not doubled.
            if ( ConclusionType == ContractConclusionType.Won &&
                    World.Instance.CurrentCombat != null &&
                    World.Instance.CurrentCombat.CurrentTurn < World.Instance.CurrentCombat.Scenario.GetData().MaxTurnsInBattleBeforeFail )
                value *= 2;//Doubled credits for doing it early!

            // The doubled figure is both paid out and reported, so the consequence shows the
            // amount actually added.
            if ( !DoPredictionOnly )
                World.Instance.Credit += value;

            AddConsequence( ConsequenceType.GainCreditFriendlyStyle, DoPredictionOnly,
                value.ToString(), bonusText );
        }

        // After a real combat, crop timers are reset for the races the lambda selects.
        if ( World.Instance.CurrentCombat != null && !DoPredictionOnly )
        {
            World.Instance.DoForRacesMeeting( null, ( race =>
            {
                // A race is skipped unless it owns the combat contract's node or lists that node
                // among its CurrentCombos. Selected races get a crop timer of 3 to 4 months.
                if ( race.TypeData.Type != World.Instance.CurrentCombat.RelatedContract.ParentNode.Owner.Type &&
                        !race.CurrentCombos.Contains( World.Instance.CurrentCombat.RelatedContract.ParentNode ) )
                    return;
                race.CropTimerMonthsMin = 3f;
                race.CropTimerMonthsMax = 4f;
            } ) );
        }

        // Only the first matching ship is consumed. The loop breaks after it, so duplicates of the
        // same type stay in the list. With no match, no consequence is added.
        if ( TypeData.ConsumesShipType != ShipType.None )
        {
            for ( int i = 0; i < World.Instance.OtherPlayerShips.Count; i++ )
            {
                // The preview reports the same first match but leaves the list unchanged.
                ShipType potential = World.Instance.OtherPlayerShips[i];

                if ( potential != TypeData.ConsumesShipType )
                    continue;

                // RemoveAt happens inside the loop, and the break that follows means the shifted
                // index is never used.
                if ( !DoPredictionOnly )
                    World.Instance.OtherPlayerShips.RemoveAt( i );

                AddConsequence( ConsequenceType.ConsumesShipType, DoPredictionOnly, potential.GetData().Name );
                break;
            }
        }

        // After a real combat, the battle's length is reported as the fast-forward span. This
        // branch only adds the consequence and does not change
        // RemainingMonthsToSuperFastForwardAfterContract.
        if ( !DoPredictionOnly && World.Instance.CurrentCombat != null )
        {
            // The day count from the combat is divided by 20 to get months. Example: 50 days give
            // 2.5 months, formatted with up to two decimal places.
            float realTimeOfCurrentBattle = World.Instance.CurrentCombat.GetDaysSpentInThisCombat();
            float realMonthsOfCurrentBattle = realTimeOfCurrentBattle / 20f;
            AddConsequence( ConsequenceType.NumberOfMonthsToSuperFastForward, DoPredictionOnly,
                realMonthsOfCurrentBattle.ToString( "0.##" ), Configuration.ToHoursAndMinutesString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( realMonthsOfCurrentBattle ) ) ) );
        }
        else if ( TypeData.NumberOfMonthsToSuperFastForwardAfterContractComplete > 0 &&
                GetIsNonCombatMission() )
        {
            // Non-combat missions with a configured span report it in both modes, and only a real
            // conclusion adds it to the world's remaining fast-forward months. Spans add up across
            // contracts rather than replacing each other.
            AddConsequence( ConsequenceType.NumberOfMonthsToSuperFastForward, DoPredictionOnly,
                TypeData.NumberOfMonthsToSuperFastForwardAfterContractComplete.ToString(), Configuration.ToHoursAndMinutesString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( TypeData.NumberOfMonthsToSuperFastForwardAfterContractComplete ) ) ) );
            if ( !DoPredictionOnly )
                World.Instance.RemainingMonthsToSuperFastForwardAfterContract += TypeData.NumberOfMonthsToSuperFastForwardAfterContractComplete;
        }

        // The won block charges costs, applies the effect chosen by base type, pays rewards and
        // adjusts influence and federation points. A real run ends by removing the contract from
        // its node.
        if ( ConclusionType == ContractConclusionType.Won )
        {
            // Costs are charged only on a win and only when positive. GetCreditCost is called
            // again for the display, the deduction and the check.
            if ( GetCreditCost() > 0 )
            {
                AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, GetCreditCost().ToString( "#,##0" ) );
                if ( !DoPredictionOnly )
                    World.Instance.Credit -= GetCreditCost();
            }

            // Voting proxies are taken from the contract's node, not from a world-wide pool.
            if ( GetCostInVotingProxies() > 0 )
            {
                AddConsequence( ConsequenceType.PeltianVotingProxiesCost, DoPredictionOnly, GetCostInVotingProxies().ToString( "#,##0" ) );
                if ( !DoPredictionOnly )
                    ParentNode.PeltianVotingProxies -= GetCostInVotingProxies();
            }

            // Leverage is taken from the warlord matching the contract category. A null warlord
            // skips the charge, and no consequence is added here in either case.
            if ( GetCostInLeverage() > 0 )
            {
                Alien warlord = ParentNode.GetWarlordForCategory( TypeData.Category );
                if ( warlord != null )
                    warlord.ShiftLeverage( -this.GetCostInLeverage(), DoPredictionOnly );
            }

            // Only a real win resets the client race's counter of months since a contract was done
            // for it.
            if ( !DoPredictionOnly && ClientRace != RaceType.None )
                ClientRace.GetData().State.MonthsSinceContractLastDoneForUs = 0;

            // The switch tests BaseType, so variant contract types that share a base type share
            // these effects.
            switch ( TypeData.BaseType )
            {
                // The date is stored as a float copy of the current solar month count, and only on
                // a real win.
                case ContractType.AttackScienceOutpostDefensiveArmadas:
                case ContractType.AttackManufacturingOutpostDefensiveArmadas:
                case ContractType.AttackMilitaryOutpostArmadas:
                    if ( !DoPredictionOnly )
                        this.ParentNode.LastDateSuccessfullyAttackedByPlayer = ( float )World.Instance.SolarMonths;
                    break;
                // The defence date is recorded only when the node is player-owned,
                // GetFirstAttackingFleet(false) finds no fleet and the game mode is not
                // Betrayal_EXP1.
                case ContractType.DefendOutpost:
                    if ( !DoPredictionOnly )
                    {
                        if ( ParentNode.GetIsPlayerOwned() &&
                                ParentNode.GetFirstAttackingFleet( false ) == null &&
                                World.Instance.GameMode != GameModeType.Betrayal_EXP1 )
                        {
                            this.ParentNode.LastDateSuccessfullyDefendedByPlayer = ( float )World.Instance.SolarMonths;
                        }
                    }
                    break;
                // Only the preview adds consequences here: 5 units for the planet and 1 for the
                // player. A real win of this type adds nothing in this switch.
                case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                    if ( DoPredictionOnly )
                    {
                        AddConsequence( ConsequenceType.PlanetGainedRawResources, DoPredictionOnly,
                            this.ParentNode.Name, 5.ToString(), this.RelatedResourceType.GetData().Name );
                        AddConsequence( ConsequenceType.PlayerGainedRawResources, DoPredictionOnly,
                            1.ToString(), this.RelatedResourceType.GetData().Name );
                    }
                    break;
                // Only the preview reports the fixed 6 units for the player.
                case ContractType.MineUncolonizedMoon_AtMyPlanet:
                    if ( DoPredictionOnly )
                    {
                        AddConsequence( ConsequenceType.PlayerGainedRawResources, DoPredictionOnly,
                 6.ToString(), this.RelatedResourceType.GetData().Name );
                    }
                    break;
                // In preview mode one RCI dispatch step is run with true for the positive
                // variants. The negative variants below pass false.
                case ContractType.RCIDispatch_Economy_Positive:
                case ContractType.RCIDispatch_Environment_Positive:
                case ContractType.RCIDispatch_Medical_Positive:
                case ContractType.RCIDispatch_PublicOrder_Positive:
                    if ( DoPredictionOnly )
                    {
                        Helper_DoRCIDispatchStep( 1, true, DoPredictionOnly );
                    }
                    break;
                case ContractType.RCIDispatch_Economy_Negative:
                case ContractType.RCIDispatch_Environment_Negative:
                case ContractType.RCIDispatch_Medical_Negative:
                case ContractType.RCIDispatch_PublicOrder_Negative:
                    if ( DoPredictionOnly )
                    {
                        Helper_DoRCIDispatchStep( 1, false, DoPredictionOnly );
                    }
                    break;
                // In preview mode one relations dispatch step is run. Nothing is run here on a
                // real win.
                case ContractType.AttitudeDispatch_Increase:
                case ContractType.AttitudeDispatch_Decrease:
                    if ( DoPredictionOnly )
                    {
                        Helper_DoRelationsDispatchStep( 1, DoPredictionOnly );
                    }
                    break;
                // Fixed shifts go to three places: +5 influence with the helping race, +6 with the
                // node owner, and +1 on the owner's attitude toward the helper. The same calls
                // serve preview and real runs.
                case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
                    this.RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.HelpedAttackOurEnemies, 5f, DoPredictionOnly );
                    this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AttacksAgainstOurShips, 6f, DoPredictionOnly );
                    this.ParentNode.Owner.State.ShiftAttitude( this.RelatedFirstRace, AttitudeFactorType.ShipKillOutsideWar, 1f, DoPredictionOnly );
                    break;
                // Attacking alone shifts only the node owner's influence, by the same 6.
                case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
                    this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AttacksAgainstOurShips, 6f, DoPredictionOnly );
                    break;
                // Hydral tech purchases cost a fixed price per ability, and only the four variants
                // below pick an ability category.
                case ContractType.BuyHydralTech:
                case ContractType.BuyHydralTech_Weapons:
                case ContractType.BuyHydralTech_Offensive:
                case ContractType.BuyHydralTech_Operations:
                case ContractType.BuyHydralTech_SpecialAbility:
                    // The starting price is replaced for every listed type: 5000 for the plain
                    // purchase, 12000 for weapons, 9000 for the other three. The plain purchase
                    // keeps category None.
                    int credits = 100000000;
                    PlayerFlagshipAbilityType category = PlayerFlagshipAbilityType.None;

                    switch ( TypeData.BaseType )
                    {
                        case ContractType.BuyHydralTech:
                            credits = 5000; break;
                        case ContractType.BuyHydralTech_Weapons:
                            credits = 12000; category = PlayerFlagshipAbilityType.DirectFireWeapon; break;
                        case ContractType.BuyHydralTech_Offensive:
                            credits = 9000; category = PlayerFlagshipAbilityType.Offensive; break;
                        case ContractType.BuyHydralTech_Operations:
                            credits = 9000; category = PlayerFlagshipAbilityType.Operations; break;
                        case ContractType.BuyHydralTech_SpecialAbility:
                            credits = 9000; category = PlayerFlagshipAbilityType.Specialty; break;
                    }
                    // RelatedNumber1 is the number of abilities asked for. The preview charges for
                    // all of them, while a real run charges only for those actually unlocked.
                    int intendedAbilities = RelatedNumber1;
                    if ( !DoPredictionOnly )
                    {
                        int actualAbilities = 0;

                        // Unlocking stops at the first attempt that returns None, so later
                        // attempts are not made. Each success adds one consequence naming the
                        // ability.
                        for ( int i = 0; i < RelatedNumber1; i++ )
                        {
                            ShipSystemType tech = World.Instance.UnlockRandomSpecialAbility( category, false );
                            if ( tech == ShipSystemType.None )
                                break; //could not unlock any more for some reason
                            actualAbilities++;
                            AddConsequence( ConsequenceType.SearchForHydralTechnology, DoPredictionOnly, tech.GetData().Name );
                        }

                        // Example: 3 weapon abilities asked for, but only 2 unlocked, gives 2 ×
                        // 12000 = 24000 deducted and reported.
                        int actualCost = actualAbilities * credits;
                        AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, actualCost.ToString() );
                        World.Instance.Credit -= actualCost;
                    }
                    else
                    {
                        // The preview reports the full price for the number asked, such as 3 ×
                        // 12000 = 36000, and passes the count rather than ability names.
                        int totalCost = intendedAbilities * credits;
                        AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, totalCost.ToString() );
                        AddConsequence( ConsequenceType.SearchForHydralTechnology, DoPredictionOnly, RelatedNumber1.ToString() );
                    }
                    break;
                // The helping race gains +5 influence. Every race the lambda visits whose type
                // data marks IsNotPiratical gets a +1 attitude shift for the destroyed base, and
                // the others return early.
                case ContractType.FindAndDestroyPirateBaseWithHelp:
                case ContractType.ActuallyAttackPirateBase:
                    this.RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.HelpingUsCleanUpPirateScum, 5f, DoPredictionOnly );
                    World.Instance.DoForRacesMeeting( null, ( race =>
                    {
                        if ( !race.TypeData.IsNotPiratical )
                            return;
                        race.ShiftAttitude( RaceType.None, AttitudeFactorType.DestroyedAPirateBase, 1f, DoPredictionOnly );
                    } ) );
                    // The preview names the base with generic localized text, because the real
                    // owner name is used only when concluding.
                    AddConsequence( ConsequenceType.PirateBaseDestroyed, DoPredictionOnly, DoPredictionOnly ? Language.Current.GetValue( "APirate" ) : this.ParentNode.Owner.Name );
                    if ( !DoPredictionOnly )
                        World.Instance.RemovePirateBaseOfRace( this.ParentNode.Owner.Type );
                    break;
                // Only the two ActualFight variants unlock anything, and only on a real win. A
                // real win of the plain search variants falls to the else branch and only reports
                // the count.
                case ContractType.SearchNearbyIceBeltForHydralTechnology:
                case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
                case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
                case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
                    if ( !DoPredictionOnly &&
                            ( TypeData.BaseType == ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology ||
                            TypeData.BaseType == ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology ) )
                    {
                        // The signal count is clamped so it never drops below zero after the
                        // decrement.
                        World.Instance.RemainingHydralTechSignals--;
                        if ( World.Instance.RemainingHydralTechSignals < 0 ) World.Instance.RemainingHydralTechSignals = 0;
                        // Two random abilities from any category are unlocked, each reported by
                        // name.
                        ShipSystemType tech = World.Instance.UnlockRandomSpecialAbility( PlayerFlagshipAbilityType.None, false );
                        AddConsequence( ConsequenceType.SearchForHydralTechnology, DoPredictionOnly, tech.GetData().Name );
                        tech = World.Instance.UnlockRandomSpecialAbility( PlayerFlagshipAbilityType.None, false );
                        AddConsequence( ConsequenceType.SearchForHydralTechnology, DoPredictionOnly, tech.GetData().Name );
                    }
                    else
                    {
                        // The count of 2 matches the two unlocks made by the ActualFight branch.
                        AddConsequence( ConsequenceType.SearchForHydralTechnology, DoPredictionOnly, 2.ToString() );
                    }
                    break;
                // The consequence names the node type and the receiving race. The +20 gift
                // influence with the receiver applies in both modes.
                case ContractType.GiftOutpost:
                    AddConsequence( ConsequenceType.GaveOutpost, DoPredictionOnly, ParentNode.TypeData.NonRaceSpecificName,
                        RelatedFirstRace.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The player flag is cleared before the owner switch, so the node no
                        // longer counts as player-owned once it belongs to the new race.
                        this.ParentNode.BaseIsPlayerOwned = false;
                        this.ParentNode.SwitchOwnerTo( RelatedFirstRace );
                    }
                    RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.Gifts, 20f, DoPredictionOnly );
                    break;
                // The node type's name is a format string, and the owner's name fills its
                // placeholder.
                case ContractType.CaptureScienceOutpost:
                case ContractType.CaptureManufacturingOutpost:
                    //This one is easy, we'll just change the is-player-owned flag!
                    AddConsequence( ConsequenceType.CapturedOutpost, DoPredictionOnly,
                        string.Format( ParentNode.TypeData.Name, ParentNode.Owner.Name ) );
                    if ( !DoPredictionOnly )
                    {
                        // In Betrayal_EXP1 capture hands the node to the player's race. In other
                        // modes the owner stays the same and only the player-owned flag is set.
                        if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 )
                            ParentNode.SwitchOwnerTo( World.Instance.PlayerRace );
                        else
                            ParentNode.BaseIsPlayerOwned = true;
                    }
                    break;
                // Destroying reuses the flag named for map AOE destruction. The node object itself
                // is not removed here.
                case ContractType.DestroyMilitaryOutpost:
                    //This one is pretty easy, we'll just disable it
                    AddConsequence( ConsequenceType.DestroyedOutpost, DoPredictionOnly,
                    string.Format( ParentNode.TypeData.Name, ParentNode.Owner.Name ) );
                    if ( !DoPredictionOnly )
                        ParentNode.HasBeenDestroyedByMetaMapAOE = true;
                    break;
                // The displayed count is the demonstrator stockpile rounded down, and a real win
                // then empties it to zero.
                case ContractType.Skylaxian_PacifyAFADemonstrators:
                    AddConsequence( ConsequenceType.AFADemonstratorsNeutralized, DoPredictionOnly, ParentNode.Name,
                        Mathf.FloorToInt( ParentNode.Stockpile[StockpileItemType.AntiFederationDemonstrators] ).ToString() );
                    if ( !DoPredictionOnly )
                        ParentNode.Stockpile[StockpileItemType.AntiFederationDemonstrators] = 0f;
                    break;
                // Both deprecated types are kept as empty cases and have no completion effect.
                case ContractType.RaidPlanetForShipDesign_DeprecatedDoNotRemove:
                    break;
                case ContractType.GiftShipDesign_DeprecatedDoNotRemove:
                    break;
                // Buying an informant only sets the node's informant flag on a real win.
                case ContractType.BuyInformant:
                    AddConsequence( ConsequenceType.BuyInformant, DoPredictionOnly, ParentNode.Name );
                    if ( !DoPredictionOnly )
                        ParentNode._hasPlayerInformant = true;
                    break;
                // Hiring and firing set the same race-level diplomat flag to true or false.
                case ContractType.HireDiplomat:
                    AddConsequence( ConsequenceType.HireDiplomat, DoPredictionOnly, ParentNode.Owner.NamePlural );
                    if ( !DoPredictionOnly )
                        ParentNode.Owner.State.HasPlayerDiplomat = true;
                    break;
                case ContractType.FireDiplomat:
                    AddConsequence( ConsequenceType.FireDiplomat, DoPredictionOnly, ParentNode.Owner.NamePlural );
                    if ( !DoPredictionOnly )
                        ParentNode.Owner.State.HasPlayerDiplomat = false;
                    break;
                // If the owner already knows the tech, the message is the piggyback one. Otherwise
                // it is the shared-research one, which uses the owner's singular name.
                case ContractType.CooperativeResearchTechnology:
                    if ( ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        AddConsequence( ConsequenceType.PiggybackResearch, DoPredictionOnly, ParentNode.Owner.NamePlural, RelatedTechType.GetData().Name );
                    else
                        AddConsequence( ConsequenceType.HelpResearch, DoPredictionOnly, ParentNode.Owner.Name, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The log entry is written only when the owner did not yet know the tech,
                        // and it is checked before UnlockTech below so the check still reflects
                        // the old state.
                        if ( !ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        {
                            // Despite its name, this variable holds a planet node. The action is
                            // logged on that planet's owner state, and with no compatible planet
                            // nothing is logged.
                            MetaMapNode race = ParentNode.Owner.State.GetMostCompatibleOwnedPlanet();
                            if ( race != null )
                            {
                                RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.TechnologyHasBeenResearchedWithPlayer );
                                action.RelatedTechType = RelatedTechType;
                                race.Owner.State.PassiveLogAction( action );
                            }
                        }
                        // The owner unlocks the tech in every real win. The player gains it only
                        // if not already held and its prerequisites are met, and hull and shield
                        // multipliers are then recalculated on RaceType.None's state.
                        ParentNode.Owner.State.UnlockTech( RelatedTechType );
                        if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) &&
                                RelatedTechType.GetData().GetDoesPlayerHavePrerequisites() )
                        {
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                    }
                    break;
                // Learning from a race gives the tech to the player only. The node owner's
                // research state is not changed.
                case ContractType.LearnTechnologyFromRace:
                    AddConsequence( ConsequenceType.PiggybackResearch, DoPredictionOnly, ParentNode.Owner.NamePlural, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                        if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) &&
                                RelatedTechType.GetData().GetDoesPlayerHavePrerequisites() )
                        {
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                    break;
                // Personal research also benefits only the player, under the same not-yet-held and
                // prerequisite rules.
                case ContractType.PersonalResearchTechnology_BlackMarket:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
                    AddConsequence( ConsequenceType.LoneResearch, DoPredictionOnly, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                        if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) &&
                                RelatedTechType.GetData().GetDoesPlayerHavePrerequisites() )
                        {
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                    break;
                // The consequence names the client race, and the client receives the tech. The log
                // entry still depends on whether the node owner had researched it.
                case ContractType.HelpResearchVaccine:
                    AddConsequence( ConsequenceType.HelpResearch, DoPredictionOnly, ClientRace.GetData().Name, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        if ( !ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        {
                            MetaMapNode race = ParentNode.Owner.State.GetMostCompatibleOwnedPlanet();
                            if ( race != null )
                            {
                                RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.TechnologyHasBeenResearchedWithPlayer );
                                action.RelatedTechType = RelatedTechType;
                                race.Owner.State.PassiveLogAction( action );
                            }
                        }
                        ClientRace.GetData().State.UnlockTech( RelatedTechType );
                        // Unlike the other research cases, the player receives this tech without a
                        // prerequisite check.
                        if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) )
                        {
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                    }
                    break;
                case ContractType.HireBioTerrorists:
                    if ( !DoPredictionOnly )
                    {
                        // The amount added is the current infected count, capped at 10. Example: 4
                        // infected gives a target of 4, and 25 infected gives 10.
                        float target = ParentNode.Stockpile[StockpileItemType.InfectedPopulation];
                        if ( target > 10f )
                            target = 10f;
                        float oldInfectedPopulation = ParentNode.Stockpile[StockpileItemType.InfectedPopulation];
                        ParentNode.IncreaseInfectedCount( target );
                        // This measures new minus old, the number newly infected.
                        int difference = Mathf.FloorToInt( ParentNode.Stockpile[StockpileItemType.InfectedPopulation] - oldInfectedPopulation );

                        // A real run reports the owner's name with the measured increase. The
                        // preview at the else branch reports the node name with a flat 10.
                        AddConsequence( ConsequenceType.HireBioTerrorists, DoPredictionOnly, ParentNode.Owner.Name,
                        difference.ToString() );
                    }
                    else
                    {
                        AddConsequence( ConsequenceType.HireBioTerrorists, DoPredictionOnly, ParentNode.Name, 10.ToString() );
                    }
                    break;
                case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
                    // The chance is a whole-number percentage. The reduction's duration is its
                    // amount divided by the monthly decay, rounded up: 25 at 10 per month gives
                    // 2.5, then 3 months. The float cast keeps integer division from truncating
                    // first.
                    int chanceOfSuccess = ParentNode.Owner.State.GetCurrentChanceOfFallingForFalseEvidenceOfConspiracies();
                    int amountOfNewReduction = ParentNode.Owner.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt;
                    int monthsDurationOfNewReduction = Mathf.CeilToInt( ( float )amountOfNewReduction / ParentNode.Owner.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies );
                    if ( !DoPredictionOnly )
                    {
                        // The attempt fails when the roll is greater than the chance. With a
                        // chance of 60 and rolls from 0 to 99, rolls of 61 and above fail.
                        if ( Configuration.PermanentRandom.Next( 0, 100 ) > chanceOfSuccess )
                        {
                            AddConsequence( ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Failure, DoPredictionOnly );
                            // Failure costs 5 influence with both the node owner and the related
                            // race. Success instead raises the owner's suspicion toward the
                            // related race by 30.
                            ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, 5f, DoPredictionOnly );
                            this.RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, 5f, DoPredictionOnly );
                        }
                        else
                        {
                            AddConsequence( ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Success, DoPredictionOnly );
                            ParentNode.Owner.State.ShiftAttitude( this.RelatedFirstRace, AttitudeFactorType.SuspicionOfConspiracy, 30f, DoPredictionOnly );
                        }
                        // The resistance increase applies after every real attempt, success or
                        // failure.
                        ParentNode.Owner.State.ReducedChanceOfFallingForFalseEvidenceOfConspiracies += amountOfNewReduction;
                    }
                    else
                    {
                        AddConsequence( ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy, DoPredictionOnly, chanceOfSuccess.ToString() );
                    }
                    // The new resistance amount and its months are reported in both modes.
                    AddConsequence( ConsequenceType.ResistanceToFurtherFalseEvidenceOfInternationalConspiracy, DoPredictionOnly, amountOfNewReduction.ToString(), monthsDurationOfNewReduction.ToString() );
                    break;
                case ContractType.DefendPlanetFromSplinterFaction:
                    // The contract acts only while the node's current event matches the event type
                    // the contract requires, and a real win ends that event by zeroing its
                    // remaining months.
                    if ( ParentNode.CurrentEvent != null &&
                            ParentNode.CurrentEvent.Type == TypeData.RequiresEventType )
                    {
                        AddConsequence( ConsequenceType.DefendPlanetFromSplinterFaction, DoPredictionOnly );
                        if ( !DoPredictionOnly )
                            ParentNode.CurrentEvent.CurrentEventRemainingMonths = 0;
                    }
                    break;
                // Every listed federation-joining type has the same effect: the node owner joins
                // the federation.
                case ContractType.Skylaxian_VoteToJoinExistingFederation:
                case ContractType.Burlust_ConvinceToJoinStrongFederation:
                case ContractType.Burlust_PressureToJoinFederation:
                case ContractType.Skylaxian_PressureToJoinFederationDueToOverwhelmingAttacks:
                case ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder:
                case ContractType.Acutian_JoinFederationDueToDesperateEconomy:
                case ContractType.Andor_JoinFederationDueToDesperateEnvironmental:
                case ContractType.Evuck_JoinFederationDueToDesperateMedical:
                case ContractType.Evuck_InviteIntoFederationWhenMilitarilySupreme:
                case ContractType.Acutian_InviteIntoFederationWhenMilitarilySupreme:
                case ContractType.Boarine_InviteIntoFederationWhenMilitarilySupreme:
                case ContractType.Skylaxian_InviteIntoFederationWhenMilitarilySupreme:
                case ContractType.Andor_InviteIntoFederationWhenMilitarilySupreme:
                case ContractType.Peltian_InviteIntoFederationWhenMilitarilySupreme:
                    AddConsequence( ConsequenceType.JoinFederation, DoPredictionOnly, ParentNode.Owner.Name );
                    if ( !DoPredictionOnly )
                        ParentNode.Owner.State.JoinFederation();
                    break;
                case ContractType.Skylaxian_AttackAnotherRace:
                    // The consequence is added only when a target race is set, while the real-run
                    // steps below run regardless.
                    if ( RelatedFirstRace != RaceType.None )
                        AddConsequence( ConsequenceType.AttackAnotherRace, DoPredictionOnly, ParentNode.Owner.Name, RelatedFirstRace.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The oldest military action, at index 0, is ended repeatedly until fewer
                        // than 2 remain. If EndAction returns false the loop stops, so the count
                        // may still be 2 or more.
                        while ( ParentNode.Owner.State.CurrentMilitaryActions.Count >= 2 )
                        {
                            if ( !ParentNode.Owner.State.EndAction( 0, true, false ) )
                                break;
                        }
                        // The new attack is added only if the cap was actually reached below 2.
                        // The truce month toward the target is cleared first, and the forced-war
                        // month is then stamped.
                        if ( ParentNode.Owner.State.CurrentMilitaryActions.Count < 2 )
                        {
                            this.ParentNode.Owner.State.MonthTruceStartedTowardsRace[RelatedFirstRace] = 0f;
                            RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.Attack_HydralRequest );
                            ParentNode.Owner.State.TryToAddNewAction( action, RelatedFirstRace );
                            this.ParentNode.Owner.State.MonthForcedWarStartedTowardsRace[RelatedFirstRace] = ( float )World.Instance.SolarMonths;
                        }
                    }
                    break;
                case ContractType.Skylaxian_StopAttacking:
                    AddConsequence( ConsequenceType.StopAttacking, DoPredictionOnly, ParentNode.Owner.Name, RelatedFirstRace.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The forced-war start is cleared before the loops end the matching
                        // attacks.
                        this.ParentNode.Owner.State.MonthForcedWarStartedTowardsRace[RelatedFirstRace] = 0f;
                        // Military attack actions aimed at nodes owned by the related race are
                        // ended. When EndAction reports a removal, i is stepped back so the action
                        // that slid into slot i is not skipped.
                        for ( int i = 0; i < ParentNode.Owner.State.CurrentMilitaryActions.Count; i++ )
                        {
                            RaceAction action = ParentNode.Owner.State.CurrentMilitaryActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode == null ||
                                    action.TargetNode.Owner.Type != RelatedFirstRace )
                                continue;
                            if ( ParentNode.Owner.State.EndAction( i, true ) )
                                i--;
                        }
                        // The same scan is run over peaceable actions, passing false as the second
                        // argument of EndAction.
                        for ( int i = 0; i < ParentNode.Owner.State.CurrentPeaceableActions.Count; i++ )
                        {
                            RaceAction action = ParentNode.Owner.State.CurrentPeaceableActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode == null ||
                                    action.TargetNode.Owner.Type != RelatedFirstRace )
                                continue;
                            if ( ParentNode.Owner.State.EndAction( i, false ) )
                                i--;
                        }
                        // The truce start is stamped with the current solar month after all
                        // matching attacks have been ended.
                        ParentNode.Owner.State.MonthTruceStartedTowardsRace[RelatedFirstRace] = ( float )World.Instance.SolarMonths;
                    }
                    // The related race gains 20 influence in both modes.
                    RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.TheGreatPeacebroker, 20f, DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_DestroyPirateBase:
                    // Eligible armadas have a base power of at least 1 and are not in transit.
                    // With none, the whole case does nothing, pirate base removal included.
                    List<Armada> eligibleTargets = new List<Armada>();
                    ParentNode.Owner.State.DoForArmadas( delegate( Armada potentialArmada )
                    {
                        if ( potentialArmada.BasePowerLevel < 1 ) return;
                        if ( potentialArmada.IsInTransit ) return;
                        eligibleTargets.Add( potentialArmada );
                    } );
                    if ( eligibleTargets.Count > 0 )
                    {
                        if ( !DoPredictionOnly )
                        {
                            // One eligible armada picked at random loses 10 power. The preview
                            // reports the loss without choosing an armada.
                            Armada target = eligibleTargets[Configuration.PermanentRandom.Next( 0, eligibleTargets.Count )];
                            target.LosePower( 10 );
                        }
                        AddConsequence( ConsequenceType.LostShip, DoPredictionOnly, ParentNode.Owner.Name, "" );
                        // A random pirate base is removed and the statistic recorded on a real
                        // win. The preview reports a destroyed base without naming its race.
                        if ( World.Instance.PirateBases.Count > 0 )
                        {
                            if ( !DoPredictionOnly )
                            {
                                int baseIndexToKill = Configuration.PermanentRandom.Next( 0, World.Instance.PirateBases.Count );
                                AddConsequence( ConsequenceType.PirateBaseDestroyed, DoPredictionOnly, World.Instance.PirateBases[baseIndexToKill].Race.GetData().Name );
                                World.Instance.PirateBases.RemoveAt( baseIndexToKill );
                                StatisticSet.RecordPirateBaseDestroyed();
                            }
                            else
                                AddConsequence( ConsequenceType.PirateBaseDestroyed, DoPredictionOnly );
                        }
                    }
                    break;
                case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
                    // Convincing another race adds the join consequence and 30 influence with that
                    // race. All three steps need a target race to be set.
                    if ( RelatedFirstRace != RaceType.None )
                    {
                        AddConsequence( ConsequenceType.JoinFederation, DoPredictionOnly, RelatedFirstRace.GetData().Name );
                        if ( !DoPredictionOnly )
                            RelatedFirstRace.GetData().State.JoinFederation();
                        RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.BenevolentDiplomacy, 30f, DoPredictionOnly );
                    }
                    break;
                case ContractType.Skylaxian_SenatorialElectionRecall:
                    AddConsequence( ConsequenceType.SenatorialElectionRecall, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        // The election runs before the political check, so the check sees the new
                        // election results.
                        ParentNode.Owner.State.DoSkylaxianElection();
                        ParentNode.Owner.State.CheckForPoliticalChanges();
                    }
                    break;
                case ContractType.Skylaxian_AccelerateWarshipMobilization:
                    AddConsequence( ConsequenceType.AccelerateWarshipMobilization, DoPredictionOnly, ParentNode.Owner.Name, ParentNode.Name );
                    // Thirty months are added to the existing doubled-construction time rather
                    // than replacing it. The reaction helper runs in both modes.
                    if ( !DoPredictionOnly )
                        ParentNode.HasDoubledShipConstructionRateForXMonths += 30;
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                // The trend change for the named RCI bar is applied through the preview flag, then
                // the reaction helper is checked.
                case ContractType.Skylaxian_PrioritizeTheEnvironment:
                    ParentNode.ImmediatelyChangeRCITrend( RCIBarType.Environmental, true, DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_Industrialize:
                    ParentNode.ImmediatelyChangeRCITrend( RCIBarType.Economic, true, DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_InvestInMedicine:
                    ParentNode.ImmediatelyChangeRCITrend( RCIBarType.Medical, true, DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_CrackDownOnCrime:
                    ParentNode.ImmediatelyChangeRCITrend( RCIBarType.PublicOrder, true, DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                // Tax breaks change the economic trend and shift three values: +50 economic, -40
                // environmental and -40 medical.
                case ContractType.Skylaxian_HugeTaxBreaks:
                    ParentNode.ImmediatelyChangeRCITrend( RCIBarType.Economic, true, DoPredictionOnly );
                    ParentNode.ShiftRCIValue( RCIBarType.Economic, 50f, DoPredictionOnly );
                    ParentNode.ShiftRCIValue( RCIBarType.Environmental, -40f, DoPredictionOnly );
                    ParentNode.ShiftRCIValue( RCIBarType.Medical, -40f, DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_ShareTechWithOtherRace:
                    // The tech goes to the related race, and the log entry names the client race
                    // as the giver. Attitude +2 and influence +1 with the receiver apply in both
                    // modes.
                    AddConsequence( ConsequenceType.ShareTechWithOtherRace, DoPredictionOnly, ParentNode.Owner.Name, RelatedFirstRace.GetData().Name, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        RelatedFirstRace.GetData().State.UnlockTech( RelatedTechType );
                        MetaMapNode race = RelatedFirstRace.GetData().State.GetMostCompatibleOwnedPlanet();
                        if ( race != null )
                        {
                            RaceAction action = RaceAction.Create( RelatedFirstRace.GetData().State, RaceActionType.TechnologyHasBeenGifted );
                            action.RelatedTechType = RelatedTechType;
                            action.RelatedRaceType = ClientRace;
                            race.Owner.State.PassiveLogAction( action );
                        }
                    }
                    RelatedFirstRace.GetData().State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.GratefulForTechnology, 2f, DoPredictionOnly );
                    RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.TradeBroker, 1f, DoPredictionOnly );
                    break;
                case ContractType.Burlust_BlackmailPrimaryWarlord:
                case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
                case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
                    // The warlord for this category gains leverage equal to the evidence's
                    // blackmail value. A real run then spends one evidence item.
                    ParentNode.GetWarlordForCategory( TypeData.Category ).ShiftLeverage( RelatedEvidenceType.GetData().BlackmailValue, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.PlayerEvidenceItems[RelatedEvidenceType]--;
                    }
                    break;
                case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
                case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
                case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
                    // The evidence's own handler applies the result of turning it in to this
                    // category's warlord, and a real run then spends one item.
                    RelatedEvidenceType.GetData().DoResultOfTurningInEvidence( ParentNode.GetWarlordForCategory( TypeData.Category ), ParentNode, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.PlayerEvidenceItems[RelatedEvidenceType]--;
                    }
                    break;
                case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
                case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
                    // The category warlord's leverage is read and given to the prime warlord
                    // before ClearLeverage zeroes it. Swapping the two lines would transfer
                    // nothing.
                    ParentNode.GetPrimeBurlustWarlord().ShiftLeverage( ParentNode.GetWarlordForCategory( TypeData.Category ).Leverage, DoPredictionOnly );
                    ParentNode.GetWarlordForCategory( TypeData.Category ).ClearLeverage( DoPredictionOnly );
                    break;
                case ContractType.HelpConstructAcutianIndustrialBuilding:
                    if ( !DoPredictionOnly )
                    {
                        // The node named by RelatedNodeID receives the building. When it is not
                        // found, a real run does nothing.
                        MetaMapNode race = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                        if ( race != null )
                        {
                            List<NodeBuildingType> eligibles = new List<NodeBuildingType>();
                            // Candidates are every building type from SolarShield up to Length
                            // whose Acutian industry matches this contract's. One is picked at
                            // random and its count on the node raised by one.
                            for ( NodeBuildingType type = NodeBuildingType.SolarShield; type < NodeBuildingType.Length; type++ )
                                if ( type.GetData().RelatedAcutianIndustry == this.RelatedAcutianIndustry )
                                    eligibles.Add( type );
                            int chosenIndex = Configuration.PermanentRandom.Next( 0, eligibles.Count );
                            AddConsequence( ConsequenceType.BuiltBuilding, DoPredictionOnly,
                                race.Name, eligibles[chosenIndex].GetData().Name );
                            race.Buildings[eligibles[chosenIndex]]++;
                            // Per-cycle values and hull and shield multipliers are recalculated
                            // after the count changes, so the new building takes effect at once.
                            race.Owner.State.RecalculatePreCyclePerCycleStuff();
                            race.Owner.State.RecalculateHullAndShieldMultipliers();
                        }
                    }
                    else
                    {
                        // The preview cannot name the random building, so it names the industry
                        // through the localization key built from the industry value.
                        AddConsequence( ConsequenceType.BuiltBuilding, DoPredictionOnly,
                            Language.Current.GetValue( "AcutianIndustryType_" + RelatedAcutianIndustry ) );
                    }
                    break;
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.PropertyDevelopment_PlayerOwned:
                    AddConsequence( ConsequenceType.BuiltBuilding, DoPredictionOnly,
                        ParentNode.Name, RelatedBuildingType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The building count goes up by one and that building's partial dispatch
                        // progress is reset to zero, so the next development starts fresh.
                        ++ParentNode.Buildings[RelatedBuildingType];
                        ParentNode.PartialConstructionDispatchProgress[RelatedBuildingType] = 0f;
                        ParentNode.Owner.State.RecalculatePreCyclePerCycleStuff();
                        ParentNode.Owner.State.RecalculateHullAndShieldMultipliers();
                    }
                    break;
                case ContractType.HireSaboteurs:
                    AddConsequence( ConsequenceType.HireSaboteurs, DoPredictionOnly,
                        RelatedBuildingType.GetData().Name, RelatedBuildingType.GetData().Description );
                    // The sabotage target is the contract's related building type, and its
                    // description appears in the consequence.
                    if ( !DoPredictionOnly )
                        ParentNode.LoseBuildingToSabotage( RelatedBuildingType );
                    break;
                case ContractType.InciteResistance:
                    // Expatriates and refugees of the related race together become resistance
                    // fighters. Example: 3 plus 5 gives 8, which is also the influence shift with
                    // the node owner.
                    int raisedResistanceFighters = ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Expatriate] +
                                               ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Refugee];
                    AddConsequence( ConsequenceType.InciteResistance, DoPredictionOnly, raisedResistanceFighters.ToString() );
                    ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AidedAResistanceAgainstUs, raisedResistanceFighters, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        // Both source groups are zeroed and the same total added to fighters, so
                        // the minority total is unchanged.
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Expatriate] = 0;
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Refugee] = 0;
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.ResistanceFighter] += raisedResistanceFighters;
                    }
                    break;
                case ContractType.PrisonBreak:
                    // The variable declared in the previous case is reused. All prisoners of the
                    // related race become fighters, with the same influence shift.
                    raisedResistanceFighters = ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Prisoner];
                    AddConsequence( ConsequenceType.PrisonBreak, DoPredictionOnly, raisedResistanceFighters.ToString() );
                    ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AidedAResistanceAgainstUs, raisedResistanceFighters, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.Prisoner] = 0;
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.ResistanceFighter] += raisedResistanceFighters;
                    }
                    break;
                case ContractType.RepairOutpost:
                    AddConsequence( ConsequenceType.RepairOutpost, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                    {
                        // A repaired outpost stops being derelict and becomes player-owned on a
                        // real win.
                        ParentNode.IsDerelict = false;
                        ParentNode.BaseIsPlayerOwned = true;
                    }
                    break;
                case ContractType.HireSaboteursAgainstMoonColony:
                    // Only a node with at least one colonized moon for that resource loses one.
                    // With none, nothing is reported.
                    if ( ParentNode.ColonizedMoonsForResources[RelatedResourceType] > 0 )
                    {
                        AddConsequence( ConsequenceType.HireSaboteursAgainstMoonColony, DoPredictionOnly, RelatedResourceType.GetData().Name );
                        if ( !DoPredictionOnly )
                            ParentNode.ColonizedMoonsForResources[RelatedResourceType]--;
                    }
                    break;
                case ContractType.Skylaxian_ColonizeMoon:
                    // Colonizing needs at least one whole uncolonized moon in the node's
                    // stockpile. The reaction helper runs even when no moon was available.
                    if ( ParentNode.Stockpile[StockpileItemType.UncolonizedMoons] >= 1f )
                        ParentNode.DoColonizeMoon( DoPredictionOnly );
                    Helper_CheckForHiveQueenOrEvuckCouncilReaction( DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_BrokerTradeRoute:
                    MetaMapNode partner = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    // Returning before the consequence means a missing partner node leaves no
                    // trace in the results.
                    if ( partner == null )
                        break; //SHOULDN'T ever happen if the contract was accepted

                    PlanetRawResourceType fromPartner;
                    PlanetRawResourceType fromThis;

                    // GetMayFormTradeRouteWith also chooses which resource each side sends. If it
                    // refuses, the case ends without a consequence.
                    if ( !ParentNode.GetMayFormTradeRouteWith( partner, out fromPartner, out fromThis ) )
                        break;

                    AddConsequence( ConsequenceType.BrokerTradeRoute, DoPredictionOnly,
                        ParentNode.Name, fromThis.GetData().Name, partner.Name, fromPartner.GetData().Name
                        );
                    if ( !DoPredictionOnly )
                        World.Instance.TradeRoutes.Add( TradeRoute.Create( ParentNode, fromThis, partner, fromPartner ) );

                    break;
                case ContractType.Skylaxian_BreakOffTradeRoute:
                    MetaMapNode breakOffPartner = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( breakOffPartner == null )
                        break; //SHOULDN'T ever happen if the contract was accepted

                    AddConsequence( ConsequenceType.BreakOffTradeRoute, DoPredictionOnly,
                        ParentNode.Name, breakOffPartner.Name );
                    // Routes are changed only on a real win. The consequence is reported in both
                    // modes.
                    if ( !DoPredictionOnly )
                        ParentNode.DoForTradeRoutes( ( route, otherPlanet, incoming, outgoing ) =>
                        {
                            // Only routes whose origin is the partner pass this check. For these,
                            // the two lines below make the partner the parent and this node the
                            // client.
                            if ( route.OriginPlanet != breakOffPartner )
                                return ProcessorDelegateReturnType.Continue;
                            MetaMapNode shouldBeParent = route.OriginPlanet == ParentNode ? ParentNode : breakOffPartner;
                            MetaMapNode shouldBeClient = route.OriginPlanet == ParentNode ? breakOffPartner : ParentNode;

                            // The parent's owner unlocks the contract's related tech for each
                            // route broken.
                            shouldBeParent.Owner.State.UnlockTech( RelatedTechType );

                            // The parent's owner always logs the successful break-off. The
                            // client's owner logs its own entry only when both owner races are
                            // spacefaring.
                            RaceAction action = RaceAction.Create( shouldBeParent.Owner.State, RaceActionType.TradeRouteBrokeOffSuccessfully );
                            action.TargetNode = shouldBeClient;
                            shouldBeParent.Owner.State.PassiveLogAction( action );

                            if ( shouldBeClient.Owner.State.IsSpacefaring &&
                                    shouldBeParent.Owner.State.IsSpacefaring )
                            {
                                action = RaceAction.Create( shouldBeClient.Owner.State, RaceActionType.TradeRouteBrokeOffFromSkylaxianContract );
                                action.TargetNode = shouldBeParent;
                                shouldBeClient.Owner.State.PassiveLogAction( action );
                            }

                            RaceAction oneTimeOrigin = RaceAction.Create( shouldBeParent.Owner.State, RaceActionType.TradeRouteBrokeOffSensitiveInfo );
                            oneTimeOrigin.TargetNode = shouldBeClient;
                            oneTimeOrigin.RelatedRaceType = shouldBeClient.Owner.Type;
                            // A one-time record of the sensitive information is logged for the
                            // partner's owner, naming ParentNode and its race.
                            shouldBeParent.Owner.State.PassiveLogAction( oneTimeOrigin );

                            // Returning Continue lets DoForTradeRoutes go on to the node's
                            // remaining routes.
                            World.Instance.TradeRoutes.Remove( route );
                            World.Instance.TradeRoutes.Remove( route );

                            World.Instance.TradeRoutes.Remove( route );
                            return ProcessorDelegateReturnType.Continue;
                        } );

                    break;
                case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
                    MetaMapNode tariffTarget = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( tariffTarget == null )
                        break; //SHOULDN'T ever happen if the contract was accepted

                    // The Contains test keeps each tariffed ID in the list at most once. An
                    // existing tariff adds no consequence.
                    if ( !ParentNode.TariffedPlanetIDs.Contains( tariffTarget.PrimaryKeyID ) )
                    {
                        AddConsequence( ConsequenceType.ImposeTariffAgainstPlanet, DoPredictionOnly,
                            ParentNode.Name, tariffTarget.Name );
                        if ( !DoPredictionOnly )
                            ParentNode.TariffedPlanetIDs.Add( tariffTarget.PrimaryKeyID );
                    }
                    break;
                case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
                    MetaMapNode eliminateTariffTarget = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( eliminateTariffTarget == null )
                        break; //SHOULDN'T ever happen if the contract was accepted

                    // A tariff is removed and reported only if it is present.
                    if ( ParentNode.TariffedPlanetIDs.Contains( eliminateTariffTarget.PrimaryKeyID ) )
                    {
                        AddConsequence( ConsequenceType.EliminateTariffAgainstPlanet, DoPredictionOnly,
                            ParentNode.Name, eliminateTariffTarget.Name );
                        if ( !DoPredictionOnly )
                            ParentNode.TariffedPlanetIDs.Remove( eliminateTariffTarget.PrimaryKeyID );
                    }
                    break;
                case ContractType.Skylaxian_CreateFederationWithOtherRace:
                    // A two-member federation of the node owner and the related race is formed
                    // through the shared formation logic.
                    if ( this.RelatedFirstRace != RaceType.None )
                    {
                        List<RaceState> members = new List<RaceState>();
                        members.Add( ParentNode.Owner.State );
                        members.Add( RelatedFirstRace.GetData().State );
                        World.Instance.DoFederationFormationLogic( members, DoPredictionOnly );
                    }
                    break;
                case ContractType.Burlust_CreateStrongFederation:
                    List<RaceState> members2 = new List<RaceState>();
                    members2.Add( ParentNode.Owner.State );
                    // The node owner is joined by Acutians and Boarines, each only if still alive.
                    if ( RaceType.Acutian.GetData().State.GetIsStillAlive() )
                        members2.Add( RaceType.Acutian.GetData().State );
                    if ( RaceType.Boarine.GetData().State.GetIsStillAlive() )
                        members2.Add( RaceType.Boarine.GetData().State );

                    World.Instance.DoFederationFormationLogic( members2, DoPredictionOnly );
                    break;
                case ContractType.Peltian_CreateFederationForSafety:
                    List<RaceState> members3 = new List<RaceState>();
                    members3.Add( ParentNode.Owner.State );
                    // Andor and Skylaxian join only if alive and if attitude is at least 90 both
                    // ways with the node owner.
                    if ( RaceType.Andor.GetData().State.GetIsStillAlive() &&
                            ParentNode.Owner.State.GetAttitude( RaceType.Andor ) >= 90f &&
                            RaceType.Andor.GetData().State.GetAttitude( ParentNode.Owner.Type ) >= 90f )
                        members3.Add( RaceType.Andor.GetData().State );
                    if ( RaceType.Skylaxian.GetData().State.GetIsStillAlive() &&
                            ParentNode.Owner.State.GetAttitude( RaceType.Skylaxian ) >= 90f &&
                            RaceType.Skylaxian.GetData().State.GetAttitude( ParentNode.Owner.Type ) >= 90f )
                        members3.Add( RaceType.Skylaxian.GetData().State );

                    World.Instance.DoFederationFormationLogic( members3, DoPredictionOnly );
                    break;
                case ContractType.Skylaxian_InvestInInfrastructure:
                    // Nothing happens while an extra construction project is still running. A new
                    // one starts only once its remaining months are zero or less.
                    if ( ParentNode.ExtraConstructionProjectMonthsRemaining <= 0f )
                    {
                        if ( !DoPredictionOnly )
                        {
                            // The project is a random buildable building. If None is returned, the
                            // consequence is still added but no months are set.
                            ParentNode.ExtraConstructionProjectType = ParentNode.GetRandomBuildableBuilding( true );
                            AddConsequence( ConsequenceType.InvestInInfrastructure, DoPredictionOnly,
                                ParentNode.Name, ParentNode.ExtraConstructionProjectType.GetData().Name );
                            if ( ParentNode.ExtraConstructionProjectType != NodeBuildingType.None )
                            {
                                // The AI build time is divided by 0.1, so 3 months becomes about
                                // 30 months. The same figure is stored as the total, for measuring
                                // progress.
                                ParentNode.ExtraConstructionProjectMonthsRemaining = ParentNode.ExtraConstructionProjectType.GetData().MonthsToBuild_AI / 0.1f;
                                ParentNode.ExtraConstructionProjectTotalMonthsRequired = ParentNode.ExtraConstructionProjectMonthsRemaining;
                            }
                        }
                        else
                        {
                            AddConsequence( ConsequenceType.InvestInInfrastructure, DoPredictionOnly,
                                ParentNode.Name );
                        }
                    }
                    break;
                case ContractType.Skylaxian_DenounceRace:
                    {
                        // Denouncing acts only if the client already dislikes the target. A zero
                        // or positive attitude does nothing.
                        float existingAttitude = ClientRace.GetData().State.GetAttitude( RelatedFirstRace );
                        if ( existingAttitude < 0f )
                        {
                            // Example: an attitude of -50 becomes 37.5, capped at 30. Political
                            // gain is half of that, 15.
                            existingAttitude *= -0.75f;
                            if ( existingAttitude > 30f )
                                existingAttitude = 30f;
                            float politicalInfluenceGained = existingAttitude * 0.5f;
                            // The penalty is a fifth of the client's influence, capped at 80,
                            // minus the political gain. With influence 200 that gives 40 - 15 =
                            // 25. A result of zero or less is skipped.
                            float disillusionmentPenalty = ClientRace.GetData().State.Influence * 0.2f;
                            if ( disillusionmentPenalty > 80f )
                                disillusionmentPenalty = 80f;
                            disillusionmentPenalty -= politicalInfluenceGained;

                            ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, politicalInfluenceGained, DoPredictionOnly );
                            if ( disillusionmentPenalty > 0f )
                                ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.Disillusionment, disillusionmentPenalty, DoPredictionOnly );
                            // Every other living race that does not dislike the client hears the
                            // rumour and shifts its attitude toward the target by the capped
                            // amount. The client and the target themselves are excluded.
                            for ( int i = 0; i < World.Instance.Races.Count; i++ )
                            {
                                RaceState potentialRace = World.Instance.Races[i];
                                if ( !potentialRace.GetIsStillAlive() ||
                                        potentialRace.TypeData.Type == ClientRace ||
                                        potentialRace.TypeData.Type == RelatedFirstRace )
                                    continue;
                                if ( potentialRace.GetAttitude( ClientRace ) < 0f )
                                    continue;
                                potentialRace.ShiftAttitude( RelatedFirstRace, AttitudeFactorType.HeardRumorsNegative, existingAttitude, DoPredictionOnly );
                            }
                        }
                    }
                    break;
                case ContractType.Skylaxian_LaudRace:
                    {
                        // Lauding is the mirror case and acts only when the client's attitude is
                        // positive.
                        float existingAttitude = ClientRace.GetData().State.GetAttitude( RelatedFirstRace );
                        if ( existingAttitude > 0f )
                        {
                            // Example: an attitude of 20 becomes 15, giving a political gain of
                            // 7.5. With influence 30 the penalty is 6 - 7.5, below zero, so no
                            // penalty is applied.
                            existingAttitude *= 0.75f;
                            if ( existingAttitude > 30f )
                                existingAttitude = 30f;
                            float politicalInfluenceGained = existingAttitude * 0.5f;
                            float disillusionmentPenalty = ClientRace.GetData().State.Influence * 0.2f;
                            if ( disillusionmentPenalty > 80f )
                                disillusionmentPenalty = 80f;
                            disillusionmentPenalty -= politicalInfluenceGained;

                            ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, politicalInfluenceGained, DoPredictionOnly );
                            if ( disillusionmentPenalty > 0f )
                                ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.Disillusionment, disillusionmentPenalty, DoPredictionOnly );
                            // The same bystander rule as denouncing, with a positive rumour.
                            for ( int i = 0; i < World.Instance.Races.Count; i++ )
                            {
                                RaceState potentialRace = World.Instance.Races[i];
                                if ( !potentialRace.GetIsStillAlive() ||
                                        potentialRace.TypeData.Type == ClientRace ||
                                        potentialRace.TypeData.Type == RelatedFirstRace )
                                    continue;
                                if ( potentialRace.GetAttitude( ClientRace ) < 0f )
                                    continue;
                                potentialRace.ShiftAttitude( RelatedFirstRace, AttitudeFactorType.HeardRumorsPositive, existingAttitude, DoPredictionOnly );
                            }
                        }
                    }
                    break;
                case ContractType.RaidTraderConvoy:
                    // A convoy raid always yields 800 units of the related resource. Influence
                    // from thieving against the node owner uses weight 0.25 and passes false.
                    int amount = 800;
                    AddConsequence( ConsequenceType.RaidTraderConvoy, DoPredictionOnly, amount.ToString(), RelatedResourceType.GetData().Name );
                    if ( !DoPredictionOnly )
                        World.Instance.PlayerResourceCargo[RelatedResourceType] += amount;
                    DoInfluenceFromThieving( ParentNode.Owner.Type, 0.25f, false, DoPredictionOnly );
                    break;
                case ContractType.GiftRawResources:
                    // The gift is capped by the player's cargo, so a request for 500 with 300 held
                    // gives 300.
                    int amountToTransfer = RelatedNumber1;
                    if ( World.Instance.PlayerResourceCargo[RelatedResourceType] < amountToTransfer )
                        amountToTransfer = World.Instance.PlayerResourceCargo[RelatedResourceType];
                    AddConsequence( ConsequenceType.GiftRawResources, DoPredictionOnly, RelatedResourceType.GetData().Name, amountToTransfer.ToString( "#,##0" ) );
                    // The influence gain is the gift divided by 100, rounded up: 250 units give 3.
                    ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.Gifts, Mathf.CeilToInt( amountToTransfer / 100f ), DoPredictionOnly );
                    if ( !DoPredictionOnly )
                        World.Instance.PlayerResourceCargo[RelatedResourceType] -= amountToTransfer;
                    // The receiving node's handler gets the capped amount in both modes.
                    ParentNode.DoGivenResourceLogic( RelatedResourceType, amountToTransfer, DoPredictionOnly );
                    break;
                case ContractType.SellRawResources:
                    AddConsequence( ConsequenceType.SellRawResources, DoPredictionOnly, RelatedResourceType.GetData().Name, RelatedNumber1.ToString() );
                    // Integer arithmetic truncates. 7 units give 350 / 100 = 3 credits, and 1 unit
                    // gives 0.
                    int creditsGained = RelatedNumber1 * 50 / 100;
                    AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, creditsGained.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.PlayerResourceCargo[RelatedResourceType] -= RelatedNumber1;
                        World.Instance.Credit += creditsGained;
                    }
                    break;
                case ContractType.BuyBribeItem_Acutians:
                case ContractType.BuyBribeItem_Boarines:
                case ContractType.BuyBribeItem_Burlusts:
                case ContractType.BuyBribeItem_Evucks:
                case ContractType.BuyBribeItem_Peltians:
                case ContractType.BuyBribeItem_Thoraxians:
                case ContractType.BuyBribeItem_Skylaxians:
                    // The variable named for gains holds the purchase cost here: quantity times
                    // the item's buy price, deducted on a real win.
                    int quantity = RelatedNumber1;
                    creditsGained = quantity * RelatedBribeType.GetData().BuyPrice;
                    AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, creditsGained.ToString() );
                    AddConsequence( ConsequenceType.BuyBribeItem, DoPredictionOnly, RelatedBribeType.GetData().Name, RelatedNumber1.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.Credit -= creditsGained;
                        World.Instance.PlayerBribeItems[RelatedBribeType] += RelatedNumber1;
                    }
                    break;
                case ContractType.SellBribeItem:
                    // A sale is capped at the number of items held, and the capped quantity sets
                    // both the report and the payment.
                    quantity = RelatedNumber1;
                    if ( quantity > World.Instance.PlayerBribeItems[RelatedBribeType] )
                        quantity = World.Instance.PlayerBribeItems[RelatedBribeType];
                    creditsGained = quantity * RelatedBribeType.GetData().SellPrice;
                    AddConsequence( ConsequenceType.SellBribeItem, DoPredictionOnly, RelatedBribeType.GetData().Name, quantity.ToString() );
                    AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, creditsGained.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.PlayerBribeItems[RelatedBribeType] -= quantity;
                        World.Instance.Credit += creditsGained;
                    }
                    break;
                case ContractType.HireSecurity_AtBlackMarket:
                case ContractType.HireSecurity_AtMyOutpost:
                    // Security costs 200 each. The scientist and construction-worker cases below
                    // charge 500 and 300.
                    quantity = RelatedNumber1;
                    creditsGained = quantity * 200;
                    AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, creditsGained.ToString() );
                    AddConsequence( ConsequenceType.HireSecurity, DoPredictionOnly, RelatedNumber1.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.Credit -= creditsGained;
                        World.Instance.PlayerContractedSecurity += RelatedNumber1;
                    }
                    break;
                case ContractType.HireScientists_AtBlackMarket:
                case ContractType.HireScientists_AtPlanet:
                    quantity = RelatedNumber1;
                    // Example: 4 scientists cost 4 × 500 = 2000 credits.
                    creditsGained = quantity * 500;
                    AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, creditsGained.ToString() );
                    // The consequence also shows months saved per scientist, to one decimal place.
                    AddConsequence( ConsequenceType.HireScientists, DoPredictionOnly, RelatedNumber1.ToString(), TechTypeData.GetMonthsSavedPerScientist().ToString( "0.#" ) );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.Credit -= creditsGained;
                        World.Instance.PlayerContractedScientists += RelatedNumber1;
                    }
                    break;
                case ContractType.HireConstructionWorkers_AtBlackMarket:
                case ContractType.HireConstructionWorkers_AtPlanet:
                    quantity = RelatedNumber1;
                    creditsGained = quantity * 300;
                    AddConsequence( ConsequenceType.CreditCost, DoPredictionOnly, creditsGained.ToString() );
                    AddConsequence( ConsequenceType.HireConstructionWorkers, DoPredictionOnly, RelatedNumber1.ToString(), NodeBuildingTypeData.GetMonthsSavedPerConstructionWorker().ToString( "0.#" ) );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.Credit -= creditsGained;
                        World.Instance.PlayerContractedConstructionWorkers += RelatedNumber1;
                    }
                    break;
                case ContractType.SellPrisoners:
                case ContractType.Skylaxian_PrisonerExchange:
                case ContractType.Skylaxian_ReleasePrisoners:
                    // With no related race, the prisoners belong to the node owner's race.
                    RaceType captivesRace = RelatedFirstRace;
                    if ( captivesRace == RaceType.None )
                        captivesRace = ParentNode.Owner.Type;
                    // The number given up is capped at the pilots the home fleet holds for that
                    // race.
                    int actualNumberSold = RelatedNumber1;
                    if ( actualNumberSold > World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[captivesRace] )
                        actualNumberSold = World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[captivesRace];
                    AddConsequence( ConsequenceType.GivePrisoner, DoPredictionOnly, captivesRace.GetData().Name, actualNumberSold.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[captivesRace] -= actualNumberSold;
                    }
                    switch ( TypeData.BaseType )
                    {
                        case ContractType.SellPrisoners:
                            // Selling pays 500 per prisoner actually given up.
                            creditsGained = actualNumberSold * 500;
                            AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, creditsGained.ToString() );
                            if ( !DoPredictionOnly )
                                World.Instance.Credit += creditsGained;
                            World.Instance.DoForRacesMeeting( null, ( race =>
                            {
                                // Every visited race gets a zero-size ransoming attitude shift
                                // toward the captives' race. The client is then exempt from the
                                // influence change.
                                race.ShiftAttitude( captivesRace, AttitudeFactorType.RansomingPilotsToOthers, 0f, DoPredictionOnly );
                                if ( race.TypeData.Type == ClientRace )
                                {
                                    //Nothing happens here, so someone who already paid for a captive is not affected
                                }
                                else if ( race.TypeData.IsFriendlyToSkylaxians )
                                {
                                    race.ShiftInfluence( InfluenceFactorType.SlaveTrader_Negative, 6f, DoPredictionOnly );
                                }
                                else
                                {
                                    race.ShiftInfluence( InfluenceFactorType.SlaveTrader_LikesIt, 3f, DoPredictionOnly );
                                }
                            } ) );
                            break;
                        case ContractType.Skylaxian_PrisonerExchange:
                            // The exchange result depends on the first race the contract requires.
                            // Peltians give voting proxies, Burlusts give 10 leverage per
                            // prisoner, and any other race gives 100 credits each.
                            switch ( TypeData.RequiresRace[0] )
                            {
                                case RaceType.Peltian:
                                    AddConsequence( ConsequenceType.PeltianVotingProxies, DoPredictionOnly, actualNumberSold.ToString() );
                                    if ( !DoPredictionOnly )
                                        ParentNode.PeltianVotingProxies += actualNumberSold;
                                    break;
                                case RaceType.Burlust:
                                    int leverageGained = 10 * actualNumberSold;
                                    ParentNode.GetWarlordForCategory( TypeData.Category ).ShiftLeverage( leverageGained, DoPredictionOnly );
                                    break;
                                default:
                                    creditsGained = actualNumberSold * 100;
                                    AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, creditsGained.ToString() );
                                    if ( !DoPredictionOnly )
                                        World.Instance.Credit += creditsGained;
                                    break;
                            }
                            break;
                        case ContractType.Skylaxian_ReleasePrisoners:
                            // Release gives a third of an influence point per prisoner, so 7
                            // prisoners give about 2.33. Releasing none adds nothing.
                            float increasedSkylaxianInfluence = actualNumberSold / 3f;
                            if ( increasedSkylaxianInfluence > 0f )
                                ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.ReturnedOurPilots, increasedSkylaxianInfluence, DoPredictionOnly );
                            break;
                    }
                    break;
                case ContractType.SmuggleInResistanceFighters:
                    // Outside combat the count defaults to 10. In combat the number of deliveries
                    // made is used instead.
                    int rescueSquadCount = 10;
                    if ( World.Instance.CurrentCombat != null )
                        rescueSquadCount = World.Instance.CurrentCombat.DeliveriesMade;
                    AddConsequence( ConsequenceType.SmuggleInResistanceFighters, DoPredictionOnly, RelatedFirstRace.GetData().Name, rescueSquadCount.ToString() );
                    if ( !DoPredictionOnly )
                    {
                        // A real run removes the related race's pirate base and adds the squads to
                        // its resistance fighters on this node.
                        World.Instance.RemovePirateBaseOfRace( RelatedFirstRace );
                        ParentNode.MinorityPopulation[RelatedFirstRace][MinorityPopulationType.ResistanceFighter] += rescueSquadCount;
                    }
                    break;
                case ContractType.RaidPlanetForTechnology:
                    // Every effect, including the influence penalties, applies only if the player
                    // lacks the tech and meets its prerequisites.
                    if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) &&
                            RelatedTechType.GetData().GetDoesPlayerHavePrerequisites() )
                    {
                        AddConsequence( ConsequenceType.RaidPlanetForTechnology, DoPredictionOnly, RelatedTechType.GetData().Name );
                        ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.StoleOurTechnology, 20f, DoPredictionOnly );
                        if ( !DoPredictionOnly )
                        {
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                        // A federation member loses an extra 20 influence for being robbed from
                        // inside the federation.
                        if ( ParentNode.Owner.State.CurrentAlliance == AllianceType.Federation )
                            ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, 20f, DoPredictionOnly );
                        DoInfluenceFromThieving( ParentNode.Owner.Type, 0.5f, true, DoPredictionOnly );
                    }
                    break;
                case ContractType.GiftTechnology:
                    int prereqInfluence;
                    // The list holds the prerequisites the owner still needs, and each is gifted
                    // and reported before the main tech.
                    List<TechType> prereqs = RelatedTechType.GetData().GetAllPrereqsNeededBy( ParentNode.Owner.State, out prereqInfluence );
                    int techsGifted = 0;
                    //6x influence for every tech gifted
                    for ( int i = 0; i < prereqs.Count; i++ )
                    {
                        AddConsequence( ConsequenceType.GiftTechnology, DoPredictionOnly, prereqs[i].GetData().Name );
                        if ( !DoPredictionOnly )
                        {
                            if ( !ParentNode.Owner.State.ResearchedTechs.Contains( prereqs[i] ) )
                            {
                                MetaMapNode race = ParentNode.Owner.State.GetMostCompatibleOwnedPlanet();
                                if ( race != null )
                                {
                                    RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.TechnologyGiftedFromPlayer );
                                    action.RelatedTechType = prereqs[i];
                                    race.Owner.State.PassiveLogAction( action );
                                }
                            }
                            ParentNode.Owner.State.UnlockTech( prereqs[i] );
                        }
                        // Each prerequisite is counted, and the main tech adds one more below.
                        techsGifted++;
                    }
                    AddConsequence( ConsequenceType.GiftTechnology, DoPredictionOnly, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        if ( !ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        {
                            MetaMapNode race = ParentNode.Owner.State.GetMostCompatibleOwnedPlanet();
                            if ( race != null )
                            {
                                RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.TechnologyGiftedFromPlayer );
                                action.RelatedTechType = RelatedTechType;
                                race.Owner.State.PassiveLogAction( action );
                            }
                        }
                        ParentNode.Owner.State.UnlockTech( RelatedTechType );
                    }
                    techsGifted++;
                    // The count sets the client influence read later in the won block. Example: 2
                    // prerequisites plus the tech give 3, so 6 × 3 = 18. It is set in previews
                    // too.
                    InfluenceToGainWithClient = 6 * techsGifted;
                    break;
                case ContractType.AssassinateHiveQueen:
                    // The node's death handler applies the hive queen's death, passing true and
                    // the preview flag.
                    ParentNode.DoHiveQueenDeathLogic( true, DoPredictionOnly );
                    break;
                case ContractType.Burlust_AssassinatePrimeWarlord:
                    // Each assassination picks a different warlord accessor but passes the same
                    // flags to the death logic.
                    ParentNode.DoBurlustWarlordDeathLogic( ParentNode.GetPrimeBurlustWarlord(), true, false, false, DoPredictionOnly );
                    break;
                case ContractType.Burlust_AssassinateFirstNonPrimeWarlord:
                    ParentNode.DoBurlustWarlordDeathLogic( ParentNode.GetFirstNonPrimeBurlustWarlord(), true, false, false, DoPredictionOnly );
                    break;
                case ContractType.Burlust_AssassinateSecondNonPrimeWarlord:
                    ParentNode.DoBurlustWarlordDeathLogic( ParentNode.GetSecondNonPrimeBurlustWarlord(), true, false, false, DoPredictionOnly );
                    break;
                case ContractType.AttackSkylaxianSenate:
                    if ( !DoPredictionOnly )
                    {
                        // The number of senate seats to remove is drawn by NextInclus with bounds
                        // 10 and 30.
                        int numChosen = Configuration.PermanentRandom.NextInclus( 10, 30 );
                        AddConsequence( ConsequenceType.AttackSkylaxianSenate, DoPredictionOnly, numChosen.ToString() );
                        for ( int i = 0; i < numChosen; i++ )
                        {
                            // Removal stops once no positions remain, so a small senate empties
                            // without error.
                            if ( !( ParentNode.Owner.State.PolitcalPowerBlockPositions.Count > 0 ) )
                                break;
                            ParentNode.Owner.State.PolitcalPowerBlockPositions.RemoveAt( Configuration.PermanentRandom.Next( 0, ParentNode.Owner.State.PolitcalPowerBlockPositions.Count ) );
                        }
                        ParentNode.Owner.State.CheckForPoliticalChanges();

                        // The speaker is killed and replaced only when one exists and Next(0, 3)
                        // returns 0.
                        if ( World.Instance.SkylaxianSpeakerForTheSenate != null &&
                                Configuration.PermanentRandom.Next( 0, 3 ) == 0 )
                        {
                            AddConsequence( ConsequenceType.AttackSkylaxianSenate_Speaker, DoPredictionOnly, World.Instance.SkylaxianSpeakerForTheSenate.Name );
                            World.Instance.SkylaxianSpeakerForTheSenate.EnsureIsDead();
                            World.Instance.ElectNewSkylaxianSpeaker();
                        }
                    }
                    else
                    {
                        // The preview lists the seat attack and, if a speaker exists, the speaker
                        // by name.
                        AddConsequence( ConsequenceType.AttackSkylaxianSenate, DoPredictionOnly );
                        if ( World.Instance.SkylaxianSpeakerForTheSenate != null )
                            AddConsequence( ConsequenceType.AttackSkylaxianSenate_Speaker, DoPredictionOnly, World.Instance.SkylaxianSpeakerForTheSenate.Name );
                    }
                    // Burlusts gain 38 influence if alive and hostile to the node owner. This
                    // check runs in both modes.
                    if ( RaceType.Burlust.GetData().State.GetIsStillAlive() &&
                            RaceType.Burlust.GetData().State.GetAttitude( ParentNode.Owner.Type ) < 0f )
                        RaceType.Burlust.GetData().State.ShiftInfluence( InfluenceFactorType.TerrorizedOurEnemies, 38f, DoPredictionOnly );
                    break;
                case ContractType.AttackAndorParliament:
                    if ( !DoPredictionOnly )
                    {
                        int numChosen = Configuration.PermanentRandom.NextInclus( 60, 350 );
                        AddConsequence( ConsequenceType.AttackAndorParliament, DoPredictionOnly, numChosen.ToString() );
                        for ( int i = 0; i < numChosen; i++ )
                            World.Instance.KillRandomAndorParliamentMember();
                        // The limit is read once before the loop. RemoveAt(i--) makes the next
                        // pass look at the speaker that slid into slot i, and the replacement is
                        // added at the end of the list.
                        int leaderLimit = World.Instance.AndorPartySpeakers.Count;
                        for ( int i = 0; i < leaderLimit; i++ )
                        {
                            // Each visited speaker is killed when the roll is below 15.
                            if ( Configuration.PermanentRandom.Next( 0, 100 ) >= 15 )
                                continue;
                            Alien oldLeader = World.Instance.AndorPartySpeakers[i];
                            AddConsequence( ConsequenceType.AttackAndorParliament_PartyLeader, DoPredictionOnly, oldLeader.Name, Language.Current.GetValue( "AndorPartyType_" + oldLeader.AndorIsSpeakerFor ) );
                            oldLeader.EnsureIsDead();
                            World.Instance.AndorPartySpeakers.RemoveAt( i-- );

                            // The replacement is a new Andor created at the old speaker's node and
                            // speaks for the same party.
                            Alien replacement = Alien.CreateNewOnServerOnly( RaceType.Andor, World.Instance.FindMetaMapNodeByID( oldLeader.ParentNodeID ) );
                            replacement.AndorIsSpeakerFor = oldLeader.AndorIsSpeakerFor;
                            World.Instance.AndorPartySpeakers.Add( replacement );
                        }
                        // The ruling-party check runs after all parliament members and speakers
                        // have changed.
                        World.Instance.CheckForAndorRulingPartyChange();
                    }
                    else
                    {
                        AddConsequence( ConsequenceType.AttackAndorParliament, DoPredictionOnly );
                        AddConsequence( ConsequenceType.AttackAndorParliament_PartyLeader, DoPredictionOnly );
                    }
                    if ( RaceType.Burlust.GetData().State.GetIsStillAlive() &&
                            RaceType.Burlust.GetData().State.GetAttitude( ParentNode.Owner.Type ) < 0f )
                        RaceType.Burlust.GetData().State.ShiftInfluence( InfluenceFactorType.TerrorizedOurEnemies, 58f, DoPredictionOnly );
                    break;
                case ContractType.AssassinateBoarineRegent:
                    ParentNode.DoBoarineRegentDeathLogic( true, DoPredictionOnly );
                    // A real run installs a new regent straight after the death logic.
                    if ( !DoPredictionOnly )
                        ParentNode.DoBoarineRegentInstallationLogic(); //new regent inbound!
                    RaceState bestTargetSoFar = null;
                    World.Instance.DoForRacesMeeting( null,
                        ( race =>
                        {
                            // Burlusts, Boarines, Thoraxians and the owner itself are excluded, as
                            // are races not negatively disposed toward the owner and dead races.
                            if ( race.TypeData.Type == RaceType.Burlust ||
                                    race.TypeData.Type == RaceType.Boarine ||
                                    race.TypeData.Type == RaceType.Thoraxian ||
                                    race.TypeData.Type == ParentNode.Owner.Type ||
                                    !race.GetIsNegativelyDisposedTowards( ParentNode.Owner.Type ) ||
                                    !race.GetIsStillAlive() )
                                return;
                            // Among the remaining races, the one with the lowest attitude toward
                            // the owner becomes the target. On ties the first visited is kept.
                            if ( bestTargetSoFar == null )
                                bestTargetSoFar = race;
                            else
                                if ( race.GetAttitude( ParentNode.Owner.Type ) < bestTargetSoFar.GetAttitude( ParentNode.Owner.Type ) )
                                bestTargetSoFar = race;
                        } ) );
                    if ( bestTargetSoFar != null )
                    {
                        AddConsequence( ConsequenceType.AttackAnotherRace, DoPredictionOnly, ParentNode.Owner.Name, bestTargetSoFar.TypeData.Name );
                        if ( !DoPredictionOnly )
                        {
                            RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.Attack_BoarineBacklashAfterAssassination );
                            ParentNode.Owner.State.TryToAddNewAction( action, bestTargetSoFar.TypeData.Type );
                        }
                    }
                    // Burlusts gain 34 influence if alive and hostile to the node owner.
                    if ( RaceType.Burlust.GetData().State.GetIsStillAlive() &&
                            RaceType.Burlust.GetData().State.GetAttitude( ParentNode.Owner.Type ) < 0f )
                        RaceType.Burlust.GetData().State.ShiftInfluence( InfluenceFactorType.TerrorizedOurEnemies, 34f, DoPredictionOnly );
                    break;
                case ContractType.AssassinateEvuckCouncilMember:
                    World.Instance.DoEvuckCouncilMemberAssassinationLogic( DoPredictionOnly );
                    break;
                case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
                    if ( !DoPredictionOnly )
                    {
                        // With rolls from 0 to 99: 0–10 give the widest conspiracy (11 values),
                        // 11–30 betrayal (20), 31–55 murder coverup (25) and 56–99 mate betrayal
                        // (44).
                        int roll = Configuration.PermanentRandom.Next( 0, 100 );
                        EvidenceType chosen;
                        if ( roll <= 10 )
                            chosen = EvidenceType.WidespreadConspiracy;
                        else if ( roll <= 30 )
                            chosen = EvidenceType.EvidenceOfBetrayal;
                        else if ( roll <= 55 )
                            chosen = EvidenceType.MurderCoverup;
                        else
                            chosen = EvidenceType.MateBetrayal;
                        AddConsequence( ConsequenceType.ItemFound_Evidence, DoPredictionOnly, chosen.GetData().Name );
                        // The evidence count is raised and a popup shows the item's name and
                        // description on a real run.
                        World.Instance.PlayerEvidenceItems[chosen]++;
                        Popup.Instance.Show( chosen.GetData().Name, chosen.GetData().Description );
                    }
                    else
                        AddConsequence( ConsequenceType.BuyBlackmailAgainstBurlusts, DoPredictionOnly );
                    break;
                case ContractType.Burlust_BuyGossip:
                    if ( !DoPredictionOnly )
                    {
                        // Gossip uses five bands: 0–5, 6–20, 21–40, 41–80 and 81–99, the last
                        // giving minor gossip.
                        int roll = Configuration.PermanentRandom.Next( 0, 100 );
                        EvidenceType chosen;
                        if ( roll <= 5 )
                            chosen = EvidenceType.WidespreadConspiracy;
                        else if ( roll <= 20 )
                            chosen = EvidenceType.EvidenceOfBetrayal;
                        else if ( roll <= 40 )
                            chosen = EvidenceType.MurderCoverup;
                        else if ( roll <= 80 )
                            chosen = EvidenceType.MateBetrayal;
                        else
                            chosen = EvidenceType.MinorGossip;
                        AddConsequence( ConsequenceType.ItemFound_Evidence, DoPredictionOnly, chosen.GetData().Name );
                        World.Instance.PlayerEvidenceItems[chosen]++;
                        Popup.Instance.Show( chosen.GetData().Name, chosen.GetData().Description );
                    }
                    else
                        AddConsequence( ConsequenceType.BuyBlackmailAgainstBurlusts, DoPredictionOnly );
                    break;
                case ContractType.Burlust_HireBurlustSpies:
                    if ( !DoPredictionOnly )
                    {
                        int roll = Configuration.PermanentRandom.Next( 0, 100 );
                        EvidenceType chosen;
                        // Spies use four bands of about a quarter each: 0–25, 26–50, 51–75 and
                        // 76–99.
                        if ( roll <= 25 )
                            chosen = EvidenceType.WidespreadConspiracy;
                        else if ( roll <= 50 )
                            chosen = EvidenceType.EvidenceOfBetrayal;
                        else if ( roll <= 75 )
                            chosen = EvidenceType.MurderCoverup;
                        else
                            chosen = EvidenceType.MateBetrayal;
                        AddConsequence( ConsequenceType.ItemFound_Evidence, DoPredictionOnly, chosen.GetData().Name );
                        World.Instance.PlayerEvidenceItems[chosen]++;
                        Popup.Instance.Show( chosen.GetData().Name, chosen.GetData().Description );
                        // With a spacefaring owner, a roll below 10 spawns an assassin fleet at
                        // this node, owned by the node owner and filled by
                        // PopulateAsPirateEsqueFleet(1, 10).
                        if ( ParentNode.Owner.State.IsSpacefaring &&
                                Configuration.PermanentRandom.Next( 0, 100 ) < 10 )
                        {
                            //punish the player!
                            AddConsequence( ConsequenceType.HireBurlustSpies, DoPredictionOnly );
                            MetaMapNode enemy = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.AssassinFleet, ParentNode.Location, ParentNode.Owner );
                            enemy.PopulateAsPirateEsqueFleet( 1, 10 );
                        }
                    }
                    else
                    {
                        AddConsequence( ConsequenceType.BuyBlackmailAgainstBurlusts, DoPredictionOnly );
                        AddConsequence( ConsequenceType.HireBurlustSpies, DoPredictionOnly );
                    }
                    break;
                case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
                    AddConsequence( ConsequenceType.PrioritizeProductionOfWorkers, DoPredictionOnly );
                    // The doubled birth rate is set to 30 months, replacing any time already
                    // remaining.
                    if ( !DoPredictionOnly )
                        ParentNode.BirthRateDoubledForXMonths = 30;
                    break;
                case ContractType.Thoraxian_RecallRaidShips:
                    AddConsequence( ConsequenceType.RecallRaidShips, DoPredictionOnly );
                    if ( !DoPredictionOnly )
                        ParentNode.Owner.State.SuppressRaidBehaviorForXMonths = 80;
                    break;
                case ContractType.RaidPirateConvoyForLootWithHelp:
                case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
                    if ( !DoPredictionOnly )
                    {
                        // The convoy signal count is clamped at zero after the decrement, and one
                        // bribe item is granted and named.
                        World.Instance.RemainingPirateConvoySignals--;
                        if ( World.Instance.RemainingPirateConvoySignals < 0 ) World.Instance.RemainingPirateConvoySignals = 0;
                        var bribeItem = World.Instance.GrantBribeItem();
                        AddConsequence( ConsequenceType.RaidPirateConvoyForLootWithHelp, DoPredictionOnly, bribeItem.GetData().Name );
                    }
                    else
                    {
                        // The preview passes 100 where a real run passes the item's name. The AFA
                        // case below passes 30, matching its 30-in-100 roll.
                        AddConsequence( ConsequenceType.RaidPirateConvoyForLootWithHelp, DoPredictionOnly, 100.ToString() );
                    }
                    break;
                case ContractType.DefendYourselfFromAFAFleet:
                case ContractType.AttackAFAOnFederationPlanet:
                case ContractType.AttackAFAOnNonFederationPlanet:
                case ContractType.DefendYourselfFromAssassinFleet:
                case ContractType.ActualFight_AttackAFA:
                    // A real run grants an item when the roll is below 30. Otherwise, including
                    // every preview, the "30" consequence is added.
                    if ( !DoPredictionOnly &&
                            Configuration.PermanentRandom.Next( 0, 100 ) < 30 )
                    {
                        var bribeItem = World.Instance.GrantBribeItem();
                        AddConsequence( ConsequenceType.RaidPirateConvoyForLootWithHelp, DoPredictionOnly, bribeItem.GetData().Name );
                    }
                    else
                    {
                        AddConsequence( ConsequenceType.RaidPirateConvoyForLootWithHelp, DoPredictionOnly, 30.ToString() );
                    }
                    switch ( TypeData.BaseType )
                    {
                        case ContractType.AttackAFAOnFederationPlanet:
                        case ContractType.AttackAFAOnNonFederationPlanet:
                        case ContractType.ActualFight_AttackAFA:
                            // Attacking AFA gains influence from a federation owner and loses it
                            // from a non-federation owner, by 2 either way.
                            if ( ParentNode.Owner.State.CurrentAlliance == AllianceType.Federation )
                                ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.HelpingUsCleanUpAntiFederationScum, 2f, DoPredictionOnly );
                            else
                                ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AttackedOurAntiFederationPopulace, 2f, DoPredictionOnly );
                            break;
                    }
                    break;
                case ContractType.SubvertRelationsBetweenRaces:
                    // Subverting shifts both races' attitudes toward each other by 25 with
                    // negative rumours. Encouraging below uses 14 with positive ones.
                    this.RelatedFirstRace.GetData().State.ShiftAttitude( RelatedSecondRace, AttitudeFactorType.HeardRumorsNegative, 25f, DoPredictionOnly );
                    this.RelatedSecondRace.GetData().State.ShiftAttitude( RelatedFirstRace, AttitudeFactorType.HeardRumorsNegative, 25f, DoPredictionOnly );
                    break;
                case ContractType.EncourageRelationsBetweenRaces:
                    this.RelatedFirstRace.GetData().State.ShiftAttitude( RelatedSecondRace, AttitudeFactorType.HeardRumorsPositive, 14f, DoPredictionOnly );
                    this.RelatedSecondRace.GetData().State.ShiftAttitude( RelatedFirstRace, AttitudeFactorType.HeardRumorsPositive, 14f, DoPredictionOnly );
                    break;
                case ContractType.DumpToxicWasteOnPlanet:
                    MetaMapNode dumpedPlanet = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( dumpedPlanet != null )
                    {
                        // Dumping drops the planet's environment by 150. It also shifts the
                        // owner's attitude by 75 and applies horrible-decision influence of 50.
                        // Undermining the economy below uses 10 for that last step.
                        dumpedPlanet.ShiftRCIValue( RCIBarType.Environmental, -150f, DoPredictionOnly );
                        dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, 75f, DoPredictionOnly );
                        DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, 50, DoPredictionOnly );
                    }
                    break;
                case ContractType.UndermineRivalEconomy:
                    dumpedPlanet = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( dumpedPlanet != null )
                    {
                        dumpedPlanet.ShiftRCIValue( RCIBarType.Economic, -150f, DoPredictionOnly );
                        dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, 75f, DoPredictionOnly );
                        DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, 10, DoPredictionOnly );
                    }
                    break;
                case ContractType.UseSpyProbesToEcologicallyDamagePlanet:
                case ContractType.UseSpyProbesToUnderminePlanetEconomy:
                case ContractType.UseSpyProbesToCausePlanetaryUnrest:
                case ContractType.UseSpyProbesToPoisonPopulation:
                case ContractType.UseSpyProbesToDisruptShipbuilding:
                    dumpedPlanet = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( dumpedPlanet != null )
                    {
                        // The strength counts the client's probes at the target plus one, while
                        // the consequence shows the raw count. Example: 3 probes give 4, for an
                        // RCI drop of 40, attitude 20 and influence 4.
                        int probeCountFinal = dumpedPlanet.SpyProbesByRace[ClientRace] + 1;
                        AddConsequence( ConsequenceType.StrengthOfEffectBasedOnSpyProbesAtTarget, DoPredictionOnly, dumpedPlanet.SpyProbesByRace[ClientRace].ToString("#,##0") );
                        switch ( TypeData.BaseType )
                        {
                            case ContractType.UseSpyProbesToEcologicallyDamagePlanet:
                                dumpedPlanet.ShiftRCIValue( RCIBarType.Environmental, -( probeCountFinal * 10 ), DoPredictionOnly );
                                dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, probeCountFinal * 5, DoPredictionOnly );
                                DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, probeCountFinal, DoPredictionOnly );
                                break;
                            case ContractType.UseSpyProbesToUnderminePlanetEconomy:
                                dumpedPlanet.ShiftRCIValue( RCIBarType.Economic, -( probeCountFinal * 10 ), DoPredictionOnly );
                                dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, probeCountFinal * 5, DoPredictionOnly );
                                DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, probeCountFinal, DoPredictionOnly );
                                break;
                            case ContractType.UseSpyProbesToCausePlanetaryUnrest:
                                dumpedPlanet.ShiftRCIValue( RCIBarType.PublicOrder, -( probeCountFinal * 10 ), DoPredictionOnly );
                                dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, probeCountFinal * 5, DoPredictionOnly );
                                DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, probeCountFinal, DoPredictionOnly );
                                break;
                            case ContractType.UseSpyProbesToPoisonPopulation:
                                dumpedPlanet.ShiftRCIValue( RCIBarType.Medical, -( probeCountFinal * 10 ), DoPredictionOnly );
                                dumpedPlanet.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, probeCountFinal * 5, DoPredictionOnly );
                                DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, probeCountFinal, DoPredictionOnly );
                                break;
                            case ContractType.UseSpyProbesToDisruptShipbuilding:
                                // Shipbuilding disruption adds twice the strength in halted
                                // months: 4 gives 8 months.
                                AddConsequence( ConsequenceType.HaltWarshipMobilization, DoPredictionOnly, dumpedPlanet.Owner.Name, dumpedPlanet.Name, ( probeCountFinal * 2 ).ToString() );
                                if ( !DoPredictionOnly )
                                    dumpedPlanet.HasHaltedShipConstructionRateForXMonths += ( probeCountFinal * 2 );
                                DoInfluenceFromHorribleDecisions( dumpedPlanet.Owner.Type, ( probeCountFinal * 2 ), DoPredictionOnly );
                                break;
                        }
                    }
                    break;
                case ContractType.LaunchPlanetcrackerAtPlanet:
                    // With no node there is no outpost to launch from, so the case does nothing.
                    if ( ParentNode == null )
                    {
                        break;
                    }
                    var destination = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( destination != null )
                    {
                        if ( !DoPredictionOnly )
                        {
                            var outpost = ParentNode;
                            // The cracker is created at the outpost's location and owned by its
                            // owner. If creation fails, the break skips the moon use, the
                            // consequence and all penalties.
                            var cracker = MetaMapNode.CreateNewOnServerOnly( MetaMapNodeType.PlanetCracker, outpost.Location, outpost.Owner );
                            if ( cracker == null )
                            {
                                break;
                            }
                            cracker.SetDestination( destination );
                            // Launching uses up one uncolonized moon from the node's stockpile.
                            ParentNode.Stockpile[StockpileItemType.UncolonizedMoons]--;
                        }
                        // The displayed count is the stockpile read at this point minus one.
                        AddConsequence( ConsequenceType.UncolonizedMoonConsumedAtThisPlanet, DoPredictionOnly, ( ParentNode.Stockpile[StockpileItemType.UncolonizedMoons] - 1f ).ToString() );
                        // The target's owner shifts attitude by 200 and extreme-brutality
                        // influence of 100 is applied.
                        destination.Owner.State.ShiftAttitude( ParentNode.Owner.Type, AttitudeFactorType.ActsOfTerrorism, 200f, DoPredictionOnly );
                        DoInfluenceFromExtremeBrutality( destination.Owner.Type, 100, DoPredictionOnly );
                    }
                    break;
                case ContractType.MakeImpassionedSpeechForParty:
                    if ( !DoPredictionOnly )
                    {
                        // The number of seats to move is drawn with Next(5, 15). The displayed
                        // count is the number actually moved.
                        int numToHit = Configuration.PermanentRandom.Next( 5, 15 );
                        List<AndorPartyType> eligibles = new List<AndorPartyType>();
                        int numActuallyIterated = 0;
                        for ( int i = 0; i < numToHit; i++ )
                        {
                            eligibles.Clear();
                            // Each pass rebuilds the list of other parties holding more than 20
                            // seats, and then moves one seat from a random one of them to the
                            // favoured party.
                            for ( AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type++ )
                            {
                                if ( World.Instance.AndorParliament[type] <= 20 )
                                    continue;
                                if ( type == RelatedAndorParty )
                                    continue;
                                eligibles.Add( type );
                            }
                            // The speech ends early once no other party is above 20 seats.
                            if ( eligibles.Count <= 0 )
                                break;
                            numActuallyIterated++;
                            World.Instance.AndorParliament[eligibles[Configuration.PermanentRandom.Next( 0, eligibles.Count )]]--;
                            World.Instance.AndorParliament[RelatedAndorParty]++;
                        }
                        AddConsequence( ConsequenceType.MakeImpassionedSpeechForParty, DoPredictionOnly,
                            Language.Current.GetValue( "AndorPartyType_" + RelatedAndorParty ), numActuallyIterated.ToString(),
                            World.Instance.AndorParliament[RelatedAndorParty].ToString() );
                    }
                    else
                    {
                        // The preview shows a flat 15 seats and the party's current seat count.
                        AddConsequence( ConsequenceType.MakeImpassionedSpeechForParty, DoPredictionOnly,
                            Language.Current.GetValue( "AndorPartyType_" + RelatedAndorParty ), 15.ToString(),
                            World.Instance.AndorParliament[RelatedAndorParty].ToString() );
                    }
                    break;
                case ContractType.MakeConvincingArgumentsAgainstParty:
                    if ( !DoPredictionOnly )
                    {
                        int numToHit = Configuration.PermanentRandom.Next( 5, 15 );
                        List<AndorPartyType> eligibles = new List<AndorPartyType>();
                        int numActuallyIterated = 0;
                        for ( int i = 0; i < numToHit; i++ )
                        {
                            // A party is never argued below one seat, because the loop stops once
                            // it holds 1 or fewer.
                            if ( World.Instance.AndorParliament[RelatedAndorParty] <= 1 )
                                break;
                            eligibles.Clear();
                            for ( AndorPartyType type = AndorPartyType.Roboticists; type < AndorPartyType.Length; type++ )
                            {
                                // Any other party holding at least one seat can receive the seat
                                // taken from the targeted party.
                                if ( World.Instance.AndorParliament[type] <= 0 )
                                    continue;
                                if ( type == RelatedAndorParty )
                                    continue;
                                eligibles.Add( type );
                            }
                            if ( eligibles.Count <= 0 )
                                break;
                            numActuallyIterated++;
                            World.Instance.AndorParliament[RelatedAndorParty]--;
                            World.Instance.AndorParliament[eligibles[Configuration.PermanentRandom.Next( 0, eligibles.Count )]]++;
                        }
                        AddConsequence( ConsequenceType.MakeConvincingArgumentsAgainstParty, DoPredictionOnly,
                            Language.Current.GetValue( "AndorPartyType_" + RelatedAndorParty ), numActuallyIterated.ToString(),
                            World.Instance.AndorParliament[RelatedAndorParty].ToString() );
                    }
                    else
                    {
                        // The preview shows seats minus one, capped at 15. Nine seats give 8, and
                        // 40 give 15.
                        int numActuallyIterated = World.Instance.AndorParliament[RelatedAndorParty] - 1;
                        if ( numActuallyIterated > 15 )
                            numActuallyIterated = 15;
                        AddConsequence( ConsequenceType.MakeConvincingArgumentsAgainstParty, DoPredictionOnly,
                            Language.Current.GetValue( "AndorPartyType_" + RelatedAndorParty ), numActuallyIterated.ToString(),
                            World.Instance.AndorParliament[RelatedAndorParty].ToString() );
                    }
                    break;
                case ContractType.IndustrializeAllRobots:
                case ContractType.HelpAcutiansSolveCrime:
                    // Robot industrialisation targets the economic bar and crime-solving the
                    // public-order bar.
                    RCIBarType bar = RCIBarType.None;
                    switch ( TypeData.BaseType )
                    {
                        case ContractType.IndustrializeAllRobots:
                            bar = RCIBarType.Economic; break;
                        case ContractType.HelpAcutiansSolveCrime:
                            bar = RCIBarType.PublicOrder; break;
                    }
                    List<MetaMapNode> nodes = new List<MetaMapNode>();
                    // Planets are collected first and changed in a second loop. Only Andor-owned
                    // planets qualify.
                    World.Instance.DoForPlanets( ( node =>
                    {
                        if ( node.Owner.Type != RaceType.Andor )
                            return;
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        // Each Andor planet gets the trend change and its owner gets foreign-aid
                        // attitude of 1, so Andor gains once per planet it owns.
                        nodes[i].ImmediatelyChangeRCITrend( bar, true, DoPredictionOnly );
                        DoAttitudeForAndorStyleForeignAid( nodes[i].Owner.Type, 1f, DoPredictionOnly );
                    }
                    break;
                case ContractType.AccelerateMechanizedWarshipMobilization:
                    nodes = new List<MetaMapNode>();
                    World.Instance.DoForPlanets( ( node =>
                    {
                        if ( node.Owner.Type != RaceType.Andor )
                            return;
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        AddConsequence( ConsequenceType.AccelerateWarshipMobilization, DoPredictionOnly, nodes[i].Owner.Name, nodes[i].Name );
                        // Here the doubled construction is set to 30 months. SendWarshipEngineers
                        // below adds 30 instead.
                        if ( !DoPredictionOnly )
                            nodes[i].HasDoubledShipConstructionRateForXMonths = 30;
                        DoAttitudeForAndorStyleForeignAid( nodes[i].Owner.Type, 1f, DoPredictionOnly );
                    }
                    break;
                case ContractType.InvestInMechanizedInfrastructure:
                    nodes = new List<MetaMapNode>();
                    World.Instance.DoForPlanets( ( node =>
                    {
                        if ( node.Owner.Type != RaceType.Andor )
                            return;
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        if ( !DoPredictionOnly )
                        {
                            // Each Andor planet starts a random extra project. Months are the AI
                            // build time divided by 0.05, so 3 months becomes 60.
                            nodes[i].ExtraConstructionProjectType = nodes[i].GetRandomBuildableBuilding( true );
                            AddConsequence( ConsequenceType.InvestInInfrastructure, DoPredictionOnly,
                                nodes[i].Name, nodes[i].ExtraConstructionProjectType.GetData().Name );
                            if ( nodes[i].ExtraConstructionProjectType != NodeBuildingType.None )
                            {
                                nodes[i].ExtraConstructionProjectMonthsRemaining = nodes[i].ExtraConstructionProjectType.GetData().MonthsToBuild_AI / 0.05f;
                                nodes[i].ExtraConstructionProjectTotalMonthsRequired = nodes[i].ExtraConstructionProjectMonthsRemaining;
                            }
                        }
                        else
                        {
                            AddConsequence( ConsequenceType.InvestInInfrastructure, DoPredictionOnly,
                                nodes[i].Name );
                        }
                        DoAttitudeForAndorStyleForeignAid( nodes[i].Owner.Type, 1f, DoPredictionOnly );
                    }
                    break;
                case ContractType.HelpAcutianWarEffort:
                    for ( int i = 0; i < World.Instance.Races.Count; i++ )
                    {
                        var race = World.Instance.Races[i];
                        // Each race that passes the shared validity check is reported as a target
                        // and gets a war declaration on a real win. Its foreign-aid attitude
                        // shifts by 2.
                        if ( !ContractTypeData.Helper_GetIsValidTargetForHelpAcutianWarEffort( race ) )
                            continue;
                        AddConsequence( ConsequenceType.AttackAnotherRace, DoPredictionOnly, ParentNode.Owner.Name, race.TypeData.Name );
                        if ( !DoPredictionOnly )
                            ParentNode.Owner.State.DeclareWarOn( race, RaceActionType.Attack_HydralRequest );
                        DoAttitudeForAndorStyleForeignAid( race.TypeData.Type, 2f, DoPredictionOnly );
                    }
                    break;
                case ContractType.SendEnvironmentalAid:
                case ContractType.SendEconomicAid:
                case ContractType.SendMedicalAid:
                case ContractType.SendPeacekeepers:
                    nodes = new List<MetaMapNode>();
                    bar = RCIBarType.None;
                    switch ( TypeData.BaseType )
                    {
                        case ContractType.SendEnvironmentalAid:
                            bar = RCIBarType.Environmental; break;
                        case ContractType.SendEconomicAid:
                            bar = RCIBarType.Economic; break;
                        case ContractType.SendMedicalAid:
                            bar = RCIBarType.Medical; break;
                        case ContractType.SendPeacekeepers:
                            bar = RCIBarType.PublicOrder; break;
                    }
                    // Aid reaches every planet of the related race through that race's own planet
                    // list.
                    RelatedFirstRace.GetData().State.DoForPlanets( ( node =>
                    {
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        nodes[i].ImmediatelyChangeRCITrend( bar, true, DoPredictionOnly );
                        DoAttitudeForAndorStyleForeignAid( nodes[i].Owner.Type, 1f, DoPredictionOnly );
                    }
                    break;
                case ContractType.SendWarshipEngineers:
                    nodes = new List<MetaMapNode>();
                    RelatedFirstRace.GetData().State.DoForPlanets( ( node =>
                    {
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        AddConsequence( ConsequenceType.AccelerateWarshipMobilization, DoPredictionOnly, nodes[i].Owner.Name, nodes[i].Name );
                        if ( !DoPredictionOnly )
                            nodes[i].HasDoubledShipConstructionRateForXMonths += 30;
                        // Engineers give 1.4 foreign-aid attitude per planet, more than the 1 used
                        // for ordinary aid.
                        DoAttitudeForAndorStyleForeignAid( nodes[i].Owner.Type, 1.4f, DoPredictionOnly );
                    }
                    break;
                case ContractType.BoostTradeFleetsBetweenPlanets:
                    var delayedChoice = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( delayedChoice != null )
                    {
                        AddConsequence( ConsequenceType.BoostTradeFleetsBetweenPlanets, DoPredictionOnly, delayedChoice.Name );
                        // Every trade route that starts or ends at the chosen planet is tripled
                        // for 40 months. Both ends' owners gain 0.8 attitude per route.
                        for ( int i = 0; i < World.Instance.TradeRoutes.Count; i++ )
                        {
                            TradeRoute route = World.Instance.TradeRoutes[i];
                            if ( route.OriginPlanet != delayedChoice && route.DestinationPlanet != delayedChoice )
                                continue;
                            if ( !DoPredictionOnly )
                                route.RateTripledForXMonths = 40;
                            DoAttitudeForAndorStyleForeignAid( route.OriginPlanet.Owner.Type, 0.8f, DoPredictionOnly );
                            DoAttitudeForAndorStyleForeignAid( route.DestinationPlanet.Owner.Type, 0.8f, DoPredictionOnly );
                        }
                    }
                    break;
                case ContractType.AidOtherPlanetInColonizingMoon:
                    delayedChoice = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( delayedChoice != null )
                    {
                        // The moon is colonized on the chosen planet, and its owner gains 1
                        // foreign-aid attitude.
                        delayedChoice.DoColonizeMoon( DoPredictionOnly );
                        DoAttitudeForAndorStyleForeignAid( delayedChoice.Owner.Type, 1f, DoPredictionOnly );
                    }
                    break;
                case ContractType.ResearchSpecificTechnology:
                    AddConsequence( ConsequenceType.ResearchSpecificTechnology, DoPredictionOnly, ParentNode.Owner.Name, RelatedTechType.GetData().Name );
                    if ( !DoPredictionOnly )
                    {
                        // The log entry is made before the unlock, so it fires only for a tech new
                        // to the owner. The player also receives the tech without a prerequisite
                        // check.
                        if ( !ParentNode.Owner.State.ResearchedTechs.Contains( RelatedTechType ) )
                        {
                            MetaMapNode race = ParentNode.Owner.State.GetMostCompatibleOwnedPlanet();
                            if ( race != null )
                            {
                                RaceAction action = RaceAction.Create( ParentNode.Owner.State, RaceActionType.TechnologyHasBeenResearchedWithPlayer );
                                action.RelatedTechType = RelatedTechType;
                                race.Owner.State.PassiveLogAction( action );
                            }
                        }
                        ParentNode.Owner.State.UnlockTech( RelatedTechType );
                        if ( !World.Instance.PlayerTechs.Contains( RelatedTechType ) )
                            World.Instance.PlayerTechs.Add( RelatedTechType );
                    }
                    break;
                case ContractType.DistributeEnvironmentalBoosters:
                case ContractType.DistributeFinancialAid:
                case ContractType.DistributeMedicalTechnicians:
                case ContractType.DistributeEntertainmentPackages:
                    ContractType distributionType = TypeData.BaseType;
                    List<MetaMapNode> eligibleNodes = new List<MetaMapNode>();
                    // Only planets whose owners are not spacefaring receive the distribution.
                    World.Instance.DoForPlanets( ( node =>
                    {
                        if ( node.Owner.State.IsSpacefaring )
                            return;
                        eligibleNodes.Add( node );
                    } ) );
                    // Each distribution type raises one bar by 20 on every eligible planet and
                    // adds 1 foreign-aid attitude for its owner.
                    if ( distributionType == ContractType.DistributeEnvironmentalBoosters )
                    {
                        for ( int i = 0; i < eligibleNodes.Count; i++ )
                        {
                            eligibleNodes[i].ShiftRCIValue( RCIBarType.Environmental, 20f, DoPredictionOnly );
                            DoAttitudeForAndorStyleForeignAid( eligibleNodes[i].Owner.Type, 1f, DoPredictionOnly );
                        }
                    }
                    else if ( distributionType == ContractType.DistributeFinancialAid )
                    {
                        for ( int i = 0; i < eligibleNodes.Count; i++ )
                        {
                            eligibleNodes[i].ShiftRCIValue( RCIBarType.Economic, 20f, DoPredictionOnly );
                            DoAttitudeForAndorStyleForeignAid( eligibleNodes[i].Owner.Type, 1f, DoPredictionOnly );
                        }
                    }
                    else if ( distributionType == ContractType.DistributeMedicalTechnicians )
                    {
                        for ( int i = 0; i < eligibleNodes.Count; i++ )
                        {
                            eligibleNodes[i].ShiftRCIValue( RCIBarType.Medical, 20f, DoPredictionOnly );
                            DoAttitudeForAndorStyleForeignAid( eligibleNodes[i].Owner.Type, 1f, DoPredictionOnly );
                        }
                    }
                    else if ( distributionType == ContractType.DistributeEntertainmentPackages )
                    {
                        for ( int i = 0; i < eligibleNodes.Count; i++ )
                        {
                            eligibleNodes[i].ShiftRCIValue( RCIBarType.PublicOrder, 20f, DoPredictionOnly );
                            DoAttitudeForAndorStyleForeignAid( eligibleNodes[i].Owner.Type, 1f, DoPredictionOnly );
                        }
                    }
                    break;
                case ContractType.StymieAllWarshipProduction:
                    nodes = new List<MetaMapNode>();
                    // All planets are collected, and a real win shuts down their ship production
                    // for 60 months, replacing any time remaining.
                    World.Instance.DoForPlanets( ( node =>
                    {
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        AddConsequence( ConsequenceType.StymieAllWarshipProduction, DoPredictionOnly, nodes[i].Name );
                        if ( !DoPredictionOnly )
                            nodes[i].AllShipProductionShutDownForXMonths = 60;
                    }
                    break;
                case ContractType.PacifyDistantAFADemonstrators:
                    var pacifiedPlanet = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( pacifiedPlanet != null )
                    {
                        // The demonstrator count is shown with no decimals, then zeroed on a real
                        // win.
                        AddConsequence( ConsequenceType.AFADemonstratorsNeutralized, DoPredictionOnly, pacifiedPlanet.Name, pacifiedPlanet.Stockpile[StockpileItemType.AntiFederationDemonstrators].ToString( "0" ) );
                        if ( !DoPredictionOnly )
                            pacifiedPlanet.Stockpile[StockpileItemType.AntiFederationDemonstrators] = 0f;
                    }
                    break;
                case ContractType.SpeakOnYourBehalf:
                    RelatedFirstRace.GetData().State.ShiftInfluence( InfluenceFactorType.BenevolentDiplomacy, 10f, DoPredictionOnly );
                    break;
                case ContractType.SootheWarlust:
                    nodes = new List<MetaMapNode>();
                    RelatedFirstRace.GetData().State.DoForPlanets( ( node =>
                    {
                        nodes.Add( node );
                    } ) );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        // Every planet of the related race quarters its construction speed for 60
                        // months.
                        AddConsequence( ConsequenceType.SootheWarlust, DoPredictionOnly, nodes[i].Name );
                        if ( !DoPredictionOnly )
                            nodes[i].ShipConstructionSpeedQuarteredForXMonths = 60;
                    }
                    break;
                case ContractType.BrokerTruce:
                    // Two stop-attacking consequences are added, one per direction, only when both
                    // races are set.
                    if ( RelatedFirstRace != RaceType.None &&
                            RelatedSecondRace != RaceType.None )
                    {
                        AddConsequence( ConsequenceType.StopAttacking, DoPredictionOnly, RelatedFirstRace.GetData().Name, RelatedSecondRace.GetData().Name );
                        AddConsequence( ConsequenceType.StopAttacking, DoPredictionOnly, RelatedSecondRace.GetData().Name, RelatedFirstRace.GetData().Name );
                    }
                    if ( !DoPredictionOnly )
                    {
                        this.RelatedFirstRace.GetData().State.MonthForcedWarStartedTowardsRace[RelatedSecondRace] = 0f;
                        this.RelatedSecondRace.GetData().State.MonthForcedWarStartedTowardsRace[RelatedFirstRace] = 0f;
                        // Attack actions of each race aimed at the other's nodes are ended in both
                        // its lists. A removal steps i back so no action is skipped.
                        for ( int i = 0; i < RelatedFirstRace.GetData().State.CurrentMilitaryActions.Count; i++ )
                        {
                            RaceAction action = RelatedFirstRace.GetData().State.CurrentMilitaryActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode.Owner.Type != RelatedSecondRace )
                                continue;
                            if ( RelatedFirstRace.GetData().State.EndAction( i ) )
                                i--;
                        }
                        for ( int i = 0; i < RelatedFirstRace.GetData().State.CurrentPeaceableActions.Count; i++ )
                        {
                            RaceAction action = RelatedFirstRace.GetData().State.CurrentPeaceableActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode.Owner.Type != RelatedSecondRace )
                                continue;
                            if ( RelatedFirstRace.GetData().State.EndAction( i, false ) )
                                i--;
                        }
                        for ( int i = 0; i < RelatedSecondRace.GetData().State.CurrentMilitaryActions.Count; i++ )
                        {
                            RaceAction action = RelatedSecondRace.GetData().State.CurrentMilitaryActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode.Owner.Type != RelatedFirstRace )
                                continue;
                            if ( RelatedSecondRace.GetData().State.EndAction( i, true ) )
                                i--;
                        }
                        for ( int i = 0; i < RelatedSecondRace.GetData().State.CurrentPeaceableActions.Count; i++ )
                        {
                            RaceAction action = RelatedSecondRace.GetData().State.CurrentPeaceableActions[i];
                            if ( !action.TypeData.IsAttackAction )
                                continue;
                            if ( action.TargetNode.Owner.Type != RelatedFirstRace )
                                continue;
                            if ( RelatedSecondRace.GetData().State.EndAction( i, false ) )
                                i--;
                        }
                        // Both truce start months are stamped after every attack between the two
                        // races has ended.
                        this.RelatedFirstRace.GetData().State.MonthTruceStartedTowardsRace[RelatedSecondRace] = ( float )World.Instance.SolarMonths;
                        this.RelatedSecondRace.GetData().State.MonthTruceStartedTowardsRace[RelatedFirstRace] = ( float )World.Instance.SolarMonths;
                    }
                    break;
                case ContractType.PacifyPirateBase:
                    // The pirate base's owner pacifies it first, then one strong armada is
                    // weakened.
                    ParentNode.Owner.State.DoPacifyPirateBase( DoPredictionOnly );
                    //Let's also reduce the strength of the armada a bit
                    bool foundOne = false;
                    ParentNode.Owner.State.DoForArmadas( ( stillPotentialArmada =>
                    {
                        // foundOne makes the lambda ignore every armada after the first with at
                        // least 50 power. Example: 80 power drops to 30.
                        if ( foundOne )
                            return;
                        if ( stillPotentialArmada.BasePowerLevel >= 50 )
                        {
                            foundOne = true;
                            AddConsequence( ConsequenceType.PacifyPirateBase, DoPredictionOnly, stillPotentialArmada.ParentNode.Name, stillPotentialArmada.BasePowerLevel.ToString(), ( stillPotentialArmada.BasePowerLevel - 50 ).ToString() );
                            if ( !DoPredictionOnly )
                                stillPotentialArmada.LosePower( 50 );
                        }
                    } ) );
                    break;
                case ContractType.DeployTerraformingKit:
                    MetaMapNode terraformedPlanet = World.Instance.FindMetaMapNodeByID( RelatedNodeID );
                    if ( terraformedPlanet != null )
                    {
                        AddConsequence( ConsequenceType.DeployTerraformingKit, DoPredictionOnly, terraformedPlanet.Owner.Name, terraformedPlanet.Name );
                        if ( !DoPredictionOnly )
                        {
                            // One terraforming kit suited to the target owner's race is added as a
                            // building, then per-cycle values and multipliers are recalculated.
                            terraformedPlanet.Buildings[World.Instance.GetTerraformingKitForRace( terraformedPlanet.Owner.Type )]++;
                            terraformedPlanet.Owner.State.RecalculatePreCyclePerCycleStuff();
                            terraformedPlanet.Owner.State.RecalculateHullAndShieldMultipliers();
                        }
                        DoAttitudeForAndorStyleForeignAid( terraformedPlanet.Owner.Type, 2f, DoPredictionOnly );
                    }
                    break;
                case ContractType.Andor_DestroyAPirateBase:
                    if ( World.Instance.PirateBases.Count > 0 )
                    {
                        // The first pirate base in the list is reported and removed.
                        AddConsequence( ConsequenceType.PirateBaseDestroyed, DoPredictionOnly, World.Instance.PirateBases[0].Race.GetData().Name );
                        if ( !DoPredictionOnly )
                        {
                            World.Instance.PirateBases.RemoveAt( 0 );
                            StatisticSet.RecordPirateBaseDestroyed();
                        }
                        // At most two of the owner's armadas lose all their power. Armadas in
                        // transit or with no power are not counted.
                        int numberLeftToKill = 2;
                        ParentNode.Owner.State.DoForArmadas( delegate ( Armada potentialArmada )
                        {
                            if ( potentialArmada.BasePowerLevel < 1 )
                                return;
                            if ( potentialArmada.IsInTransit )
                                return;
                            if ( numberLeftToKill <= 0 )
                                return;
                            numberLeftToKill--;
                            AddConsequence( ConsequenceType.LostShip, DoPredictionOnly, ParentNode.Owner.Name, "" );
                            if ( !DoPredictionOnly )
                                potentialArmada.LosePower( potentialArmada.BasePowerLevel );
                        } );
                    }
                    break;
                case ContractType.ReserarchAndDistributeVaccine:
                    // The vaccine is the tech that prevents the related disease.
                    TechType vaccine = RelatedDisease.GetData().PreventedBy;
                    // The client unlocks the vaccine and logs it only when it lacked it before,
                    // and the player also gains it.
                    if ( !DoPredictionOnly && !ClientRace.GetData().State.ResearchedTechs.Contains( vaccine ) )
                    {
                        ClientRace.GetData().State.UnlockTech( vaccine );
                        MetaMapNode race = ClientRace.GetData().State.GetMostCompatibleOwnedPlanet();
                        if ( race != null )
                        {
                            RaceAction action = RaceAction.Create( ClientRace.GetData().State, RaceActionType.TechnologyHasBeenResearched );
                            action.RelatedTechType = vaccine;
                            race.Owner.State.PassiveLogAction( action );
                        }
                    }
                    if ( !DoPredictionOnly && !World.Instance.PlayerTechs.Contains( vaccine ) )
                        World.Instance.PlayerTechs.Add( vaccine );
                    World.Instance.DoForRacesMeeting( null, race =>
                        {
                            // Races with no outbreak anywhere and a disease stockpile below 15
                            // shift that stockpile by -15.
                            if ( !race.GetHasDiseaseAnywhere( RelatedDisease ) &&
                                    race.GetDiseaseStockpile( RelatedDisease ) < 15f )
                                race.ShiftDiseaseStockpile( RelatedDisease, -15f, DoPredictionOnly );
                        } );
                    break;
                case ContractType.Burlust_ChallengePrimeWarlordToDuel:
                case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
                case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
                    switch ( TypeData.Type )
                    {
                        case ContractType.Burlust_ChallengePrimeWarlordToDuel:
                            AddConsequence( ConsequenceType.ChallengePrimeWarlordToDuel, DoPredictionOnly );

                            float influenceGained = 30f;
                            // Influence is capped so it never raises the owner above 50. Example:
                            // influence 35 caps the gain at 15. At 60 the cap floors at 1, so the
                            // gain is 1.
                            float influenceCap = 50f - ParentNode.Owner.State.Influence;
                            if ( influenceCap < 1f )
                                influenceCap = 1f;
                            if ( influenceGained > influenceCap )
                                influenceGained = influenceCap;
                            ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.ExcellentFighter, influenceGained, DoPredictionOnly );
                            break;
                        case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
                        case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
                            AddConsequence( ConsequenceType.ChallengeNonPrimeWarlordToDuel, DoPredictionOnly );
                            influenceGained = 10f;
                            // Non-prime duels gain 10 and cap at 25 minus influence. Influence 20
                            // gives a cap of 5.
                            influenceCap = 25f - ParentNode.Owner.State.Influence;
                            if ( influenceCap < 1f )
                                influenceCap = 1f;
                            if ( influenceGained > influenceCap )
                                influenceGained = influenceCap;
                            ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.ExcellentFighter, influenceGained, DoPredictionOnly );
                            break;
                    }
                    // The challenged warlord's death is applied after the influence step, passing
                    // false, true and false.
                    ParentNode.DoBurlustWarlordDeathLogic( ParentNode.GetWarlordForCategory( TypeData.Category ), false, true, false, DoPredictionOnly );
                    switch ( TypeData.Type )
                    {
                        case ContractType.Burlust_ChallengePrimeWarlordToDuel:
                            // After a prime duel, the prime warlord gains 3000 leverage and each
                            // non-prime 300. A non-prime duel gives 100 and 800 each.
                            ParentNode.GetPrimeBurlustWarlord().ShiftLeverage( 3000, DoPredictionOnly );
                            ParentNode.GetFirstNonPrimeBurlustWarlord().ShiftLeverage( 300, DoPredictionOnly );
                            ParentNode.GetSecondNonPrimeBurlustWarlord().ShiftLeverage( 300, DoPredictionOnly );
                            break;
                        case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
                        case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
                            ParentNode.GetPrimeBurlustWarlord().ShiftLeverage( 100, DoPredictionOnly );
                            ParentNode.GetFirstNonPrimeBurlustWarlord().ShiftLeverage( 800, DoPredictionOnly );
                            ParentNode.GetSecondNonPrimeBurlustWarlord().ShiftLeverage( 800, DoPredictionOnly );
                            break;
                    }
                    break;
                case ContractType.CooperativeSpaceOutpostDevelopment:
                    AddConsequence( ConsequenceType.NewOutpostConstructed, DoPredictionOnly, string.Format( RelatedNodeType.GetData().Name, ParentNode.Owner.Name ) );
                    if ( !DoPredictionOnly )
                    {
                        // A nearby node becomes the new outpost for the owner's race. Armada
                        // priorities are re-evaluated and the home fleet is moved to the outpost.
                        MetaMapNode outpost = ParentNode.GetNearbyNodeToBuildNewOutpost();
                        if ( outpost != null )
                        {
                            outpost.SwitchNonFleetTypeTo( RelatedNodeType );
                            outpost.SwitchOwnerTo( ParentNode.Owner.Type );
                            ParentNode.Owner.State.ReevaluateAllArmadaPriorities();
                            MetaMapNode fleet = World.Instance.GetHomeFleet();
                            fleet.Location = outpost.Location;
                            fleet.SetMetaMapBounds();
                        }
                        // The partial progress resets even if no node was found for the outpost.
                        ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType] = 0f;
                    }
                    break;
                case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                    // The outpost name is formatted with the RaceType.None name.
                    AddConsequence( ConsequenceType.NewOutpostConstructed, DoPredictionOnly, string.Format( RelatedNodeType.GetData().Name, RaceType.None.GetData().Name ) );
                    if ( !DoPredictionOnly )
                    {
                        MetaMapNode outpost = ParentNode.GetNearbyNodeToBuildNewOutpost();
                        if ( outpost != null )
                        {
                            outpost.SwitchNonFleetTypeTo( RelatedNodeType );
                            outpost.SwitchOwnerTo( ParentNode.Owner.Type );
                            outpost.BaseIsPlayerOwned = true;
                            // An outpost left with no owner race is given the Acutian data as its
                            // owner.
                            if ( outpost.Owner.Type == RaceType.None )
                                outpost.Owner = RaceType.Acutian.GetData();
                            MetaMapNode fleet = World.Instance.GetHomeFleet();
                            fleet.Location = outpost.Location;
                            fleet.SetMetaMapBounds();
                        }
                        ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType] = 0f;
                    }
                    break;
            }

            // The credit reward uses the figure after commission for both the payout and the
            // message.
            if ( CreditReward != 0 )
            {
                int creditGain = GetCreditRewardAfterCommission();
                if ( !DoPredictionOnly )
                    World.Instance.Credit += creditGain;
                AddConsequence( ConsequenceType.CreditReward, DoPredictionOnly, creditGain.ToString() );
            }

            if ( ClientRace != RaceType.None )
            {
                // Client influence is applied in both modes. When the contract allows abetting the
                // enemy, the cascade check runs with the same amount.
                if ( InfluenceToGainWithClient != 0 )
                {
                    ClientRace.GetData().State.ShiftInfluence( ClientRaceInfluenceType, InfluenceToGainWithClient, DoPredictionOnly );
                    if ( TypeData.AbettingTheEnemyIsAllowed ) ClientRace.GetData().State.CheckForAbettingTheEnemyCascadeInfluence( InfluenceToGainWithClient, DoPredictionOnly );
                    if ( InfluenceToGainWithClient > 0 )
                    {
                        // When both client and node owner are Peltian, a positive gain also adds
                        // that many voting proxies to the node.
                        if ( ClientRace == RaceType.Peltian && ParentNode.Owner.Type == RaceType.Peltian )
                        {
                            AddConsequence( ConsequenceType.PeltianVotingProxies, DoPredictionOnly, InfluenceToGainWithClient.ToString() );
                            if ( !DoPredictionOnly )
                                ParentNode.PeltianVotingProxies += InfluenceToGainWithClient;
                        }
                    }
                }
                //Federation Points
                if ( TypeData.FederationPointsToGainWithClientRace > 0 &&
                        ( ClientRace.GetData().State.CurrentAlliance == AllianceType.None ) ) //Federation races don't gain from this contract leg
                    ClientRace.GetData().State.ShiftFederationPoints( TypeData.FederationPointsToGainWithClientRace, DoPredictionOnly );
            }
            // Points are taken from the node owner only if it is not in the federation.
            if ( TypeData.FederationPointsToLoseWithNodeOwnerRace > 0 &&
                    ( ParentNode.Owner.State.CurrentAlliance != AllianceType.Federation ) ) //you can't lose with your own race, and you can't lose for destroying other Federation races while in the Federation!
                ParentNode.Owner.State.ShiftFederationPoints( -TypeData.FederationPointsToLoseWithNodeOwnerRace, DoPredictionOnly );
            // A negative setting applies its loss, and a positive one its gain, to every visited
            // race that must pay smuggling effects. Zero runs neither block.
            if ( TypeData.FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces < 0 )
            {
                World.Instance.DoForRacesMeeting( null, ( race =>
                        {
                            if ( race.NeedsToPaySmugglingEffectsBecauseNotInFederationButSpacefaring() )
                                race.ShiftFederationPoints( TypeData.FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces, DoPredictionOnly );
                        } ) );
            }
            if ( TypeData.FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces > 0 )
            {
                World.Instance.DoForRacesMeeting( null, ( race =>
                    {
                        if ( race.NeedsToPaySmugglingEffectsBecauseNotInFederationButSpacefaring() )
                            race.ShiftFederationPoints( TypeData.FederationPointsToGainOrLoseWithAllNonFederationSpacefaringRaces, DoPredictionOnly );
                    } ) );
            }
            // Races at war with the angered race in either direction gain enemy-of-my-enemy
            // influence. The angered race and the client are skipped.
            if ( RaceToAnger != RaceType.None && InfluenceToGainWithEnemiesOfAngered != 0 )
            {
                for ( int i = 0; i < World.Instance.Races.Count; i++ )
                {
                    RaceState race = World.Instance.Races[i];
                    if ( race.TypeData.Type == RaceToAnger )
                        continue;
                    //they have to be involved in the same war, or you're not doing good here
                    if ( race.TypeData.Type != ClientRace &&
                            ( race.GetIsAttacking( RaceToAnger.GetData().State ) || RaceToAnger.GetData().State.GetIsAttacking( race ) ) )
                    {
                        // Honourable races are skipped here whenever an honour loss is also set.
                        if ( InfluenceToLoseWithHonorable > 0 )
                        {
                            if ( race.TypeData.IsHonorable )
                                continue;
                        }
                        race.ShiftInfluence( InfluenceFactorType.EnemyOfMyEnemy, InfluenceToGainWithEnemiesOfAngered, DoPredictionOnly );
                    }
                }
            }
            // Only a client that is not yet spacefaring is made spacefaring and logged. Its
            // military and peaceable action lists are then emptied.
            if ( TypeData.Type == ContractType.DeliverSpacefaringTech )
            {
                RaceState spacefaringRace = ClientRace.GetData().State;
                if ( spacefaringRace.IsNotSpacefaring )
                {
                    AddConsequence( ConsequenceType.BecameSpacefaring, DoPredictionOnly, spacefaringRace.TypeData.Name );
                    if ( !DoPredictionOnly )
                    {
                        spacefaringRace.DoGainedSpacefaringLogic( false, false, true );
                        RaceAction action = RaceAction.Create( spacefaringRace, RaceActionType.BecomeSpacefaringViaSmuggling );
                        spacefaringRace.PassiveLogAction( action );
                        spacefaringRace.CurrentMilitaryActions.Clear();
                        spacefaringRace.CurrentPeaceableActions.Clear();
                    }
                }
            }
            // The preview counts every spacefaring race other than the client. A real run in
            // combat counts only races alerted to the battle. Anger is read by the client race's
            // enum value as an index.
            if ( this.IsInfluenceLostWithAllSpacefaring )
            {
                if ( DoPredictionOnly )
                {
                    for ( int i = 0; i < World.Instance.Races.Count; i++ )
                    {
                        RaceState race = World.Instance.Races[i];
                        if ( race.IsNotSpacefaring ||
                                race.TypeData.Type == this.ClientRace )
                            continue;
                        race.ShiftInfluence( InfluenceFactorType.DisseminationOfSpacefaringTech,
                            race.TypeData.AngerAtGrantingSpacefaringToOtherRacesByRace[( int )ClientRace], DoPredictionOnly );
                    }
                }
                else
                {
                    for ( int i = 0; i < World.Instance.Races.Count; i++ )
                    {
                        RaceState race = World.Instance.Races[i];
                        if ( race.IsNotSpacefaring ||
                                race.TypeData.Type == this.ClientRace )
                            continue;
                        if ( World.Instance.CurrentCombat != null && !World.Instance.CurrentCombat.RacesAlerted.Contains( race.TypeData.Type ) )
                            continue;
                        race.ShiftInfluence( InfluenceFactorType.DisseminationOfSpacefaringTech,
                            race.TypeData.AngerAtGrantingSpacefaringToOtherRacesByRace[( int )ClientRace], DoPredictionOnly );
                    }
                }
            }

            if ( !DoPredictionOnly ) //we keep any relevant one-time contracts around to diagnose crashes, but they should deactivate
            {
                // The Contains check keeps Remove from running when the contract is no longer
                // listed.
                if ( ParentNode.Contracts.Contains( this ) )
                    ParentNode.Contracts.Remove( this );
            }
        }
        else if ( ConclusionType == ContractConclusionType.Lost )
        {
            // On a loss the client gains 1 failure influence, before the case-specific withdrawal
            // effects.
            if ( ClientRace != RaceType.None )
                ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.FailedToLiveUpToYourEndOfAContract, 1f, DoPredictionOnly );

            switch ( TypeData.BaseType )
            {
                case ContractType.DefendYourselfFromAssassinFleet:
                    // Withdrawing from an assassin fight shifts attitude for every race except
                    // Thoraxians.
                    if ( wasWithdraw )
                    {
                        World.Instance.DoForRacesMeeting( null, ( race =>
                       {
                           if ( race.TypeData.Type == RaceType.Thoraxian )
                               return;
                           race.ShiftAttitude( RaceType.None, AttitudeFactorType.SuspiciousAssassination, 5f, DoPredictionOnly );
                       } ) );
                    }
                    break;
                case ContractType.DefendYourselfFromAFAFleet:
                case ContractType.ActualFight_AttackAFA:
                    // Withdrawing from an AFA fight shifts attitude for every race except Evucks.
                    if ( wasWithdraw )
                    {
                        World.Instance.DoForRacesMeeting( null, ( race =>
                        {
                            if ( race.TypeData.Type == RaceType.Evuck )
                                return;
                            race.ShiftAttitude( RaceType.None, AttitudeFactorType.AttackedTheAntiFederation, 5f, DoPredictionOnly );
                        } ) );
                    }
                    break;
                case ContractType.SmuggleInResistanceFighters:
                    if ( wasWithdraw )
                    {
                        //For combats like this one where you can't "lose" a ship-based combat, we need to instead look deeper at the state of the battle
                        Contract_DeliveryHelperDelegate deliveryHelper = new Contract_DeliveryHelperDelegate();
                        // The helper starts at zero and counts troop ships in the current combat,
                        // if any.
                        deliveryHelper.numberOfTroopTransports = 0;
                        deliveryHelper.DoPredictionOnly = DoPredictionOnly;
                        if ( World.Instance.CurrentCombat != null )
                        {
                            World.Instance.CurrentCombat.DoForShips( deliveryHelper.Process );
                        }
                        // No transports found is treated as 8. Influence is 5 per transport: 3
                        // give 15, and none give 40.
                        if ( deliveryHelper.numberOfTroopTransports <= 0 )
                            deliveryHelper.numberOfTroopTransports = 8; //assume they destroyed all the troopships and went after the battle... obviously very unlikely
                        ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.AidedAResistanceAgainstUs, deliveryHelper.numberOfTroopTransports * 5, DoPredictionOnly );
                    }
                    break;
            }

            // Any withdrawal costs influence with Burlusts (10), Thoraxians (7) and Skylaxians
            // (4), regardless of contract type.
            if ( wasWithdraw )
            {
                RaceType.Burlust.GetData().State.ShiftInfluence( InfluenceFactorType.ActsOfCowardice, 10f, DoPredictionOnly );
                RaceType.Thoraxian.GetData().State.ShiftInfluence( InfluenceFactorType.ActsOfCowardice, 7f, DoPredictionOnly );
                RaceType.Skylaxian.GetData().State.ShiftInfluence( InfluenceFactorType.ActsOfCowardice, 4f, DoPredictionOnly );
            }
        }
        // Meddling cost is reported and added on both win and loss.
        if ( TypeData.AddedCreditCostFromMeddling > 0 )
        {
            AddConsequence( ConsequenceType.AddedCreditCostFromMeddling, DoPredictionOnly,
                ParentNode.Owner.NamePlural, TypeData.AddedCreditCostFromMeddling.ToString() );
            if ( !DoPredictionOnly )
                ParentNode.Owner.State.CreditCostFromPriorMeddling += TypeData.AddedCreditCostFromMeddling;
        }
        // Each conclusion adds the owner's per-theft credit increase to its stored theft cost.
        if ( TypeData.UsesCreditIncreasesFromPriorTechs )
        {
            AddConsequence( ConsequenceType.AddedCreditCostFromTechThefts, DoPredictionOnly,
                ParentNode.Owner.NamePlural, ParentNode.Owner.CreditIncreasePerTechTheft.ToString() );
            if ( !DoPredictionOnly )
                ParentNode.Owner.State.CreditCostFromPriorTechThefts += ParentNode.Owner.CreditIncreasePerTechTheft;
        }
        // Both counts are assigned only through the matching switch branches below.
        float scientistsInPay;
        float constructionWorkersInPay;
        // A real run spends the smaller of contracted helpers and the dispatch amount: 5
        // contracted against 8 spends 5. A preview asks for the expected count instead.
        switch ( TypeData.BaseType )//Pay contract upkeep costs in their entirety here
        {
            case ContractType.CooperativeResearchTechnology:
            case ContractType.PersonalResearchTechnology_BlackMarket:
            case ContractType.LearnTechnologyFromRace:
            case ContractType.PersonalResearchTechnology_AtMyPlanet:
                if ( !DoPredictionOnly )
                    scientistsInPay = Math.Min( World.Instance.PlayerContractedScientists, DispatchGoonsToSpend );
                else
                    TechTypeExtensionMethods.GetData( RelatedTechType ).GetExpectedTechDispatchDurationWithScientists( ParentNode.Owner.Type, ParentNode.TypeData.Type, out scientistsInPay );
                if ( scientistsInPay > 0f )
                    AddConsequence( ConsequenceType.SpentScientists, DoPredictionOnly, scientistsInPay.ToString( "0.##" ) );
                if ( !DoPredictionOnly )
                    World.Instance.PlayerContractedScientists -= scientistsInPay;
                break;
            case ContractType.PropertyDevelopment_NotPlayerOwned:
            case ContractType.PropertyDevelopment_PlayerOwned:
                if ( !DoPredictionOnly )
                    constructionWorkersInPay = Math.Min( World.Instance.PlayerContractedConstructionWorkers, DispatchGoonsToSpend );
                else
                    RelatedBuildingType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, out constructionWorkersInPay );
                if ( constructionWorkersInPay > 0f )
                    AddConsequence( ConsequenceType.SpentConstructionWorkers, DoPredictionOnly, constructionWorkersInPay.ToString( "0.##" ) );
                if ( !DoPredictionOnly )
                    World.Instance.PlayerContractedConstructionWorkers -= constructionWorkersInPay;
                break;
            case ContractType.CooperativeSpaceOutpostDevelopment:
                if ( !DoPredictionOnly )
                    constructionWorkersInPay = Math.Min( World.Instance.PlayerContractedConstructionWorkers, DispatchGoonsToSpend );
                else
                    RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, false, out constructionWorkersInPay );
                if ( constructionWorkersInPay > 0f )
                    AddConsequence( ConsequenceType.SpentConstructionWorkers, DoPredictionOnly, constructionWorkersInPay.ToString( "0.##" ) );
                if ( !DoPredictionOnly )
                    World.Instance.PlayerContractedConstructionWorkers -= constructionWorkersInPay;
                break;
            case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
            case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                if ( !DoPredictionOnly )
                    constructionWorkersInPay = Math.Min( World.Instance.PlayerContractedConstructionWorkers, DispatchGoonsToSpend );
                else
                    RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers( ParentNode, true, out constructionWorkersInPay );
                if ( constructionWorkersInPay > 0f )
                    AddConsequence( ConsequenceType.SpentConstructionWorkers, DoPredictionOnly, constructionWorkersInPay.ToString( "0.##" ) );
                if ( !DoPredictionOnly )
                    World.Instance.PlayerContractedConstructionWorkers -= constructionWorkersInPay;
                break;
            // Both listed types have no upkeep to pay here.
            case ContractType.HarvestSpaceJunk_PlayerOwned:
                break;
            case ContractType.ExpandUsableLandArea_PlayerOwned:
                break;
        }

        // Anger and honour losses apply on both win and loss.
        if ( RaceToAnger != RaceType.None && InfluenceToLoseWithAngered != 0 )
            RaceToAnger.GetData().State.ShiftInfluence( RaceToAngerInfluenceType, InfluenceToLoseWithAngered, DoPredictionOnly );
        // Honour loss hits each honourable race except the angered race and the client.
        if ( InfluenceToLoseWithHonorable != 0 )
        {
            for ( int i = 0; i < World.Instance.Races.Count; i++ )
            {
                RaceState race = World.Instance.Races[i];
                if ( race.TypeData.Type == RaceToAnger )
                    continue;
                if ( race.TypeData.Type == ClientRace ) //our client race is handled up top there
                    continue;
                if ( !race.TypeData.IsHonorable )
                    continue;
                race.ShiftInfluence( InfluenceFactorType.ActsOfTerrorism, InfluenceToLoseWithHonorable, DoPredictionOnly );
            }
        }
        // The abetting check looks for a lost-influence consequence whose first format parameter
        // equals the abetting factor's display name.
        if ( TypeData.ChecksForDisgruntledAtLackOfAttention )
        {
            bool hasSomeoneAbetted = false;
            for ( int i = 0; i < LastCompletionLogicCall_Consequences.Count; i++ )
            {
                Consequence consequence = LastCompletionLogicCall_Consequences[i];
                if ( consequence.TypeData.Type != ConsequenceType.LostInfluence )
                    continue;
                if ( consequence.FormatParameters.Length <= 0 )
                    continue;
                if ( consequence.FormatParameters[0] != InfluenceFactorType.AbettingTheEnemy.GetData().Name )
                    continue;
                hasSomeoneAbetted = true;
                break;
            }
            // If none is found, every visited race outside the six listed shifts its attitude by 2
            // for lack of attention.
            if ( !hasSomeoneAbetted )
                World.Instance.DoForRacesMeeting( null, ( race =>
                {
                    if ( race.TypeData.Type == RaceType.Thoraxian ||
                            race.TypeData.Type == RaceType.Burlust ||
                            race.TypeData.Type == RaceType.Skylaxian ||
                            race.TypeData.Type == RaceType.Peltian ||
                            race.TypeData.Type == RaceType.Boarine ||
                            race.TypeData.Type == RaceType.Evuck )
                        return;
                    race.ShiftAttitude( RaceType.None, AttitudeFactorType.DisgruntledWithLackOfAttention, 2f, DoPredictionOnly );
                } ) );
        }
        // Intimidation costs 20 influence with every visited race outside the seven listed.
        if ( TypeData.ChecksForIntimidation )
        {
            World.Instance.DoForRacesMeeting( null, ( race =>
            {
                    if ( race.TypeData.Type == RaceType.Andor ||
                            race.TypeData.Type == RaceType.Thoraxian ||
                            race.TypeData.Type == RaceType.Burlust ||
                            race.TypeData.Type == RaceType.Skylaxian ||
                            race.TypeData.Type == RaceType.Peltian ||
                            race.TypeData.Type == RaceType.Boarine ||
                            race.TypeData.Type == RaceType.Evuck )
                        return;
                    race.ShiftInfluence( InfluenceFactorType.ActingLikeGoodGuys, -20f, DoPredictionOnly );
            } ) );
        }

        //CLEANUPS
        bool wereThereAnyCombats = World.Instance.CurrentCombat != null;
        // The combat flag is read before these steps so the after-success logic can still tell
        // whether a combat occurred.
        if ( World.Instance.CurrentCombat != null && !DoPredictionOnly )
        {
            // Every race from None up to Length is checked, including None. Races with no rescued
            // pilots, Betrayal control or Obscura invasion are skipped.
            for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
            {
                int rescuedPilots = World.Instance.CurrentCombat.PlayerRescuedPilotsByRace[race];
                if ( rescuedPilots <= 0 )
                    continue;
                if ( race.GetData().State.IsBetrayalControlledRace )
                    continue;
                if ( race.GetData().State.IsObscuraInvadedRace )
                    continue;
                AddConsequence( ConsequenceType.RescuedAndOrKilledPilotsOfRace, DoPredictionOnly, rescuedPilots.ToString(), race.GetData().Name );
                if ( World.Instance.HomeFleet != null )
                {
                    int toSecurity = 0;
                    int toScientists = 0;
                    int toWorkers = 0;
                    if ( race != RaceType.Thoraxian &&
                        race.GetData().State.Influence >= 20f )
                    {
                        // The join chance per pilot is influence divided by 20, capped at 5.
                        // Influence 60 gives 3, so rolls 0–2 join. Races under 20 influence, and
                        // Thoraxians, have no chance.
                        float amount = race.GetData().State.Influence / 20f;
                        if ( amount > 5f )
                            amount = 5f;
                        for ( int i = 0; i < rescuedPilots; i++ )
                        {
                            if ( Configuration.PermanentRandom.Next( 0, 100 ) >= amount )
                                continue;
                            // Joined pilots become security for Acutian and Burlust (workers if no
                            // outposts, neither in Betrayal), workers for Boarine and Peltian, and
                            // scientists for Andor, Evuck and Skylaxian.
                            switch ( race )
                            {
                                case RaceType.Acutian:
                                case RaceType.Burlust:
                                    if ( World.Instance.GameMode != GameModeType.Betrayal_EXP1 )
                                    {
                                        if ( World.Instance.GetNumberOfPlayerOwnedOutposts() > 0 )
                                            toSecurity++;
                                        else
                                            toWorkers++;
                                    }
                                    break;
                                case RaceType.Boarine:
                                case RaceType.Peltian:
                                    toWorkers++;
                                    break;
                                case RaceType.Andor:
                                case RaceType.Evuck:
                                case RaceType.Skylaxian:
                                    toScientists++;
                                    break;
                            }
                        }
                    }
                    // Pilots who joined are not held. Of 10 rescued with 1 joining as security, 9
                    // are held and 10 are counted as rescued.
                    World.Instance.HomeFleet.CurrentlyHeldPilotsByRace[race] += rescuedPilots - toSecurity - toScientists - toWorkers;
                    World.Instance.HomeFleet.RescuedPilotsByRace[race] += rescuedPilots;
                    if ( toSecurity > 0 )
                    {
                        AddConsequence( ConsequenceType.RescuedPilotsJoinedAsSecurity, DoPredictionOnly, toSecurity.ToString(), race.GetData().Name );
                        World.Instance.PlayerContractedSecurity += toSecurity;
                    }
                    if ( toScientists > 0 )
                    {
                        AddConsequence( ConsequenceType.RescuedPilotsJoinedAsScientists, DoPredictionOnly, toScientists.ToString(), race.GetData().Name );
                        World.Instance.PlayerContractedScientists += toScientists;
                    }
                    if ( toWorkers > 0 )
                    {
                        AddConsequence( ConsequenceType.RescuedPilotsJoinedAsConstructionWorkers, DoPredictionOnly, toWorkers.ToString(), race.GetData().Name );
                        World.Instance.PlayerContractedConstructionWorkers += toWorkers;
                    }
                }
            }
        }
        // A linked quest is finished with the current combat, the conclusion and
        // QuestEndType.Failed.
        if ( this.RelatedQuest != null )
            RelatedQuest.FinishCombatFromQuest( World.Instance.CurrentCombat, this, ConclusionType, QuestEndType.Failed, DoPredictionOnly );

        if ( !DoPredictionOnly )
        {
            // The logbook credits the client race, or the node owner when there is none.
            RaceType fromRace = this.ClientRace;
            if ( fromRace == RaceType.None )
                fromRace = ParentNode.Owner.Type;
            bool wasFromBlackMarket = ParentNode.TypeData.Type == MetaMapNodeType.BlackMarket;

            World.Instance.LogBookPages.Add( LogBookPage.Create( GetPrimaryDescription(), fromRace, wasFromBlackMarket, ConclusionType ) );

            // The results window opens before the speed reset, and the after-success logic runs
            // only on a win.
            PostContractResultsWindow.Instance.Show( this );

            World.Instance.SimulationSpeedSetByPlayer = 0f;
            if ( ConclusionType == ContractConclusionType.Won )
                GameMechanicTypeData.DoAfterContractSucccessLogic( wereThereAnyCombats, this.TypeData.IsDispatch );
        }
    }
}

/// <summary>
/// Holds the locals that DoCompletionLogic shares with its ship counter when a smuggle-in mission is
/// withdrawn from: Process counts the troop transports still in the current combat.
/// </summary>
public class Contract_DeliveryHelperDelegate
{
    /// <summary>
    /// Counts troop ships seen by Process. The caller sets it to zero before each use.
    /// </summary>
    public int numberOfTroopTransports;
    public bool DoPredictionOnly;

    /// <summary>
    /// DoForShips calls Process once for each ship in the current combat.
    /// </summary>
    public void Process( Ship ship )
    {
        // Only ships whose design type is TroopShip are counted.
        if ( ship.Design.TypeData.Type == ShipType.TroopShip )
            numberOfTroopTransports++;
    }
}
