/*
 * Builds the solar-map hover text and the on-map figure rows for a node. RenderTooltipForThisNode
 * assembles one string in Game.Instance.SolarMapTooltipTextForStandardAnchoring by appending
 * sections that depend on node type, owner, ownership and game mode. CheckForRenderOverlayData
 * draws rows of PlanetFigures under the node's circle. It switches to the no-zoom transform first
 * and restores the zoom transform before returning, and moves each later row down by 22. Several
 * figures carry lambdas that call Helper_DefenderTooltip or Helper_AttackerTooltip, which
 * overwrite that same tooltip string with a per-race breakdown gathered by visiting every node in
 * the world. A static figure list and a static logging buffer are shared and reused across calls,
 * so they are cleared before and after each use.
 */
using System;
using System.Collections.Generic;

    public partial class MetaMapNode
    {
        /// <summary>
        /// The tooltip is built in a fixed section order: name, spacefaring countdown, description,
        /// owner relations, collision target, fleet power, defense, population and RCI, right-click
        /// hint, debug text.
        /// </summary>
        public void RenderTooltipForThisNode()
        {
            // Plain assignment rather than append, so any text left from a previous node or from a
            // figure tooltip is discarded. The name gets its own color tag and later text uses the
            // second tag.
            Game.Instance.SolarMapTooltipTextForStandardAnchoring = "[#ffcd21]" + this.GetEffectiveName() + "\n[#ffffff]";
            // The countdown is skipped for black markets and for nodes the player owns, counting
            // secondary ownership factors.
            if (!this.Owner.State.IsSpacefaring && this.TypeData.Type != MetaMapNodeType.BlackMarket && !this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true))
            {
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += string.Format(Language.Current.GetValue("MapData_NotYetSpacefaring"), Configuration.ToHoursAndMinutesString(this.Owner.State.GetSecondsRemainingUntilSpacefaringDisplayOnly())) + "\n";
            }
            // Dockable nodes pick one of three description forms. Non-dockable nodes take
            // TypeData.Description as is.
            if (this.TypeData.IsDockableNode)
            {
                if (this.TypeData.Type == MetaMapNodeType.BlackMarket)
                {
                    // In Betrayal_EXP1 the black market text comes from a localized key instead of
                    // the type's description.
                    if (World.Instance.GameMode == GameModeType.Betrayal_EXP1)
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += Language.Current.GetValue("MetaMapNode_Desc_BlackMarket_Betrayal_EXP1");
                    else
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += this.TypeData.Description;
                }
                else if (this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true) && World.Instance.GameMode != GameModeType.Betrayal_EXP1)
                {
                    // This branch is never taken in Betrayal_EXP1, so player-owned nodes in that
                    // mode use the original-owner form below instead.
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += Language.Current.GetValue("PlayerOwnedOutpost") + "\n" + this.TypeData.Description;
                    if (this.OutsourcedContract != null)
                    {
                        // The contract's type name and the remaining time fill the two
                        // placeholders of the localized format string.
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + string.Format(Language.Current.GetValue("NodeSummaryWindow_Outsourced"), this.OutsourcedContract.TypeData.Name, this.OutsourcedContractRemainingTime);
                    }
                }
                else
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += string.Format(this.TypeData.Description, this.OriginalOwner.GetData().ColorHex + this.OriginalOwner.GetData().NamePlural + "[#ffffff]");
            }
            else
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += this.TypeData.Description;
            // The owner-relations line appears only when the owner has an icon, the player does
            // not own the node, and it is not a black market.
            if (this.Owner.Icon != null && !this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true) && this.TypeData.Type != MetaMapNodeType.BlackMarket)
            {
                // The alliance and influence pieces below are each prefixed with four spaces and
                // stay on this same line after the colon.
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + this.Owner.ColorHex + this.Owner.NamePlural + "[#ffffff]: ";
                if (this.Owner.State.CurrentAlliance != AllianceType.None)
                {
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "    " + string.Format(Language.Current.GetValue("NodeTooltip_Alliance"), this.Owner.State.CurrentAlliance.GetData().Name);
                }
                // Influence is left out for races that are betrayal-controlled.
                if (!this.Owner.State.IsBetrayalControlledRace)
                {
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "    " + string.Format(Language.Current.GetValue("InfluenceWithRace"), this.Owner.State.GetInfluenceString());
                }
            }
            // With no Destination the target stays empty. A destination that is not a major
            // dockable node shows this node's type name formatted with the owner's name. Otherwise
            // the destination's own name is shown.
            if (this.TypeData.UsesCollisionInsteadDockingLogic)
            {
                string collisionTarget = "";
                if (this.Destination != null)
                    collisionTarget = !this.Destination.TypeData.IsMajorDockableNode ? string.Format(this.TypeData.Name, this.Owner.Name) : this.Destination.Name;
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + string.Format(Language.Current.GetValue("NodeTooltip_CollisionTarget"), collisionTarget);
            }
            // Fleet nodes other than HQs report summed effective and base power across their
            // defense armadas.
            if (this.TypeData.IsFleetNode && !this.TypeData.IsHQNode)
            {
                int effectivePower = 0;
                int basePower = 0;
                ShipPriorityType shipPriorityType = ShipPriorityType.None;
                // With no armadas both sums stay 0 and the priority stays None, so the label is
                // looked up under "ShipPriorityType_None".
                for (int index = 0; index < this.DefenseArmadas.Count; ++index)
                {
                    Armada defenseArmada = this.DefenseArmadas[index];
                    effectivePower += defenseArmada.GetEffectivePowerLevel();
                    basePower += defenseArmada.BasePowerLevel;
                    // Only the first armada's priority is shown, standing for the whole fleet.
                    if (index == 0)
                        shipPriorityType = defenseArmada.CurrentPriority;
                }
                // Pirate fleets replace both the priority label and the owner name with fixed
                // localized texts. Powers use "#,##0", so 12345 renders as "12,345" under a
                // culture with comma grouping.
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + string.Format(Language.Current.GetValue("NodeTooltip_ArmadaInfo"), effectivePower.ToString("#,##0"), basePower.ToString("#,##0"), this.TypeData.IsPirateFleet ? Language.Current.GetValue("PsuedoShipPriorityType_Piracy") : Language.Current.GetValue("ShipPriorityType_" + shipPriorityType.ToString()), this.TypeData.IsPirateFleet ? Language.Current.GetValue("FleetGraph_Pirates") : this.Owner.Name);
                if (this.ScheduledAutoResolveCombatBlockingMovement)
                {
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n\n" + Language.Current.GetValue("CurrentlyEngagedInCombat");
                }
            }
            // The defense section is shown only for dockable nodes whose owner is already
            // spacefaring, excluding black markets.
            if (this.TypeData.IsDockableNode && this.TypeData.Type != MetaMapNodeType.BlackMarket && this.Owner.State.IsSpacefaring)
            {
                // Strict player ownership, without secondary factors, shows only the contracted
                // security line, and only when that count is above zero.
                if (this.GetIsPlayerOwned(CanIncludeSecondaryFactors: false))
                {
                    if (World.Instance.PlayerContractedSecurity > 0)
                    {
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n\n" + string.Format(Language.Current.GetValue("PlayerOutpostProtectedBy"), World.Instance.PlayerContractedSecurity);
                    }
                }
                else
                {
                    // Nodes owned only through secondary factors show the security line even when
                    // the count is 0, then fall through to the armada defense info as well.
                    if (this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true))
                    {
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n\n" + string.Format(Language.Current.GetValue("PlayerOutpostProtectedBy"), World.Instance.PlayerContractedSecurity);
                    }
                    // Sums the effective power of this node's own defense armadas; the armada
                    // count and this total fill the defense line.
                    int defensePower = 0;
                    if (this.DefenseArmadas.Count > 0)
                    {
                        for (int index = 0; index < this.DefenseArmadas.Count; ++index)
                            defensePower += this.DefenseArmadas[index].GetEffectivePowerLevel();
                    }
                    string defenseInfo = string.Format(Language.Current.GetValue("NodeTooltip_DefenseInfo"), this.DefenseArmadas.Count, defensePower);
                    int armadasAttackingMe = this.GetNumberOfArmadasAttackingMe();
                    // The attacker line is appended only when at least one armada is attacking.
                    if (armadasAttackingMe > 0)
                        defenseInfo += "\n" + string.Format(Language.Current.GetValue("NodeTooltip_AttackedByInfo"), armadasAttackingMe, armadasAttackingMe <= 0 ? 0 : this.GetEffectivePowerLevelOfArmadasAttackingMe());
                    Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + defenseInfo;
                }
            }
            // Population is totaled with GetTotalPopulation(true) and shortened by the
            // millions/billions formatter.
            if (this.TypeData.IsMajorDockableNode)
            {
                string populationText = Configuration.GetNumberFormattedMillionsBillions(this.GetTotalPopulation(true), true);
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n[#999999]" + Language.Current.GetValue("PlanetaryInventoryField_Population") + ":[#ffffff] " + populationText;
                // RCI values are shown only when the RCI mechanic is enabled and the
                // DisableRCICompletely conduct is not active.
                if (GameMechanicType.RCIData.GetData().GetIsEnabled() && !World.Instance.EnabledConducts.Contains(ConductType.DisableRCICompletely))
                {
                    // Walks every RCIBarType from Economic up to Length, keeping all bars on the
                    // population line and separating them with two spaces.
                    for (RCIBarType rciBarType = RCIBarType.Economic; rciBarType < RCIBarType.Length; ++rciBarType)
                    {
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += "  [#999999]" + rciBarType.GetData().Name;
                        // Only the bar that matches TrendingRCIValue gets an up or down marker,
                        // chosen by TrendingPositive.
                        if (this.TrendingRCIValue == rciBarType)
                            Game.Instance.SolarMapTooltipTextForStandardAnchoring += this.TrendingPositive ? Language.Current.GetValue("OverlayDataRCITrendingUp") : Language.Current.GetValue("OverlayDataRCITrendingDown");
                        float rciImpact = this.GetRCIImpact(rciBarType, RCIImpact.DisplayOnly_LiteralValue);
                        // The literal impact uses "0.##", so 1.5 shows as "1.5" and 2 shows as
                        // "2". It is followed by the name of the range that RCIRangeTypeData
                        // assigns to the value.
                        Game.Instance.SolarMapTooltipTextForStandardAnchoring += ":[#ffffff] " + rciImpact.ToString("0.##") + " (" + RCIRangeTypeData.GetRangeFor(rciImpact).GetData().Name + ")";
                    }
                }
            }
            // Every dockable node except a black market ends with the right-click hint.
            if (this.TypeData.Type != MetaMapNodeType.BlackMarket && this.TypeData.IsDockableNode)
            {
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + Language.Current.GetValue("SolarMap_RightClick");
            }
            // Debug text is added only when it is non-empty and debug output is switched on.
            if (this.DebugText.Length > 0 && Game.Instance.DebugOutputOn)
            {
                Game.Instance.SolarMapTooltipTextForStandardAnchoring += "\n" + this.DebugText;
            }
        }

        /// <summary>
        /// Adds up the count of every building type listed in NodeBuildingTypeData.ListByAlpha.
        /// Only positive counts are added, so counts of 2, 0 and 3 give 5 and a negative count
        /// never lowers the total.
        /// </summary>
        public int GetCountOfBuildings()
        {
            int countOfBuildings = 0;
            for (int index = 0; index < NodeBuildingTypeData.ListByAlpha.Count; ++index)
            {
                NodeBuildingTypeData nodeBuildingTypeData = NodeBuildingTypeData.ListByAlpha[index];
                if (this.Buildings[nodeBuildingTypeData.Type] > 0)
                    countOfBuildings += this.Buildings[nodeBuildingTypeData.Type];
            }
            return countOfBuildings;
        }

        /// <summary>
        /// Non-dockable nodes draw no overlay at all.
        /// </summary>
        private void CheckForRenderOverlayData(UnityRenderer R)
        {
            if (!this.TypeData.IsDockableNode)
                return;
            // The anchor sits below the node: its center Y plus the effective radius plus 10, then
            // converted to cursor space by PointToCursor.
            ZenmevelPoint overlayScreenPoint = this.Bounds.CalculateCenterPoint();
            overlayScreenPoint.Y += this.GetEffectiveRadius() + 10;
            ZenmevelPoint point = Game.Instance.PointToCursor(overlayScreenPoint);
            bool showFullFigures;
            // With extra map data off, a spacefaring owner gets only the critical figures.
            // Otherwise the full rows are drawn for major nodes, player-owned nodes, or nodes
            // under attack by at least one armada. Non-spacefaring owners always go on to the
            // later checks. For example, a spacefaring minor node under attack shows only critical
            // figures until extra data is switched on.
            if (!Game.Instance.DisplayingExtraSolarMapData && this.Owner.State.IsSpacefaring)
                showFullFigures = false;
            else if (this.TypeData.IsMajorDockableNode)
                showFullFigures = true;
            else if (this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true))
                showFullFigures = true;
            else
                showFullFigures = this.CurrentlyUnderAttackBy_ArmadaCount > 0;
            if (!showFullFigures)
            {
                // Figures are drawn under the no-zoom transform, and the zoom transform is put
                // back right after; the full branch does the same at its end.
                Game.Instance.ApplyNoZoomTransform();
                this.RenderCriticalOverlayDataIfAny(R, point);
                Game.Instance.ApplyZoomTransform();
            }
            else
            {
                Game.Instance.ApplyNoZoomTransform();
                // Vertical offset for the next row. Each drawn row in the spacefaring path adds
                // 22.
                int zOffset = 0;
                if (!this.Owner.State.IsSpacefaring)
                {
                    // Non-spacefaring owners get a single row: alliance, event, drastic action,
                    // influence, compatibility, and a countdown whose value and tooltip both use
                    // the remaining time until spaceflight.
                    this.RenderFiguresStuff(R, point.X, point.Y, DrawLayer.MetaMapNodeOverlayDataUnsorted, this.CreateLocalAllianceFigure(), this.CreateLocalEventFigure(), this.CreateLocalDrasticActionFigure(), this.CreateInfluenceFigure(), this.CreatePlanetCompatibilityFigure(), MetaMapNode.PlanetFigures.Create(Game.imgTimeTillSpaceFaring, Configuration.ToHoursAndMinutesString(this.Owner.State.GetSecondsRemainingUntilSpacefaringDisplayOnly()), BitmapFontType.UnispaceGlow, 60, string.Format(Language.Current.GetValue("MapData_NotYetSpacefaring"), Configuration.ToHoursAndMinutesString(this.Owner.State.GetSecondsRemainingUntilSpacefaringDisplayOnly()))));
                }
                else
                {
                    // Population text is prepared here but used only in the last row, for major
                    // nodes.
                    int totalPopulation = this.GetTotalPopulation(true);
                    string populationText = Configuration.GetNumberFormattedMillionsBillions(totalPopulation, true);
                    // Strength logging runs only when that logging type is on and this node is the
                    // one currently hovered for a tooltip. The shared static buffer is cleared
                    // before use and again after it is written out.
                    bool ShouldLog = Configuration.GetShouldLog(LoggingType.DefensiveArmadaAutoresolveStrengthComputation) && this == Game.Instance.MetaMapNodeBeingHoveredOver_Tooltip;
                    if (ShouldLog)
                        MetaMapNode.loggingBuffer.Clear();
                    string defenseArmadaTooltipKey;
                    string defenseArmadaPowerTooltipKey;
                    int defenderCount;
                    float defenderPower;
                    // For a player-owned node outside Betrayal_EXP1, defenders are the contracted
                    // security units. Power is count times the security multiplier, so 4 units at
                    // 2.5 give 10.
                    if (this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true) && World.Instance.GameMode != GameModeType.Betrayal_EXP1)
                    {
                        defenderCount = World.Instance.PlayerContractedSecurity;
                        defenderPower = defenderCount * World.Instance.GetPlayerSecurityGoonPowerMultiplier();
                        defenseArmadaTooltipKey = "MapData_GoonDefense";
                        defenseArmadaPowerTooltipKey = "MapData_GoonPowerDefense";
                    }
                    else
                    {
                        // Otherwise, defenders are own armadas plus allied armadas. Power starts
                        // from the allies' effective power and adds the autoresolve strength of
                        // each own armada, which also writes into the log buffer when logging.
                        defenseArmadaTooltipKey = "MapData_ArmadaDefense";
                        defenseArmadaPowerTooltipKey = "MapData_ArmadaPowerDefense";
                        defenderCount = this.DefenseArmadas.Count + this.CurrentlyDefendedByAllies_Armadas.Count;
                        defenderPower = this.CurrentlyDefendedByAllies_ArmadaEffectivePower;
                        if (this.DefenseArmadas.Count > 0)
                        {
                            for (int index = 0; index < this.DefenseArmadas.Count; ++index)
                                defenderPower += this.DefenseArmadas[index].GetCurrentStrengthForAutoresolve(ShouldLog ? MetaMapNode.loggingBuffer : null);
                        }
                    }
                    if (ShouldLog)
                    {
                        // The buffer is flushed to the debug log and then cleared, since other
                        // figure builders reuse it.
                        ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString());
                        MetaMapNode.loggingBuffer.Clear();
                    }
                    int armadasAttackingMe = this.GetNumberOfArmadasAttackingMe();
                    // The attackers' power is queried only when at least one armada is attacking;
                    // otherwise it is 0.
                    int attackingArmadasPower = armadasAttackingMe <= 0 ? 0 : this.GetEffectivePowerLevelOfArmadasAttackingMe();
                    int effectiveGroundPowerAttackingMe = this.GetEffectiveGroundPowerAttackingMe();
                    // The static list is cleared first because it is shared. `figures` is only
                    // another name for that same list.
                    MetaMapNode.tempStatic_CheckForRenderOverlayData.Clear();
                    List<MetaMapNode.PlanetFigures> figures = MetaMapNode.tempStatic_CheckForRenderOverlayData;
                    // The localization keys are captured in the lambdas. Each lambda calls
                    // Helper_DefenderTooltip, which replaces the whole tooltip text with the
                    // defender breakdown.
                    figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgArmadaDefense, defenderCount.ToString(), BitmapFontType.UnispaceGlow, 1, () => this.Helper_DefenderTooltip(Language.Current.GetValue(defenseArmadaTooltipKey))));
                    figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgArmadaPowerDefense, defenderPower.ToString("#,##0"), BitmapFontType.UnispaceGlow, 1, () => this.Helper_DefenderTooltip(Language.Current.GetValue(defenseArmadaPowerTooltipKey))));
                    // Major nodes not owned by the player (or any major node in Betrayal_EXP1) get
                    // a defender row with ground power, then a separate attacker row when any
                    // armada or ground force attacks. Other nodes put attacker figures on the
                    // defender row.
                    if (this.TypeData.IsMajorDockableNode && (!this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true) || World.Instance.GameMode == GameModeType.Betrayal_EXP1))
                    {
                        string groundPowerText = Configuration.GetNumberFormattedBillionsTrillions(this.GetEffectiveLocalGroundPower(true), true);
                        figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgSoldiers, groundPowerText, BitmapFontType.UnispaceGlowOrange, 1, () => this.Helper_DefenderTooltip(Language.Current.GetValue("MapData_SoldierPowerDefense"))));
                        // ToArray passes a snapshot, because the shared list is cleared right
                        // after and refilled for the next row.
                        this.RenderFiguresStuff(R, point.X, point.Y + zOffset, DrawLayer.MetaMapNodeOverlayDataUnsorted, figures.ToArray());
                        figures.Clear();
                        zOffset += 22;
                        if (armadasAttackingMe > 0 || effectiveGroundPowerAttackingMe > 0)
                        {
                            this.Helper_AddAttackerFigures(armadasAttackingMe, attackingArmadasPower, figures);
                            // The ground-attack figure is added only when some ground power is
                            // attacking, using the millions/billions formatter.
                            if (this.TypeData.IsMajorDockableNode && effectiveGroundPowerAttackingMe > 0)
                            {
                                string groundPowerAttackingText = Configuration.GetNumberFormattedMillionsBillions(effectiveGroundPowerAttackingMe, true);
                                figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgSoldiersAttack, groundPowerAttackingText, BitmapFontType.UnispaceGlowOrange, 1, () => this.Helper_AttackerTooltip(Language.Current.GetValue("MapData_SoldierPowerAttack"))));
                            }
                            this.RenderFiguresStuff(R, point.X, point.Y + zOffset, DrawLayer.MetaMapNodeOverlayDataUnsorted, figures.ToArray());
                            figures.Clear();
                            zOffset += 22;
                        }
                    }
                    else
                    {
                        // The attacker count and power are always added here, even when zero, so
                        // this row always has four figures.
                        this.Helper_AddAttackerFigures(armadasAttackingMe, attackingArmadasPower, figures);
                        this.RenderFiguresStuff(R, point.X, point.Y + zOffset, DrawLayer.MetaMapNodeOverlayDataUnsorted, figures.ToArray());
                        figures.Clear();
                        zOffset += 22;
                    }
                    // The last row holds six figures for major nodes. For other nodes the list is
                    // already empty, so an empty array is passed.
                    if (this.TypeData.IsMajorDockableNode)
                    {
                        figures.Add(this.CreateLocalAllianceFigure());
                        figures.Add(this.CreateLocalEventFigure());
                        figures.Add(this.CreateLocalDrasticActionFigure());
                        figures.Add(this.CreateInfluenceFigure());
                        figures.Add(this.CreatePlanetCompatibilityFigure());
                        figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgPopulation, populationText, BitmapFontType.UnispaceGlow, 1, Language.Current.GetValue("MapData_Population")));
                    }
                    this.RenderFiguresStuff(R, point.X, point.Y + zOffset, DrawLayer.MetaMapNodeOverlayDataUnsorted, figures.ToArray());
                    zOffset += 22;
                    // The shared list is cleared again so no figure references stay in it after
                    // this call.
                    MetaMapNode.tempStatic_CheckForRenderOverlayData.Clear();
                }
                // RCI bars go below every figure row, using the accumulated zOffset, when the
                // setting is on and the node is a major spacefaring one.
                if (this.Owner.State.IsSpacefaring && Game.Instance.GameSettings.ShowRCIValuesOnAllPlanetOverlays && this.TypeData.IsMajorDockableNode)
                {
                    int screenY = point.Y + zOffset;
                    this.RenderRCIStuff(R, point.X, screenY, DrawLayer.MetaMapNodeOverlayDataUnsorted);
                }
                // Restores the zoom transform set aside at the start of this branch.
                Game.Instance.ApplyZoomTransform();
            }
        }

        private void Helper_AddAttackerFigures(
          int attackingArmadas,
          int attackingArmadasPower,
          List<MetaMapNode.PlanetFigures> figures)
        {
            // Adds the attacker count and power figures. Their fourth argument is 0 when no
            // armadas attack and 1 otherwise. Both tooltip lambdas call Helper_AttackerTooltip
            // with different localized prefixes.
            figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgArmadaAttack, attackingArmadas.ToString(), BitmapFontType.UnispaceGlow, attackingArmadas == 0 ? 0 : 1, () => this.Helper_AttackerTooltip(Language.Current.GetValue("MapData_ArmadaAttack"))));
            figures.Add(MetaMapNode.PlanetFigures.Create(Game.imgArmadaPowerAttack, attackingArmadasPower.ToString("#,##0"), BitmapFontType.UnispaceGlow, attackingArmadas == 0 ? 0 : 1, () => this.Helper_AttackerTooltip(Language.Current.GetValue("MapData_ArmadaPowerAttack"))));
        }

        /// <summary>
        /// Replaces the whole tooltip text with an attacker breakdown. It sums the autoresolve
        /// strength of every fleet attacking this node. The sums are grouped by the fleet owner's
        /// race and by the fleet's node type. After each line it adds the most recent day's combat
        /// record for that race and node type.
        /// </summary>
        private void Helper_AttackerTooltip(string Prefix)
        {
            // A fresh buffer is built on each call. It starts with the prefix supplied by the
            // figure that was hovered.
            ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
            buffer.Add(Prefix);
            ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> dataArray = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>>(RaceType.Length);
            // Every fleet attacking this node adds its strength under its owner race and node type.
            // Per-race arrays are created lazily, so a null entry in the loop below means that race
            // has no attackers.
            World.Instance.DoForNodesMeeting(null, node =>
            {
                // The per-race array is passed in the attacker slot and null in the defender slot,
                // with this node as the target whose attackers are counted.
                node.DoUpdateUnderAttackCount_InLoopLogic(dataArray, null, this);
            });
            // Visits every race from Acutian up to Length and, for each, every node type from
            // HomeFleet up to Length.
            for (RaceType type = RaceType.Acutian; type < RaceType.Length; ++type)
            {
                ZenmevelEnumIndexedArray_MetaMapNodeType<float> powerByNodeType = dataArray[type];
                for (MetaMapNodeType nodeType = MetaMapNodeType.HomeFleet; nodeType < MetaMapNodeType.Length; ++nodeType)
                {
                    // The combat record is fetched for every race and node type pair, because the
                    // invasion lines further down do not depend on current attack power.
                    NPCCombatRecordLineItem combatRecordLine = this.MostRecentDay_NPCCombatRecord.GetLineItemFor(type, nodeType);
                    if (powerByNodeType != null && powerByNodeType[nodeType] > 0f)
                    {
                        buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_Line"), type.GetData().ColorHex + type.GetData().Name, nodeType.GetData().Name, powerByNodeType[nodeType].ToString("#,##0")));
                        // If planetary defenses damaged this group, the three-number "with guns"
                        // line is used. Otherwise the general two-number line appears only when
                        // any fleet damage was done or taken.
                        if (combatRecordLine.PowerDamageTakenFromPlanetaryDefenses > 0.0)
                            buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_AdditionalLine_FleetCombatWithGuns"), combatRecordLine.PowerDamageDoneToDefendingFleets.ToString(MetaMapNode.GetStringFormatForMagnitude(combatRecordLine.PowerDamageDoneToDefendingFleets)), combatRecordLine.PowerDamageTakenFromDefendingFleets.ToString(MetaMapNode.GetStringFormatForMagnitude(combatRecordLine.PowerDamageTakenFromDefendingFleets)), combatRecordLine.PowerDamageTakenFromPlanetaryDefenses.ToString(MetaMapNode.GetStringFormatForMagnitude(combatRecordLine.PowerDamageTakenFromPlanetaryDefenses))));
                        else if (combatRecordLine.PowerDamageDoneToDefendingFleets > 0.0 || combatRecordLine.PowerDamageTakenFromDefendingFleets > 0.0)
                            buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_AdditionalLine_FleetCombatGeneral"), combatRecordLine.PowerDamageDoneToDefendingFleets.ToString(MetaMapNode.GetStringFormatForMagnitude(combatRecordLine.PowerDamageDoneToDefendingFleets)), combatRecordLine.PowerDamageTakenFromDefendingFleets.ToString(MetaMapNode.GetStringFormatForMagnitude(combatRecordLine.PowerDamageTakenFromDefendingFleets))));
                        // Bombardment damage above zero prints the amount. A value of exactly -1
                        // selects the refrained-from-bombardment message instead.
                        if (combatRecordLine.PopulationDamageDoneToPlanetByBombardment > 0.0)
                            buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_AdditionalLine_Bombardment"), MetaMapNode.GetStringForPopulationDamage(combatRecordLine.PopulationDamageDoneToPlanetByBombardment)));
                        else if (combatRecordLine.PopulationDamageDoneToPlanetByBombardment == -1.0)
                            buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_AdditionalLine_HonorablyRefrainedFromBombardment"), type.GetData().Name));
                    }
                    // Invasion lines sit outside the power check, so they appear from the record
                    // alone. A value of -1 selects the refrained-from-invasion message.
                    if (combatRecordLine.PopulationDamageDoneToPlanetByInvasion == -1.0)
                    {
                        buffer.Add("\n").Add(string.Format(Language.Current.GetValue("AttackerTooltip_AdditionalLine_AndorsRefrainedFromInvasion"), type.GetData().Name));
                    }
                    else if (combatRecordLine.PopulationDamageDoneToPlanetByInvasion > 0.0 || combatRecordLine.PopulationDamageTakenInInvasion > 0.0)
                    {
                        // Ground forces are this race's invading troops plus resistance fighters
                        // on this node. The effective figure is rounded up after the race
                        // multiplier, so 10 forces at 1.05 give ceil(10.5) = 11.
                        int groundForces = this.MinorityPopulation[type][MinorityPopulationType.InvadingGroundTroop] + this.MinorityPopulation[type][MinorityPopulationType.ResistanceFighter];
                        int effectiveGroundForces = UnityEngine.Mathf.CeilToInt((float)groundForces * type.GetData().State.GetGroundCombatMultiplier());
                        string Key = "AttackerTooltip_GroundForcesLine";
                        // The resistance wording is used only when no invading troops remain but
                        // resistance fighters do.
                        if (this.MinorityPopulation[type][MinorityPopulationType.InvadingGroundTroop] <= 0 && this.MinorityPopulation[type][MinorityPopulationType.ResistanceFighter] > 0)
                            Key = "AttackerTooltip_ResistanceLine";
                        buffer.Add("\n").Add(string.Format(Language.Current.GetValue(Key), type.GetData().ColorHex + type.GetData().Name, groundForces.ToString("#,##0"), effectiveGroundForces.ToString("#,##0")));
                        string combatLineKey = "AttackerTooltip_AdditionalLine_GroundCombatGeneral";
                        // Peltian ground combat uses its own localized line; every other race uses
                        // the general one.
                        if (type == RaceType.Peltian)
                            combatLineKey = "AttackerTooltip_AdditionalLine_GroundCombatPeltian";
                        buffer.Add("\n").Add(string.Format(Language.Current.GetValue(combatLineKey), MetaMapNode.GetStringForPopulationDamage(combatRecordLine.PopulationDamageDoneToPlanetByInvasion), MetaMapNode.GetStringForPopulationDamage(combatRecordLine.PopulationDamageTakenInInvasion)));
                    }
                }
            }
            // Overwrites the tooltip string that RenderTooltipForThisNode also writes, so this
            // breakdown replaces the standard text.
            Game.Instance.SolarMapTooltipTextForStandardAnchoring = buffer.ToString();
        }

        /// <summary>
        /// Replaces the whole tooltip text with a defender breakdown. The first line is always this
        /// node's own planetary defense strength. It is followed by the autoresolve strength of the
        /// allied fleets docked here to defend it, grouped by owner race and fleet node type. Groups
        /// with zero power are skipped.
        /// </summary>
        private void Helper_DefenderTooltip(string Prefix)
        {
            ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
            buffer.Add(Prefix);
            ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>> dataArray = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_MetaMapNodeType<float>>(RaceType.Length);
            World.Instance.DoForNodesMeeting(null, node =>
            {
                // Here the array goes in the defender slot and the attacker slot is null,
                // collecting allied fleets defending this node.
                node.DoUpdateUnderAttackCount_InLoopLogic(null, dataArray, this);
            });
            // The node's own planetary strength comes from GetTotalStrengthForAutoresolve and is
            // always listed first, under the owner's color and name.
            buffer.Add("\n").Add(string.Format(Language.Current.GetValue("DefenderTooltip_Line"), this.Owner.ColorHex + this.Owner.Name, Language.Current.GetValue("PlanetaryDefenseForces"), this.GetTotalStrengthForAutoresolve().ToString("#,##0")));
            for (RaceType type = RaceType.Acutian; type < RaceType.Length; ++type)
            {
                ZenmevelEnumIndexedArray_MetaMapNodeType<float> powerByNodeType = dataArray[type];
                for (MetaMapNodeType nodeType = MetaMapNodeType.HomeFleet; nodeType < MetaMapNodeType.Length; ++nodeType)
                {
                    // A null per-race array means no defenders from that race, so the whole race
                    // is skipped.
                    if (powerByNodeType != null && powerByNodeType[nodeType] > 0f)
                        buffer.Add("\n").Add(string.Format(Language.Current.GetValue("DefenderTooltip_Line"), type.GetData().ColorHex + type.GetData().Name, nodeType.GetData().Name, powerByNodeType[nodeType].ToString("#,##0")));
                }
            }
            // Replaces the current tooltip text with the defender breakdown.
            Game.Instance.SolarMapTooltipTextForStandardAnchoring = buffer.ToString();
        }

        /// <summary>
        /// Takes a value counted in millions and picks a suffix. For example, 2.34 gives "2.3m",
        /// 0.0025 gives "2.5k", and values below 0.001 are multiplied by a million and shown with
        /// no suffix.
        /// </summary>
        private static string GetStringForPopulationDamage(double magnitude)
        {
            string populationDamage;
            if (magnitude >= 1.0)
                populationDamage = magnitude.ToString("#,##0.#") + "m";
            else if (magnitude >= 1.0 / 1000.0)
                populationDamage = (magnitude * 1000.0).ToString("#,##0.#") + "k";
            else
                populationDamage = (magnitude * 1000000.0).ToString("#,##0");
            return populationDamage;
        }

        /// <summary>
        /// Picks more decimal places for smaller positive values so small damage stays visible. For
        /// example, 0.05 gets "0.##" and prints "0.05", and 0.0004 gets "0.####". Zero, negative
        /// values, and values of 1 or more keep "#,##0".
        /// </summary>
        private static string GetStringFormatForMagnitude(double magnitude)
        {
            string magnitudeFormat = "#,##0";
            if (magnitude > 0.0)
            {
                if (magnitude < 1.0 / 1000.0)
                    magnitudeFormat = "0.####";
                else if (magnitude < 1.0 / 100.0)
                    magnitudeFormat = "0.###";
                else if (magnitude < 1.0 / 10.0)
                    magnitudeFormat = "0.##";
                else if (magnitude < 1.0)
                    magnitudeFormat = "0.#";
            }
            return magnitudeFormat;
        }

        /// <summary>
        /// Critical data is just the alliance, event and drastic-action figures, drawn in one row
        /// at the given point.
        /// </summary>
        private void RenderCriticalOverlayDataIfAny(UnityRenderer R, ZenmevelPoint dataScreenPoint) => this.RenderFiguresStuff(R, dataScreenPoint.X, dataScreenPoint.Y, DrawLayer.MetaMapNodeOverlayDataUnsorted, this.CreateLocalAllianceFigure(), this.CreateLocalEventFigure(), this.CreateLocalDrasticActionFigure());

        /// <summary>
        /// Returns an empty figure (null image, empty text, 0) rather than null, so callers can add
        /// the result without checking.
        /// </summary>
        private MetaMapNode.PlanetFigures CreateLocalEventFigure()
        {
            MetaMapNode.PlanetFigures localEventFigure;
            // No figure is shown when there is no current event or when the notifications sidebar
            // mechanic is disabled.
            if (this.CurrentEvent == null || !GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled())
                localEventFigure = MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "");
            else
                localEventFigure = MetaMapNode.PlanetFigures.Create(this.CurrentEvent.Type.GetData().CategoryIcon, this.CurrentEvent.CurrentEventRemainingMonths.ToString(), BitmapFontType.UnispaceGlowOrange, 1, "[#ffdb6f]" + this.CurrentEvent.Type.GetData().Name + "[#ffffff]\n" + this.CurrentEvent.Type.GetData().Description + "\n" + string.Format(Language.Current.GetValue("MonthsRemainingForEvent"), this.CurrentEvent.CurrentEventRemainingMonths.ToString("#,##0")));
            // Otherwise the figure shows the event's category icon and its remaining months, with
            // a tooltip of name, description and months left.
            return localEventFigure;
        }

        private MetaMapNode.PlanetFigures CreateLocalDrasticActionFigure()
        {
            // Only major nodes not owned by the player can show a drastic action.
            if (!this.TypeData.IsMajorDockableNode || this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true))
                return MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "");
            RaceAction actionInEffectOrPending = this.Owner.State.GetCurrentDrasticAction();
            // Every action uses the MilitaryProductionSlowDown category icon. A RemainingMonths of
            // 0 shows "???", and the target line appears only when the action has a TargetNode.
            return actionInEffectOrPending == null ? MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "") : MetaMapNode.PlanetFigures.Create(NodeEventType.MilitaryProductionSlowDown.GetData().CategoryIcon, actionInEffectOrPending.RemainingMonths == 0 ? "???" : actionInEffectOrPending.RemainingMonths.ToString(), BitmapFontType.UnispaceGlowOrange, 1, "[#ffdb6f]" + actionInEffectOrPending.GetFormattedName() + "[#ffffff]\n" + (actionInEffectOrPending.TargetNode == null ? "" : string.Format(Language.Current.GetValue("TargetLocation"), actionInEffectOrPending.TargetNode.Name + " (" + actionInEffectOrPending.TargetNode.Owner.Name + ")\n")) + actionInEffectOrPending.TypeData.Description + "\n" + string.Format(Language.Current.GetValue("MonthsRemainingForAction"), actionInEffectOrPending.RemainingMonths.ToString("#,##0")));
        }

        private MetaMapNode.PlanetFigures CreateInfluenceFigure()
        {
            // Influence is shown only for major nodes the player does not own.
            if (!this.TypeData.IsMajorDockableNode || this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true))
                return MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "");
            float influence = this.Owner.State.Influence;
            // The value is rounded to an integer, so -2.6 shows as "-3". Negative influence
            // switches to the AridGlow font.
            return MetaMapNode.PlanetFigures.Create(Game.imgInfluence, UnityEngine.Mathf.RoundToInt(influence).ToString(), influence >= 0.0 ? BitmapFontType.UnispaceGlowOrange : BitmapFontType.AridGlow, 1, Language.Current.GetValue("ContractScreenExplanation_InfluenceBrief"));
        }

        private MetaMapNode.PlanetFigures CreatePlanetCompatibilityFigure()
        {
            // Compatibility is shown for every major node, including player-owned ones.
            if (!this.TypeData.IsMajorDockableNode)
                return MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "");
            // Compatibility logging follows the same hovered-node rule and shares the static
            // buffer, so the buffer is cleared before and after.
            bool ShouldLog = Configuration.GetShouldLog(LoggingType.CompatibilityComputation) && Game.Instance.MetaMapNodeBeingHoveredOver_Tooltip == this;
            if (ShouldLog)
                MetaMapNode.loggingBuffer.Clear();
            float compatibilityForNonRciSpecific = this.Owner.State.GetCompatibilityForNonRCISpecific(this, ShouldLog ? MetaMapNode.loggingBuffer : null);
            if (ShouldLog)
            {
                ZenmevelDebugging.ZenmevelDebugLog(MetaMapNode.loggingBuffer.ToString());
                MetaMapNode.loggingBuffer.Clear();
            }
            // Shown with two decimals, for example 0.87 as "0.87". A value of 1.0 or more uses the
            // orange font and anything below uses AridGlow.
            return MetaMapNode.PlanetFigures.Create(Game.imgPlanetCompatibility, compatibilityForNonRciSpecific.ToString("0.00"), compatibilityForNonRciSpecific >= 1.0 ? BitmapFontType.UnispaceGlowOrange : BitmapFontType.AridGlow, 1, Language.Current.GetValue("NodeSummary_PlanetCompatibility_Brief"));
        }

        private MetaMapNode.PlanetFigures CreateLocalAllianceFigure()
        {
            // An alliance icon appears only for a major node not owned by the player whose owner
            // is in an alliance.
            if (!this.TypeData.IsMajorDockableNode || this.GetIsPlayerOwned(CanIncludeSecondaryFactors: true) || this.Owner.State.CurrentAlliance == AllianceType.None)
                return MetaMapNode.PlanetFigures.Create(null, "", BitmapFontType.UnispaceGlow, 0, "");
            AllianceTypeData allianceTypeData = this.Owner.State.CurrentAlliance.GetData();
            // The text is a single space, so the figure shows the alliance icon with no number;
            // the tooltip gives the alliance name and description.
            return MetaMapNode.PlanetFigures.Create(allianceTypeData.Icon24, " ", BitmapFontType.UnispaceGlow, 1, "[#ffdb6f]" + allianceTypeData.Name + "[#ffffff]\n" + allianceTypeData.Description);
        }
    }
