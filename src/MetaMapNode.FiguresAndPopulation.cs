/*
 * Draws a map node's RCI strip and its figures strip as centered rows of icon and value, each with
 * a hover tooltip. It also finds the dockable node a fleet node is docked at or nearest to, and
 * looks up the node it is set to autoresolve combat against, caching both answers in fields
 * between calls. It queries and removes contracts, and sets the node's land, moons and starting
 * population. It ages, matures and counts the population by profession and by minority. The
 * starting population is capped by GetEquilibriumPopulation, which is computed from
 * UsableLandArea, the value SetValuesFromPlanetType fills in.
 */
#define PROFILE_HOTSPOTS

using UnityEngine;
using System;


public partial class MetaMapNode
{
    /// <summary>
    /// Draws one slot per RCIBarType on a dark panel centered on rciCenterX, and returns the x just
    /// past the last slot. Returns 0 when the RCI mechanic is disabled, so callers can tell
    /// "nothing drawn" from a real end position.
    /// </summary>
    public int RenderRCIStuff(UnityRenderer R, int rciCenterX, int rciIconY, DrawLayer DrawLayer)
    {
        if (!GameMechanicType.RCIData.GetData().GetIsEnabled())
            return 0;

        // Every slot is laid out with the Economic icon's width and the PublicOrder icon's height,
        // whatever size the slot's own icon is.
        int rciIconWidth = RCIBarType.Economic.GetData().IconStable.SpriteWidth;
        int rciIconHeight = RCIBarType.PublicOrder.GetData().IconStable.SpriteHeight;

        int totalRciBarWidth = rciIconWidth * 2 + MetaMapNode.SPACING_FOR_RCI_TEXT * 2;
        // Example: an icon width of 20 and a SPACING_FOR_RCI_TEXT of 30 give a totalRciBarWidth of
        // 100. Drawing starts at center minus 100 on a panel 200 wide, which is four slots of 50
        // centered on rciCenterX.
        int x = rciCenterX - totalRciBarWidth;

        R.Draw9PartSprite(Game.defPanelTextDarker, x, rciIconY, Mathf.RoundToInt(totalRciBarWidth + totalRciBarWidth), rciIconHeight, false, DrawIn.ScreenUnits, ColorMath.White, DrawLayer);

        for (RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++)
        {
            GameImage icon = bar.GetData().IconStable;

            ZenmevelRectangle rect = ZenmevelRectangle.AllZerosInstance;
            rect.X = x;
            rect.Y = rciIconY;
            rect.Width = rciIconWidth + MetaMapNode.SPACING_FOR_RCI_TEXT;
            rect.Height = rciIconHeight;

            // Only the bar recorded as trending swaps its stable icon for the rising or falling
            // one, chosen by TrendingPositive.
            if (TrendingRCIValue == bar)
            {
                if (TrendingPositive)
                    icon = bar.GetData().IconRising;
                else
                    icon = bar.GetData().IconFalling;
            }
            R.DrawImage(icon, x, rciIconY, DrawFrom.UpperLeftScreen, DrawLayer);
            // When the game's ButtonImageToDrawTwice is this exact icon, the image is drawn four
            // more times and the number two more times at the same spot, stacking identical draws.
            if (Game.Instance.ButtonImageToDrawTwice == icon)
            {
                R.DrawImage(icon, x, rciIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, rciIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, rciIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, rciIconY, DrawFrom.UpperLeftScreen, DrawLayer);
            }
            // The literal display value is rounded to an int before drawing. For example, -2.6
            // becomes -3, and any negative number switches to the backwards font variant.
            int rciOutput = Mathf.RoundToInt(GetRCIImpact(bar, RCIImpact.DisplayOnly_LiteralValue));
            R.DrawSpriteText(rciOutput.ToString(), rect.X + rciIconWidth + 2, rect.Y - 3, 13, ColorMath.White, rciOutput < 0 ? BitmapFontType.EmpireShankCondensedBackwardsProportional : BitmapFontType.EmpireShankCondensedProportional, DrawIn.ScreenUnits, DrawLayer);
            if (Game.Instance.ButtonImageToDrawTwice == icon)
            {
                R.DrawSpriteText(rciOutput.ToString(), rect.X + rciIconWidth + 2, rect.Y - 3, 13, ColorMath.White, rciOutput < 0 ? BitmapFontType.EmpireShankCondensedBackwardsProportional : BitmapFontType.EmpireShankCondensedProportional, DrawIn.ScreenUnits, DrawLayer);
                R.DrawSpriteText(rciOutput.ToString(), rect.X + rciIconWidth + 2, rect.Y - 3, 13, ColorMath.White, rciOutput < 0 ? BitmapFontType.EmpireShankCondensedBackwardsProportional : BitmapFontType.EmpireShankCondensedProportional, DrawIn.ScreenUnits, DrawLayer);
            }

            // The for-loop variable is one variable shared by every iteration, so a delegate that
            // captured `bar` would read its final value, RCIBarType.Length. This per-iteration
            // copy keeps each tooltip tied to its own bar.
            RCIBarType indexForDelegate = bar;
            // The hover zone covers the icon plus its text spacing. It is registered again on
            // every render, and its delegate builds the tooltip text only when the zone is
            // hovered.
            Game.Instance.AddMouseZone_ThisFrameOnly(rect, delegate(ZenmevelMouseInput input)
                {
                    RCIBarType Bar = indexForDelegate;
                    ZenmevelCharacterBuffer cacheBuffer = new ZenmevelCharacterBuffer();
                    // The tooltip uses the display name of the icon actually drawn, so a trending
                    // bar's tooltip names its rising or falling icon.
                    GameImage iconColor = icon;
                    cacheBuffer.Add(Language.Current.GetValue("TooltipHeader_For")).Add(" ").Add(Language.Current.GetValue("TopBar_Tooltip_RCICommon_Prefix")).Add(" ").Add(iconColor.ImageDisplayName)
                        .Add(" ")
                        .Add(Bar.GetData().Name)
                        .Add(Language.Current.GetValue("TopBar_Tooltip_RCICommon_Suffix"));
                    // When the sidebar shows another node, that node's type name is appended; when
                    // it shows this node, the "for this node" phrase is used instead.
                    if (AdvancedNodeDetailsSidebar.Instance.GetRelatedNode() != null) {
                        if (AdvancedNodeDetailsSidebar.Instance.GetRelatedNode() != this) {
                            cacheBuffer.Add(" ").Add(AdvancedNodeDetailsSidebar.Instance.GetRelatedNode().TypeData.Name);
                        } else {
                            cacheBuffer.Add(" ").Add(Language.Current.GetValue("TopBar_Tooltip_RCICommon_ForThisNode"));
                        }
                    }

                    cacheBuffer.Add("\n\n").Add(Language.Current.GetValue("MetaMapNode_Tooltip_RCI_SpecificVals_Desc")).Add("\n");
                    cacheBuffer.Add(Language.Current.GetValue("MetaMapNode_Tooltip_RCI_Resulting_Phrase"));

                    // The specific impact lines are read from the node shown in the sidebar, not
                    // from this node, so both parts of the tooltip describe the sidebar's node.
                    AdvancedNodeDetailsSidebar.Instance.GetRelatedNode().WriteSpecificRCIImpactsToBuffer(Bar, cacheBuffer);

                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(cacheBuffer.ToString(), TooltipLinePriorityType.Normal);
                    return true;
                });

            // Each slot advances x by the icon width plus SPACING_FOR_RCI_TEXT, which is the same
            // width the hover rectangle uses.
            x += rect.Width;
        }

        return x;
    }

