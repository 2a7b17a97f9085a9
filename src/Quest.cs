/*
 * Models one quest offered by a client race, from creation to resolution. TryToBlindlyCreate picks
 * a weighted client race and the antagonist races the quest type needs, checks the result with
 * GetIsStillValid, and only then sets a duration and a client name. StartCombatFromQuest turns the
 * quest into a Contract on a chosen node, takes it out of World.Instance.CurrentQuests and makes
 * that contract the one the player must fight. FinishCombatFromQuest and DoExpiredOrFailedLogic
 * apply rewards and penalties either for real or as predictions, which GetQuestDescription
 * collects into numbered lists. Per-type, per-race cooldowns are kept in World arrays, and the two
 * static lists are scratch space shared by every Quest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Quest
{
    /// <summary>
    /// Scratch list of candidate client races for SetRandomClientRace, which clears it at the start
    /// and end of each call. A race can appear several times so that it is more likely to be
    /// picked. The list is static, so every Quest instance shares it.
    /// </summary>
    static List<RaceType> workingRaceTypes = new List<RaceType>();

    /// <summary>
    /// Scratch list of races taking part in a joint bombing run or ground invasion, filled in
    /// FinishCombatFromQuest. It is cleared before each fill and shared by every Quest instance.
    /// </summary>
    static List<RaceType> workingRaces = new List<RaceType>();

    /// <summary>
    /// Selects the branch taken in every switch below; Type.GetData() supplies the tuning values
    /// such as durations, cooldowns, influence and text templates.
    /// </summary>
    public QuestType         Type;

    /// <summary>
    /// Race offering the quest. It is set by SetRandomClientRace or read back by DeserializeFrom,
    /// and creation fails when it ends up as RaceType.None.
    /// </summary>
    public RaceType          ClientRace;
    /// <summary>
    /// Generated from the client race's state only when TryToBlindlyCreate succeeds. It fills
    /// placeholder {0} of every text template, wrapped in the race colour.
    /// </summary>
    public string            ClientAlienName = "";
    /// <summary>
    /// Most quest types put a single race here and read only element [0].
    /// SpacefaringThroughDestruction adds every qualifying spacefaring race, and some types leave
    /// it empty. It is serialized as a count followed by one int per race.
    /// </summary>
    public List<RaceType>    AntagonistRaces = new List<RaceType>();

    /// <summary>
    /// CalcRelatedNodeName reads this only as a fallback, and an empty string means no node. The
    /// bio-terrorist failure logic writes it.
    /// </summary>
    public string            RelatedMetaMapNodeID = ""; //for anything we're going to the system for, that specific system, such as a failed prisoner delivery

    /// <summary>
    /// Drawn between the type's minimum and maximum months when the quest is created, and kept
    /// across serialization.
    /// </summary>
    public float             SolarMonthsRemainingForQuest;

    /// <summary>
    /// Holds the reason for the most recent failed validity check, but only when the check ran with
    /// WriteInvalidString true. DoCanceledLogic inserts it into the cancel message. It is not
    /// serialized, so after a load it is empty until a check writes it again.
    /// </summary>
    private string           invalidString = "";

    /// <summary>
    /// Overwritten on every GetQuestName call; it is never read back as a cache.
    /// </summary>
    private string _calcedName = "";
    /// <summary>
    /// Rebuilt from scratch on every GetQuestDescription call.
    /// </summary>
    private string _calcedDesc = "";
    /// <summary>
    /// The next three fields are caches where an empty string means "not computed yet". Once filled
    /// they are returned as they are, even if the client name or antagonists change later. They are
    /// not serialized.
    /// </summary>
    private string _calcedExpiredText = "";
    private string _calcedOptionNotChosenText = "";
    private string _calcedFailedText = "";
    /// <summary>
    /// Private, so quests come only from DeserializeFrom and TryToBlindlyCreate.
    /// </summary>
    private Quest()
    {
    }

    /// <summary>
    /// Writes the quest in a fixed order that DeserializeFrom reads back field for field; change
    /// both together. invalidString and the cached texts are not written.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // Enums are written as ints, in the order Type, ClientRace, client name, months remaining,
        // related node ID.
        Buffer.AddItem((int)Type).AddItem((int)ClientRace).AddItem(ClientAlienName)
            .AddItem(SolarMonthsRemainingForQuest).AddItem(RelatedMetaMapNodeID);

        // A count prefix tells the reader how many race ints follow; two antagonists become 2,
        // race1, race2.
        Buffer.AddItem(AntagonistRaces.Count);
        for (int i = 0; i < AntagonistRaces.Count; i++) Buffer.AddItem((int)AntagonistRaces[i]);
    }
    /// <summary>
    /// Rebuilds a quest in the same order SerializeTo wrote it. It runs no validity check and does
    /// not add the quest to any world list; the caller decides what to do with the result.
    /// </summary>
    public static Quest DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        Quest RQ = new Quest();
        RQ.Type = (QuestType)InputBuffer.ReadInt32();
        RQ.ClientRace = (RaceType)InputBuffer.ReadInt32();
        RQ.ClientAlienName = InputBuffer.ReadString();
        RQ.SolarMonthsRemainingForQuest = InputBuffer.ReadFloat();
        RQ.RelatedMetaMapNodeID = InputBuffer.ReadString();

        // A count of zero or below leaves AntagonistRaces empty, because the loop body never runs.
        int numAntagonists = InputBuffer.ReadInt32();
        for (int i = 0; i < numAntagonists; i++) RQ.AntagonistRaces.Add((RaceType)InputBuffer.ReadInt32());

        return RQ;
    }

    /// <summary>
    /// Returns null whenever any step fails, with no side effects beyond the random numbers drawn.
    /// Steps: pick a client race, pick antagonists for this type, validate with
    /// GetIsStillValid(false), then set the duration and name. The quest is only returned; this
    /// method adds it to no world list.
    /// </summary>
    public static Quest TryToBlindlyCreate(QuestType Type)
    {
        Quest RQ = new Quest();
        RQ.Type = Type;
        // SetRandomClientRace fails when no race passes its filters. The None check also covers a
        // None picked through the best or worst compatibility branch.
        if (!RQ.SetRandomClientRace()) return null;
        if (RQ.ClientRace == RaceType.None) return null;

        QuestTypeData QTD = Type.GetData();

        // When the type allows debug forcing, each numeric argument below is swapped for its debug
        // alternative, for example 1000 instead of -50 and 1 instead of 10.
        bool isDebugForcedIsAllowed = Type.GetData().DEBUG_FORCETESTIS_ALLOWED;
        switch (Type)
        {
            case QuestType.FreighterDistressCall:
                // The pirate race must exist and differ from the client, because GetIsStillValid
                // later needs exactly one antagonist with a pirate base.
                RaceType Pirates = World.Instance.GetRandomPirateBaseRace(RQ.ClientRace);
                if (Pirates == RaceType.None || Pirates == RQ.ClientRace) return null;
                RQ.AntagonistRaces.Add(Pirates);
                break;
            case QuestType.ExamineHydralTechToGainNewTech:
                // The race is rejected when it is None, equals the client, or has no armada that
                // GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest accepts.
                RaceType raceWithNewTech = World.Instance.GetRandomAntagonistRace(RQ.ClientRace, isDebugForcedIsAllowed ? 1000 : -50, isDebugForcedIsAllowed ? 1 : 10);
                //it's only worth doing this if the antagonist race can be beat by the player!
                if (raceWithNewTech == RaceType.None || raceWithNewTech == RQ.ClientRace || !raceWithNewTech.GetData().State.GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest()) return null;
                RQ.AntagonistRaces.Add(raceWithNewTech);
                break;

            case QuestType.TransferRCI_Economic:
            case QuestType.TransferRCI_Medical:
            case QuestType.TransferRCI_Environmental:
            case QuestType.TransferRCI_PublicOrder:
                {
                    // Maps the quest type to its RCI bar, with Environmental as the starting
                    // value. The same mapping is repeated in GetIsStillValid, CalcRelatedNodeName,
                    // StartCombatFromQuest and FinishCombatFromQuest, so a new TransferRCI type
                    // needs all five updated.
                    RCIBarType barType = RCIBarType.Environmental;
                    switch (Type)
                    {
                        case QuestType.TransferRCI_Economic: barType = RCIBarType.Economic; break;
                        case QuestType.TransferRCI_Medical: barType = RCIBarType.Medical; break;
                        case QuestType.TransferRCI_Environmental: barType = RCIBarType.Environmental; break;
                        case QuestType.TransferRCI_PublicOrder: barType = RCIBarType.PublicOrder; break;
                    }
                    // First attempt uses -50 and 100 outside debug. Only when that result is
                    // unusable is a second attempt made with 0 and 200, and the same three checks
                    // then decide whether the quest is abandoned.
                    raceWithNewTech = World.Instance.GetRandomAntagonistRaceWithRCIAtLeastThatCanBeReduced(RQ.ClientRace, isDebugForcedIsAllowed ? 1000 : -50, isDebugForcedIsAllowed ? 1 : 10, barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue, isDebugForcedIsAllowed ? 10 : 100);
                    if (raceWithNewTech == RaceType.None || raceWithNewTech == RQ.ClientRace || !raceWithNewTech.GetData().State.GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest())
                        raceWithNewTech = World.Instance.GetRandomAntagonistRaceWithRCIAtLeastThatCanBeReduced(RQ.ClientRace, isDebugForcedIsAllowed ? 1000 : 0, isDebugForcedIsAllowed ? 1 : 10, barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue, isDebugForcedIsAllowed ? 10 : 200);

                    //it's only worth doing this if the antagonist race can be beat by the player!
                    if (raceWithNewTech == RaceType.None || raceWithNewTech == RQ.ClientRace || !raceWithNewTech.GetData().State.GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest()) return null;
                    RQ.AntagonistRaces.Add(raceWithNewTech);
                }
                break;
            case QuestType.JointBombingRun:
            case QuestType.JointGroundInvasion:
                // Joint operations pass -200 outside debug and a fixed 1 as the third argument,
                // then apply the same three rejection checks.
                raceWithNewTech = World.Instance.GetRandomAntagonistRace(RQ.ClientRace, isDebugForcedIsAllowed ? 1000 : -200, 1);
                //it's only worth doing this if the antagonist race can be beat by the player!
                if (raceWithNewTech == RaceType.None || raceWithNewTech == RQ.ClientRace || !raceWithNewTech.GetData().State.GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest()) return null;
                RQ.AntagonistRaces.Add(raceWithNewTech);
                break;

            case QuestType.SpacefaringThroughDestruction:
                // Every race other than the client that is spacefaring and has an armada available
                // for the quest becomes an antagonist. The list can end up empty, and
                // GetIsStillValid then rejects the quest.
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState state = World.Instance.Races[i];
                    if (state.TypeData.Type == RQ.ClientRace || !state.IsSpacefaring || !state.GetHasAnyArmadasThatCanBeYoinkedOrSplitForQuest()) continue;
                    RQ.AntagonistRaces.Add(state.TypeData.Type); //all the races are considered antagonists! We anti them all, basically.
                }
                break;
            // These three types need no antagonist and go straight to validation.
            case QuestType.DeliverTerraformingSpecs:
                break;
            case QuestType.ScientistDefection:
                break;
            case QuestType.BioTerroristPlottingEscapeAndAttack:
                break;
            // A QuestType without a case here is logged and never created, so a new type needs a
            // case in this switch and in each later switch.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("QuestType.TryToBlindlyCreate: no switch case defined for '" + Type.ToString() + "'!", Verbosity.Displayed);
                return null;
        }

        // Validation runs without writing invalidString. The duration and client name are set only
        // for a quest that is actually returned.
        if (RQ.GetIsStillValid(false))
        {
            // The quest lasts a random number of solar months between the type's minimum and
            // maximum.
            RQ.SolarMonthsRemainingForQuest = Configuration.PermanentRandom.NextFloat(QTD.MinSolarMonthsForQuestToLast, QTD.MaxSolarMonthsForQuestToLast);
            RQ.ClientAlienName = RQ.ClientRace.GetData().State.GenerateNewName();
            return RQ;
        } //otherwise fall down to return null
        return null;
    }

    /// <summary>
    /// Fills workingRaceTypes with eligible races, then picks the best or worst compatibility or a
    /// random entry, depending on the type's settings. It returns false only when no race
    /// qualifies. A debug forced race skips every filter, including life and cooldown.
    /// </summary>
    private bool SetRandomClientRace()
    {
        workingRaceTypes.Clear();

        QuestTypeData QTD = Type.GetData();
        // A type data debug setting forces one client race and returns at once.
        if (QTD.DEBUG_FORCETESTWITH_RACETYPE != RaceType.None) //if we are debugging with a given race
        {
            ClientRace = QTD.DEBUG_FORCETESTWITH_RACETYPE;
            return true;
        }

        // Each candidate from ValidClientRaces is dropped by the first filter it fails: alive,
        // spacefaring rules, time until spacefaring, federation membership, start validity, then
        // cooldown.
        for (int i = 0; i < QTD.ValidClientRaces.Count; i++)
        {
            RaceState state = QTD.ValidClientRaces[i].GetData().State;
            if (!state.GetIsStillAlive(true)) continue;

            if (!state.IsSpacefaring && QTD.ClientRaceMustBeSpacefaring) continue;
            // A spacefaring race is excluded when the type wants a non-spacefaring client, either
            // at the start or for the whole quest.
            if (state.IsSpacefaring && (QTD.ClientRaceMustBeNonSpacefaringToStart || QTD.ClientRaceMustBeNonSpacefaringEntireTime)) continue;
            // Checked only when the type sets a positive minimum.
            if (QTD.ClientRaceMustHaveAtLeastXMonthsUntilSpacefaring > 0 && state.GetSecondsRemainingUntilSpacefaringDisplayOnly() < QTD.ClientRaceMustHaveAtLeastXMonthsUntilSpacefaring) continue;
            // Federation membership is required only when the type asks for it and debug forcing
            // is off.
            if (!QTD.DEBUG_FORCETESTIS_ALLOWED && QTD.MustBeInFederation && state.CurrentAlliance != AllianceType.Federation) continue;

            // IsForStarting true adds the RCI start thresholds in GetIsRaceStillValid; nothing is
            // written to invalidString here.
            if (!GetIsRaceStillValid(state.TypeData.Type, true, false))
                continue;

            // The per-race cooldown array for this type is null until
            // SetMonthsUntilCanBeTakenAgainForClientRace first creates it, so null means no race
            // is on cooldown for this type yet. A remaining time above zero excludes the race.
            if (World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[(int)QTD.Type] != null && World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[(int)QTD.Type][(int)state.TypeData.Type] > 0) continue;

            // A race with a player diplomat is added ten times. With race A (diplomat) and race B,
            // the list holds 11 entries, so the random branch picks A with a chance of 10 in 11.
            if (state.TypeData.State.HasPlayerDiplomat)
            { //if the player has a diplomat, quest chances with him are ten times more likely!
                for (int j = 0; j < 10; j++) workingRaceTypes.Add(state.TypeData.Type);
            }
            else
                workingRaceTypes.Add(state.TypeData.Type);
        }
        // Returning false here leaves ClientRace unchanged.
        if (workingRaceTypes.Count == 0) return false; //don't bother, there's nothing here!

        // Duplicate entries from the diplomat weighting do not change the outcome. Because the
        // comparison is a strict greater-than, the earliest race in the list wins a tie.
        // Compatibility is recomputed for both sides on every comparison, with factor 3.
        if (QTD.ClientRaceShouldHaveBestPossibleRacialCompatibilityToStart)
        {
            RaceType best = RaceType.None;
            for (int i = 0; i < workingRaceTypes.Count; i++)
                if (best == RaceType.None)
                    best = workingRaceTypes[i];
                else
                {
                    if (workingRaceTypes[i].GetData().State.GetCombinedCompatibilityForAllPlanetsWithDiplomatFactor(3f) >
                        best.GetData().State.GetCombinedCompatibilityForAllPlanetsWithDiplomatFactor(3f))
                        best = workingRaceTypes[i];
                }
            ClientRace = best;
        }
        else if (QTD.ClientRaceShouldHaveWorstPossibleRacialCompatibilityToStart)
        {
            // Mirror of the best-compatibility scan using factor -3 and strict less-than, so the
            // earliest race again wins a tie.
            RaceType worst = RaceType.None;
            for (int i = 0; i < workingRaceTypes.Count; i++)
                if (worst == RaceType.None)
                    worst = workingRaceTypes[i];
                else
                {
                    if (workingRaceTypes[i].GetData().State.GetCombinedCompatibilityForAllPlanetsWithDiplomatFactor(-3f) <
                        worst.GetData().State.GetCombinedCompatibilityForAllPlanetsWithDiplomatFactor(-3f))
                        worst = workingRaceTypes[i];
                }
            ClientRace = worst;
        }
        else
        {
            // Shuffles the weighted list in place, then takes a random index into it.
            Configuration.Randomize(workingRaceTypes, Configuration.PermanentRandom);
            ClientRace = workingRaceTypes[Configuration.PermanentRandom.Next(0, workingRaceTypes.Count)];
        }

        // Leaves the shared scratch list empty between calls.
        workingRaceTypes.Clear();
        return true;
    }

    /// <summary>
    /// Shared race check used both when choosing a client (IsForStarting true) and when
    /// revalidating (false). With debug forcing allowed it always passes. Otherwise starting adds
    /// per-bar RCI minimum and maximum planet requirements, and both modes enforce the
    /// stay-non-spacefaring rule.
    /// </summary>
    private bool GetIsRaceStillValid(RaceType TheoreticalRace, bool IsForStarting, bool WriteInvalidString)
    {
        if (Type.GetData().DEBUG_FORCETESTIS_ALLOWED)
        {
            if (WriteInvalidString) invalidString = "DEBUG_FORCETESTIS_NOTALLOWED";
            return true;
        }

        bool isDebugForcedIsAllowed = Type.GetData().DEBUG_FORCETESTIS_ALLOWED;
        QuestTypeData QTD = Type.GetData();
        if (IsForStarting)
            if (!isDebugForcedIsAllowed)
            {
                // Index i of the threshold array is cast to RCIBarType. A value above 1000 means
                // this bar has no upper requirement and is skipped. The threshold itself is not
                // passed on: the race state receives only the bar and the quest type.
                for (int i = 0; i < QTD.MustHavePlanetWithRCIValueAtMostToStart.Length; i++)
                {
                    if (QTD.MustHavePlanetWithRCIValueAtMostToStart[i] > 1000) continue;

                    // The race is rejected when this check returns false.
                    if (!TheoreticalRace.GetData().State.GetHasPlanetWithRCILowEnoughForQuest((RCIBarType)i, Type))
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_MustHavePlanetWithRCIValueAtMostToStart");
                        return false;
                    }
                }
                for (int i = 0; i < QTD.MustHavePlanetWithRCIValueAtLeastToStart.Length; i++)
                {
                    // A value below -1000 means this bar has no lower requirement.
                    if (QTD.MustHavePlanetWithRCIValueAtLeastToStart[i] < -1000) continue;

                    if (!TheoreticalRace.GetData().State.GetHasPlanetWithRCIHighEnoughForQuest((RCIBarType)i, Type))
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_MustHavePlanetWithRCIValueAtLeastToStart");
                        return false;
                    }
                }
            }

        // Checked both at start and during the quest's life, so a client that becomes spacefaring
        // makes such a quest invalid.
        if (QTD.ClientRaceMustBeNonSpacefaringEntireTime &&
            TheoreticalRace.GetData().State.IsSpacefaring)
        {
            {
                if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_ClientRaceMustBeNonSpacefaringEntireTime");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Revalidates the whole quest against the current world. Checks run in this order: the
    /// forced-invalid debug flag, the client race, then the type-specific rules, and the first
    /// failure ends the check. With WriteInvalidString true, that failure's localized reason is
    /// stored in invalidString for DoCanceledLogic.
    /// </summary>
    public bool GetIsStillValid(bool WriteInvalidString)
    {
        // A debug type setting makes every quest of this type invalid.
        if (Type.GetData().DEBUG_FORCETESTIS_NOTALLOWED)
        {
            if (WriteInvalidString) invalidString = "DEBUG_FORCETESTIS_NOTALLOWED";
            return false;
        }

        // IsForStarting false skips the RCI start thresholds, so a client only has to meet them
        // when the quest is created.
        if (!GetIsRaceStillValid(ClientRace, false, WriteInvalidString))
            return false;

        bool isDebugForcedIsAllowed = Type.GetData().DEBUG_FORCETESTIS_ALLOWED;
        switch (Type)
        {
            // Requires exactly one antagonist, as TryToBlindlyCreate builds it, and that race must
            // still own a pirate base.
            case QuestType.FreighterDistressCall:
                //a armada must exist for the pirate base fleet to actually spawn as part of the combat encounter! crucial dude!
                if (AntagonistRaces.Count != 1)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoAntagonistPirateBases");
                    return false;
                }
                if (World.Instance.GetFirstPirateBaseForRace(AntagonistRaces[0]) == null)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoAntagonistPirateBases");
                    return false;
                }
                break;
            case QuestType.ExamineHydralTechToGainNewTech:
                if (AntagonistRaces.Count != 1)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoAntagonists");
                    return false;
                }
                // Only checks that some shared tech exists; a new pick is made again when the
                // quest is won.
                TechType tech = ClientRace.GetData().State.GetRandomTechTypeThatPlayerAndRaceCouldLearnTogether();
                if (tech == TechType.None)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoRandomTechTypeThatPlayerAndRaceCouldLearnTogether");
                    return false;
                }
                break;

            case QuestType.TransferRCI_Economic:
            case QuestType.TransferRCI_Medical:
            case QuestType.TransferRCI_Environmental:
            case QuestType.TransferRCI_PublicOrder:
                {
                    // Only element [0] is examined below.
                    if (AntagonistRaces.Count < 1)
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoTargetAntagonistsToPunchPast");
                        return false;
                    }

                    RCIBarType barType = RCIBarType.Environmental;
                    switch (Type)
                    {
                        case QuestType.TransferRCI_Economic: barType = RCIBarType.Economic; break;
                        case QuestType.TransferRCI_Medical: barType = RCIBarType.Medical; break;
                        case QuestType.TransferRCI_Environmental: barType = RCIBarType.Environmental; break;
                        case QuestType.TransferRCI_PublicOrder: barType = RCIBarType.PublicOrder; break;
                    }

                    // clientNode here is the antagonist's planet with the highest value on this
                    // bar that can still be reduced. Its impact must reach 50, or 4 in debug: an
                    // impact of 49 cancels the quest outside debug.
                    MetaMapNode clientNode = AntagonistRaces[0].GetData().State.GetPlanetWithHighestThatCanBeReduced(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (clientNode == null || clientNode.GetRCIImpact(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) < (isDebugForcedIsAllowed ? 4 : 50))
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoTargetPlanetToStealRCIFrom");
                        return false;
                    }

                    // The client must still have a planet whose bar can be raised to receive the
                    // transfer.
                    MetaMapNode myNode = ClientRace.GetData().State.GetPlanetWithLowestThatCanBeIncreased(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (myNode == null)
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_LostContactWithClientPlanet");
                        return false;
                    }
                    break;
                }

            case QuestType.JointBombingRun:
            case QuestType.JointGroundInvasion:
                {
                    if (AntagonistRaces.Count < 1)
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoTargetAntagonistsToPunchPast");
                        return false;
                    }
                    // The antagonist must own at least one planet to attack.
                    if (AntagonistRaces[0].GetData().State.GetNumberOfOwnedPlanets() <= 0)
                    {
                        if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoTargetPlanetToAttack");
                        return false;
                    }
                }
                break;

            case QuestType.SpacefaringThroughDestruction:
                // This quest type stays valid only while the client is non-spacefaring, and it
                // reuses the same message as the stay-non-spacefaring rule.
                if (ClientRace.GetData().State.IsSpacefaring)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_ClientRaceMustBeNonSpacefaringEntireTime");
                    return false;
                }

                // Covers the case where TryToBlindlyCreate found no qualifying spacefaring race.
                if (AntagonistRaces.Count <= 0)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoAntagonists");
                    return false;
                }
                break;
            case QuestType.DeliverTerraformingSpecs:
                break;
            case QuestType.ScientistDefection:
                // Needs at least one tech the player could steal from the client.
                if (ClientRace.GetData().State.GetTechsPlayerCouldStealFromMe().Count <= 0)
                {
                    if (WriteInvalidString) invalidString = Language.Current.GetValue("QuestCanceled_NoTechTypeThatPlayerCouldSteal");
                    return false;
                }
                break;
            case QuestType.BioTerroristPlottingEscapeAndAttack:
                break;
            // A type without a case is logged and treated as invalid.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("QuestType.GetIsStillValid: no switch case defined for '" + Type.ToString() + "'!", Verbosity.Displayed);
                return false;
        }

        return true;
    }

    /// <summary>
    /// Formats the type's name template on every call. Placeholder {0} is the coloured client alien
    /// name, {1} the coloured client race name, {2} the antagonist list and {3} the related node
    /// name. Each coloured part ends with [#ffffff] to switch back to white, so "{0} asks" becomes
    /// the race colour code, the name, [#ffffff] and " asks".
    /// </summary>
    public string GetQuestName()
    {
        _calcedName = string.Format(Type.GetData().BaseName, ClientRace.GetData().ColorHex + ClientAlienName + "[#ffffff]",
                                                            ClientRace.GetData().ColorHex + ClientRace.GetData().Name + "[#ffffff]",
                                                            CalcAntagonistList(), CalcRelatedNodeName());
        return _calcedName;
    }
    /// <summary>
    /// Builds the full description: the per-race template, then a numbered "if won" list and a
    /// numbered "if lost or ignored" list. Both lists come from running FinishCombatFromQuest in
    /// prediction mode and reading the consequences it leaves in
    /// Contract.LastCompletionLogicCall_Consequences. The shared list is cleared before each run
    /// and at the end, so the two lists never mix and nothing is left behind.
    /// </summary>
    public string GetQuestDescription()
    {
        // Descriptions are indexed by the client race's enum value; a missing entry yields an
        // error marker naming the race and type instead of an exception.
        string baseDescToUse = Type.GetData().BaseDescriptions[(int)ClientRace];
        if (baseDescToUse == null) baseDescToUse = "???ERROR" + ClientRace + " " + Type;

        _calcedDesc = string.Format(baseDescToUse, ClientRace.GetData().ColorHex + ClientAlienName + "[#ffffff]",
                                                            ClientRace.GetData().ColorHex + ClientRace.GetData().Name + "[#ffffff]",
                                                            CalcAntagonistList(), CalcRelatedNodeName());
        _calcedDesc += "\n";
        Contract.LastCompletionLogicCall_Consequences.Clear();
        // EndType Failed differs from OptionNotChosen, so the win prediction also includes the
        // "not chosen" consequences of every other current quest.
        FinishCombatFromQuest(null, null, ContractConclusionType.Won, QuestEndType.Failed, true);
        _calcedDesc += Language.Current.GetValue("QuestDesc_IfWon");
        Contract.FinalizeEntries();
        // Each consequence becomes a grey number and a white prediction line; two consequences
        // give lines "1." and "2.".
        for (int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++)
            _calcedDesc += "\n[#999999]" + (i + 1) + ".[#ffffff] " + Contract.LastCompletionLogicCall_Consequences[i].GetPredictionString();
        // An empty prediction still shows one entry, "1." followed by the localized
        // nothing-happens text.
        if (Contract.LastCompletionLogicCall_Consequences.Count <= 0) _calcedDesc += "\n[#999999]1.[#ffffff] " + Language.Current.GetValue("QuestDesc_NothingHappens");

        _calcedDesc += "\n";
        Contract.LastCompletionLogicCall_Consequences.Clear();
        // With a Lost conclusion this quest's failure logic runs, and EndType OptionNotChosen
        // keeps the other quests out of this list.
        FinishCombatFromQuest(null, null, ContractConclusionType.Lost, QuestEndType.OptionNotChosen, true);
        _calcedDesc += Language.Current.GetValue("QuestDesc_IfLostOrIgnored");
        Contract.FinalizeEntries();
        for (int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++)
            _calcedDesc += "\n[#999999]" + (i + 1) + ".[#ffffff] " + Contract.LastCompletionLogicCall_Consequences[i].GetPredictionString();
        if (Contract.LastCompletionLogicCall_Consequences.Count <= 0) _calcedDesc += "\n[#999999]1.[#ffffff] " + Language.Current.GetValue("QuestDesc_NothingHappens");

        Contract.LastCompletionLogicCall_Consequences.Clear();
        return _calcedDesc;
    }
    /// <summary>
    /// Formatted on first use and then cached; see the note on the cache fields. A template that
    /// formats to an empty string is recomputed on every call.
    /// </summary>
    public string GetQuestExpiredText()
    {
        if (_calcedExpiredText != "") return _calcedExpiredText;
        _calcedExpiredText = string.Format(Type.GetData().BaseExpiredText, ClientRace.GetData().ColorHex + ClientAlienName + "[#ffffff]",
                                                                                ClientRace.GetData().ColorHex + ClientRace.GetData().Name + "[#ffffff]",
                                                                                CalcAntagonistList(), CalcRelatedNodeName());
        return _calcedExpiredText;
    }
    public string GetQuestOptionNotChosenText()
    {
        if (_calcedOptionNotChosenText != "") return _calcedOptionNotChosenText;
        _calcedOptionNotChosenText = string.Format(Type.GetData().BaseOptionNotChosenText, ClientRace.GetData().ColorHex + ClientAlienName + "[#ffffff]",
                                                                                                ClientRace.GetData().ColorHex + ClientRace.GetData().Name + "[#ffffff]",
                                                                                                CalcAntagonistList(), CalcRelatedNodeName());
        return _calcedOptionNotChosenText;
    }
    public string GetQuestFailedText()
    {
        if (_calcedFailedText != "") return _calcedFailedText;
        _calcedFailedText = string.Format(Type.GetData().BaseFailedText, ClientRace.GetData().ColorHex + ClientAlienName + "[#ffffff]",
                                                                                                ClientRace.GetData().ColorHex + ClientRace.GetData().Name + "[#ffffff]",
                                                                                                CalcAntagonistList(), CalcRelatedNodeName());
        return _calcedFailedText;
    }

    /// <summary>
    /// Joins antagonist plural names, each in its race colour, using ", " between names and ", and
    /// " before the last. Three races give "A, B, and C", two give "A, and B", one gives "A" and
    /// none gives "". Each appended name ends with [#ffffff], so the non-empty check is true after
    /// the first name.
    /// </summary>
    private string CalcAntagonistList()
    {
        string returnString = "";
        for (int i = 0; i < AntagonistRaces.Count; i++)
        {
            if (returnString != "")
            {
                if (i == AntagonistRaces.Count - 1)
                    returnString += ", and ";
                else
                    returnString += ", ";
            }
            returnString += AntagonistRaces[i].GetData().ColorHex + AntagonistRaces[i].GetData().NamePlural + "[#ffffff]";
        }
        return returnString;
    }

    /// <summary>
    /// Picks the node shown as placeholder {3}. TransferRCI quests use the antagonist planet that
    /// would lose RCI, and joint operations use the antagonist's lowest-population planet, both
    /// matching what StartCombatFromQuest and FinishCombatFromQuest target. Otherwise, or when no
    /// planet is found, RelatedMetaMapNodeID is looked up. Planet nodes show their own name and
    /// other nodes their type name; with no node the result is "".
    /// </summary>
    private string CalcRelatedNodeName()
    {
        switch (Type)
        {
            case QuestType.TransferRCI_Economic:
            case QuestType.TransferRCI_Medical:
            case QuestType.TransferRCI_Environmental:
            case QuestType.TransferRCI_PublicOrder:
                if (AntagonistRaces.Count > 0)
                {
                    RCIBarType barType = RCIBarType.Environmental;
                    switch (Type)
                    {
                        case QuestType.TransferRCI_Economic: barType = RCIBarType.Economic; break;
                        case QuestType.TransferRCI_Medical: barType = RCIBarType.Medical; break;
                        case QuestType.TransferRCI_Environmental: barType = RCIBarType.Environmental; break;
                        case QuestType.TransferRCI_PublicOrder: barType = RCIBarType.PublicOrder; break;
                    }

                    MetaMapNode clientNode = AntagonistRaces[0].GetData().State.GetPlanetWithHighestThatCanBeReduced(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (clientNode != null)
                    {
                        if (clientNode.PlanetTypeData != null && clientNode.PlanetTypeData.Type != PlanetType.None) return clientNode.Name;
                        else return clientNode.TypeData.Name;
                    }
                }
                // A TransferRCI quest with no antagonist or no matching planet falls through to
                // the RelatedMetaMapNodeID lookup.
                break;

            case QuestType.JointBombingRun:
            case QuestType.JointGroundInvasion:
                {
                    MetaMapNode clientNode = AntagonistRaces[0].GetData().State.GetPlanetWithLowestPopulation();
                    if (clientNode != null)
                    {
                        if (clientNode.PlanetTypeData != null && clientNode.PlanetTypeData.Type != PlanetType.None) return clientNode.Name;
                        else return clientNode.TypeData.Name;
                    }
                }
                break;
        }

        if (RelatedMetaMapNodeID == "") return "";

        MetaMapNode node = World.Instance.GetNodeByID(RelatedMetaMapNodeID);
        if (node == null) return "";
        if (node.PlanetTypeData != null && node.PlanetTypeData.Type != PlanetType.None) return node.Name;
        else return node.TypeData.Name;
    }

    /// <summary>
    /// Returns false if something goes wrong and the contract should NOT open.
    /// </summary>
    public bool StartCombatFromQuest()
    {
        float year = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
        // Each case picks a target node, moves the home fleet there, creates a Contract on that
        // node linked back to this quest, removes the quest from World.Instance.CurrentQuests and
        // makes the contract the one the player must fight. Every case that can return false does
        // so before any of those changes.
        switch (Type)
        {
            case QuestType.FreighterDistressCall:
                {
                    // The pirate fleet appears at a randomly chosen entry of
                    // PotentialPirateSpawnPoints.
                    Vector2 enemyFleetLocation = World.Instance.PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next(0, World.Instance.PotentialPirateSpawnPoints.Count)].ToVector2();

                    // Two PirateBaseFleet nodes are created at the same spot, one with the client
                    // race's data and one with the pirate antagonist's. The antagonist node is
                    // scheduled to auto-resolve combat against the client node, and the home fleet
                    // is sent to the client node.
                    MetaMapNode pirates = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateBaseFleet, enemyFleetLocation, ClientRace.GetData());
                    MetaMapNode pirates2 = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateBaseFleet, enemyFleetLocation, AntagonistRaces[0].GetData());

                    pirates2.ScheduleAutoResolveCombatAgainst(pirates);
                    World.Instance.MoveHomeFleet(pirates, false, false, true);

                    int piratePower;
                    // Power comes from the standard pirate armada power for a game second 10800
                    // ahead of now, with a floor of 30: a result of 22 becomes 30. Both nodes
                    // receive an armada of the same power.
                    World.Instance.GetStandardPirateArmadaPower(out piratePower, World.Instance.GetGameSecond() + 10800);
                    if (piratePower < 30) piratePower = 30; //make sure the pirates are still tough
                    pirates2.AddDefenseArmada(World.Instance.CreateNewPirateArmada(piratePower));
                    pirates.AddDefenseArmada(World.Instance.CreateNewPirateArmada(piratePower));

                    ContractType type = ContractType.Quest_FreighterDistressCall;
                    // The contract sits on the client-side node.
                    Contract C = Contract.CreateNewOnServerOnly(pirates, type, null);
                    C.ClientRace = ClientRace;

                    // The quest is no longer offered once its contract exists; the contract keeps
                    // the reference through RelatedQuest.
                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);

                    pirates2.ShouldBeRemovedWhenContractIDNoLongerPresent = C.PrimaryKeyID; //we remove these when the one battle they're supposed to exist for is ending!
                    pirates.ShouldBeRemovedWhenContractIDNoLongerPresent = C.PrimaryKeyID;

                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.ExamineHydralTechToGainNewTech:
                {
                    // The target is the client planet with the highest Medical bar, and the quest
                    // aborts when there is none.
                    MetaMapNode clientsPrimary = ClientRace.GetData().State.GetPlanetWithHighest(RCIBarType.Medical, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (clientsPrimary == null) return false;
                    if (AntagonistRaces.Count < 1) return false;

                    World.Instance.MoveHomeFleet(clientsPrimary, false, true, true);

                    ContractType type = ContractType.Quest_ExamineHydralTechToGainNewTech;
                    Contract C = Contract.CreateNewOnServerOnly(clientsPrimary, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.TransferRCI_Economic:
            case QuestType.TransferRCI_Medical:
            case QuestType.TransferRCI_Environmental:
            case QuestType.TransferRCI_PublicOrder:
                {
                    // The contract type and bar both start at Environmental and are mapped from
                    // the quest type. The target is the antagonist planet with the highest value
                    // on that bar.
                    ContractType type = ContractType.Quest_TransferRCI_Environmental;
                    RCIBarType barType = RCIBarType.Environmental;
                    switch (Type)
                    {
                        case QuestType.TransferRCI_Economic: type = ContractType.Quest_TransferRCI_Economic; barType = RCIBarType.Economic; break;
                        case QuestType.TransferRCI_Medical: type = ContractType.Quest_TransferRCI_Medical; barType = RCIBarType.Medical; break;
                        case QuestType.TransferRCI_Environmental: type = ContractType.Quest_TransferRCI_Environmental; barType = RCIBarType.Environmental; break;
                        case QuestType.TransferRCI_PublicOrder: type = ContractType.Quest_TransferRCI_PublicOrder; barType = RCIBarType.PublicOrder; break;
                    }

                    if (AntagonistRaces.Count < 1) return false;
                    MetaMapNode enemyPrimary = AntagonistRaces[0].GetData().State.GetPlanetWithHighest(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (enemyPrimary == null) return false;

                    World.Instance.MoveHomeFleet(enemyPrimary, false, true, true);

                    Contract C = Contract.CreateNewOnServerOnly(enemyPrimary, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.JointBombingRun:
            case QuestType.JointGroundInvasion:
                {
                    // The starting contract type is overwritten for both joint types handled here.
                    ContractType type = ContractType.Quest_TransferRCI_Environmental;
                    switch (Type)
                    {
                        case QuestType.JointBombingRun: type = ContractType.Quest_JointBombingRun; break;
                        case QuestType.JointGroundInvasion: type = ContractType.Quest_JointGroundInvasion; break;
                    }

                    if (AntagonistRaces.Count < 1) return false;
                    // Same lowest-population planet that CalcRelatedNodeName names and
                    // FinishCombatFromQuest attacks, so the text matches the target.
                    MetaMapNode enemyPrimary = AntagonistRaces[0].GetData().State.GetPlanetWithLowestPopulation();
                    if (enemyPrimary == null) return false;

                    World.Instance.MoveHomeFleet(enemyPrimary, false, true, true);

                    Contract C = Contract.CreateNewOnServerOnly(enemyPrimary, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.SpacefaringThroughDestruction:
                {
                    // Takes a random client planet as the battle site.
                    MetaMapNode planet = ClientRace.GetData().State.GetRandomPlanet();
                    if (planet == null) return false;
                    if (AntagonistRaces.Count < 1) return false;

                    World.Instance.MoveHomeFleet(planet, false, true, true);

                    ContractType type = ContractType.Quest_SpacefaringThroughDestruction;
                    Contract C = Contract.CreateNewOnServerOnly(planet, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.DeliverTerraformingSpecs:
                {
                    MetaMapNode planet = ClientRace.GetData().State.GetRandomPlanet();
                    if (planet == null) return false;

                    World.Instance.MoveHomeFleet(planet, false, true, true);

                    ContractType type = ContractType.Quest_DeliverTerraformingSpecs;
                    // The contract is created with a new DropZone armada, and C.EnemyArmada then
                    // gets 10 power added.
                    Contract C = Contract.CreateNewOnServerOnly(planet, type, Armada.Create(ShipType.DropZone));
                    C.ClientRace = ClientRace;

                    C.EnemyArmada.AddPower(10);

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.ScientistDefection:
                {
                    // Takes the client planet with the lowest Economic bar.
                    MetaMapNode planet = ClientRace.GetData().State.GetPlanetWithLowest(RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (planet == null) return false;

                    World.Instance.MoveHomeFleet(planet, false, true, true);

                    ContractType type = ContractType.Quest_ScientistDefection;
                    Contract C = Contract.CreateNewOnServerOnly(planet, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            case QuestType.BioTerroristPlottingEscapeAndAttack:
                {
                    // Takes the client planet with the lowest PublicOrder bar, the same selection
                    // the failure logic uses for its attack.
                    MetaMapNode planet = ClientRace.GetData().State.GetPlanetWithLowest(RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (planet == null) return false;

                    World.Instance.MoveHomeFleet(planet, false, true, true);

                    ContractType type = ContractType.Quest_AttackDetentionFacility;

                    Contract C = Contract.CreateNewOnServerOnly(planet, type, null);
                    C.ClientRace = ClientRace;

                    C.RelatedQuest = this;
                    World.Instance.CurrentQuests.Remove(this);
                    World.Instance.PlayerMustFight_Contract = C;
                }
                break;
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("QuestType.StartCombatFromQuest: no switch case defined for '" + Type.ToString() + "'!", Verbosity.Displayed);
                return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the outcome of a quest battle. With DoPredictionOnly true, Combat and
    /// RelatedContract may be null, and every state change receives the flag so it only records
    /// consequences, as GetQuestDescription relies on. Otherwise both must be non-null or the
    /// method does nothing. A loss runs the failure logic, a win applies type-specific rewards, and
    /// afterwards every other current quest is resolved as not chosen.
    /// </summary>
    public void FinishCombatFromQuest(CombatEncounter Combat, Contract RelatedContract, ContractConclusionType Conclusion, QuestEndType EndType, bool DoPredictionOnly)
    {
        if (!DoPredictionOnly)
        {
            if (Combat == null || RelatedContract == null) return;
        }

        float year = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

        // Any conclusion other than Won runs this quest's failure logic with EndType Failed,
        // whatever EndType was passed in.
        if (Conclusion != ContractConclusionType.Won)
        {
            DoExpiredOrFailedLogic( DoPredictionOnly, QuestEndType.Failed );
        }

        if (Conclusion == ContractConclusionType.Won)
        {
            // Federation points and the win cooldown (multiplier 1) are applied only for real and
            // never appear in predictions.
            if (!DoPredictionOnly)
            {
                if (Type.GetData().FederationPointsToGainWithClientRace > 0)
                    ClientRace.GetData().State.ShiftFederationPoints(Type.GetData().FederationPointsToGainWithClientRace, DoPredictionOnly);

                SetMonthsUntilCanBeTakenAgainForClientRace(1);
            }
            // Runs in both modes, with the flag passed through, so the prediction can list it.
            if (Type.GetData().InfluenceToGainWithClientRaceOnWin > 0)
                ClientRace.GetData().State.ShiftInfluence(Type.GetData().InfluenceTypeToGainWithClientRaceOnWin, Type.GetData().InfluenceToGainWithClientRaceOnWin, DoPredictionOnly);
            switch (Type)
            {
                case QuestType.FreighterDistressCall:
                    {
                        // A prediction reports the 250 to 375 range. The real outcome gives one
                        // gift per Freighter ship in the combat; with two freighters the player
                        // receives two gifts, each a random resource type with an amount from
                        // NextInclus between the bounds.
                        int small = 250;
                        int large = 375;
                        if (DoPredictionOnly)
                            Contract.AddConsequence(ConsequenceType.ResourceGiftedFromGratefulFreighter, DoPredictionOnly, new string[] { small.ToString( "#,##0"), large.ToString("#,##0") });
                        else
                        {
                            int shipsWhichWillBlockadeResult = Combat.GetCountOfShipsOfTypes(ShipType.Freighter);

                            for (int i = 0; i < shipsWhichWillBlockadeResult; i++)
                            {
                                PlanetRawResourceType type = (PlanetRawResourceType)Configuration.PermanentRandom.Next(1, 7); //skip 0 since it's None

                                int toAdd = Configuration.PermanentRandom.NextInclus(small, large);
                                Contract.AddConsequence(ConsequenceType.ResourceGiftedFromGratefulFreighter, DoPredictionOnly, new string[] { toAdd.ToString("#,##0"), type.GetData().Name });
                                if (!DoPredictionOnly) World.Instance.PlayerResourceCargo[type] += toAdd;
                            }
                        }
                    }
                    break;
                case QuestType.ExamineHydralTechToGainNewTech:
                    {
                        // A tech is picked again here, so it need not be the one GetIsStillValid
                        // saw.
                        TechType type = ClientRace.GetData().State.GetRandomTechTypeThatPlayerAndRaceCouldLearnTogether();
                        if (type != TechType.None)
                        {
                            Contract.AddConsequence(ConsequenceType.PiggybackResearch, DoPredictionOnly, new string[] { ClientRace.GetData().ColorHex + ClientRace.GetData().NamePlural, type.GetData().Name });
                            if (!DoPredictionOnly)
                            {
                                // The research is logged only when the client did not already know
                                // the tech, and the log goes on the owner of the client's most
                                // compatible planet. UnlockTech on the client runs regardless.
                                if (!ClientRace.GetData().State.ResearchedTechs.Contains(type))
                                {
                                    MetaMapNode planet = ClientRace.GetData().State.GetMostCompatibleOwnedPlanet();
                                    if (planet != null)
                                    {
                                        RaceAction Action = RaceAction.Create(ClientRace.GetData().State, RaceActionType.TechnologyHasBeenResearchedWithPlayer);
                                        Action.RelatedTechType = type;
                                        planet.Owner.State.PassiveLogAction(Action);
                                    }
                                }
                                ClientRace.GetData().State.UnlockTech(type);

                                // The player gains the tech only when lacking it and holding its
                                // prerequisites, followed by a recalculation of hull and shield
                                // multipliers on RaceType.None's state.
                                if (!World.Instance.PlayerTechs.Contains(type) && type.GetData().GetDoesPlayerHavePrerequisites())
                                {
                                    World.Instance.PlayerTechs.Add(type);
                                    RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                                }
                            }
                        }
                    }
                    break;
                case QuestType.TransferRCI_Economic:
                case QuestType.TransferRCI_Medical:
                case QuestType.TransferRCI_Environmental:
                case QuestType.TransferRCI_PublicOrder:
                    {
                        RCIBarType barType = RCIBarType.Environmental;
                        AttitudeFactorType attitudeFactor = AttitudeFactorType.AngerAtTransferRCI_Environmental; 
                        InfluenceFactorType influenceFactor = InfluenceFactorType.AngerAtTransferRCI_Environmental;
                        switch (Type)
                        {
                            case QuestType.TransferRCI_Economic: barType = RCIBarType.Economic; attitudeFactor = AttitudeFactorType.AngerAtTransferRCI_Economic; influenceFactor = InfluenceFactorType.AngerAtTransferRCI_Economic; break;
                            case QuestType.TransferRCI_Medical: barType = RCIBarType.Medical; attitudeFactor = AttitudeFactorType.AngerAtTransferRCI_Medical; influenceFactor = InfluenceFactorType.AngerAtTransferRCI_Medical; break;
                            case QuestType.TransferRCI_Environmental: barType = RCIBarType.Environmental; attitudeFactor = AttitudeFactorType.AngerAtTransferRCI_Environmental; influenceFactor = InfluenceFactorType.AngerAtTransferRCI_Environmental; break;
                            case QuestType.TransferRCI_PublicOrder: barType = RCIBarType.PublicOrder; attitudeFactor = AttitudeFactorType.AngerAtTransferRCI_PublicOrder; influenceFactor = InfluenceFactorType.AngerAtTransferRCI_PublicOrder; break;
                        }

                        // Moves half of the antagonist planet's bar impact to the client's weakest
                        // planet, capped at 200, and only when the impact is above 10. Impact 300
                        // moves 150, impact 500 moves 200 and impact 10 moves nothing. The
                        // antagonist then gains attitude and influence penalties of 24 each, plus
                        // a federation betrayal influence when it belongs to the Federation.
                        MetaMapNode clientNode = AntagonistRaces[0].GetData().State.GetPlanetWithHighestThatCanBeReduced(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                        MetaMapNode myNode = ClientRace.GetData().State.GetPlanetWithLowestThatCanBeIncreased(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                        if (clientNode != null && clientNode.GetRCIImpact(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) > 10 && myNode != null)
                        {
                            float change = clientNode.GetRCIImpact(barType, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) / 2f;
                            if (change > 200) change = 200;
                            myNode.ShiftRCIValue(barType, change, DoPredictionOnly);
                            clientNode.ShiftRCIValue(barType, -change, DoPredictionOnly);
                            clientNode.Owner.State.ShiftAttitude(myNode.Owner.Type, attitudeFactor, 24f, DoPredictionOnly);
                            clientNode.Owner.State.ShiftInfluence(influenceFactor, 24f, DoPredictionOnly);
                            if (clientNode.Owner.State.CurrentAlliance == AllianceType.Federation)
                                clientNode.Owner.State.ShiftInfluence(InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, (float)clientNode.Owner.BetrayalFromWithinAmount, DoPredictionOnly);
                        }
                    }
                    break;
                case QuestType.JointBombingRun:
                case QuestType.JointGroundInvasion:
                    {
                        // Participants are the client plus every other living, spacefaring race
                        // that is a valid client for this type, is not the target's owner, and has
                        // an attitude toward the target's owner of -200 or lower. A race at -250
                        // joins and one at -150 does not.
                        if (AntagonistRaces.Count <= 0) break;
                        MetaMapNode enemyPrimary = AntagonistRaces[0].GetData().State.GetPlanetWithLowestPopulation();
                        if (enemyPrimary != null)
                        {
                            workingRaces.Clear();
                            workingRaces.Add(ClientRace);
                            for( int i = 0; i < World.Instance.Races.Count; i++ )
                            {
                                RaceState state = World.Instance.Races[i];
                                if (!state.GetIsStillAlive(true)) continue;
                                if (!state.IsSpacefaring) continue; //can't assist us if "they" don't have planets :-P
                                if (state.TypeData.Type == ClientRace) continue; //we add the client race already
                                if (state.TypeData.Type == enemyPrimary.Owner.Type) continue; //no, the victim can't help protect themselves from themselves

                                if (!Type.GetData().ValidClientRaces.Contains(state.TypeData.Type)) continue; //they have to be someone who we'd work with

                                if (state.GetAttitude(enemyPrimary.Owner.Type) > -200) continue; //only races with a certain enmity toward the victim join in
                                workingRaces.Add(state.TypeData.Type);
                            }

                            for (int i = 0; i < workingRaces.Count; i++)
                            {
                                RaceType race = workingRaces[i];
                                switch (Type)
                                {
                                    case QuestType.JointBombingRun:
                                        // A bombing run needs a populated target. Each participant
                                        // uses its planet with the most emergency reserve
                                        // squadrons and kills 1 plus those reserves rounded: 3.6
                                        // reserves round to 4, so 5 die. The reserves are then set
                                        // to zero.
                                        if (enemyPrimary.GetTotalPopulation(false) > 0)
                                        {
                                            MetaMapNode planet = race.GetData().State.GetPlanetWithMostEmergencyReserveSquadrons();
                                            if (planet == null) break;

                                            int amountToKill = 1 + Mathf.RoundToInt(planet.EmergencyReserveSquadrons);
                                            Contract.AddConsequence(ConsequenceType.BombPlanetWithEmergencyReserves, DoPredictionOnly, new string[] { race.GetData().ColorHex + race.GetData().Name,
                                                                                                                                            Mathf.RoundToInt(planet.EmergencyReserveSquadrons).ToString("#,##0"), planet.Name,
                                                                                                                                            enemyPrimary.Owner.ColorHex + enemyPrimary.Owner.NamePlural,
                                                                                                                                            amountToKill.ToString("#,##0"), enemyPrimary.Name});

                                            if (!DoPredictionOnly)
                                            {
                                                enemyPrimary.KillPopulation(amountToKill, true, true, true, true);
                                                planet.EmergencyReserveSquadrons = 0;
                                            }
                                        }
                                        break;
                                    case QuestType.JointGroundInvasion:
                                        // Each participant moves up to 50 ground soldiers but
                                        // always leaves one behind: with 20 soldiers, 19 land as
                                        // resistance fighters on the target.
                                        MetaMapNode clientPlanet = race.GetData().State.GetPlanetWithMostSoldiers();
                                        if (clientPlanet == null) break;

                                        int toMove = 50;
                                        if (toMove > clientPlanet.Population[ProfessionType.GroundSoldiers] - 1) toMove = clientPlanet.Population[ProfessionType.GroundSoldiers] - 1;
                                        Contract.AddConsequence(ConsequenceType.LandGroundTroopsAsResistanceFighters, DoPredictionOnly, new string[] { race.GetData().ColorHex + race.GetData().Name,
                                                                                                                                        toMove.ToString("#,##0"), clientPlanet.Name,
                                                                                                                                        enemyPrimary.Owner.ColorHex + enemyPrimary.Owner.Name,
                                                                                                                                        enemyPrimary.Name});

                                        if (!DoPredictionOnly)
                                        {
                                            clientPlanet.Population[ProfessionType.GroundSoldiers] -= toMove;
                                            enemyPrimary.AddMinorityPopulation(clientPlanet.Owner.Type, MinorityPopulationType.ResistanceFighter, toMove);
                                        }
                                        break;
                                }
                            }

                            // Every unordered pair of participants improves attitude both ways by
                            // 40. The j <= i skip visits each pair once, so three participants
                            // make three pairs and six shifts.
                            for (int i = 0; i < workingRaces.Count; i++)
                            {
                                RaceType race = workingRaces[i];
                                for (int j = 0; j < workingRaces.Count; j++)
                                {
                                    if (j <= i) continue;
                                    RaceType race2 = workingRaces[j];
                                    
                                    race.GetData().State.ShiftAttitude(race2, AttitudeFactorType.JointOperationAgainstMutualEnemy, 40, DoPredictionOnly);
                                    race2.GetData().State.ShiftAttitude(race, AttitudeFactorType.JointOperationAgainstMutualEnemy, 40, DoPredictionOnly);
                                }
                            }
                            
                            // The target's owner gains influence 40 and a GangingUpOnMe attitude
                            // of 150 toward each participant. Every other living race with
                            // attitude 50 or more toward the target's owner gains influence 15 and
                            // a GangingUpOnMyFriends attitude of 110 toward each participant.
                            for (int i = 0; i < World.Instance.Races.Count; i++)
                            {
                                RaceState state = World.Instance.Races[i];
                                if (!state.GetIsStillAlive(true)) continue;

                                if (state.TypeData.Type == enemyPrimary.Owner.Type)
                                {
                                    state.ShiftInfluence(InfluenceFactorType.EnabledAttacksAgainstUs, 40, DoPredictionOnly);
                                    for (int j = 0; j < workingRaces.Count; j++)
                                    {
                                        RaceType race = workingRaces[j];
                                        state.ShiftAttitude(race, AttitudeFactorType.GangingUpOnMe, 150, DoPredictionOnly);
                                    }
                                    continue;
                                }

                                if (state.GetAttitude(enemyPrimary.Owner.Type) >= 50)
                                {
                                    state.ShiftInfluence(InfluenceFactorType.HarmingMyFriends, 15, DoPredictionOnly);
                                    for (int j = 0; j < workingRaces.Count; j++)
                                    {
                                        RaceType race = workingRaces[j];
                                        state.ShiftAttitude(race, AttitudeFactorType.GangingUpOnMyFriends, 110, DoPredictionOnly);
                                    }
                                }
                            }
                            // Federation betrayal scales with the number of participants: a
                            // BetrayalFromWithinAmount of 5 with three participants gives 15.
                            if (enemyPrimary.Owner.State.CurrentAlliance == AllianceType.Federation)
                                enemyPrimary.Owner.State.ShiftInfluence(InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs, (float)(enemyPrimary.Owner.BetrayalFromWithinAmount * workingRaces.Count), DoPredictionOnly);
                        }
                    }
                    break;
                case QuestType.SpacefaringThroughDestruction:
                    // The prediction only lists the bonus ability. For real, no player main-ship
                    // kills counts as failure, and returning there also skips the resolution of
                    // the other current quests below.
                    if (DoPredictionOnly)
                        Contract.AddConsequence(ConsequenceType.BonusHydralTechFromKillingAllMainShips, DoPredictionOnly);
                    else
                    {
                        if (Combat.NumberOfMainShipKillsAttributedToPlayer <= 0)
                        {
                            DoExpiredOrFailedLogic(false, QuestEndType.Failed);
                            return;
                        }
                        // The ability is unlocked only when the scenario count for this condition
                        // is zero. A direct-fire ability is tried first, then any type.
                        if (ScenarioCondition.GetCountOfShipsForThis(ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral, false, null) <= 0) //This is a forced outcome when the enemy is running away!
                        { //only proceed when the player has really won or they're running away
                            ShipSystemType ability = World.Instance.UnlockRandomSpecialAbility(PlayerFlagshipAbilityType.DirectFireWeapon, false);
                            if (ability == ShipSystemType.None) ability = World.Instance.UnlockRandomSpecialAbility(PlayerFlagshipAbilityType.None, false);
                            Contract.AddConsequence(ConsequenceType.UnlockSpecialAbility, DoPredictionOnly, new string[] { ability.GetData().Name });
                        }
                    }

                    RaceState SC = ClientRace.GetData().State;
                    // A client that is not yet spacefaring becomes spacefaring, logs how it
                    // happened, and has its current peaceable and military actions cleared.
                    if (SC.IsNotSpacefaring)
                    {
                        Contract.AddConsequence(ConsequenceType.BecameSpacefaring, DoPredictionOnly, new string[] { SC.TypeData.Name });
                        if (!DoPredictionOnly)
                        {
                            SC.DoGainedSpacefaringLogic(false, false, true);

                            RaceAction Action = RaceAction.Create(SC, RaceActionType.BecomeSpacefaringViaSmuggling);
                            SC.PassiveLogAction(Action);

                            SC.CurrentPeaceableActions.Clear();
                            SC.CurrentMilitaryActions.Clear();
                        }
                    }
                    break;
                case QuestType.DeliverTerraformingSpecs:
                    {
                        // Adds 5 of the race's terraforming kit building to a random client
                        // planet, then recalculates that owner's cycle values and multipliers.
                        // Nothing happens when there is no planet or no kit.
                        NodeBuildingType type = World.Instance.GetTerraformingKitForRace(ClientRace);
                        MetaMapNode planet = ClientRace.GetData().State.GetRandomPlanet();
                        if (planet != null && type != NodeBuildingType.None)
                        {
                            Contract.AddConsequence(ConsequenceType.ConstructionFromSpecs, DoPredictionOnly, new string[] { planet.Name, type.GetData().Name, "5" });
                            if (!DoPredictionOnly)
                            {
                                planet.Buildings[type] += 5;
                                planet.Owner.State.RecalculatePreCyclePerCycleStuff();
                                planet.Owner.State.RecalculateHullAndShieldMultipliers();
                            }
                        }
                    }
                    break;
                case QuestType.ScientistDefection:
                    {
                        // Steals up to 2 techs, fewer when fewer are available; with one available
                        // tech numToSteal is 1 and the influence penalty is 15. The player also
                        // gains one contracted scientist. Techs are drawn at random and removed
                        // from the list as they are taken, so the same tech is never given twice.
                        List<TechType> techs = ClientRace.GetData().State.GetTechsPlayerCouldStealFromMe();
                        int numToSteal = 2;
                        if (numToSteal > techs.Count) numToSteal = techs.Count;

                        ClientRace.GetData().State.ShiftInfluence( InfluenceFactorType.StoleOurTechnology, 15 * numToSteal, DoPredictionOnly);
                        
                        Contract.AddConsequence(ConsequenceType.HireScientists, DoPredictionOnly, new string[] { "1", TechTypeData.GetMonthsSavedPerScientist().ToString("0.#") });

                        if (DoPredictionOnly)
                            Contract.AddConsequence(ConsequenceType.ScientistDefectsWithTechnology, DoPredictionOnly, new string[] { ClientRace.GetData().Name, numToSteal.ToString(), techs.Count.ToString() });
                        else
                        {
                            World.Instance.PlayerContractedScientists++;

                            for (int i = 0; i < numToSteal; i++)
                            {
                                if (techs.Count <= 0) break;

                                int index = Configuration.PermanentRandom.Next(0, techs.Count);

                                Contract.AddConsequence(ConsequenceType.ScientistDefectsWithTechnology, DoPredictionOnly, new string[] { ClientRace.GetData().Name, techs[index].GetData().Name });

                                World.Instance.PlayerTechs.Add(techs[index]);
                                techs.RemoveAt(index);
                            }

                            RaceType.None.GetData().State.RecalculateHullAndShieldMultipliers();
                        }
                    }
                    break;
                case QuestType.BioTerroristPlottingEscapeAndAttack:
                    // A bio-terrorist win shifts the client's influence by 4 twice, plus 10 for
                    // federation betrayal when the client is in the Federation.
                    ClientRace.GetData().State.ShiftInfluence(InfluenceFactorType.AttacksAgainstOurShips, 4, DoPredictionOnly);
                    ClientRace.GetData().State.ShiftInfluence(InfluenceFactorType.DestroyingOurOrbitalMilitaryFacilities, 4, DoPredictionOnly);
                    if( ClientRace.GetData().State.CurrentAlliance == AllianceType.Federation )
                        ClientRace.GetData().State.ShiftInfluence(InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs, 10, DoPredictionOnly);
                    break;
                default:
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine("QuestType.FinishCombatFromQuest: no switch case defined for '" + Type.ToString() + "'!", Verbosity.Displayed);
                    return;
            }
        }

        // Walks the list backwards so RemoveAt does not skip entries, and leaves this quest itself
        // untouched. Unless EndType is OptionNotChosen, each other quest runs its not-chosen
        // logic. In real mode those quests are removed, and the Clear that follows also drops this
        // quest if it is still listed.
        for (int i = World.Instance.CurrentQuests.Count - 1; i >= 0; i-- )
        {
            if (World.Instance.CurrentQuests[i] == this) continue;

            if (EndType != QuestEndType.OptionNotChosen)
                World.Instance.CurrentQuests[i].DoExpiredOrFailedLogic(DoPredictionOnly, QuestEndType.OptionNotChosen);

            if (!DoPredictionOnly) World.Instance.CurrentQuests.RemoveAt(i);
        }

        if (!DoPredictionOnly) World.Instance.CurrentQuests.Clear(); //remove those quests
    }

    /// <summary>
    /// Applies the consequences of a quest ending without a win, in order: a not-chosen notice, RCI
    /// shifts on every client planet, influence loss, and type-specific damage. In real mode it
    /// then logs the ending and sets the per-race cooldown multiplier by end type: Rejected 100,
    /// Expired 2, OptionNotChosen 2, Failed 5. A not-chosen ending that added nothing past its
    /// notice gets a nothing-happens entry.
    /// </summary>
    public void DoExpiredOrFailedLogic( bool DoPredictionOnly, QuestEndType EndType )
    {
        // Stays at -1 and is only compared when EndType is OptionNotChosen, in which case it has
        // been set.
        int postNothingHappensCountIfIsTwo = -1;
        if (EndType == QuestEndType.OptionNotChosen)
        {
            Contract.AddConsequence(ConsequenceType.QuestNotChosen, DoPredictionOnly, new string[] { GetQuestName() });
            postNothingHappensCountIfIsTwo = Contract.LastCompletionLogicCall_Consequences.Count;
        }

        float year = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

        QuestTypeData qtd = Type.GetData();
        // Index i is cast to RCIBarType, and a zero entry leaves that bar unchanged.
        for (int i = 0; i < qtd.RCIChangeOnAllRacePlanetsIfFailed.Length; i++)
        {
            if (qtd.RCIChangeOnAllRacePlanetsIfFailed[i] == 0) continue;

            RCIBarType barType = (RCIBarType)i;
            int change = qtd.RCIChangeOnAllRacePlanetsIfFailed[i];
            // barType and change are declared inside the loop, so each iteration's delegate
            // captures its own values.
            ClientRace.GetData().State.DoForPlanets((delegate(MetaMapNode planet)
            {
                planet.ShiftRCIValue(barType, change, DoPredictionOnly);
            }));
        }
        if (Type.GetData().InfluenceToLoseWithClientRaceOnLoss > 0)
            ClientRace.GetData().State.ShiftInfluence(Type.GetData().InfluenceTypeToLoseWithClientRaceOnLoss, Type.GetData().InfluenceToLoseWithClientRaceOnLoss, DoPredictionOnly);
        // Only the bio-terrorist type has extra failure effects. A type missing from this list
        // logs and returns before the logging and cooldown below.
        switch (Type)
        {
            case QuestType.FreighterDistressCall:
            case QuestType.ExamineHydralTechToGainNewTech:
            case QuestType.ScientistDefection:
            case QuestType.SpacefaringThroughDestruction:
            case QuestType.DeliverTerraformingSpecs:
            case QuestType.TransferRCI_Economic:
            case QuestType.TransferRCI_Medical:
            case QuestType.TransferRCI_Environmental:
            case QuestType.TransferRCI_PublicOrder:
            case QuestType.JointBombingRun:
            case QuestType.JointGroundInvasion:
                break;
            case QuestType.BioTerroristPlottingEscapeAndAttack:
                {
                    MetaMapNode planetToKill = ClientRace.GetData().State.GetPlanetWithLowest(RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue);
                    if (planetToKill != null)
                    {
                        // The node ID is stored even in prediction mode, so CalcRelatedNodeName
                        // falls back to this planet afterwards.
                        RelatedMetaMapNodeID = planetToKill.NodeID;
                        int toKill = planetToKill.GetTotalPopulation(true);
                        // Integer division, so 1,001 people gives 500 deaths.
                        toKill /= 2;
                        Contract.AddConsequence(ConsequenceType.PopulationDiesInTerroristAttack, DoPredictionOnly, new string[] { toKill.ToString("#,##0"), planetToKill.Name });
                        if (!DoPredictionOnly) planetToKill.KillPopulation(toKill, false, true, true, false);
                    }
                    break;
                }
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("QuestType.FinishCombatFromQuest: no switch case defined for '" + Type.ToString() + "'!", Verbosity.Displayed);
                return;
        }

        if (!DoPredictionOnly)
        {
            switch (EndType)
            {
                case QuestEndType.Rejected:
                    ClientRace.GetData().State.PassiveLogAction(RaceActionType.QuestRejected, GetQuestName(), Language.Current.GetValue("QuestRejected"));
                    SetMonthsUntilCanBeTakenAgainForClientRace(100);
                    break;
                case QuestEndType.Expired:
                    ClientRace.GetData().State.PassiveLogAction(RaceActionType.QuestIgnored, GetQuestName(), GetQuestExpiredText());
                    SetMonthsUntilCanBeTakenAgainForClientRace(2);
                    break;
                case QuestEndType.OptionNotChosen:
                    ClientRace.GetData().State.PassiveLogAction(RaceActionType.QuestIgnored, GetQuestName(), GetQuestOptionNotChosenText());
                    SetMonthsUntilCanBeTakenAgainForClientRace(2);
                    break;
                case QuestEndType.Failed:
                    ClientRace.GetData().State.PassiveLogAction(RaceActionType.FailedQuest, GetQuestName(), GetQuestFailedText());
                    SetMonthsUntilCanBeTakenAgainForClientRace(5);
                    break;
            }
        }
        // For example, with 3 consequences right after the notice and still 3 now, NothingHappens
        // is added.
        if (EndType == QuestEndType.OptionNotChosen)
        {
            if( postNothingHappensCountIfIsTwo == Contract.LastCompletionLogicCall_Consequences.Count ) //if nothing happened, that should be called out
                Contract.AddConsequence(ConsequenceType.NothingHappens, DoPredictionOnly);
        }
    }

    /// <summary>
    /// Logs the cancellation with the reason last stored in invalidString. It divides this type's
    /// global cooldown by 25 (50 becomes 2) and sets the client's per-race cooldown with multiplier
    /// 4.
    /// </summary>
    public void DoCanceledLogic()
    {
        ClientRace.GetData().State.PassiveLogAction(RaceActionType.QuestCanceled, GetQuestName(), string.Format(Language.Current.GetValue("QuestCanceled"), invalidString));
        World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[(int)Type] /= 25;
        SetMonthsUntilCanBeTakenAgainForClientRace(4);
    }

    public void SetMonthsUntilCanBeTakenAgainForClientRace(int Multiplier)
    {
        // The per-race array is created the first time it is needed, with a slot for each RaceType,
        // indexed by its value.
        if( World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[(int)Type] == null ) World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[(int)Type] = new float[(int)RaceType.Length];
        // The stored cooldown is a random value between the type's minimum and maximum months
        // times Multiplier: with 2 and 4 and a multiplier of 5, it lands between 10 and 20.
        World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[(int)Type][(int)ClientRace] = Configuration.PermanentRandom.NextFloat( Type.GetData().MinSolarMonthsBetweenCanHappenAgain, Type.GetData().MaxSolarMonthsBetweenCanHappenAgain ) * Multiplier;
    }
}
