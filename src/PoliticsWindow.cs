/*
 * Builds and runs a full-screen politics panel for the race that owns the node where the player's
 * home fleet is docked. Show sets up the layout once. PopulateData then reads that node and the
 * world state to fill labels and lists: the race summary, issue stances, influence, attitudes, and
 * the deal categories with their bribe offers. Each list line carries a tag holding the object its
 * click or tooltip needs, so the handlers open the contracts or bribes window straight from the
 * tag. Every frame draws the race backdrop, the header text and the close zones, and Close hides
 * the window and runs the base reinitialization.
 */
using System;
using System.Collections.Generic; //for lists
using System.Collections.ObjectModel; //for ReadOnlyCollection
using System.Text; //for StringBuilder
using System.Linq; //for .ToList().GetRange()
using UnityEngine; //for Input and such



/// <summary>
/// Only one instance exists, reached through Instance. No method stores the docked node; each one
/// looks it up again, so the content matches whichever node the fleet was at when PopulateData last
/// ran.
/// </summary>
public class PoliticsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Header and paragraph for the race-specific status summary, such as the election countdown,
    /// the quorum date or the queen's mood. The first switch in PopulateData fills them, and both
    /// are blanked for races that have no case there.
    /// </summary>
    private ZenmevelLabel summaryHeaderLabel;
    private ZenmevelLabel summaryLabel;

    private ZenmevelLabel IssueStancesLabel;
    /// <summary>
    /// Issue stances list. Each line carries a per-race tag: an issue, a member index, an industry
    /// or a party. Only lines tagged with an AndorPartyType produce a tooltip in the mouseover
    /// handler set up in SubclassInit.
    /// </summary>
    private ZenmevelButtonTextlineSet IssueStances;

    private ZenmevelLabel InfluenceLabel;
    private ZenmevelLabel InfluenceExplanationLabel;
    /// <summary>
    /// One line per other race, tagged with that race's RaceState so the mouseover can look up the
    /// attitude factor. The title line at the top has no tag.
    /// </summary>
    private ZenmevelButtonTextlineSet AttitudesTextlines;

    private ZenmevelLabel DealCategoryLabel;
    /// <summary>
    /// Line tags are either a ContractCategory, which opens the contracts window, or an Alien from
    /// a bribe line, which opens the bribes window.
    /// </summary>
    private ZenmevelFlowButtons DealCategoryButtons;

    private ZenmevelLabel PoliticalSystemExplanationHeaderLabel;
    private ZenmevelLabel PoliticalSystemExplanationLabel;

    /// <summary>
    /// Backdrop used when the docked node's owner type is RaceType.None. It is loaded once in the
    /// constructor and drawn by DoBlockingWindowNonGUIRenderLogic.
    /// </summary>
    public GameImage imgBlackMarket;

    /// <summary>
    /// Set per race in PopulateData and drawn centered at the top by DoNonGUIRenderStuff rather
    /// than through a label. It stays empty until the first PopulateData.
    /// </summary>
    private String headerText = "";

    /// <summary>
    /// Only the static Instance initializer calls this. The black market image therefore loads when
    /// the class is first used, before any Show.
    /// </summary>
    private PoliticsWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14.0f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;

        imgBlackMarket = Game.Instance.LoadImage("OutpostPortraits/BlackMarketExterior", 1920, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
    }

    /// <summary>
    /// No window-specific state is reset here, because PopulateData rebuilds every list and label
    /// on each Show.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Builds the controls once, since Show calls Init only while HasInitialized is false. Text is
    /// left empty here and filled later by PopulateData. Widths are fixed: the first column is 340,
    /// the second 250 and the deal column 300. statementHeight (312) keeps the influence
    /// explanation, the attitudes list and the deal list at about the same height.
    /// </summary>
    protected override void SubclassInit()
    {
        int leftColumn1W = 340;
        int statementHeight = 312;

        // Empty labels like this one only add padding between controls.
        AddLabel(10, 10, "");
        this.InfluenceLabel = AddLabel(leftColumn1W, 20, "", BitmapFontType.EarthADGradientColored, 17f);
        this.InfluenceLabel.InnerColor = ColorMath.White;

        this.InfluenceExplanationLabel = AddLabel(leftColumn1W, statementHeight - 27, "", BitmapFontType.ZektonWhiteBoldForParagraphs, 13f);

        this.IssueStancesLabel = AddLabel(leftColumn1W, 20, "", BitmapFontType.EarthADGradientColored, 17f);
        this.IssueStancesLabel.InnerColor = ColorMath.White;

        BeginRow();
        AddLabel(5, 5, "");
        this.IssueStances = AddButtonTextlineSet(leftColumn1W, 255, null, null);
        // Adds a tooltip only for Andor party lines, using the key AndorPartyType_<party>_Desc.
        // Lines from other races carry issues, indices or industries as tags and fall through
        // without adding text.
        this.IssueStances.SetItemMouseoverDelegate(delegate(TextLine Item)
        {
            if (Item.Tag == null) return;
            if (Item.Tag is AndorPartyType)
            {
                AndorPartyType partyType = (AndorPartyType)Item.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("AndorPartyType_" + partyType + "_Desc"), TooltipLinePriorityType.Normal);
                return;
            }
        });
        this.IssueStances.CenterTextHorizontally = false;
        EndRow();

        // Starts the second column: the attitudes list, then the summary header and paragraph.
        EndLayoutColumnAndStartAnother();
        int leftColumn2W = 250;
        this.AttitudesTextlines = AddButtonTextlineSet(leftColumn2W, statementHeight + 5, null, null);
        this.AttitudesTextlines.CenterTextHorizontally = false;
        // Shows the attitude factor that weighs most in how the docked owner sees the hovered
        // race, worded for the owner's race. No tooltip appears when the fleet is undocked, for
        // the untagged title line, or when the factor is None.
        this.AttitudesTextlines.SetItemMouseoverDelegate(delegate(TextLine Item)
        {
            MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
            if (dockedNode == null) return;

            if (Item.Tag == null || !(Item.Tag is RaceState)) return;
            RaceState owner = (RaceState)Item.Tag;

            AttitudeFactorType factorType = dockedNode.Owner.State.GetMostSignificantAttitudeFactorTowards(owner.TypeData.Type);
            if (factorType == AttitudeFactorType.None) return;

            String retval = factorType.GetData().GetRaceSpecificDescription(dockedNode.Owner.Type);

            ZenmevelGUIManager.Instance.AddLineToNextTooltip(retval, TooltipLinePriorityType.Normal);
        });

        this.summaryHeaderLabel = AddLabel(leftColumn2W, 20, "", BitmapFontType.EarthADGradientColored, 17f);
        this.summaryHeaderLabel.InnerColor = ColorMath.White;

        this.summaryLabel = AddLabel(leftColumn2W, 300, "", BitmapFontType.ZektonWhiteBoldForParagraphs, 14f);

        // The third column holds only a small spacer. The fourth column then starts with the deal
        // categories and the political system explanation.
        EndLayoutColumnAndStartAnother();

        AddLabel(5, 5, "");

        EndLayoutColumnAndStartAnother();
        int rightColumnW = 300;

        AddLabel(10, 10, "");
        this.DealCategoryLabel = AddLabel(rightColumnW, 20, Language.Current.GetValue("PoliticsWindow_DealCategory"), BitmapFontType.EarthADGradientColored, 17f);
        this.DealCategoryLabel.InnerColor = ColorMath.White;
        // Right clicks are ignored. An Alien tag opens the bribes window for that alien and closes
        // this one. A ContractCategory tag opens the contracts window for that category and leaves
        // this window open, unless the fleet is no longer docked.
        this.DealCategoryButtons = AddFlowButtons(rightColumnW, statementHeight - 30, 300, 26, null,
            delegate(TextLine Item, bool WasDoubleClick, bool WasRightClick)
            {
                if (WasRightClick) return;
                if (Item.Tag is Alien)
                {
                    BribesWindow.Instance.Show((Alien)Item.Tag);
                    Close();
                }
                else if (Item.Tag != null && Item.Tag is ContractCategory)
                {
                    MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
                    if (dockedNode == null) return;

                    ContractCategory contractCategoryType = (ContractCategory)Item.Tag;
                    ContractsOrPoliticalDealsWindow.Instance.Show(contractCategoryType, ContractDivision.None, false);
                }
            },
            delegate(TextLine Item)
            {
                // Explains why a category is unavailable. Nothing is shown for bribe lines, when
                // the fleet is undocked, or when the owner already allows contracts of this
                // category.
                if (Item.Tag == null || !(Item.Tag is ContractCategory)) return;
                MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
                if (dockedNode == null) return;

                ContractCategory contractCategoryType = (ContractCategory)Item.Tag;
                if (dockedNode.Owner.State.GetCanDoContractsOf(contractCategoryType, dockedNode)) return;

                // The default reason names the category, formatted with the node name, and the
                // influence the owner requires for it.
                String extraString = String.Format(Language.Current.GetValue("PoliticsWindow_CannotDoDealsOfThatCategory"), String.Format(Language.Current.GetValue("ContractCategory_" + contractCategoryType), dockedNode.Name), dockedNode.Owner.State.GetInfluenceRequiredToDoContractsOf(contractCategoryType));
                
                // Each later reason replaces the earlier one instead of adding to it. When several
                // checks fail, the Acutian industry message wins, then the Andor ruling party
                // message, then the influence message.
                if (!World.Instance.GetCanAndorContractCategoryBeDone(contractCategoryType))
                {
                    extraString = String.Format(Language.Current.GetValue("PoliticsWindow_CannotDoDealsOfThatCategory_Andors"), Language.Current.GetValue("AndorPartyType_" + World.Instance.AndorRulingParty), Language.Current.GetValue("AndorPartyType_" + World.Instance.GetRequiredAndorRulingPartyForContractCategory(contractCategoryType)));
                }
                if (!dockedNode.GetCanAcutianContractCategoryBeDone(contractCategoryType))
                {
                    extraString = String.Format(Language.Current.GetValue("PoliticsWindow_CannotDoDealsOfThatCategory_Acutian"), Language.Current.GetValue("AcutianIndustryType_" + World.Instance.GetAcutianIndustryTypeForContractCategory(contractCategoryType)));
                }

                ZenmevelGUIManager.Instance.AddLineToNextTooltip(extraString, TooltipLinePriorityType.Normal);
            }
            );
        // No background, left-aligned text and a 20-unit indent make the categories read as a
        // list.
        this.DealCategoryButtons.BackgroundStyle = null;
        this.DealCategoryButtons.CenterTextHorizontally = false;
        this.DealCategoryButtons.TextOffset.X = 20;


        this.PoliticalSystemExplanationHeaderLabel = AddLabel(rightColumnW, 20, "", BitmapFontType.EarthADGradientColored, 17f);
        this.PoliticalSystemExplanationHeaderLabel.InnerColor = ColorMath.White;

        this.PoliticalSystemExplanationLabel = AddLabel(rightColumnW, 300, "", BitmapFontType.ZektonWhiteBoldForParagraphsTight, 14f);


        // CenterWindow here only places the window at first layout; SubclassPreRender recenters it
        // again before every render.
        SetFromControls();

        CenterWindow();
    }

    /// <summary>
    /// Returns the single alien who stands for the whole docked race as a bribe target, or null.
    /// The player must first own at least one bribe item whose type has positive effectiveness
    /// against the owner's race; for example, two items with effectiveness 0 for that race still
    /// give null. Races with several figures, and any race not listed, fall to the default null.
    /// </summary>
    private Alien GetGeneralBribeTarget()
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
        if (dockedNode == null) return null;
        
        bool hasBribes = false;
        // Stops at the first usable bribe type. The loop runs from RoboticPersonalAssistant up to,
        // but not including, Length.
        for (BribeType i = BribeType.RoboticPersonalAssistant; i < BribeType.Length; i++)
        {
            if (World.Instance.PlayerBribeItems[i] <= 0) continue;
            if (i.GetData().Effectiveness[dockedNode.Owner.Type] <= 0) continue;

            hasBribes = true;
            break;
        }

        if (!hasBribes) return null;

        switch (dockedNode.Owner.Type)
        {
            case RaceType.Thoraxian:
                return dockedNode.HiveQueen;
            case RaceType.Skylaxian:
                return World.Instance.SkylaxianSpeakerForTheSenate;
            case RaceType.Peltian:
                return dockedNode.Spokespeltian;
            case RaceType.Boarine:
                return dockedNode.BoarineRegent;
            default:
                return null;
        }
    }

    /// <summary>
    /// Uses the same bribe-item check as GetGeneralBribeTarget, then returns the member at position
    /// Index in the Evuck council, the Acutian CEO list or the Burlust warlord list. An index out
    /// of range returns null instead of throwing, so Index 2 with only two warlords gives null.
    /// </summary>
    private Alien GetSpecificBribeTarget(int Index)
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
        if (dockedNode == null) return null;

        bool hasBribes = false;
        for (BribeType i = BribeType.RoboticPersonalAssistant; i < BribeType.Length; i++)
        {
            if (World.Instance.PlayerBribeItems[i] <= 0) continue;
            if (i.GetData().Effectiveness[dockedNode.Owner.Type] <= 0) continue;

            hasBribes = true;
            break;
        }

        if (!hasBribes) return null;

        switch (dockedNode.Owner.Type)
        {
            case RaceType.Evuck:
                if (Index < 0 || Index >= World.Instance.EvuckCouncilMembers.Count) return null;
                return World.Instance.EvuckCouncilMembers[Index];
            case RaceType.Acutian:
                if (Index < 0 || Index >= dockedNode.AcutianCEOs.Count) return null;
                return dockedNode.AcutianCEOs[Index];
            case RaceType.Burlust:
                if (Index < 0 || Index >= dockedNode.BurlustWarlords.Count) return null;
                return dockedNode.BurlustWarlords[Index];
            default:
                return null;
        }
    }

    /// <summary>
    /// Hides the window from the next GUI frame and runs the base reinitialization. It is called on
    /// Cancel, from the close button, on clicks outside the panel and after opening the bribes
    /// window.
    /// </summary>
    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }
    /// <summary>
    /// When the fleet is no longer docked, returns false without centering or running the base
    /// prerender. Otherwise the window is recentered before the base prerender each time.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
        if (dockedNode == null) return false;

        CenterWindow();

        return base.SubclassPreRender();
    }

    /// <summary>
    /// Initialization runs the first time Show is called. Nothing happens while the fleet is
    /// undocked; otherwise the content is rebuilt before the window is marked visible. The race
    /// flag is set before the first-time hook runs, so the hook fires only once per race.
    /// </summary>
    public void Show()
    {
        if (!HasInitialized)
            Init();

        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
        if (dockedNode == null) return;

        PopulateData();
        this.ShouldBeDrawnNextGUIFrame = true;

        if (!dockedNode.Owner.State.HasPlayerOpenedPoliticsScreenForThisRace)
        {
            dockedNode.Owner.State.HasPlayerOpenedPoliticsScreenForThisRace = true;
            NotificationTypeData.Hook_FirstTimePoliticsScreenForRace(dockedNode.Owner.Type);
        }
    }
    /// <summary>
    /// Rebuilds every label and list from the docked node's owning race. Each list is cleared
    /// before it is filled, so repeated calls from Show and from ability notifications replace the
    /// content rather than adding to it. Returns early, leaving the old content, when the fleet is
    /// undocked.
    /// </summary>
    private void PopulateData()
    {
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode();
        if (dockedNode == null) return;

        RaceState state = dockedNode.Owner.State;

        // The header key is built from the race type name, and the result is drawn by
        // DoNonGUIRenderStuff.
        headerText = Language.Current.GetValue("PoliticsWindow_Header_" + state.TypeData.Type);

        // Cleared here and again in the default case, so a race without a summary case ends with
        // an empty header and paragraph.
        summaryHeaderLabel.SetText("");

        switch (state.TypeData.Type)
        {
            case RaceType.Skylaxian:
                {
                    String speakerName = "";
                    if (World.Instance.SkylaxianSpeakerForTheSenate != null)
                        speakerName = World.Instance.SkylaxianSpeakerForTheSenate.Name;

                    // The Skylaxian vote falls on every multiple of 30 solar months, and daysFor
                    // holds the months left until the next one. For SolarMonths 47.25: totalMonths
                    // is 47 and 47 % 30 = 17, so 30 - 17 - 0.25 = 12.75. That is shown as the date
                    // at month 60 and as a short timespan of the matching seconds.
                    int totalMonths = Mathf.FloorToInt(World.Instance.SolarMonths);
                    float subMonth = World.Instance.SolarMonths - totalMonths;

                    float daysFor = 30 - (totalMonths % 30);
                    daysFor -= subMonth;
                    if (daysFor <= 0.0f) daysFor += 30.0f;

                    // Seconds are rounded up, so a remainder of 0.3 seconds still shows as one
                    // second rather than zero.
                    float secsRemainingForVoting = Configuration.GetSecondsForSolarMonths(daysFor);
                    summaryHeaderLabel.SetText(Language.Current.GetValue("SkylaxianDetailsHeader"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_SkylaxianElection"), speakerName, Configuration.GetStringForSolarMonths(World.Instance.SolarMonths + daysFor), Configuration.ToVerySmallTimespanString(Mathf.CeilToInt(secsRemainingForVoting))));
                }
                break;

            case RaceType.Andor:
                {
                    String partyName = "";
                    if (World.Instance.AndorRulingParty != AndorPartyType.None)
                        partyName = Language.Current.GetValue("AndorPartyType_" + World.Instance.AndorRulingParty);

                    // The same countdown with 60-month periods. For SolarMonths 130.5: 130 % 60 =
                    // 10, so 60 - 10 - 0.5 = 49.5 months remain, ending at month 180.
                    int totalMonths = Mathf.FloorToInt(World.Instance.SolarMonths);
                    float subMonth = World.Instance.SolarMonths - totalMonths;

                    float daysFor = 60 - (totalMonths % 60);
                    daysFor -= subMonth;
                    if (daysFor <= 0.0f) daysFor += 60.0f;

                    float secsRemainingForVoting = Configuration.GetSecondsForSolarMonths(daysFor);
                    summaryHeaderLabel.SetText(Language.Current.GetValue("AndorDetailsHeader"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_AndorElection"), partyName, Configuration.GetStringForSolarMonths(World.Instance.SolarMonths + daysFor), Configuration.ToVerySmallTimespanString(Mathf.CeilToInt(secsRemainingForVoting))));
                }
                break;

            case RaceType.Acutian:
                {
                    // The months until the next quorum are stored on the node itself. Seconds are
                    // rounded to the nearest value here, whereas the election countdowns round up.
                    float secsRemainingForQuorum = Configuration.GetSecondsForSolarMonths(dockedNode.MonthsUntilNextAcutianIndustryQuorum);

                    summaryHeaderLabel.SetText(Language.Current.GetValue("AcutianQuorumHeader"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("AcutianQuorum"), Configuration.GetStringForSolarMonths(World.Instance.SolarMonths + dockedNode.MonthsUntilNextAcutianIndustryQuorum), Configuration.ToVerySmallTimespanString(Mathf.RoundToInt(secsRemainingForQuorum))));
                }
                break;

            case RaceType.Thoraxian:
                if (dockedNode.HiveQueen != null)
                {
                    String moodName = Language.Current.GetValue("ThoraxianQueenMood_Name_" + dockedNode.HiveQueenMood);

                    String timeSoonCategory;
                    // The months until the next mood swing fall into four phrases: below 15 is
                    // VerySoon, below 30 Soonish, below 60 InAWhile, and anything else
                    // NotForQuiteAWhile. For example, 20 months reads as Soonish. The bucket name
                    // completes a language key.
                    if (dockedNode.HiveQueenMonthsUntilNextMoodSwing < 15)
                        timeSoonCategory = "VerySoon";
                    else if (dockedNode.HiveQueenMonthsUntilNextMoodSwing < 30)
                      timeSoonCategory = "Soonish";
                    else if (dockedNode.HiveQueenMonthsUntilNextMoodSwing < 60)
                      timeSoonCategory = "InAWhile";
                    else
                        timeSoonCategory = "NotForQuiteAWhile";

                    String timeSoonString = Language.Current.GetValue("ThoraxianQueenSwingTimeframe_" + timeSoonCategory);

                    summaryHeaderLabel.SetText(Language.Current.GetValue("ThoraxianMoodHeader"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_ThoraxianMood"), moodName, timeSoonString));
                }
                else
                {
                    // With no queen, the wait for a new one uses shorter buckets: below 2 is
                    // VerySoon, below 5 Soonish, otherwise InAWhile. For example, 3 months reads
                    // as Soonish.
                    String timeSoonCategory;
                    if (dockedNode.MonthsUntilNextHiveQueen < 2)
                        timeSoonCategory = "VerySoon";
                    else if (dockedNode.MonthsUntilNextHiveQueen < 5)
                      timeSoonCategory = "Soonish";
                    else
                        timeSoonCategory = "InAWhile";

                    summaryHeaderLabel.SetText(Language.Current.GetValue("ThoraxianQueenMissing"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_ThoraxianNewQueen"), Language.Current.GetValue("ThoraxianQueenSwingTimeframe_" + timeSoonCategory)));
                }
                break;

            case RaceType.Peltian:
                {
                    String speakerName = "";
                    if (dockedNode.Spokespeltian != null)
                        speakerName = dockedNode.Spokespeltian.Name;
                    
                    summaryHeaderLabel.SetText(Language.Current.GetValue("PeltianProxiesHeader"));
                    // The proxy count is formatted with digit grouping and no decimals before
                    // being inserted with the speaker's name, which is empty when there is no
                    // speaker.
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("PeltianProxiesLine"), dockedNode.PeltianVotingProxies.ToString("#,##0"), speakerName));
                }
                break;

            case RaceType.Boarine:
                {
                    String name = "";
                    String priorityString = "";
                    if (dockedNode.BoarineRegent != null)
                    {
                        name = dockedNode.BoarineRegent.Name;
                        priorityString = Language.Current.GetValue("BoarineRegentPriority_" + dockedNode.BoarineRegent.BoarinePriority);
                    }
                    // Positive rage momentum is shown one higher, so 0.5 displays as 1.5. Zero and
                    // negative values display unchanged, with at most two decimals.
                    float rageMomentum = dockedNode.Owner.State.RageMomentum;
                    if (rageMomentum > 0)
                        rageMomentum += 1;
                    summaryHeaderLabel.SetText(Language.Current.GetValue("BoarinePriorityHeader"));
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("BoarinePriorityLine"), name, priorityString, rageMomentum.ToString("0.##")));
                }
                break;

            case RaceType.Evuck:
                summaryHeaderLabel.SetText(Language.Current.GetValue("EvuckAnnoyance"));
                
                // The zero message covers both zero and negative meddling cost; only a positive
                // cost is inserted into the text.
                if (state.CreditCostFromPriorMeddling <= 0)
                    summaryLabel.SetText(Language.Current.GetValue("EvuckAnnoyanceZero"));
                else
                    summaryLabel.SetText(String.Format(Language.Current.GetValue("EvuckAnnoyancePositive"), state.CreditCostFromPriorMeddling));
                break;

            default:
                summaryHeaderLabel.SetText("");
                summaryLabel.SetText("");
                break;
        }

        // The label and list are reset so that a race with no case in the switch below shows an
        // empty section.
        this.IssueStancesLabel.SetText("");
        this.IssueStances.ClearItems();

        switch (state.TypeData.Type)
        {
            case RaceType.Skylaxian:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Skylaxians"));

                // For each political issue, computes the share of power blocks whose position on
                // it is true, rounded to a whole percent. One of three blocks gives 33%, and no
                // blocks gives 0% instead of dividing by zero. Each line is tagged with its issue.
                for (PoliticalIssueType i = PoliticalIssueType.ProWar; i < PoliticalIssueType.Length; i++)
                {
                    int numForProposal = 0;
                    int total = 0;
                    for (int j = 0; j < state.PolitcalPowerBlockPositions.Count; j++)
                    {
                        if (state.PolitcalPowerBlockPositions[j][i]) numForProposal++;
                        total++;
                    }

                    int percent = 0;
                    if (total > 0)
                        percent = Mathf.RoundToInt(100.0f * numForProposal / (float)total);

                    this.IssueStances.AddItem(new TextLine(i.GetData().Name + " " + percent + "%", BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, i));
                }
                break;
            case RaceType.Evuck:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Evucks"));

                for (int i = 0; i < World.Instance.EvuckCouncilMembers.Count; i++)
                {
                    Alien alien = World.Instance.EvuckCouncilMembers[i];
                    if (alien.BribePoints > 0)
                    {
                        // Bribe progress is the points divided by 3.3, capped at 100: 165 points
                        // show 50, and 330 or more show 100. Each line is tagged with the member's
                        // index and wraps at the list width minus 20.
                        float percent = alien.BribePoints / 3.3f;
                        if (percent > 100.0f) percent = 100.0f;
                        this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("EvuckCouncilMember_Bribed"), alien.Name, Language.Current.GetValue("EvuckDisposition_" + alien.EvuckDisposition), percent.ToString("0.#")), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                    }
                    else
                    {
                        this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("EvuckCouncilMember"), alien.Name, Language.Current.GetValue("EvuckDisposition_" + alien.EvuckDisposition)), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                    }
                }
                break;
            case RaceType.Acutian:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Acutians"));

                for (int i = 0; i < dockedNode.AcutianCEOs.Count; i++)
                {
                    Alien alien = dockedNode.AcutianCEOs[i];
                    if (alien.BribePoints > 0)
                    {
                        // Same progress display with a divisor of 10: 500 points show 50, and 1000
                        // or more show 100.
                        float percent = alien.BribePoints / 10f;
                        if (percent > 100.0f) percent = 100.0f;
                        this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("AcutianCEO_Bribed"), alien.Name, Language.Current.GetValue("AcutianIndustryType_" + alien.AcutianCEOIndustry), percent.ToString("0.#")), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                    }
                    else
                    {
                        this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("AcutianCEO"), alien.Name, Language.Current.GetValue("AcutianIndustryType_" + alien.AcutianCEOIndustry)), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                    }
                }

                // A small blank line and a header separate the CEO lines from the industry ranking
                // below.
                this.IssueStances.AddItem(new TextLine(" ", BitmapFontType.EarthADGradientColored, 10, ColorMath.White));
                this.IssueStances.AddItem(new TextLine(Language.Current.GetValue("AcutianTopIndustries"), BitmapFontType.EarthADGradientColored, 17, ColorMath.White));

                {
                    // Only industries with a positive value are ranked, highest value first. Ties
                    // are ordered by localized name, so the order follows the current language.
                    List<AcutianIndustryType> sortingList = new List<AcutianIndustryType>();
                    for (AcutianIndustryType i = AcutianIndustryType.Transportation; i < AcutianIndustryType.Length; i++)
                    {
                        int value = dockedNode.GetAcutianIndustryValue(i);
                        if (value <= 0) continue;

                        sortingList.Add(i);
                    }

                    sortingList.Sort(delegate(AcutianIndustryType Left, AcutianIndustryType Right)
                        {
                            int compare = dockedNode.GetAcutianIndustryValue(Right).CompareTo(dockedNode.GetAcutianIndustryValue(Left));
                            if (compare != 0) return compare;

                            compare = Language.Current.GetValue("AcutianIndustryType_" + Left).CompareTo(Language.Current.GetValue("AcutianIndustryType_" + Right));
                            return compare;
                        }
                    );

                    for (int j = 0; j < sortingList.Count; j++)
                    {
                        AcutianIndustryType i = sortingList[j];

                        int value = dockedNode.GetAcutianIndustryValue(i);
                        if (value <= 0) continue;
                        
                        // Each industry line shows its value in parentheses and is tagged with the
                        // industry type.
                        this.IssueStances.AddItem(new TextLine(null, Language.Current.GetValue("AcutianIndustryType_" + i) + " (" + value + ")", BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                    }
                }
                break;

            case RaceType.Burlust:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Burlusts"));

                for (int i = 0; i < dockedNode.BurlustWarlords.Count; i++)
                {
                    Alien alien = dockedNode.BurlustWarlords[i];
                    // The prime warlord uses its own format string. Each line shows the warlord's
                    // name and leverage and is tagged with the warlord's list index.
                    this.IssueStances.AddItem(new TextLine(null, String.Format(alien.BurlustIsPrimeWarlord ? Language.Current.GetValue("BurlustPrimeWarlord") : Language.Current.GetValue("BurlustWarlord"), alien.Name, alien.Leverage), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), i));
                }
                break;

            case RaceType.Boarine:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Boarines"));

                // Races with a single figure list at most one line, and none when the figure is
                // absent. Thoraxians instead always get one line saying whether the queen is
                // present.
                if (dockedNode.BoarineRegent != null)
                {
                    this.IssueStances.AddItem(new TextLine(null, dockedNode.BoarineRegent.Name, BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), 0));
                }
                break;

            case RaceType.Peltian:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Peltians"));

                if (dockedNode.Spokespeltian != null)
                {
                    this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("PoliticsWindow_IssueStances_PeltianName"), dockedNode.Spokespeltian.Name), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), 0));
                }
                break;

            case RaceType.Thoraxian:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Thoraxians"));

                if (dockedNode.HiveQueen != null)
                {
                    this.IssueStances.AddItem(new TextLine(null, Language.Current.GetValue("PoliticsWindow_Thoraxians_QueenPresent"), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), 0));
                }
                else
                    this.IssueStances.AddItem(new TextLine(null, Language.Current.GetValue("PoliticsWindow_Thoraxians_QueenMissing"), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), 0));
                break;

            case RaceType.Andor:
                this.IssueStancesLabel.SetText(Language.Current.GetValue("PoliticsWindow_IssueStances_Andors"));

                {
                    // Speakers are copied to a local list and sorted by their party's seat count
                    // in AndorParliament, largest first, with ties broken by localized party name.
                    // Each line is tagged with the party so the mouseover can show its
                    // description.
                    List<Alien> sortingList = new List<Alien>();
                    for (int i = 0; i < World.Instance.AndorPartySpeakers.Count; i++)
                    {
                        Alien alien = World.Instance.AndorPartySpeakers[i];
                        sortingList.Add(alien);
                    }

                    sortingList.Sort(delegate(Alien Left,Alien Right)
                        {
                            int compare = World.Instance.AndorParliament[Right.AndorIsSpeakerFor].CompareTo(World.Instance.AndorParliament[Left.AndorIsSpeakerFor]);
                            if (compare != 0) return compare;

                            compare = Language.Current.GetValue("AndorPartyType_" + Left.AndorIsSpeakerFor).CompareTo(Language.Current.GetValue("AndorPartyType_" + Right.AndorIsSpeakerFor));
                            return compare;
                        }
                    );

                    for (int j = 0; j < sortingList.Count; j++)
                    {
                        Alien alien = sortingList[j];
                        this.IssueStances.AddItem(new TextLine(null, String.Format(Language.Current.GetValue("AndorPartySpeaker"), alien.Name, Language.Current.GetValue("AndorPartyType_" + alien.AndorIsSpeakerFor), World.Instance.AndorParliament[alien.AndorIsSpeakerFor]), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, Mathf.RoundToInt(IssueStances.childBounds.width - 20.0f), alien.AndorIsSpeakerFor));
                    }
                }
                break;
        }
        
        // The influence paragraph is the race's influence string, a blank line, then its most
        // significant influence factor described for this race.
        String message = state.GetInfluenceString();

        InfluenceLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_Influence"), state.TypeData.NamePlural));
        InfluenceFactorType factor = state.GetMostSignificantInfluenceFactor();
        String factorStr = factor.GetData().GetRaceSpecificDescription(state.TypeData.Type);
        message = message + "\n\n" + factorStr;

        InfluenceExplanationLabel.SetText(message);


        // Each race other than the docked one gets a tagged line, with the race's colour code
        // placed before its name. The docked race is skipped by reference comparison.
        AttitudesTextlines.ClearItems();
        AttitudesTextlines.AddItem(new TextLine(state.TypeData.Name + " " + Language.Current.GetValue("AttitudesPrefix"), BitmapFontType.EarthADGradientColored, 17, ColorMath.White));
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            RaceState otherRace = World.Instance.Races[i];
            if (otherRace == state) continue;

            String attitude = state.GetAttitudeString(otherRace.TypeData.Type);

            AttitudesTextlines.AddItem(new TextLine(String.Format(Language.Current.GetValue("AttitudesLine"), otherRace.TypeData.ColorHex + otherRace.TypeData.Name, attitude), BitmapFontType.ZektonWhiteBoldForParagraphs, 13, ColorMath.White, otherRace));
        }

        // Categories are copied so that sorting reorders only this local list and not the race
        // type data. They are sorted by GetContractCategoryOrderIndex ascending, with ties by
        // localized name.
        List<ContractCategory> containers = new List<ContractCategory>();

        for (int i = 0; i < state.TypeData.PoliticalDealCategories.Count; i++)
        {
            ContractCategory cat = state.TypeData.PoliticalDealCategories[i];
            containers.Add(cat);
        }

        containers.Sort(delegate(ContractCategory Left,ContractCategory Right)
            {
                int compare = GetContractCategoryOrderIndex(Left).CompareTo(GetContractCategoryOrderIndex(Right));
                if (compare != 0) return compare;

                compare = Language.Current.GetValue("ContractCategory_" + Left).CompareTo(Language.Current.GetValue("ContractCategory_" + Right));
                return compare;
            }
        );

        this.DealCategoryButtons.ClearItems();
        for (int i = 0; i < containers.Count; i++)
        {
            ContractCategory cat = containers[i];

            Color color;
            // White marks a category the owner will deal in now. Light red marks one it will not,
            // and the hover tooltip explains why.
            if (state.GetCanDoContractsOf(cat, dockedNode))
                color = ColorMath.White;
            else
                color = ColorMath.LightRed;

            // The label format takes a single argument: the node name, or a deal-with phrase for
            // the warlord categories.
            String firstParam = GetFirstStringParamForCategory(dockedNode, cat);

            TextLine line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_" + cat), firstParam), BitmapFontType.ZektonWhiteBold, 13, color, cat);

            DealCategoryButtons.AddItem(line);

            // Each warlord category is followed by a bribe line for the warlord at list position
            // 0, 1 or 2. GetSpecificBribeTarget returns null, and so no line is added, unless the
            // owner is Burlust, usable bribes exist and that position is present.
            switch (cat)
            {
                case ContractCategory.Political_PrimeWarlord:
                    {
                        Alien bribeTarget = GetSpecificBribeTarget(0);
                        if (bribeTarget == null) break;
                        line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_Bribe_" + cat), bribeTarget.Name), BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, bribeTarget);
                        DealCategoryButtons.AddItem(line);
                    }
                    break;
                case ContractCategory.Political_FirstNonPrimeWarlord:
                    {
                        Alien bribeTarget = GetSpecificBribeTarget(1);
                        if (bribeTarget == null) break;
                        line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_Bribe_" + cat), bribeTarget.Name), BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, bribeTarget);
                        DealCategoryButtons.AddItem(line);
                    }
                    break;
                case ContractCategory.Political_SecondNonPrimeWarlord:
                    {
                        Alien bribeTarget = GetSpecificBribeTarget(2);
                        if (bribeTarget == null) break;
                        line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_Bribe_" + cat), bribeTarget.Name), BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, bribeTarget);
                        DealCategoryButtons.AddItem(line);
                    }
                    break;
            }
        }

        // Acutians get one category line for every industry type, not only those in the race data.
        // Industries run by at least one CEO come first, then by industry value, highest first.
        if (dockedNode.Owner.Type == RaceType.Acutian)
        {
            List<AcutianIndustryType> sortingList = new List<AcutianIndustryType>();
            for (AcutianIndustryType i = AcutianIndustryType.Transportation; i < AcutianIndustryType.Length; i++)
            {
                sortingList.Add(i);
            }

            sortingList.Sort(delegate(AcutianIndustryType Left, AcutianIndustryType Right)
                {
                    bool hasLeft = false;
                    bool hasRight = false;
                    for (int j = 0; j < dockedNode.AcutianCEOs.Count; j++)
                    {
                        Alien CEO = dockedNode.AcutianCEOs[j];
                        if (CEO.AcutianCEOIndustry == Left) hasLeft = true;
                        if (CEO.AcutianCEOIndustry == Right) hasRight = true;
                    }
                    int compare = hasRight.CompareTo(hasLeft);
                    if (compare != 0) return compare;

                    compare = dockedNode.GetAcutianIndustryValue(Right).CompareTo(dockedNode.GetAcutianIndustryValue(Left));
                    return compare;
                }
            );

            for (int i = 0; i < sortingList.Count; i++)
            {
                AcutianIndustryType industryType = sortingList[i];

                ContractCategory cat = World.Instance.GetContractCategoryForAcutianIndustry(industryType);

                Color color;
                if (state.GetCanDoContractsOf(cat, dockedNode))
                    color = ColorMath.White;
                else
                    color = ColorMath.LightRed;

                TextLine line = new TextLine(String.Format(Language.Current.GetValue("AcutianIndustryType_" + industryType), dockedNode.Name), BitmapFontType.ZektonWhiteBold, 13, color, cat);

                DealCategoryButtons.AddItem(line);

                // The bribe line after the i-th sorted industry targets the CEO at position i in
                // AcutianCEOs, when that position exists and bribes are usable. It is chosen by
                // list position, not by the industry.
                Alien bribeTarget = GetSpecificBribeTarget(i);
                if (bribeTarget != null)
                {
                    line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_Bribe"), bribeTarget.Name), BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, bribeTarget);
                    DealCategoryButtons.AddItem(line);
                }
            }
        }
        // Andors get one category line per party that has a speaker, in the same seat-count order
        // as the issue list. A category the owner can deal in now is white and gets the
        // ruling-party suffix appended.
        if (dockedNode.Owner.Type == RaceType.Andor)
        {
            List<AndorPartyType> sortingList = new List<AndorPartyType>();
            for (int i = 0; i < World.Instance.AndorPartySpeakers.Count; i++)
            {
                Alien alien = World.Instance.AndorPartySpeakers[i];
                sortingList.Add(alien.AndorIsSpeakerFor);
            }

            sortingList.Sort(delegate(AndorPartyType Left,AndorPartyType Right)
                {
                    int compare = World.Instance.AndorParliament[Right].CompareTo(World.Instance.AndorParliament[Left]);
                    if (compare != 0) return compare;

                    compare = Language.Current.GetValue("AndorPartyType_" + Left).CompareTo(Language.Current.GetValue("AndorPartyType_" + Right));
                    return compare;
                }
            );

            for (int i = 0; i < sortingList.Count; i++)
            {
                ContractCategory cat = World.Instance.GetContractCategoryForAndorParty(sortingList[i]);

                Color color;
                if (state.GetCanDoContractsOf(cat, dockedNode))
                    color = ColorMath.White;
                else
                    color = ColorMath.LightRed;

                TextLine line = new TextLine(String.Format(Language.Current.GetValue("AndorPartyType_" + sortingList[i]), dockedNode.Name) + (color == ColorMath.White ? Language.Current.GetValue("AndorRulingParty") : ""), BitmapFontType.ZektonWhiteBold, 13, color, cat);

                DealCategoryButtons.AddItem(line);
            }
        }

        // The general bribe line comes after all category lines. Thoraxian, Skylaxian and Peltian
        // use fixed phrases; the only other race GetGeneralBribeTarget can return for is Boarine,
        // which uses the generic bribe format with the alien's name.
        Alien generalBribeTarget = GetGeneralBribeTarget();
        if (generalBribeTarget != null)
        {
            String bribeStr = "";
            switch (dockedNode.Owner.Type)
            {
                case RaceType.Thoraxian:
                    bribeStr = Language.Current.GetValue("BribeHiveQueen");
                    break;
                case RaceType.Skylaxian:
                    bribeStr = Language.Current.GetValue("GiftTributeToSenate");
                    break;
                case RaceType.Peltian:
                    bribeStr = Language.Current.GetValue("BribeSpokespeltian");
                    break;
                default:
                    bribeStr = String.Format(Language.Current.GetValue("ContractCategory_Bribe"), generalBribeTarget.Name);
                    break;
            }
            TextLine line = new TextLine(bribeStr, BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, generalBribeTarget);
            DealCategoryButtons.AddItem(line);
        }

        // Evucks get no general target, so one bribe line is added per council member that passes
        // the bribe-item check.
        if (dockedNode.Owner.Type == RaceType.Evuck)
        {
            for (int i = 0; i < World.Instance.EvuckCouncilMembers.Count; i++)
            {
                Alien bribeTarget = GetSpecificBribeTarget(i);
                if (bribeTarget != null)
                {
                    TextLine line = new TextLine(String.Format(Language.Current.GetValue("ContractCategory_Bribe"), bribeTarget.Name), BitmapFontType.ZektonWhiteBold, 13, ColorMath.White, bribeTarget);
                    DealCategoryButtons.AddItem(line);
                }
            }
        }

        PoliticalSystemExplanationHeaderLabel.SetText(String.Format(Language.Current.GetValue("PoliticsWindow_PoliticalSystemExplanation"), state.TypeData.Name));
        PoliticalSystemExplanationLabel.SetText(dockedNode.Owner.GetPoliticalSystemExplanationString());
    }

    /// <summary>
    /// Returns the value inserted into a category's label format. It defaults to the node name. For
    /// the three warlord categories it becomes the MakeDealWith phrase around that warlord's name,
    /// or around the node name when no such warlord exists.
    /// </summary>
    public static String GetFirstStringParamForCategory(MetaMapNode dockedNode, ContractCategory i)
    {
        String firstParam = dockedNode.Name;
        switch (i)
        {
            case ContractCategory.Political_PrimeWarlord:
                {
                    Alien primeWarlord = dockedNode.GetPrimeBurlustWarlord();
                    if (primeWarlord != null) firstParam = primeWarlord.Name;
                    firstParam = String.Format(Language.Current.GetValue("MakeDealWith"), firstParam);
                    break;
                }

            case ContractCategory.Political_FirstNonPrimeWarlord:
                {
                    Alien primeWarlord = dockedNode.GetFirstNonPrimeBurlustWarlord();
                    if (primeWarlord != null) firstParam = primeWarlord.Name;
                    firstParam = String.Format(Language.Current.GetValue("MakeDealWith"), firstParam);
                    break;
                }
            case ContractCategory.Political_SecondNonPrimeWarlord:
                {
                    Alien primeWarlord = dockedNode.GetSecondNonPrimeBurlustWarlord();
                    if (primeWarlord != null) firstParam = primeWarlord.Name;
                    firstParam = String.Format(Language.Current.GetValue("MakeDealWith"), firstParam);
                    break;
                }
        }
        return firstParam;
    }

    /// <summary>
    /// Rebuilds all content through PopulateData whether or not the window is currently visible.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        this.PopulateData();
    }

    /// <summary>
    /// Cancel closes the window and returns true to mark the key as handled; every other bind
    /// returns false.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch (Bind)
        {
            case KeyBind.Cancel:
                {
                    Close();
                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// Chooses the full-screen backdrop: the black market image for a node with owner type None,
    /// otherwise the owning race's background. Returns true only when an image was drawn, which
    /// requires CheckIfNeedsToLoad to report it ready. It returns false while the image loads or
    /// when there is no docked node.
    /// </summary>
    public override bool DoBlockingWindowNonGUIRenderLogic(UnityRenderer R)
    {
        GameImage backgroundImage = null;
        MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode(false);

        if (dockedNode != null)
        {
            if (dockedNode.Owner.Type == RaceType.None) backgroundImage = imgBlackMarket;

            else backgroundImage = dockedNode.Owner.BackgroundImage;
        }

        if (backgroundImage != null && !backgroundImage.CheckIfNeedsToLoad())
        {
            Game.Instance.DrawSingleWholeScreenBackgroundImage(R, backgroundImage, DrawLayer.PreGUI_FreestandingStuffUnsorted);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws the frame, header and close zones each frame outside the layout controls. The frame
    /// alpha is 0.5 + BackgroundAlpha / 2, so BackgroundAlpha 0 gives 0.5 and 1 gives 1.0.
    /// </summary>
    public override void DoNonGUIRenderStuff(UnityRenderer R)
    {
        ZenmevelPoint offsetBounds = Game.Instance.GetOffsetBasedOn1920x1080Display_Outer(0, 0);
        R.DrawImage(Game.imgBoundingBox, offsetBounds.X, offsetBounds.Y, ColorMath.FromAlphaAndColor(ColorMath.White, 0.5f + Game.BackgroundAlpha / 2.0f), ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted);

        // x 512 is the middle of the 1024-wide inner area; with a center anchor, the header is
        // centered horizontally.
        ZenmevelPoint offsetHeader = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 15);
        R.DrawSpriteTextAutosized(headerText, offsetHeader.X, offsetHeader.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradient, 20, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

        // The close button sits 47 units in from the right edge of the 1024-wide inner area.
        ZenmevelPoint offsetClose = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(1024 - 47, -1);
        // The button handler sets the close image to be drawn twice and closes the window on the
        // first unhandled left press. It returns true in every case.
        Game.Instance.EnableStandardCloseButton(R, offsetClose.X, offsetClose.Y,
        delegate (ZenmevelMouseInput input)
        {
            Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                Close();
                return true;
            }
            return true;
        }, delegate (ZenmevelMouseInput input)
        {
            // Closes on a left press outside a 1024 by 720 box centered on the screen. On a
            // 1920-wide screen, a press at x 300 is 660 from center, which is over 512, so it
            // closes; a press at x 1000 is 40 from center and does not. Returns true whether or
            // not it closed.
            if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
            {
                int offFromCenter = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
                if (offFromCenter > 512)
                {
                    Close();
                    return true;
                }
                int offFromCenterY = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
                if (offFromCenterY > 360)
                {
                    Close();
                    return true;
                }

            }
            return true;
        });
    }

    /// <summary>
    /// Sort key for the deal list in PopulateData. General agenda is 0, speeches 1, any unlisted
    /// category 1000, Federation 10000 and every Andor party category 20000; lower values appear
    /// higher in the list.
    /// </summary>
    public int GetContractCategoryOrderIndex(ContractCategory Category)
    {
        switch (Category)
        {
            case ContractCategory.Political_Federation:
                return 10000;
            case ContractCategory.Political_GeneralAgenda:
                return 0;
            case ContractCategory.Political_Speeches:
                return 1;
            
            case ContractCategory.Political_AndorParty_Roboticists:
            case ContractCategory.Political_AndorParty_Samaritans:
            case ContractCategory.Political_AndorParty_TradeUnion:
            case ContractCategory.Political_AndorParty_Technologists:
            case ContractCategory.Political_AndorParty_Pluralists:
            case ContractCategory.Political_AndorParty_Federationists:
            case ContractCategory.Political_AndorParty_Pacifiers:
            case ContractCategory.Political_AndorParty_Environmentalists:
            case ContractCategory.Political_AndorParty_Economists:
            case ContractCategory.Political_AndorParty_Criminologists:
            case ContractCategory.Political_AndorParty_Pharmacists:
            case ContractCategory.Political_AndorParty_Peacebrokers:
            case ContractCategory.Political_AndorParty_Abstainers:
                return 20000;
        }
        return 1000;
    }

    /// <summary>
    /// The sole instance. The constructor is private, so every caller shares this object and its
    /// state, such as headerText.
    /// </summary>
    public static PoliticsWindow Instance = new PoliticsWindow();
}
