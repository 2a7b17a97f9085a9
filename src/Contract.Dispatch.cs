/*
 * Runs a contract's dispatch from its start through each daily tick, and builds the text line that
 * shows its progress. DoDispatchStartLogic resets or resumes the elapsed time from stored partial
 * progress, pays construction resources, and fast-forwards by calling DoDispatchDayLogic with
 * IsFromGoons set. After that, each regular tick calls DoDispatchDayLogic, which first asks
 * DispatchCheckForTermination and does nothing once the dispatch has concluded. Time counts in
 * months at 0.05 per day, so twenty ticks make a month; GetDispatchDurationInMonths gives the
 * limit, and -1 means no time limit. Daily gains add up in the Dispatch* totals, and
 * GetDispatchDetailsString formats those totals through localized templates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
    public partial class Contract
    {
        /// <summary>
        /// One list instance is shared by every Contract. Readonly fixes only the reference, so the
        /// list's contents can still be cleared and refilled.
        /// </summary>
        public static readonly List<Consequence> LastCompletionLogicCall_Consequences = new List<Consequence>();

        /// <summary>
        /// Picks a localized template for the contract type and fills it from the totals that
        /// DoDispatchDayLogic has built up. The order of the arguments must match the placeholders
        /// of each template key. Credits use "#,##0.#", so 12345.67 shows as 12,345.7 with
        /// culture-specific separators. Influence uses "0.##" and keeps up to two decimals.
        /// </summary>
        public string GetDispatchDetailsString()
        {
            //attitude data
            float ourToTheirs, theirsToOurs;

            switch (this.TypeData.Type)
            {
                case ContractType.CooperativeResearchTechnology:
                case ContractType.PersonalResearchTechnology_BlackMarket:
                case ContractType.LearnTechnologyFromRace:
                case ContractType.CooperativeSpaceOutpostDevelopment:
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.TacticalSupportForResistanceFighters:
                case ContractType.SupportGroundInvasion:
                    // A "+" is added only for values above zero. Negative values already carry a
                    // minus from ToString, and zero gets no sign, so the line shows +5, -3 or 0.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_NoSpecialResults"),
                            (DispatchCreditGained > 0 ? "+" : "") + DispatchCreditGained.ToString("#,##0.#"),
                            (DispatchInfluenceGained > 0 ? "+" : "") + DispatchInfluenceGained.ToString("0.##"));

                case ContractType.PropertyDevelopment_PlayerOwned:
                case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
                    // The player-owned variants leave out influence. This matches the day logic,
                    // which never shifts influence on a player-owned node.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_NoSpecialResults_PlayerOwned"),
                            (DispatchCreditGained > 0 ? "+" : "") + DispatchCreditGained.ToString("#,##0.#"));

                case ContractType.RCIDispatch_Economy_Positive:
                case ContractType.RCIDispatch_Environment_Positive:
                case ContractType.RCIDispatch_Medical_Positive:
                case ContractType.RCIDispatch_PublicOrder_Positive:
                    // Unlike the cases above, no explicit "+" is added here. The node name, the
                    // RCI type's display name and the RCI total are passed as well.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_RCIDispatch_Positive"),
                            DispatchCreditGained.ToString("#,##0.#"),
                            DispatchInfluenceGained.ToString("0.##"),
                            this.ParentNode.Name,
                            this.TypeData.RelatedRCIType.GetData().Name,
                            DispatchRCIGained.ToString("0.#"));

                case ContractType.RCIDispatch_Economy_Negative:
                case ContractType.RCIDispatch_Environment_Negative:
                case ContractType.RCIDispatch_Medical_Negative:
                case ContractType.RCIDispatch_PublicOrder_Negative:
                    // The same arguments go in the same order as the positive case; only the
                    // template key differs.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_RCIDispatch_Negative"),
                            DispatchCreditGained.ToString("#,##0.#"),
                            DispatchInfluenceGained.ToString("0.##"),
                            this.ParentNode.Name,
                            this.TypeData.RelatedRCIType.GetData().Name,
                            DispatchRCIGained.ToString("0.#"));

                case ContractType.MineUncolonizedMoon_AtMyPlanet:
                    // The player resource total is passed unformatted, followed by the name of the
                    // related resource.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_MineUncolonizedMoon_AtMyPlanet"),
                            DispatchCreditGained.ToString("#,##0.#"),
                            DispatchPlayerResourcesGained,
                            RelatedResourceType.GetData().Name);

                case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                    // Credit here uses "0.#" with no grouping, so 12345.6 shows as 12345.6. The
                    // resource name is passed twice so that it can follow both the client amount
                    // and the player amount.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_MineUncolonizedMoon"),
                            DispatchCreditGained.ToString("0.#"),
                            DispatchInfluenceGained.ToString("0.##"),
                            DispatchClientResourcesGained,
                            RelatedResourceType.GetData().Name,
                            DispatchPlayerResourcesGained,
                            RelatedResourceType.GetData().Name);

                case ContractType.HarvestSpaceJunk_NotPlayerOwned:
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_HarvestSpaceJunk"),
                            this.DispatchCreditGained.ToString("#,##0.#"),
                            this.DispatchInfluenceGained.ToString("0.##"),
                            this.DispatchSpaceJunkRemoved);

                case ContractType.ExpandUsableLandArea_NotPlayerOwned:
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_ExpandUsableLandArea"),
                            this.DispatchCreditGained.ToString("#,##0.#"),
                            this.DispatchInfluenceGained.ToString("0.##"),
                            this.DispatchUnusableLandConverted);

                case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                    // An empty string means no progress text for this type. This is distinct from
                    // the fallback message at the end.
                    return "";

                case ContractType.AttitudeDispatch_Increase:
                    // Current attitudes are read live when the text is built, not taken from
                    // totals. One reading is the owner's attitude toward the related race; the
                    // other is that race's attitude toward the owner's race type. Each value is
                    // also mapped to the name of its attitude range.
                    ourToTheirs = this.ParentNode.Owner.State.GetAttitude(RelatedFirstRace);
                    theirsToOurs = RelatedFirstRace.GetData().State.GetAttitude(this.ParentNode.Owner.Type);

                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_RelationsDispatch_Positive"),
                            DispatchCreditGained.ToString("#,##0.#"),
                            DispatchInfluenceGained.ToString("0.##"),
                            this.ParentNode.Owner.Name,
                            RelatedFirstRace.GetData().NamePlural,
                            DispatchAttitudeShiftFromClientToRelated.ToString("0.#"),
                            DispatchAttitudeShiftFromRelatedToClient.ToString("0.#"),
                            ourToTheirs.ToString("0.##"),
                            theirsToOurs.ToString("0.##"),
                            AttitudeRangeTypeData.GetRangeFor(ourToTheirs).GetData().Name,
                            AttitudeRangeTypeData.GetRangeFor(theirsToOurs).GetData().Name);
                case ContractType.AttitudeDispatch_Decrease:
                    ourToTheirs = this.ParentNode.Owner.State.GetAttitude(RelatedFirstRace);
                    theirsToOurs = RelatedFirstRace.GetData().State.GetAttitude(this.ParentNode.Owner.Type);

                    // The argument order differs from the increase case: credit comes last, and
                    // influence comes first.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_RelationsDispatch_Negative"),
                            DispatchInfluenceGained.ToString("0.##"),
                            this.ParentNode.Owner.Name,
                            RelatedFirstRace.GetData().NamePlural,
                            DispatchAttitudeShiftFromClientToRelated.ToString("0.#"),
                            DispatchAttitudeShiftFromRelatedToClient.ToString("0.#"),
                            ourToTheirs.ToString("0.##"),
                            theirsToOurs.ToString("0.##"),
                            AttitudeRangeTypeData.GetRangeFor(ourToTheirs).GetData().Name,
                            AttitudeRangeTypeData.GetRangeFor(theirsToOurs).GetData().Name,
                            DispatchCreditGained.ToString("#,##0.#"));

                case ContractType.AssistWithArmadaConstruction:
                    // Each percent starts at 100, so a total of zero months shows as complete and
                    // the division is skipped. Otherwise it is scaled by the completed share of
                    // the total months.
                    float constructionPercent = 100.0f;
                    if (ParentNode.ArmadaConstructionMonthsTotalMonthsRequired > 0)
                        constructionPercent *= (ParentNode.ArmadaConstructionMonthsTotalMonthsRequired - ParentNode.ArmadaConstructionMonthsRemaining) / ParentNode.ArmadaConstructionMonthsTotalMonthsRequired;
                    float improvementPercent = 100.0f;
                    if (ParentNode.ArmadaImprovementMonthsTotalMonthsRequired > 0)
                        improvementPercent *= (ParentNode.ArmadaImprovementMonthsTotalMonthsRequired - ParentNode.ArmadaImprovementMonthsRemaining) / ParentNode.ArmadaImprovementMonthsTotalMonthsRequired;

                    // FloorToInt rounds down, so 99.9 shows as 99 and the display reaches 100 only
                    // when the work is complete.
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_AssistWithArmadaConstruction"),
                            (DispatchCreditGained > 0 ? "+" : "") + DispatchCreditGained.ToString("#,##0.#"),
                            (DispatchInfluenceGained > 0 ? "+" : "") + DispatchInfluenceGained.ToString("0.##"),
                            Mathf.FloorToInt(constructionPercent),
                            Mathf.FloorToInt(improvementPercent));

                case ContractType.HarvestSpaceJunk_PlayerOwned:
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_HarvestSpaceJunk_PlayerOwned"),
                            this.DispatchCreditGained.ToString("#,##0.#"),
                            this.DispatchSpaceJunkRemoved);

                case ContractType.ExpandUsableLandArea_PlayerOwned:
                    return string.Format(
                            Language.Current.GetValue("DispatchProgressLine_ExpandUsableLandArea_PlayerOwned"),
                            this.DispatchCreditGained.ToString("#,##0.#"),
                            this.DispatchUnusableLandConverted);


            }
            // Any type with no case above gets this unlocalized message, which includes the type
            // name.
            return "No GetDispatchDetailsString defined for " + this.TypeData.Type;
        }

		/// <summary>
		/// One simulated day of dispatch work: type-specific progress first, then credit and
		/// influence, then the clock advances. IsFromGoons is true during the fast-forward in
		/// DoDispatchStartLogic.
		/// </summary>
		public void DoDispatchDayLogic( bool IsFromGoons )
		{
			// Termination is checked before any effect. A concluded dispatch gains nothing on this
			// call, and its elapsed time stops advancing.
			if ( this.DispatchCheckForTermination() != ContractConclusionType.NotConcluded )
                return;
           
            // When the owner already has the cooperative tech, this flag makes the day skip credit
            // and influence.
            bool HasAlreadyDoneTechWithNode = false;
			switch ( this.TypeData.Type )
			{
                case ContractType.CooperativeResearchTechnology:
                    if (this.ParentNode.Owner.State.ResearchedTechs.Contains(RelatedTechType))
                        HasAlreadyDoneTechWithNode = true;
                    break;
			}

            float creditMult = 1f;  //could implement some per-tech multis here. This exists so that all can call pretty much the same credit logic below
            

			// Each progress type adds 0.05 to its stored partial progress, the same unit as
			// DispatchMonthsElapsed. Each such type also sets creditMult from the related item's
			// per-month reward multiplier.
			switch ( this.TypeData.Type )
			{
				case ContractType.CooperativeResearchTechnology:
				case ContractType.PersonalResearchTechnology_BlackMarket:
				case ContractType.LearnTechnologyFromRace:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
					// Tech progress is stored on the world, keyed by tech. DoDispatchStartLogic
					// reads it back, so a later dispatch on the same tech resumes rather than
					// starting over.
					World.Instance.PartialTechDispatchProgress[this.RelatedTechType] += 0.05f;
                    creditMult = this.RelatedTechType.GetData().GetEffectiveRewardMultiplierPerMonth();
					break;
				case ContractType.CooperativeSpaceOutpostDevelopment:
				case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
				case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
					// Outpost progress is kept per owner race state, keyed by node type.
					this.ParentNode.Owner.State.PartialOutpostDispatchProgress[this.RelatedNodeType] += 0.05f;
                    creditMult = this.RelatedNodeType.GetData().GetEffectiveRewardMultiplierPerMonth();
					break;
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.PropertyDevelopment_PlayerOwned:
					// Building progress is kept per node, keyed by building type.
					this.ParentNode.PartialConstructionDispatchProgress[this.RelatedBuildingType] += 0.05f;
                    creditMult = this.RelatedBuildingType.GetData().GetEffectiveRewardMultiplierPerMonth();
					break;
                case ContractType.MineUncolonizedMoon_NotPlayerOwned:
                    // On a moon not owned by the player, the client node stores 5 units per day
                    // and the player's cargo gets 1. creditMult stays 1.
                    const int kClientResourceGain = 5;
                    this.ParentNode.AddToStoredResourceAmount(this.RelatedResourceType, kClientResourceGain);
                    this.DispatchClientResourcesGained += kClientResourceGain;
                    const int kPlayerResourceGain = 1;
                    World.Instance.PlayerResourceCargo[this.RelatedResourceType] += kPlayerResourceGain;
                    this.DispatchPlayerResourcesGained += kPlayerResourceGain;
                    break;
                case ContractType.MineUncolonizedMoon_AtMyPlanet:
                    // On the player's own planet, all 6 units per day go to the player's cargo.
                    const int kPlayerResourceGain2 = 6;
                    World.Instance.PlayerResourceCargo[this.RelatedResourceType] += kPlayerResourceGain2;
                    this.DispatchPlayerResourcesGained += kPlayerResourceGain2;
                    break;
				case ContractType.RCIDispatch_Economy_Positive:
				case ContractType.RCIDispatch_Environment_Positive:
				case ContractType.RCIDispatch_Medical_Positive:
				case ContractType.RCIDispatch_PublicOrder_Positive:
					// Positive and negative RCI types call the same helper and differ only in the
					// boolean second argument.
					this.Helper_DoRCIDispatchStep( 1, true, false );
					break;
				case ContractType.RCIDispatch_Economy_Negative:
				case ContractType.RCIDispatch_Environment_Negative:
				case ContractType.RCIDispatch_Medical_Negative:
				case ContractType.RCIDispatch_PublicOrder_Negative:
					this.Helper_DoRCIDispatchStep( 1, false, false );
					break;
                case ContractType.AttitudeDispatch_Increase:
                case ContractType.AttitudeDispatch_Decrease:
                    this.Helper_DoRelationsDispatchStep(1, false);
                    break;
                case ContractType.HarvestSpaceJunk_NotPlayerOwned:
                case ContractType.HarvestSpaceJunk_PlayerOwned:
                    // Up to 2 units are removed per day, clamped to what remains. With a buildup
                    // of 1, only 1 is removed and the buildup reaches 0 instead of going negative.
                    const int cHarvestSpaceJunkPerDay_Slow = 2;
                    int SpaceJunkRemovedThisDay = cHarvestSpaceJunkPerDay_Slow;
                    if (SpaceJunkRemovedThisDay > ParentNode.SpaceJunkBuildup)
                        SpaceJunkRemovedThisDay = ParentNode.SpaceJunkBuildup;
                    ParentNode.SpaceJunkBuildup -= SpaceJunkRemovedThisDay;
                    DispatchSpaceJunkRemoved += SpaceJunkRemovedThisDay;
                    break;
                case ContractType.ExpandUsableLandArea_NotPlayerOwned:
                case ContractType.ExpandUsableLandArea_PlayerOwned:
                    // The manufacturing multiplier scales both the credit and the land converted.
                    // The land is ceil(2.5 × multiplier): a multiplier of 1.0 gives 3 per day, and
                    // 1.5 gives ceil(3.75) = 4. The amount is then clamped to the remaining
                    // unusable land.
                    creditMult = World.Instance.GetManufacturingMultiplier(World.Instance.PlayerTechs);
                    int UnusableLandConvertedThisDay2 = Mathf.CeilToInt(2.5f * World.Instance.GetManufacturingMultiplier(World.Instance.PlayerTechs));
                    if (UnusableLandConvertedThisDay2 > ParentNode.UnusableLandArea)
                        UnusableLandConvertedThisDay2 = ParentNode.UnusableLandArea;
                    ParentNode.UnusableLandArea -= UnusableLandConvertedThisDay2;
                    ParentNode.UsableLandArea += UnusableLandConvertedThisDay2;
                    DispatchUnusableLandConverted += UnusableLandConvertedThisDay2;

                    // The abetting check runs only for types that allow it and only on nodes not
                    // owned by the player. It is passed the type's per-day influence.
                    if (this.TypeData.AbettingTheEnemyIsAllowed && ParentNode.GetIsPlayerOwned(true) == false)
                        this.ClientRace.GetData().State.CheckForAbettingTheEnemyCascadeInfluence(this.TypeData.Dispatch_InfluenceToGainPerDay, false);
                    
                    break;
                default:
                    break;
			}
            if (!HasAlreadyDoneTechWithNode)
            {
                // Days simulated during the start-up fast-forward earn no credit. Influence below
                // is still applied on those days.
                if (!IsFromGoons)
                {
                    // Credit is a random value between the min and the max, times creditMult. For
                    // example, a range of 10–20 with a multiplier of 1.5 gives 15–30. A max of
                    // zero turns credit off for the type. A negative range takes credit away,
                    // which DispatchCheckForTermination watches.
                    if (this.TypeData.Dispatch_CreditMaxToGainPerDay != 0)
                    {
                        float credit = Configuration.PermanentRandom.NextFloat(
                            this.TypeData.Dispatch_CreditMinToGainPerDay,
                            this.TypeData.Dispatch_CreditMaxToGainPerDay);
                        credit *= creditMult;
                        World.Instance.Credit += credit;
                        this.DispatchCreditGained += credit;
                    }
                }
                // Influence applies only when the type has a positive daily amount and a real
                // factor type. It is scaled by the same creditMult as credit.
                if (this.TypeData.Dispatch_InfluenceToGainPerDay > 0 && this.TypeData.Dispatch_InfluenceTypeToGain != InfluenceFactorType.None &&
				    ParentNode.GetIsPlayerOwned(true) == false ) //player nodes aren't affected by influence 
                {
                    float influence = this.TypeData.Dispatch_InfluenceToGainPerDay * creditMult;
                    // The total grows by whatever ShiftInfluence returns, not by the requested
                    // amount. The factor is recorded so that it can be reported later.
                    this.DispatchInfluenceGained += this.ParentNode.Owner.State.ShiftInfluence(this.TypeData.Dispatch_InfluenceTypeToGain, influence, false);
                    this.DispatchInfluenceFactor = this.TypeData.Dispatch_InfluenceTypeToGain;
                }
			}
			// The clock advances on every call that gets past termination, including goon days and
			// days with no gains. Twenty calls make one month.
			this.DispatchMonthsElapsed += 0.05f;
		}
		/// <summary>
		/// Returns the dispatch length in months. A negative value means open-ended, and
		/// DispatchCheckForTermination then skips its time check. A result of 0 counts as complete
		/// at once, because elapsed time is never below 0 there.
		/// </summary>
		public float GetDispatchDurationInMonths()
		{

			switch ( this.TypeData.Type )
			{
				case ContractType.CooperativeResearchTechnology:
				case ContractType.PersonalResearchTechnology_BlackMarket:
				case ContractType.LearnTechnologyFromRace:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
					// Research length depends on the tech, the owner's race and the parent node's
					// type. With no related tech, the result is 0.
					if (RelatedTechType != TechType.None)
                        return this.RelatedTechType.GetData().GetEffectiveDispatchDurationToResearchWithRace(this.ParentNode.Owner.Type, this.ParentNode.TypeData.Type);
					return 0;
				case ContractType.CooperativeSpaceOutpostDevelopment:
					if (RelatedNodeType != MetaMapNodeType.None)
                        return this.RelatedNodeType.GetData().GetEffectiveDispatchDurationToBuild(false);
					return 0;
				case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
				case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
					if (RelatedNodeType != MetaMapNodeType.None)
                        return this.RelatedNodeType.GetData().GetEffectiveDispatchDurationToBuild(true);
					return 0;
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.PropertyDevelopment_PlayerOwned:
					if (RelatedBuildingType != NodeBuildingType.None)
                        return this.RelatedBuildingType.GetData().GetEffectiveDispatchDurationToBuild();
					return 0;
                case ContractType.HarvestSpaceJunk_PlayerOwned:
                    // Here -1 makes the dispatch open-ended. DispatchCheckForTermination ends it
                    // through its land or junk threshold, a credit drop, or cancellation.
                    return -1.0f;//means it runs until forcibly concluded
                case ContractType.ExpandUsableLandArea_PlayerOwned:
                    return -1.0f;//means it runs until forcibly concluded 
			}
			// Every type not listed, such as RCI, attitude and mining, is open-ended too. Those
			// end only through the type checks, a credit drop, or cancellation.
			return -1.0f;
		}
		/// <summary>
		/// Prepares a dispatch before its first regular tick. For construction and research types,
		/// it fetches the goon count and the expected duration, resumes from stored progress, and
		/// replays days with IsFromGoons set.
		/// </summary>
		public void DoDispatchStartLogic()
		{
			this.DispatchMonthsElapsed = 0;

			switch ( this.TypeData.Type )
            {
                case ContractType.CooperativeSpaceOutpostDevelopment:
                    {
                        // This is read before any day is simulated, so resources are paid only
                        // when construction starts from zero. Resuming a partly built outpost does
                        // not pay again.
                        bool isUnderConstruction = ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType] > 0f;

                        float durationInMonths;
                        // Both out parameters are written by the call: the goons to spend and the
                        // expected duration.
                        this.RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers(ParentNode, false,out this.DispatchGoonsToSpend, out durationInMonths);

                        // Elapsed time picks up from stored progress, since both use the same
                        // month units.
                        this.DispatchMonthsElapsed = ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType];

                        if (!isUnderConstruction)
                            ParentNode.AddToStoredResourceAmount(this.RelatedNodeType.GetData().ResourceTypeRequiredForPaidConstruction, -this.RelatedNodeType.GetData().ResourceCountRequiredForPaidConstruction_Player);

                        // The duration becomes whole days. For example, 1.33 months gives
                        // ceil(26.6) = 27 calls. Each call adds 0.05 to both elapsed time and
                        // stored progress, and a call after termination changes nothing.
                        int Times = Mathf.CeilToInt(durationInMonths * 20);
                        for (int i = 0; i < Times; i++)
                            this.DoDispatchDayLogic(true);
                        break;
                    }
                case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
                    {
                        float durationInMonths;
                        // The black-market outpost takes no resources and does not check for
                        // construction already in progress.
                        this.RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers(ParentNode, true, out this.DispatchGoonsToSpend,out durationInMonths);

                        this.DispatchMonthsElapsed = ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType];

                        int Times = Mathf.CeilToInt(durationInMonths * 20);
                        for (int i = 0; i < Times; i++)
                            this.DoDispatchDayLogic(true);
                        break;
                    }
                case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
                { 
                    bool isUnderConstruction = ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType] > 0f;

                    float durationInMonths;
                    this.RelatedNodeType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers(ParentNode, true, out this.DispatchGoonsToSpend, out durationInMonths);

                    this.DispatchMonthsElapsed = ParentNode.Owner.State.PartialOutpostDispatchProgress[RelatedNodeType];

                    if (!isUnderConstruction)
                       ParentNode.AddToStoredResourceAmount(this.RelatedNodeType.GetData().ResourceTypeRequiredForPaidConstruction, -this.RelatedNodeType.GetData().ResourceCountRequiredForPaidConstruction_Player);

                    int Times = Mathf.CeilToInt(durationInMonths * 20);
                    for (int i = 0; i < Times; i++)
                        this.DoDispatchDayLogic(true);
                    break;
                }
                case ContractType.PropertyDevelopment_NotPlayerOwned:
                case ContractType.PropertyDevelopment_PlayerOwned:
                    {
                        // Building progress is read from the node itself, so starting fresh is
                        // judged per node and per building type.
                        bool isUnderConstruction = ParentNode.PartialConstructionDispatchProgress[this.RelatedBuildingType] > 0f;

                        float durationInMonths;
                        this.RelatedBuildingType.GetData().GetExpectedBuildingDispatchDurationWithConstructionWorkers(this.ParentNode, out this.DispatchGoonsToSpend, out durationInMonths);

                        this.DispatchMonthsElapsed = ParentNode.PartialConstructionDispatchProgress[this.RelatedBuildingType];

                        if (!isUnderConstruction)
                           ParentNode.AddToStoredResourceAmount(this.RelatedBuildingType.GetData().ResourceTypeRequiredForPaidConstruction, -this.RelatedBuildingType.GetData().ResourceCountRequiredForPaidConstruction_Player);

                        int Times = Mathf.CeilToInt(durationInMonths * 20);
                        for (int i = 0; i < Times; i++)
                            this.DoDispatchDayLogic(true);
                        break;
                    }
                
				case ContractType.CooperativeResearchTechnology:
                case ContractType.PersonalResearchTechnology_BlackMarket:
                case ContractType.LearnTechnologyFromRace:
                case ContractType.PersonalResearchTechnology_AtMyPlanet:
                {
                    // Research takes no resources. Its progress resumes from the world-wide tech
                    // table.
                    RelatedTechType.GetData().GetExpectedTechDispatchDurationWithScientists(ParentNode.Owner.Type, ParentNode.TypeData.Type, out this.DispatchGoonsToSpend, out var durationInMonths);
                    this.DispatchMonthsElapsed = World.Instance.PartialTechDispatchProgress[RelatedTechType];
                    
            		int Times = Mathf.CeilToInt( durationInMonths * 20 );
            		for ( int i = 0; i < Times; i++ )
            			this.DoDispatchDayLogic( true );
                    break;
                }
                // The open-ended player-owned types get no fast-forward, and their elapsed time
                // stays at 0.
                case ContractType.HarvestSpaceJunk_PlayerOwned:
                case ContractType.ExpandUsableLandArea_PlayerOwned:
                    break;
            }

			// The clamp applies only to fixed-length dispatches; open-ended ones return -1 and
			// skip it.
			float DurationInMonths = this.GetDispatchDurationInMonths();
			if ( DurationInMonths >= 0 )
			{
				if ( this.DispatchMonthsElapsed > 0 &&
					 this.DispatchMonthsElapsed >= DurationInMonths ) //Should never happen.
					this.DispatchMonthsElapsed = DurationInMonths - 1f; //do something so this dispatch can be ended on the next day
			}
			// Records the elapsed time after the resume and fast-forward, before any regular daily
			// tick.
			this.DispatchMonthsAlreadyElapsedAtBeginningOfDispatch = this.DispatchMonthsElapsed;
		}

		/// <summary>
		/// Decides whether the dispatch is over, with the checks in priority order. A reached time
		/// limit reports Won before any other condition can report a different result.
		/// </summary>
		public ContractConclusionType DispatchCheckForTermination()
		{
			//Check time remaining
			float DurationInMonths = this.GetDispatchDurationInMonths();
			// This runs only for fixed-length dispatches, which is why a negative duration means
			// no time limit.
			if ( DurationInMonths >= 0 &&
				 this.DispatchMonthsElapsed >= this.GetDispatchDurationInMonths() )
					return ContractConclusionType.Won;

			//If credit is dropping and has gone negative, just instantly end the contract to save time
			if ( this.TypeData.Dispatch_CreditMinToGainPerDay < 0 )
				if ( World.Instance.Credit <= 0 )
					return ContractConclusionType.OverButInconclusive;

			// The type-specific checks follow, run after the time and credit checks.
			switch ( this.TypeData.Type )
			{
				case ContractType.CooperativeResearchTechnology:
					// A cooperative research dispatch ends inconclusive once the owner already has
					// the tech.
					if ( this.ParentNode.Owner.State.ResearchedTechs.Contains( this.RelatedTechType ) )
						return ContractConclusionType.OverButInconclusive;
					break;
				case ContractType.LearnTechnologyFromRace:
					// This check is the reverse of the cooperative one: learning from a race ends
					// inconclusive when the owner does not have the tech.
					if ( !this.ParentNode.Owner.State.ResearchedTechs.Contains( this.RelatedTechType ) )
						return ContractConclusionType.OverButInconclusive;
					break;
                case ContractType.HarvestSpaceJunk_NotPlayerOwned:
                case ContractType.HarvestSpaceJunk_PlayerOwned:
					// Junk harvesting stops below 50 buildup and counts as inconclusive.
					if ( this.ParentNode.SpaceJunkBuildup < 50 )
							return ContractConclusionType.OverButInconclusive;
					break;
                case ContractType.ExpandUsableLandArea_NotPlayerOwned:
                case ContractType.ExpandUsableLandArea_PlayerOwned:
					// Land expansion stops below 50 unusable land and counts as Won, not
					// inconclusive.
					if ( this.ParentNode.UnusableLandArea < 50 )
							return ContractConclusionType.Won;
					break;
                case ContractType.TacticalSupportForResistanceFighters:
                    // Support ends as Won once no resistance fighters remain on the node.
                    if (this.ParentNode.GetTotalMinorityPopulation(MinorityPopulationType.ResistanceFighter) <= 0)
                        return ContractConclusionType.Won;
                    break;
				case ContractType.SupportGroundInvasion:
                    if (this.ParentNode.GetTotalMinorityPopulation(MinorityPopulationType.InvadingGroundTroop) <= 0)
							return ContractConclusionType.Won;
					break;
			}
			// Cancellation is checked last, so a dispatch that meets a Won condition on the same
			// check still reports Won.
			if ( this.DispatchHasBeenCancelled )
				return ContractConclusionType.OverButInconclusive;
			return ContractConclusionType.NotConcluded;
		}

        /// <summary>
        /// Uses the client race when one is set, and otherwise the race that owns the parent node.
        /// </summary>
        public RaceType GetClientOrParentNodeRace()
        {
            if (this.ClientRace != RaceType.None)
                return this.ClientRace;
            return this.ParentNode.Owner.Type;
        }

		/// <summary>
		/// Passes this contract's node and related types, together with the influence required for
		/// the client race, on to the type data's check, which appends to the given buffer and
		/// reasons list.
		/// </summary>
		public void WriteInvalidityReasonsToBuffer(ZenmevelCharacterBuffer buffer, ContractCategory InterfaceCategoryIfAny, List<AbilityUseResultType> invalidityReasons)
        {
            this.TypeData.WriteInvalidityReasonsToBuffer(
                this.ParentNode, 
                RelatedNodeType, 
                RelatedBuildingType, 
                RelatedTechType,
                RelatedFirstRace,
                buffer, 
                InterfaceCategoryIfAny, 
                 this.GetInfluenceRequired(this.ClientRace),
                invalidityReasons,
                false);
        }
    }