    /// <summary>
    /// Appends one localized line for each RCIImpact on Bar that applies to this node and has a
    /// non-neutral value. A header goes before the first such line, and the buffer is left
    /// untouched if no line qualifies.
    /// </summary>
    public void WriteSpecificRCIImpactsToBuffer(RCIBarType Bar, ZenmevelCharacterBuffer Buffer)
    {
        bool first = true;
        for (RCIImpact impact = RCIImpact.DisplayOnly_LiteralValue; impact < RCIImpact.Length; impact++)
        {
            // A `continue` inside this switch moves on to the next impact in the for loop. The
            // first group of cases is never listed, and the other cases are listed only when the
            // node's race, alliance, trend or budget makes them relevant.
            switch (impact)
            {
                case RCIImpact.DisplayOnly_LiteralValue:
                case RCIImpact.DisplayOnly_CompatibilityValue:
                case RCIImpact.QuestEligibilityOnly_LiteralValue:
                case RCIImpact.RedrashPublicOrderCap:
                case RCIImpact.EventLikelihood:
                case RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue:
                case RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue:
                case RCIImpact.WellbeingMultiplier:
                    continue;
                // The two trending multipliers are mutually exclusive: each shows only for the
                // trending bar and only in its matching direction.
                case RCIImpact.TrendingNegativeRateMultiplier:
                    if (TrendingRCIValue != Bar)
                        continue;
                    if (TrendingPositive)
                        continue;
                    break;
                case RCIImpact.TrendingPositiveRateMultiplier:
                    if (TrendingRCIValue != Bar)
                        continue;
                    if (!TrendingPositive)
                        continue;
                    break;
                // These gates are race-specific. Hive queen mood needs a Thoraxian owner with a
                // HiveQueen, regent priorities need a Boarine owner, and senate issues need a
                // Skylaxian owner.
                case RCIImpact.ProvokesHiveQueenMood_Defensive:
                    if (Owner.Type != RaceType.Thoraxian)
                        continue;
                    if (HiveQueen == null)
                        continue;
                    break;
                case RCIImpact.ProvokesRegentPriority_Population:
                case RCIImpact.ProvokesRegentPriority_Economy:
                case RCIImpact.ProvokesRegentPriority_Infighting:
                    if (Owner.Type != RaceType.Boarine)
                        continue;
                    break;
                case RCIImpact.ProvokesSenateIssue_ProInfrastructure:
                case RCIImpact.ProvokesSenateIssue_AntiTax:
                case RCIImpact.ProvokesSenateIssue_AntiCrime:
                case RCIImpact.ProvokesSenateIssue_ProEnvironment:
                case RCIImpact.ProvokesSenateIssue_ProHealthcare:
                    if (Owner.Type != RaceType.Skylaxian)
                        continue;
                    break;
                case RCIImpact.LowValueBoostFromBeingInFederation:
                    if (Owner.State.CurrentAlliance != AllianceType.Federation)
                        continue;
                    break;
                // Land conversion is reported only when there is unusable land left and its budget
                // share is above zero; both conditions are required.
                case RCIImpact.UnusableLandConversion:
                    if (UnusableLandArea <= 0)
                        continue;
                    if (GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.UsableLandAreaExpansion) <= 0)
                        continue;
                    break;
                case RCIImpact.AFAGrowth:
                    if (!World.Instance.HasFederationFormed)
                        continue;
                    if (Owner.ImmuneToAFA)
                        continue;
                    break;
                case RCIImpact.BuildingConstruction:
                    if (GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.BuildingConstruction) <= 0)
                        continue;
                    break;
                case RCIImpact.ArmadaConstruction_Part1:
                case RCIImpact.ArmadaConstruction_Part2:
                    // Armada lines show if either the construction budget or the improvement
                    // budget is above zero.
                    if (GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.ArmadaConstruction) <= 0 && GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.ArmadaImprovement) <= 0)
                        continue;
                    break;
            }

            RCIImpactResult calculationType;
            float f = GetRCIImpact(Bar, impact, NodeEventType.None, out calculationType);
            // The value is formatted with at most two decimals and group separators in the current
            // culture. For example, 1234.567 becomes "1,234.57" and 0.004 becomes "0".
            string s = f.ToString("#,##0.##");
            switch (calculationType)
            {
                case RCIImpactResult.None:
                    continue;
                // Additive values are neutral at zero. A tiny value that only formats to "0" is
                // dropped too, so no "0" line appears.
                case RCIImpactResult.Additive:
                    if (f == 0)
                        continue;
                    if (s == "0")
                        continue;
                    // Only a positive Compatibility value gets an explicit plus sign; other
                    // positive additive values print unsigned.
                    if (f > 0 && impact == RCIImpact.Compatibility)
                        s = "+" + s;
                    break;
                // Multiplicative values are neutral at 1, and so is anything that rounds to "1" in
                // the formatted string, such as 1.004.
                case RCIImpactResult.Multiplicative:
                    if (f == 1)
                        continue;
                    if (s == "1")
                        continue;
                    break;
                case RCIImpactResult.Boolean:
                    // For Boolean results, BuildingAndTechBoostPermission is hidden when it equals
                    // 1, while every other boolean impact is hidden when it equals 0.
                    switch (impact)
                    {
                        case RCIImpact.BuildingAndTechBoostPermission:
                            if (f == 1)
                                continue;
                            break;
                        default:
                            if (f == 0)
                                continue;
                            break;
                    }
                    break;
            }

            // The header is written once, before the first surviving line, and `first` is local,
            // so each call starts a fresh section.
            if (first)
            {
                Buffer.Add("\n\n").Add(Language.Current.GetValue("RCISpecificEffectsHeader"));
                first = false;
            }
            // The description is looked up by the key "RCIImpact_Desc_" plus the enum name, and
            // the formatted value is substituted into its {0} placeholder.
            Buffer.Add("\n").Add(string.Format(Language.Current.GetValue("RCIImpact_Desc_"+impact), s));
        }
    }

    /// <summary>
    /// Lays out the given figures as one centered row on a dark panel and returns the x just past
    /// the last one. Returns 0 for a null or empty array, or when every entry is skipped.
    /// </summary>
    public int RenderFiguresStuff(UnityRenderer R, int figsCenterX, int figsIconY, DrawLayer DrawLayer, params PlanetFigures[] Figs)
    {
        if (Figs == null || Figs.Length == 0)
            return 0;

        int figsIconHeight = 0;
        int totalFigsBarWidth = 0;
        for (int i = 0; i < Figs.Length; i++)
        {
            PlanetFigures fig = Figs[i];
            // A TextSpacing of 0 or a missing icon hides the entry; the same test is repeated in
            // the drawing loop so both passes agree.
            if (fig.TextSpacing == 0 || fig.Icon == null)
                continue;
            // A TextSpacing of 1 is a marker meaning "measure the text". It is replaced by the
            // text's width at size 14 plus 9, the same size the text is later drawn at.
            if (fig.TextSpacing == 1)
            {
                //only one number
                fig.TextSpacing = R.MeasureSpriteText(fig.Text, fig.Font, 14).Width + 9;
                // The measured spacing is written back into the array so the drawing pass below
                // uses the same width this pass summed.
                Figs[i] = fig;
            }
            totalFigsBarWidth += fig.Icon.SpriteWidth + fig.TextSpacing;
            if (fig.Icon.SpriteHeight > figsIconHeight)
                figsIconHeight = fig.Icon.SpriteHeight;
        }

        if (totalFigsBarWidth == 0)
            return 0;

        // Integer division centers the row. For example, two figures with 16-wide icons and 40
        // spacing total 112, so drawing starts 56 left of figsCenterX.
        int x = figsCenterX - totalFigsBarWidth / 2;

        // The panel is as tall as the tallest icon, while each hover rectangle uses only its own
        // icon's height.
        R.Draw9PartSprite(Game.defPanelTextDarker, x, figsIconY, Mathf.RoundToInt(totalFigsBarWidth), Mathf.RoundToInt(figsIconHeight), false, DrawIn.ScreenUnits, ColorMath.White, DrawLayer);


        for (int i = 0; i < Figs.Length; i++)
        {
            PlanetFigures fig = Figs[i];
            if (fig.TextSpacing == 0 || fig.Icon == null)
                continue;

            GameImage icon = fig.Icon;

            ZenmevelRectangle rect = ZenmevelRectangle.AllZerosInstance;
            rect.X = x;
            rect.Y = figsIconY;
            rect.Width = icon.SpriteWidth + fig.TextSpacing;
            rect.Height = icon.SpriteHeight;

            R.DrawImage(icon, x, figsIconY, DrawFrom.UpperLeftScreen, DrawLayer);
            if (Game.Instance.ButtonImageToDrawTwice == icon)
            {
                R.DrawImage(icon, x, figsIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, figsIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, figsIconY, DrawFrom.UpperLeftScreen, DrawLayer);
                R.DrawImage(icon, x, figsIconY, DrawFrom.UpperLeftScreen, DrawLayer);
            }
            R.DrawSpriteText(fig.Text, rect.X + icon.SpriteWidth + 2, rect.Y, 14, ColorMath.White, fig.Font, DrawIn.ScreenUnits, DrawLayer);
            if (Game.Instance.ButtonImageToDrawTwice == icon)
            {
                R.DrawSpriteText(fig.Text, rect.X + icon.SpriteWidth + 2, rect.Y, 14, ColorMath.White, fig.Font, DrawIn.ScreenUnits, DrawLayer);
                R.DrawSpriteText(fig.Text, rect.X + icon.SpriteWidth + 2, rect.Y, 14, ColorMath.White, fig.Font, DrawIn.ScreenUnits, DrawLayer);
            }

            // Tooltip text and delegate are copied into locals so each zone's closure keeps its
            // own figure's values.
            string figTooltipText = fig.TooltipText;
            ZenmevelControlMouseoverDelegate figTooltipDelegate = fig.TooltipDelegate;
            Game.Instance.AddMouseZone_ThisFrameOnly(rect, delegate(ZenmevelMouseInput input)
            {
                ZenmevelCharacterBuffer cacheBuffer = new ZenmevelCharacterBuffer();
                cacheBuffer.Add(figTooltipText);
                if (figTooltipDelegate != null) {
                    // The figure's delegate is invoked for its own effects; the line added below
                    // contains only figTooltipText.
                    figTooltipDelegate();
                }
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(cacheBuffer.ToString(), TooltipLinePriorityType.Normal);
                return true;
            });

            x += rect.Width;
        }

        return x;
    }

    /// <summary>
    /// OverrideImage, when set, wins over the type's default image.
    /// </summary>
    public GameImage GetImage()
    {
        GameImage src = TypeData.Image;
        if (OverrideImage != null)
            src = OverrideImage;
        return src;
    }

    /// <summary>
    /// Checks run in order. Developer debug output shows every node, unknown nodes and nodes marked
    /// as defending an ally are hidden, and a node with no image still draws if its type is removed
    /// without defense ships or is an HQ node.
    /// </summary>
    public bool CalculateShouldDraw()
    {
        if (Game.Instance.DebugOutputOn && Game.Instance.IsDeveloperMode)
            return true;
        if (!GetIsKnownToThePlayer())
            return false;

        if (CurrentlyMarkedAsDefendingAnAlly)
            return false;
        if (GetImage() == null && !TypeData.ShouldBeRemovedIfNoDefenseShips && !TypeData.IsHQNode)
            return false;

        return true;
    }

    public void UpdateNonFixedAnimations()
    {
    }
    public int GetDistanceTo(MetaMapNode Other, bool ForbidApproximation)
    {
        return GetDistanceTo(ZenmevelPoint.FromUnityVector2(Other.Location), ForbidApproximation);
    }
    /// <summary>
    /// With ForbidApproximation false the faster approximate distance is used; true gives the exact
    /// point distance.
    /// </summary>
    public int GetDistanceTo(ZenmevelPoint OtherPoint, bool ForbidApproximation)
    {
        if (ForbidApproximation == false)
            return Mat.ApproxDistanceBetweenPointsFast(ZenmevelPoint.FromUnityVector2(Location), OtherPoint);
        else
            return Mat.DistanceBetweenPoints(ZenmevelPoint.FromUnityVector2(Location), OtherPoint);
    }

    /// <summary>
    /// For fleet nodes, returns the closest other dockable node by approximate distance with no
    /// range limit, so the result is null only when no other dockable node exists. Non-fleet nodes
    /// get null.
    /// </summary>
    public MetaMapNode GetNearestDockableNode()
    {
        if (!TypeData.IsFleetNode)
            return null;

        int currentMinimumDist = 0;
        MetaMapNode node = null;
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode other = World.Instance.AllMetaMapNodes[i];
            if (!other.TypeData.IsDockableNode)
                continue;
            if (other == this)
                continue;
            // Collision-type fleets return the first dockable node closer than one unit
            // immediately, before any distance comparison.
            if (TypeData.UsesCollisionInsteadDockingLogic)
            {
                if (!Mat.GetAreVector2sAtLeastOneApart(other.Location, Location))
                    return other;
            }
            int currentDist = GetDistanceTo(other, false);
            // On equal distances the node met first in AllMetaMapNodes is kept, because only a
            // strictly smaller distance replaces it.
            if (node != null && currentDist >= currentMinimumDist)
                continue;
            currentMinimumDist = currentDist;
            node = other;
        }
        return node;
    }

    /// <summary>
    /// Returns the dockable node this fleet counts as docked at, using lastResult_DockedNode as a
    /// cache. The cache is reused only if it still passes GetIsDockedAt under the current Require
    /// flags; otherwise every node is scanned.
    /// </summary>
    public MetaMapNode GetNodeIsDockedAt(bool RequireMajorNode = false, bool RequireMarketNode = false)
    {
        if (!TypeData.IsFleetNode)
            return null;

        //first chance to return
        int distance;
        if (lastResult_DockedNode != null)
        {
            // HQ fleets never reuse the cache: it is cleared and a full scan follows every time.
            if (!TypeData.IsHQNode)
            {
                if (GetIsDockedAt(lastResult_DockedNode, RequireMajorNode, RequireMarketNode, out distance))
                    return lastResult_DockedNode;
            }
            //unassign this since no longer docked
            lastResult_DockedNode = null;
        }

        int currentMinimumDist = 0;
        MetaMapNode node = null;
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode other = World.Instance.AllMetaMapNodes[i];
            if (!GetIsDockedAt(other, RequireMajorNode, RequireMarketNode, out distance))
                continue;
            // With collision docking the first match in list order is returned, with no distance
            // ranking.
            if (TypeData.UsesCollisionInsteadDockingLogic)
            {
                node = other;
                break; //there can be only one!
            }
            // Otherwise the nearest node within docking range wins, and ties keep the earlier
            // node.
            if (node == null || distance < currentMinimumDist)
            {
                currentMinimumDist = distance;
                node = other;
            }
        }
        // The result is cached whatever flags were passed, including null, so a later call with
        // different flags begins by re-testing this node.
        lastResult_DockedNode = node;
        return lastResult_DockedNode;
    }
    /// <summary>
    /// Shared docking test. It rejects non-dockable nodes, nodes failing the major or market
    /// filters, and the node itself. Collision types need the two locations to be closer than one
    /// unit; the others need to be within the target's effective radius plus 50. `distance` stays 0
    /// except on the radius path.
    /// </summary>
    private bool GetIsDockedAt(MetaMapNode node, bool RequireMajorNode, bool RequireMarketNode, out int distance)
    {
        distance = 0;
        if (!node.TypeData.IsDockableNode)
            return false;
        if (RequireMajorNode)
        {
            if (!node.TypeData.IsMajorDockableNode)
                return false;
        }
        if (RequireMarketNode)
        {
            if (!node.TypeData.IsMarketDockable)
                return false;
        }
        if (node == this)
            return false;
        if (TypeData.UsesCollisionInsteadDockingLogic)
        {
            if (Mat.GetAreVector2sAtLeastOneApart(node.Location, Location))
                return false;
        }
        else
        {
            distance = GetDistanceTo(node, false);
            // Example: with an effective radius of 100, an approximate distance of 149 docks and
            // 150 does not.
            if (!(distance < node.GetEffectiveRadius() + 50))
                return false;
        }
        return true;
    }

    /// <summary>
    /// A negative ScheduledAutoResolveCombatWithNodeID means no combat is scheduled and clears the
    /// cache. Otherwise the cached node is reused while its PrimaryKeyID still matches, and is
    /// looked up again by ID when it does not.
    /// </summary>
    public MetaMapNode GetNodeIsAutoresolvingAgainst()
    {
        if (ScheduledAutoResolveCombatWithNodeID < 0)
        {
            lastResult_AutoresolveTargetNode = null;
            return null;
        }
        if (lastResult_AutoresolveTargetNode != null)
        {
            if (lastResult_AutoresolveTargetNode.PrimaryKeyID != ScheduledAutoResolveCombatWithNodeID)
            {
                lastResult_AutoresolveTargetNode = null;
            }
        }
        if (lastResult_AutoresolveTargetNode == null)
            lastResult_AutoresolveTargetNode = World.Instance.FindMetaMapNodeByID(ScheduledAutoResolveCombatWithNodeID);
        return lastResult_AutoresolveTargetNode;
    }

    public bool GetHasContractOfType(ContractType Type)
    {
        return GetHasContractOfType(Type, RaceType.None);
    }
    /// <summary>
    /// RaceType.None as Client matches any client race; otherwise both type and client must match.
    /// The first hit returns true.
    /// </summary>
    public bool GetHasContractOfType(ContractType Type, RaceType Client)
    {
        for (int i = 0; i < Contracts.Count; i++)
        {
            Contract contract = Contracts[i];
            if (contract.TypeData.Type != Type)
                continue;
            if ( Client != RaceType.None && contract.ClientRace != Client )
                continue;
            return true;
        }
        return false;
    }
    public void RemoveAllContractsOfType(ContractType Type)
    {
        for (int i = 0; i < Contracts.Count; i++)
        {
            Contract contract = Contracts[i];
            if ( contract.TypeData.Type != Type )
                continue;
            // Stepping i back after RemoveAt makes the loop re-check the element that shifted into
            // slot i. For example, [A, A, B] with A removed checks index 0 twice and then reaches
            // B.
            Contracts.RemoveAt(i--);
        }
    }

    /// <summary>
    /// Rolls total land area within the planet type's range, then splits it into usable and
    /// unusable land when the type starts with some unusable land. It also adds a rolled number of
    /// uncolonized moons to the stockpile. PlanetType.None leaves everything untouched.
    /// </summary>
    public void SetValuesFromPlanetType()
    {
        if (PlanetTypeData.Type == PlanetType.None)
            return;

        int landArea = Configuration.PermanentRandom.NextInclus(PlanetTypeData.MinimumLandArea, PlanetTypeData.MaximumLandArea);

        // Without starting unusable land, all rolled land becomes usable and UnusableLandArea is
        // not assigned here.
        if (!PlanetTypeData.StartsWithUnusableLandArea)
        {
            UsableLandArea = landArea;
        }
        else
        {
            //bump it way up, to prevent unrealistic gas giant or se otiran values, which are literally comically wrong
			//For more context, there's a large bug where, in the starting world, the low-start planets are pitifully small 
			//because nobody tweaked the algorithms to account for having 200 planets instead of 80
            //rather than do all the work to root it out specifically, we'll add a resource planet minimum here
            if (landArea > 200)
			{
				// Example: a land area of 210 caps max at 210, so usable land is rolled from 180
				// up to 210 and the rest is unusable. With 300, usable land is rolled from 180 up
				// to 230, leaving 70 to 120 unusable.
				int max = 230;
				if (max > landArea)
					max = landArea;

                UsableLandArea = Configuration.PermanentRandom.NextInclus(180, max);

				UnusableLandArea = landArea - UsableLandArea;
            }
            else
            {
                // Example: a land area of 100 with a rolled 0.65 gives Ceil(65.0) = 65 usable and
                // 35 unusable. Rounding up always gives any leftover fraction to the usable side.
                float percentage = Configuration.PermanentRandom.NextFloat(0.6f, 0.7f);

                UsableLandArea = Mathf.CeilToInt((float)landArea * percentage);
                UnusableLandArea = landArea - UsableLandArea;
            }
        }

        // Moons are added with +=, so a repeated call stacks onto the existing stockpile count.
        Stockpile[StockpileItemType.UncolonizedMoons] += Configuration.PermanentRandom.NextInclus(PlanetTypeData.MinimumStartingMoons, PlanetTypeData.MaximumStartingMoons);
    }
    /// <summary>
    /// Seeds starting population only for nodes with a planet type and an owner race. The rolled
    /// count goes into Children9, and all of it is then matured into adult professions.
    /// </summary>
    public void SetInitialGameValuesFromOwningFaction()
    {

        if (PlanetTypeData.Type == PlanetType.None)
            return;

        if ( Owner.Type == RaceType.None )
            return;

        int randomPopulation = Configuration.PermanentRandom.NextInclus(Owner.MinimumStartingPopulation, Owner.MaximumStartingPopulation);
        // Example: an equilibrium of 500 caps the roll at 250. If the equilibrium is 1 or less,
        // the cap becomes 0 and the floor below lifts the count back to 1, so at least one person
        // always exists.
        int maxPop = GetEquilibriumPopulation() / 2;
        if (randomPopulation > maxPop)
            randomPopulation = maxPop;
        if (randomPopulation < 1)
            randomPopulation = 1;
        // Assignment, not +=, so any Children9 already present is replaced.
        Population[ProfessionType.Children9] = randomPopulation;

        // Asking to mature the whole population is enough to empty Children9, because the maturing
        // loop stops once Children9 reaches 0.
        MatureThisManyChildren9(GetTotalPopulation(false));
    }

    /// <summary>
    /// Shifts each child bracket up one step, going from oldest to youngest. Moving Children1 first
    /// would let the same group advance several brackets in one call. Children9 only accumulates
    /// here and Children1 ends at 0.
    /// </summary>
    public void AgeAllLowerChildren()
    {
        Population[ProfessionType.Children9] += Population[ProfessionType.Children8];
        Population[ProfessionType.Children8] = 0;

        Population[ProfessionType.Children8] += Population[ProfessionType.Children7];
        Population[ProfessionType.Children7] = 0;

        Population[ProfessionType.Children7] += Population[ProfessionType.Children6];
        Population[ProfessionType.Children6] = 0;

        Population[ProfessionType.Children6] += Population[ProfessionType.Children5];
        Population[ProfessionType.Children5] = 0;

        Population[ProfessionType.Children5] += Population[ProfessionType.Children4];
        Population[ProfessionType.Children4] = 0;

        Population[ProfessionType.Children4] += Population[ProfessionType.Children3];
        Population[ProfessionType.Children3] = 0;

        Population[ProfessionType.Children3] += Population[ProfessionType.Children2];
        Population[ProfessionType.Children2] = 0;

        Population[ProfessionType.Children2] += Population[ProfessionType.Children1];
        Population[ProfessionType.Children1] = 0;
    }

    /// <summary>
    /// If the owner runs an action that prevents new soldiers for its race, all matured children
    /// become civilians, clamped to between 0 and the Children9 count. Otherwise children are
    /// placed one at a time to steer the population toward the desired soldier/civilian split.
    /// </summary>
    public void MatureThisManyChildren9(int NumberToMature)
    {
        // Any single action of the owner that lists the owner's own race in PreventsNewSoldiersFor
        // is enough to send all matured children to Civilians.
        bool foundCivForcer = false;
        this.Owner.State.DoForActions(delegate(RaceAction action)
        {
            if (action.TypeData.PreventsNewSoldiersFor.Contains(this.Owner.Type))
                foundCivForcer = true;
        }
        );
        if(foundCivForcer)
        {
            // The count is clamped to the range 0 to Children9, so a negative request matures
            // nobody and a large one matures everyone.
            if (NumberToMature > Population[ProfessionType.Children9])
                NumberToMature = this.Population[ProfessionType.Children9];
            if (NumberToMature < 0)
                NumberToMature = 0;
            Population[ProfessionType.Children9] -= NumberToMature;
            Population[ProfessionType.Civilians] += NumberToMature;
        }
        else
        {
            // The desired shares are computed once per call into a shared static buffer. Only
            // GroundSoldiers and Civilians get a non-zero share, so they are the only professions
            // children can be placed into.
            for (ProfessionType pType = ProfessionType.Children1; pType < ProfessionType.Length; pType++)
                tempStatic_MaturationTargetByProfession[(int)pType] = GetDesiredPortion(pType);

            // Children are placed one at a time, and current shares are recomputed after each
            // placement, so the split converges as the loop runs.
            for (int i = 0; i < NumberToMature; i++)
            {
                if (Population[ProfessionType.Children9] <= 0)
                    break;

                ProfessionType bestProfession = ProfessionType.None; //this is here to make the lazy assignment later at the bottom of the outer for loop work, but really doesnt matter
                float bestProfessionRatioCurrentlyThere = 0;
                ProfessionType bestProfessionCurrentCount = ProfessionType.None;
                int bestPopulationUnderRatio = 0;

                for (ProfessionType pType = ProfessionType.Children1; pType < ProfessionType.Length; pType++)
                {
                    float maxPercentForThisProfession = tempStatic_MaturationTargetByProfession[(int)pType];
                    if (maxPercentForThisProfession <= 0)
                        continue;
                    int matureThisCount = Population[pType];
                    // A fallback is tracked as the candidate profession with the lowest current
                    // count. Ties keep the earlier profession in enum order; it is used only if no
                    // profession is below its target share.
                    if (bestProfessionCurrentCount == ProfessionType.None || bestPopulationUnderRatio > matureThisCount)
                    {
                        //we only do this if they don't have a valid ratio job open at the time, as we want to be sure we fill the highest priority ratios first
                        bestPopulationUnderRatio = matureThisCount;
                        bestProfessionCurrentCount = pType;
                    }
                    float currentPercent = GetActualPortionOfProfession(pType);
                    if (currentPercent >= maxPercentForThisProfession) //if there's no open ratio, go to the next
                        continue;
                    //if we get here, then there IS an open ratio, and we want the best one
                    //we just go by the best ratio remaining, which works fine
                    float currentDesire = (maxPercentForThisProfession / currentPercent);
                    if (bestProfession == ProfessionType.None || bestProfessionRatioCurrentlyThere < currentDesire)
                    {
                        bestProfession = pType;
                        bestProfessionRatioCurrentlyThere = currentDesire;
                    }
                }
                // If no profession is under target, the least-populated candidate is chosen; with
                // no candidates at all the child becomes a GroundSoldier.
                if (bestProfession == ProfessionType.None)
                    bestProfession = bestProfessionCurrentCount;
                if (bestProfession == ProfessionType.None)
                    bestProfession = ProfessionType.GroundSoldiers;
                //go with bestProfession
                Population[ProfessionType.Children9] -= 1;
                Population[bestProfession] += 1;
            }
        }
    }

    /// <summary>
    /// Civilians take the complement of the owner's soldier share, so the two targets always sum to
    /// 1. All other professions return 0.
    /// </summary>
    private float GetDesiredPortion(ProfessionType profession)
    {
        switch (profession)
        {
            case ProfessionType.GroundSoldiers:
                return Owner.State.GetDesiredGroundSoldierPercentage();
            case ProfessionType.Civilians:
                return (1 - Owner.State.GetDesiredGroundSoldierPercentage());
        }
        return 0;
    }

    public float GetActualPortionOfProfession(ProfessionType profession)
    {
        // The denominator includes children and excludes minorities. When the population is zero
        // the float division yields NaN rather than throwing.
        return (float)Population[profession] / (float)this.GetTotalPopulation(false);
    }

    public int GetEquilibriumPopulation()
    {
        // Example: 100 usable land at a density of 5 gives 500. A disease with magnitude 0.2 cuts
        // that to 400, and two buildings with a multiplier of 1.1 each raise it to 400 × 1.21 =
        // 484.
        float total = UsableLandArea * this.Owner.EquilibriumPopulationDensity;

        if (CurrentDisease != DiseaseType.None)
        {
            if (CurrentDisease.GetData().ReducesEquilibriumPopulation)
                total *= 1f - GetInfectionMagnitude(true);
        }

        // Each copy of a building applies its multiplier once, so the effect compounds. Buildings
        // with a multiplier of exactly 1 are skipped.
        for (NodeBuildingType building = NodeBuildingType.SolarShield; building < NodeBuildingType.Length; building++)
        {
            if (Buildings[building] <= 0)
                continue;
            if (building.GetData().EquilibriumPopulationMultiplier == 1f)
                continue;
            for (int i = 0; i < Buildings[building]; i++)
                total *= building.GetData().EquilibriumPopulationMultiplier;
        }

        return Mathf.RoundToInt(total);
    }

    public int GetTotalPopulation(bool IncludeRacialMinorities = false)
    {
        int toReturn = 0;
        // Sums every profession slot, including the None slot, and therefore counts children as
        // well as adults.
        for (ProfessionType pType = ProfessionType.None; pType < ProfessionType.Length; pType++)
            toReturn += Population[pType];
        if (IncludeRacialMinorities)
        {
            toReturn += GetTotalMinorityPopulation();
        }
        return toReturn;
    }

    public int GetTotalMinorityPopulation()
    {
        int total = 0;
        // Races with no minority table are skipped, so missing entries count as zero.
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
        {
            if (MinorityPopulation[race] == null)
                continue;
            for (MinorityPopulationType mType = MinorityPopulationType.Expatriate; mType < MinorityPopulationType.Length; mType++)
            {
                total += MinorityPopulation[race][mType];
            }
        }
        return total;
    }
    public int GetTotalMinorityPopulation(MinorityPopulationType MinorityType)
    {
        int total = 0;
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
        {
            if (MinorityPopulation[race] == null)
                continue;
            total += MinorityPopulation[race][MinorityType];
        }
        return total;
    }
    public int GetTotalMinorityPopulation(RaceType Race)
    {
        int total = 0;
        if (MinorityPopulation[Race] != null)
        {
            for (MinorityPopulationType mType = MinorityPopulationType.Expatriate; mType < MinorityPopulationType.Length; mType++)
            {
                total += MinorityPopulation[Race][mType];
            }
        }
        return total;
    }
    public int GetTotalMinorityPopulation(RaceType Race, MinorityPopulationType MinorityType)
    {
        int total = 0;
        if (MinorityPopulation[Race] != null)
        {
            total += MinorityPopulation[Race][MinorityType];
        }
        return total;
    }

    public int GetTotalAdultPopulation()
    {
        int toReturn = 0;
        // Children1 through Children9 are excluded. Every other slot, including None and any
        // profession not listed, is counted.
        for (ProfessionType pType = ProfessionType.None; pType < ProfessionType.Length; pType++)
        {
            switch (pType)
            {
                case ProfessionType.Children1:
                case ProfessionType.Children2:
                case ProfessionType.Children3:
                case ProfessionType.Children4:
                case ProfessionType.Children5:
                case ProfessionType.Children6:
                case ProfessionType.Children7:
                case ProfessionType.Children8:
                case ProfessionType.Children9:
                    break;
                case ProfessionType.GroundSoldiers:
                case ProfessionType.Civilians:
                default:
                    toReturn += Population[pType];
                    break;
            }
        }
        return toReturn;
    }


    /// <returns>Return the actual number of things killed, which may be higher or lower than what was requested.</returns>
    public int KillPopulation(int Count, bool CanKillLastPopulation, bool CanReduceInfectedAndAFACounts, bool CanKillMinorities = false, bool FromExternalSource = false)
    {
        // The returned count can differ from the number requested, so callers should use the
        // return value rather than Count.
        return KillPopulation(ProfessionType.None, Count, CanKillLastPopulation, CanReduceInfectedAndAFACounts, CanKillMinorities, FromExternalSource);
    }
}
