/*
 * A singleton window that lists, for each of eight races, a header with its name and federation
 * status above a scrolling list of federation-related lines. Show initializes the window on first
 * use, marks it to be drawn and calls PopulateData, which clears every list and refills it.
 * Federation members get a betrayal-progress line. Other living races get one line for each
 * contract that Helper_ProcessContract can show on one of the client race's planets. Lines are
 * sorted with creation options first, then by their first text line. Close empties the lists and
 * stops drawing, and is reached by the Cancel key, the close button or a click outside the central
 * 1024x720 area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FederationWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Created once when the class loads; the constructor is private, so every caller shares this
    /// instance and its per-race controls.
    /// </summary>
    public static FederationWindow Instance = new FederationWindow();
    /// <summary>
    /// Sets fixed window behaviour: palette style, no dragging, no underlying box, and
    /// Game.defPanel as the background style.
    /// </summary>
    private FederationWindow()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldDrawUnderlyingBox = false;
        this.OverrideBackgroundStyle = Game.defPanel;
    }
    
    /// <summary>
    /// Slot i belongs to the race (RaceType)(i + 1), so index 0 is race value 1 and index 7 is race
    /// value 8; the same mapping is used in SubclassInit, PopulateData and DoNonGUIRenderStuff.
    /// </summary>
    private ZenmevelCustomDrawLabel[] headerLabelsByRace = new ZenmevelCustomDrawLabel[8];
    /// <summary>
    /// Shares the index mapping of headerLabelsByRace. Slots stay null until SubclassInit runs,
    /// which is why every other method checks for null before use.
    /// </summary>
    private ZenmevelCustomDrawButtons<RaceFederationLineItem>[] buttonsByRace = new ZenmevelCustomDrawButtons<RaceFederationLineItem>[8];

    /// <summary>
    /// Only empties the lists for a new game; the controls themselves are kept and reused.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            if (this.buttonsByRace[i] != null)
                this.buttonsByRace[i].ClearItems();
        }
    }

    /// <summary>
    /// Builds one header label and one custom-drawn button list per race, then sizes and centers
    /// the window from the controls. Each header is added before its list so the list is laid out
    /// below it.
    /// </summary>
    protected override void SubclassInit()
    {
        // These layout numbers are passed straight to AddCustomDrawLabel and AddCustomDrawButtons
        // and are the same for every race.
        int xOffset = 450;
        int headerY = 124;
        int width = 440;
        int lineHeight = 32;

        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            // Starting a new layout column at index 4 puts races 1–4 in the first column and races
            // 5–8 in the second.
            if (i == 4) //END THIS ROW
                EndLayoutColumnAndStartAnother();

            // Declared inside the loop body, so each delegate below captures its own race rather
            // than the final loop value.
            RaceType raceForTooltips = (RaceType)(i + 1);

            headerLabelsByRace[i] = this.AddCustomDrawLabel(xOffset, 30);
            // Runs on every draw, so the header reflects the race's current alliance and alive
            // state without a refresh.
            headerLabelsByRace[i].SetItemDrawDelegate(delegate(UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha)
            {
                Color color = ColorMath.FromAlphaAndColor(ColorMath.White, Alpha);
                BitmapFontType fontType = BitmapFontType.UnispaceGlow;
                float fontSize = 16f;
                
                ZenmevelPoint min;
                min.X = ScreenDrawRect.X + 10;
                min.Y = ScreenDrawRect.Y;

                // Font choice: purple glow when in the Federation, orange glow when in any other
                // alliance, plain glow when in no alliance.
                if (raceForTooltips.GetData().State.CurrentAlliance == AllianceType.Federation)
                    fontType = BitmapFontType.UnispaceGlowPurple;
                else if (raceForTooltips.GetData().State.CurrentAlliance != AllianceType.None)
                    fontType = BitmapFontType.UnispaceGlowOrange;

                min.Y += 6;
                string textInHeader = raceForTooltips.GetData().Name;
                
                // The race name is measured so that the status text can start 20 units to the
                // right of it.
                ZenmevelSize measurement = R.MeasureSpriteText(textInHeader, fontType, fontSize);
                R.DrawSpriteText(textInHeader, min.X, min.Y, fontSize, color, fontType, DrawIn.ScreenUnits, DrawLayer);

                min.X += measurement.Width + 20;


                // Checks run in order, so a dead race shows the dead status whatever its alliance.
                // Only a race in an alliance other than the Federation reaches the last two cases,
                // which differ by whether that alliance prevents joining the Federation.
                if (!raceForTooltips.GetData().State.GetIsStillAlive(true))
                    textInHeader = Language.Current.GetValue("FederationWindow_RaceStatus_Dead"); 
                else if (raceForTooltips.GetData().State.CurrentAlliance == AllianceType.Federation)
                    textInHeader = Language.Current.GetValue("FederationWindow_RaceStatus_InFederation");
                else if (raceForTooltips.GetData().State.CurrentAlliance == AllianceType.None)
                    textInHeader = Language.Current.GetValue("FederationWindow_RaceStatus_NotInFederation_NoAlliance");
                else if (!raceForTooltips.GetData().State.CurrentAlliance.GetData().PreventsJoiningFederation)
                    textInHeader = Language.Current.GetValue("FederationWindow_RaceStatus_NotInFederation_InAlliance");
                else //prevents joining the federation
                    textInHeader = Language.Current.GetValue("FederationWindow_RaceStatus_NotInFederation_InAllianceThatUtterlyHatesTheFederation");

                measurement = R.MeasureSpriteText(textInHeader, fontType, fontSize);
                R.DrawSpriteText(textInHeader, min.X, min.Y, fontSize, color, fontType, DrawIn.ScreenUnits, DrawLayer);

                min.X += measurement.Width + 20;
            });
            
            //NOTE: Header must be created before the other items!
            ZenmevelCustomDrawButtons<RaceFederationLineItem> buttons = this.buttonsByRace[i] = this.AddCustomDrawButtons(
                xOffset, headerY, width, lineHeight, null,
                delegate(RaceFederationLineItem ClickedItem, ZenmevelRectangle ScreenDrawRect, ZenmevelPoint ClickPoint, bool IsDoubleClick, bool IsRightClick)
                {
                    //do nothing
                }
                ,
                delegate(RaceFederationLineItem HoveredItem)
                {
                    //do nothing
                }
                ,
                delegate(RaceFederationLineItem Item, UnityRenderer R, DrawLayer DrawLayer, ZenmevelRectangle ScreenDrawRect, float Alpha)
                {
                    // Draws one line item: the race icon at the left edge, then textLine1 in 13pt
                    // and textLine2 in 11pt, both to the right of the icon.
                    Color color = ColorMath.FromAlphaAndColor(ColorMath.White, Alpha);
                    
                    ZenmevelPoint min;
                    min.X = ScreenDrawRect.X + 10;
                    min.Y = ScreenDrawRect.Y;

                    min.X = ScreenDrawRect.X + 10;
                    R.DrawImage(Item.raceIcon, min.X, min.Y, color, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer);
                    // Text starts 20 units past the icon's sprite width.
                    min.X += Item.raceIcon.SpriteWidth + 20;

                    // The first line is raised 4 units above the item's top edge. The second line
                    // is drawn 18 units below the first.
                    min.Y -= 4;
                    R.DrawSpriteText(Item.textLine1, min.X, min.Y, 13f, color, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer);

                    min.Y += 18;
                    R.DrawSpriteText(Item.textLine2, min.X, min.Y, 11f, color, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer);
                    
                    // The tooltip is added only while the mouse is over this item. TooltipText
                    // stays empty for lines whose best planet had no invalidating reasons.
                    if (ScreenDrawRect.ContainsPoint(ZenmevelMouseInput.Instance.ScreenPoint))
                        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.TooltipText, TooltipLinePriorityType.Normal);
                }
                );
            // Clearing the built-in styles leaves the item draw delegate as the only visual for
            // each line.
            buttons.CenterTextHorizontally = false;
            buttons.NonHighlightedItemStyle = null;
            buttons.HighlightedItemStyle = null;
            buttons.BackgroundStyle = null;
            buttons.ScrollbarOffsetX = -10;
        }

        //set all total vector positions
        SetFromControls(); //actually sets the draw rect too
        //Center it on the panel we made!
        this.CenterWindow();
    }

    /// <summary>
    /// Decides whether PotentialContract gets a line in ButtonsToAddTo and builds that line.
    /// ClientRace's planets are searched and its icon is shown. TargetRace becomes the contract's
    /// related first race, or is RaceType.None for contracts without one. No line is added when
    /// there is no list, the race requirement fails, no planet qualifies, or the Thoraxian refusal
    /// reason is present.
    /// </summary>
    private void Helper_ProcessContract(ContractType PotentialContract, RaceType ClientRace, RaceType TargetRace, ZenmevelCustomDrawButtons<RaceFederationLineItem> ButtonsToAddTo)
    {
        if (ButtonsToAddTo == null)
            return;
        // An empty RequiresRace list means any client race is accepted.
        if (PotentialContract.GetData().RequiresRace.Count > 0 && !PotentialContract.GetData().RequiresRace.Contains(ClientRace))
            return;

        MetaMapNode planetWhichWillShowThis = null;
        MetaMapNode planetWhichAllowsThis = null;
        List<AbilityUseResultType> invalidatingReasonsOfBestPlanet = null;
        // After the search this holds the last temporary contract built in the loop; it supplies
        // the influence, credit, proxy and leverage costs and the primary description used below.
        Contract tempContract = null;

        //gets planetWhichWillShowThis, planetWhichAllowsThis, invalidatingReasonsOfBestPlanet
        ClientRace.GetData().State.DoForPlanets(delegate(MetaMapNode planet)
        {
            // Both fields are set together only when a planet fully allows the deal, so once that
            // happens the remaining planets are skipped. A planet that is only showable leaves the
            // search running so that an allowing planet can still replace it.
            if (planetWhichWillShowThis != null && planetWhichAllowsThis != null)
                return;

            // A temporary contract is built for each visited planet so that its influence
            // requirement can be fed to the validity checks.
            tempContract = Contract.CreateNewOnServerOnly(planet, PotentialContract);
            tempContract.RelatedFirstRace = TargetRace;
            tempContract.ClientRace = ClientRace;

            List<AbilityUseResultType> invalidityReasons = PotentialContract.GetData().CheckForInvalidatingReasons(planet, ClientRace, TargetRace, -1, AndorPartyType.None, tempContract.GetInfluenceRequired(ClientRace), false);
            // Contracts with a target race also collect the reasons why that race is not a valid
            // first-race choice on this planet.
            if (TargetRace != RaceType.None)
                invalidityReasons.AddRange(PotentialContract.GetData().GetIsFirstRaceSelectionValidForDisplay(planet, TargetRace.GetData(), tempContract.GetInfluenceRequired(ClientRace)));
            // No reasons at all means the deal can start here, so this planet both allows and
            // shows the line.
            if (invalidityReasons.Count <= 0)
            {//Ready to start the deal at this planet!
                planetWhichAllowsThis = planet;
                planetWhichWillShowThis = planet;
                invalidatingReasonsOfBestPlanet = invalidityReasons;
            }
            else
            {
                // Only the first showable planet is kept as a fallback. A later allowing planet
                // overwrites it in the branch above.
                if (planetWhichWillShowThis == null)
                {
                    // Any CV_RaceIsNotInFederation reason disqualifies the planet as a fallback;
                    // all other reasons are acceptable here.
                    bool foundRaceNotInFed = false;
                    for (int i = 0; i < invalidityReasons.Count; i++)
                    {//Also we want to show it if it's not a contract that only works within the federation
                        AbilityUseResultType reason = invalidityReasons[i];
                        if (reason != AbilityUseResultType.CV_RaceIsNotInFederation)
                            continue; //these are fine
                        else
                            foundRaceNotInFed = true;
                    }
                    // The planet is also rejected when the contract reports its reasons as
                    // blocking.
                    if (!foundRaceNotInFed && !PotentialContract.GetData().CheckForBlockingReasons(invalidityReasons))
                    {
                        planetWhichWillShowThis = planet;
                        invalidatingReasonsOfBestPlanet = invalidityReasons;
                    }
                }
            }
        });

        // No planet that allows or shows the deal means no line.
        if (planetWhichWillShowThis == null)
            return;
        
        // Even a showable line is hidden when the reasons include the Thoraxian refusal to form a
        // federation.
        if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_ThoraxiansWillNotFormFederation))
            return;

        RaceFederationLineItem toAdd = new RaceFederationLineItem();

        toAdd.raceIcon = ClientRace.GetData().Icon;
        string name1Prefix = "";
        // The red color prefix marks lines whose deal cannot yet be made on any planet.
        if (planetWhichAllowsThis == null)
            name1Prefix = ColorMath.LightRedString;
        string targetRaceString;
        // The contract name is a format string. Skylaxian convince contracts insert the target
        // race's plural name; every other contract inserts the client race's plural name.
        if (PotentialContract.GetData().BaseType == ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation)
            targetRaceString = TargetRace.GetData().NamePlural;
        else
            targetRaceString = ClientRace.GetData().NamePlural;
        toAdd.textLine1 = name1Prefix + string.Format(PotentialContract.GetData().Name, targetRaceString);
        // Creation options are sorted ahead of other lines in PopulateData.
        toAdd.IsCreationOption = PotentialContract.GetData().IsFederationCreateNewDeal;
        // For deals that are not ready, textLine2 collects short explanations separated by four
        // spaces. Attitude problems are checked first, and resource shortfalls are checked only if
        // no attitude text was written.
        if (planetWhichAllowsThis == null)
        {
            toAdd.textLine2 = "";
            if (invalidatingReasonsOfBestPlanet != null && invalidatingReasonsOfBestPlanet.Count > 0)
            {
                // Invitation attitude problems show both attitudes, client toward target and
                // target toward client, against a requirement of 300. The creation check below
                // uses 100 instead.
                if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationInvitation) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationInvitation))
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("HigherAttitudeNeeded"), 
                        ClientRace.GetData().State.GetAttitude(TargetRace).ToString("0"), 
                        TargetRace.GetData().State.GetAttitude(ClientRace).ToString("0"), 
                        300);
                }
                if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAttitudeTowardOtherTooLowForFederationCreation) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAttitudeTowardRaceTooLowForFederationCreation))
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("HigherAttitudeNeeded"), 
                        ClientRace.GetData().State.GetAttitude(TargetRace).ToString("0"), 
                        TargetRace.GetData().State.GetAttitude(ClientRace).ToString("0"), 
                        100);
                }
                // Any of the six average-attitude reasons leads to a message about average
                // attitude between the client and current Federation members.
                if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Base) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Base) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug) ||
                    invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug))
                {
                    // Counts races whose alliance is the Federation, leaving out the client race
                    // itself.
                    int numberOfAliveRacesInFed = 0;
                    for (int i = 0; i < World.Instance.Races.Count; i++)
                    {
                        RaceState fedMember = World.Instance.Races[i];
                        if (fedMember.TypeData.Type == ClientRace.GetData().State.TypeData.Type)
                            continue;
                        if (fedMember.CurrentAlliance != AllianceType.Federation)
                            continue;
                        
                        numberOfAliveRacesInFed++;
                    }
                    // The average-attitude message is added only when at least one other race is
                    // in the Federation.
                    if (numberOfAliveRacesInFed > 0)
                    {
                        float averageAttitudeTowardFed = ClientRace.GetData().State.GetAverageAttitudeTowardFederationRaces();
                        float averageAttitudeFromFed = ClientRace.GetData().State.GetAverageAttitudeFromFederationRaces();
                        // The shown change defaults to 100. Desperation reasons set it to 0, and
                        // smug reasons set it to -100. Desperation is tested first, so if both
                        // kinds are present the value is 0.
                        int changeAverageAttitude = 100;
                        if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Desperation) ||
                            invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Desperation))
                            changeAverageAttitude = 0;
                        else if (invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_RaceAverageAttitudeTowardOtherTooLowForFederationInvitation_Smug) ||
                                 invalidatingReasonsOfBestPlanet.Contains(AbilityUseResultType.CV_OtherAverageAttitudeTowardRaceTooLowForFederationInvitation_Smug))
                            changeAverageAttitude = -100;
                        if (toAdd.textLine2.Length > 0)
                            toAdd.textLine2 += "    ";
                        toAdd.textLine2 += string.Format(Language.Current.GetValue("HigherAverageAttitudeNeeded"),
                             averageAttitudeTowardFed.ToString("0"),
                             averageAttitudeFromFed.ToString("0"),
                             changeAverageAttitude);
                    }
                }
            }
            // Resource shortfalls show only the missing amount. Example: a credit cost of 5000
            // with 3200 credits shows 1,800.
            if (toAdd.textLine2.Length == 0)
            {
                int creditCost = tempContract.GetCreditCost();
                if (creditCost > 0 && creditCost > World.Instance.Credit)
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("AdditionalCreditsNeeded"), (creditCost - World.Instance.Credit).ToString("#,##0"));
                }
                int votesCost = tempContract.GetCostInVotingProxies();
                // Voting proxies and leverage are compared with what the shown planet holds, not
                // with a race or world total.
                if (votesCost > 0 && votesCost > planetWhichWillShowThis.PeltianVotingProxies)
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("AdditionalVotingProxiesNeeded"), (votesCost - planetWhichWillShowThis.PeltianVotingProxies));
                }
                int leverageCost = tempContract.GetCostInLeverage();
                if (leverageCost > 0 && leverageCost > planetWhichWillShowThis.GetHighestLeverage())
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("AdditionalLeverageNeeded"), (leverageCost - planetWhichWillShowThis.GetHighestLeverage()).ToString("#,##0"));
                }
                int influenceCost = tempContract.GetInfluenceRequired(ClientRace);
                // Unlike the other costs, there is no positive-cost guard here, so any amount
                // above the client's influence is reported.
                if (influenceCost > ClientRace.GetData().State.Influence)
                {
                    if (toAdd.textLine2.Length > 0)
                        toAdd.textLine2 += "    ";
                    toAdd.textLine2 += string.Format(Language.Current.GetValue("AdditionalInfluenceNeeded"), (influenceCost - ClientRace.GetData().State.Influence).ToString("#,##0"));
                }
            }

            // When no specific reason could be phrased, a generic not-ready text is used so the
            // second line is never blank.
            if (toAdd.textLine2.Length == 0)
                toAdd.textLine2 = Language.Current.GetValue("OtherReasonsForDealNotReady");
        }
        else
        {
            // The deal can be made on planetWhichAllowsThis.
            toAdd.textLine2 = Language.Current.GetValue("ReadyToMakeDeal");
        }

        //now, lets build the easily-copiable explanation for why the deal can't be built at the best planet
        if (invalidatingReasonsOfBestPlanet != null && invalidatingReasonsOfBestPlanet.Count > 0)
        {
            // Builds a separate list holding the best planet's reasons and passes it to the
            // writer. Lines whose chosen planet had no reasons keep an empty tooltip.
            List<AbilityUseResultType> invalidityReasons = new List<AbilityUseResultType>();
            invalidityReasons.AddRange(invalidatingReasonsOfBestPlanet);

            ContractType potentialContract = PotentialContract;
            MetaMapNode _planet = planetWhichWillShowThis;
            ZenmevelCharacterBuffer errorBuffer = new ZenmevelCharacterBuffer();
            // Only the planet, target race, influence requirement and reason list are given; the
            // node, building, tech and category arguments are all None.
            potentialContract.GetData().WriteInvalidityReasonsToBuffer(_planet, MetaMapNodeType.None, NodeBuildingType.None, TechType.None, TargetRace, errorBuffer, ContractCategory.None, tempContract.GetInfluenceRequired(ClientRace), invalidityReasons);
            
            // The tooltip is the primary description, optionally the contract description on its
            // own line in a light grey color tag, a blank line, then the written reasons.
            string header = tempContract.GetPrimaryDescription();
            string description = potentialContract.GetData().Description;
            if (description != null && description != "")
                header += "\n[#dddddd]" + description;
            toAdd.TooltipText = header + "\n\n" + errorBuffer.ToString();
        }
        // Added whether or not the deal is ready; readiness only changes the texts.
        ButtonsToAddTo.AddItem(toAdd);
    }

    /// <summary>
    /// Clears and refills every race's list, then sorts each one. Within this class it is called
    /// only from Show, so the lists show the state at the moment the window opened.
    /// </summary>
    private void PopulateData()
    {
        // isFed is true if any race is in the Federation. It controls which contracts qualify:
        // only join-existing deals when a federation exists, otherwise both create-new and
        // join-existing deals.
        bool isFed = false;
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            if (World.Instance.Races[i].CurrentAlliance == AllianceType.Federation)
            {
                isFed = true;
                break;
            }
        }

        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            if (this.buttonsByRace[i] != null)
            {
                this.buttonsByRace[i].ClearItems();
                RaceType race = (RaceType)(i + 1);

                // Dead races get an empty list; their header still shows the dead status.
                if (race.GetData().State.GetIsStillAlive(true))
                {
                    if (race.GetData().State.CurrentAlliance == AllianceType.Federation)
                    {
                        RaceFederationLineItem toAdd = new RaceFederationLineItem();
                        toAdd.raceIcon = race.GetData().Icon;
                        // Betrayal progress is the sum of three influence factors against the
                        // difficulty's defection threshold. Example: factors totalling 150 against
                        // a threshold of 600 show 25 percent.
                        float currentVal = race.GetData().State.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs] +
                            race.GetData().State.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral] +
                            race.GetData().State.InfluenceFactors[InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs];
                        float neededVal = World.Instance.DifficultyStrategic.BetrayalFromWithinDefectionThreshold;
                        float percentile = currentVal * 100f/ neededVal;
                        toAdd.textLine1 = string.Format(Language.Current.GetValue("BetrayalProgress"), currentVal.ToString("#,##0"), neededVal.ToString("#,##0"), percentile.ToString("0"));

                        this.buttonsByRace[i].AddItem(toAdd);
                    }
                    else
                    {
                        //Now process the race's actual contracts
                        ContractType contractType = ContractType.SurpriseAttackFleet;
                        // Walks every contract type value from SurpriseAttackFleet up to, but not
                        // including, Length.
                        for (; contractType < ContractType.Length; contractType++)
                        {
                            if (isFed)
                            {
                                if (!contractType.GetData().IsFederationJoinExistingDeal)
                                    continue;
                            }
                            else
                            {
                                if (!contractType.GetData().IsFederationCreateNewDeal && !contractType.GetData().IsFederationJoinExistingDeal)
                                    continue;
                            }
                            
                            // Skylaxian convince contracts and contracts needing a first-race
                            // choice are left to the second pass, which supplies a target race.
                            if (contractType.GetData().BaseType == ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation)
                                continue;
                            if (contractType.GetData().RequiresFirstRaceSelection)
                                continue;

                            // This race is the client here and there is no target race.
                            this.Helper_ProcessContract(contractType, race, RaceType.None, this.buttonsByRace[i]);
                        }

                        //Now we handle all the other races to get contracts that require that
                        for (RaceType otherRace = RaceType.Acutian; otherRace < RaceType.Length; otherRace++)
                        {
                            // The second pass looks at every other living race as a possible
                            // client for contracts aimed at this race.
                            if (otherRace == race) //can't convince them to join themselves to the fed!
                                continue;
                            if (!otherRace.GetData().State.GetIsStillAlive(true))
                                continue; //no point in this race trying to join the federation

                            contractType = ContractType.SurpriseAttackFleet;
                            for (; contractType < ContractType.Length; contractType++)
                            {
                                if (isFed)
                                {
                                    if (!contractType.GetData().IsFederationJoinExistingDeal)
                                        continue;
                                }
                                else
                                {
                                    if (!contractType.GetData().IsFederationCreateNewDeal && !contractType.GetData().IsFederationJoinExistingDeal)
                                        continue;
                                }

                                // The race requirement is tested against otherRace because it is
                                // the client in the call below.
                                if (contractType.GetData().RequiresRace.Count > 0 && !contractType.GetData().RequiresRace.Contains(otherRace))
                                    continue;
                                // Contracts without a first-race selection pass only in two cases:
                                // Burlust_CreateStrongFederation when this race is Acutian or
                                // Boarine, and Peltian_CreateFederationForSafety when this race is
                                // Andor or Skylaxian. All others are skipped.
                                if (!contractType.GetData().RequiresFirstRaceSelection)
                                {//normally, leaving it blank means "no restrictions", 
                                    switch (contractType)
                                    {
                                        case ContractType.Burlust_CreateStrongFederation:
                                            if (race != RaceType.Acutian && race != RaceType.Boarine)
                                                continue;
                                            break;
                                        case ContractType.Peltian_CreateFederationForSafety:
                                            if (race != RaceType.Andor && race != RaceType.Skylaxian)
                                                continue;
                                            break;
                                        default:
                                            continue; //other wise we're all happier if they get nothing based on those races...
                                    }
                                }

                                // otherRace is the client and this race is the target, but the
                                // line goes into this race's list, so its icon is the other race's
                                // icon.
                                Helper_ProcessContract(contractType, otherRace, race, this.buttonsByRace[i]);
                            }
                        }
                    }
                }
            }
        }

        // Sort order: items with IsCreationOption true come first because s2 is compared with s1;
        // ties are ordered by textLine1, which includes the red not-ready prefix where present.
        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            if (this.buttonsByRace[i] != null)
                this.buttonsByRace[i].GetItems().Sort(delegate(RaceFederationLineItem s1, RaceFederationLineItem s2)
                {
                    int returnVal = s2.IsCreationOption.CompareTo(s1.IsCreationOption);
                    if (returnVal != 0)
                        return returnVal;
                    returnVal = s1.textLine1.CompareTo(s2.textLine1);
                    return returnVal;
                });
        }
    }

    /// <summary>
    /// Empties every list so that stale lines are not kept while hidden; Show rebuilds them on the
    /// next open.
    /// </summary>
    public void Close()
    {
        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            if (this.buttonsByRace[i] != null)
                this.buttonsByRace[i].ClearItems();
        }
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Cancel closes the window, and returning true reports the key as handled; other keys return
    /// false.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        if (Bind == KeyBind.Cancel)
        {
            Close();
            return true;
        }
        return false;
    }

    protected override void SubclassPreShow()
    {
        SetFromControls();
    }
    
    /// <summary>
    /// A random light starfield background index is picked only while none is set. The window is
    /// re-centered on every render.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        if (DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
            DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
        

        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Does nothing while the window is already shown. Otherwise it initializes once, marks the
    /// window to draw, rebuilds the lists and takes focus.
    /// </summary>
    public void Show()
    {
        if (!ShouldBeDrawnNextGUIFrame)
        {
            if (!HasInitialized)
                PreShow();

            this.ShouldBeDrawnNextGUIFrame = true;
            this.PopulateData();

            SetFocus();
        }
    }

    public void HandleMouseWheel(float Delta)
    {
        if (!HasInitialized)
        {
        }
    }

    /// <summary>
    /// Draws the items outside the window controls: the title, an underlay image behind each race's
    /// header and list, and the standard close button with its click handlers.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        // Positions are given in a 1024x720 reference layout and converted to the actual display.
        ZenmevelPoint headerPoint = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);
        R.DrawSpriteTextAutosized(Language.Current.GetValue("FederationWindow_Header"), headerPoint.X, headerPoint.Y, 1000, 0, 0, AnchorLocation.Center,
            ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        for (int i = 0; i < this.buttonsByRace.Length; i++)
        {
            ZenmevelCustomDrawLabel label = this.headerLabelsByRace[i];
            ZenmevelCustomDrawButtons<RaceFederationLineItem> buttons = this.buttonsByRace[i];
            // Races whose controls were not created get no underlay.
            if (label == null || buttons == null)
                continue;
            // The underlay is placed at the top-left of the union of the header and list bounds,
            // shifted by the window position and 12 units further down.
            ZenmevelRectangle unionBox = ZenmevelRectangle.FromUnityRect(ZenmevelRectangle.UnityRect_Union(label.childBounds, buttons.childBounds));
            unionBox.X += Mathf.RoundToInt(this.windowBoxBounds.x);
            unionBox.Y += Mathf.RoundToInt(this.windowBoxBounds.y) + 12;

            R.DrawImage(((RaceType)(i + 1)).GetData().FederationUnderlay, unionBox.X, unionBox.Y, global::DrawFrom.UpperLeftScreen, DrawLayer.GUI_LowestFreestandingStuffUnsorted);
        }

        ZenmevelPoint closeButtonOffset = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
        Game.Instance.EnableStandardCloseButton(R, closeButtonOffset.X, closeButtonOffset.Y,
            delegate(ZenmevelMouseInput input) //left button
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                // Only the first unhandled left mouse-down closes the window; returning true in
                // both branches consumes the input either way.
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    this.Close();
                    return true;
                }
                return true;
            },
            delegate(ZenmevelMouseInput input) //after standard
            {
                // Clicks farther than 512 horizontally or 360 vertically from the screen center
                // close the window. Example: on a 1920-wide screen, a click at x 300 is 660 from
                // center, so it closes.
                if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
                {
                    int xFromCenter = Math.Abs((Game.Instance.ActualWidth / 2) - input.ScreenPoint.X);
                    if (xFromCenter > 1024 / 2)
                    {
                        this.Close();
                        //ignore mouseclicks outside our window entirely
                        return true;
                    }
                    int yFromCenter = Math.Abs((Game.Instance.ActualHeight / 2) - input.ScreenPoint.Y);
                    if (yFromCenter > 720 / 2)
                    {
                        this.Close();
                        return true;
                    }
                }

                // The input is always reported as handled, including clicks inside the window
                // area.
                return true;
            });
    }
}

/// <summary>
/// Holds what one list line shows: an icon, two text lines, a hover tooltip and a flag used for
/// sorting.
/// </summary>
public class RaceFederationLineItem
{
    /// <summary>
    /// True for contracts flagged as federation-creation deals; these sort to the top of a race's
    /// list.
    /// </summary>
    public bool IsCreationOption = false;
    public GameImage raceIcon = null;
    public string textLine1 = "";
    public string textLine2 = "";
    public string TooltipText = ""; //explains why the deal can't be made, if applicable
}
