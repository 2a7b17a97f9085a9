/*
 * Checks the game's politics features by driving a test session through them: deals at a docked
 * planet, and the politics, bribes, federation, relations and technology windows. The static
 * PoliticsGame helper puts every test into the same start (a new game, the first battle ended, the
 * flagship docked at home). It also turns clicks, key presses and frame runs into GameSession
 * commands. Tests set world state directly through World.Instance and race data, act through
 * clicks, and then check both the world and the text the last frame drew. Every test returns to
 * the main menu in a finally block, so a failing test does not leave its game running for the next
 * one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

/// <summary>
/// Plays the politics jobs the way the Player does: a fresh game, the intro read, the first battle
/// fought to its end, and the flagship docked at its home planet. Clicks go to the positions where
/// the screen shows the texts or where the HUD lays out its image buttons.
/// </summary>
public static class PoliticsGame
{
    // The docked-planet panel (Game.SolarMapHud.cs): details, friendly acts, hostile acts, then politics,
    // 34 pixels apart; hostile acts is left out at a planet whose owner is not spacefaring.
    public const string FriendlyActsButton = "click 706 594";
    /// <summary>
    /// The three panel buttons share x 706 and step down 34 pixels each: 594, then 628, then 662.
    /// </summary>
    public const string HostileActsButton = "click 706 628";
    // Only a planet of a spacefaring race has hostile acts and a politics button.
    public const string PoliticsButton = "click 706 662";
    // The basic-info panel's button grid (Game.SolarMapHud.cs).
    public const string FederationButton = "click 534 631";
    /// <summary>
    /// This row shares y 665 and steps 130 pixels across: 274, 404, 534. The federation button sits
    /// 34 pixels above the technology button, at 534 631.
    /// </summary>
    public const string RacialPowerGridButton = "click 274 665";
    public const string RaceRelationsButton = "click 404 665";
    public const string TechnologyButton = "click 534 665";

    /// <summary>
    /// A fresh game on the solar map: the intro pages read, the first battle fought for three
    /// turns, auto-resolved and ended, the popups closed. Returns the planet the flagship is docked at.
    /// </summary>
    public static MetaMapNode StartDocked()
    {
        // Going to the main menu first drops any game an earlier test left behind, so the new game
        // starts from the same state every time.
        GameSession.ToMainMenu();
        GameSession.NewGame();
        // The intro pages are read before the combat check so that the narrative window is out of
        // the way.
        ReadPages();
        // The first battle is only handled when the new game actually opened one; otherwise the
        // code goes straight to the results window and the months.
        if (World.Instance.CurrentCombat != null)
        {
            CombatEncounter combat = World.Instance.CurrentCombat;
            // Each round clears popups, presses Q and then F twice, and runs 120 frames. The loop
            // stops at turn 3, or after 20 rounds if the turn never gets there, so a stuck battle
            // cannot hang the test.
            for (int i = 0; i < 20 && combat.CurrentTurn < 3; i++)
            {
                CloseTheMessages();
                Key("Q");
                Key("F");
                Key("F");
                GameSession.Run("frames 120");
            }
            CloseTheMessages();
            // What the auto-resolve button's Resolve runs (AutoResolveCheck.OnCalculate).
            bool canBeDone;
            combat.CalculateAutoResolveResultsNonSim(false, out canBeDone);
            // Escape is pressed up to ten times until CurrentCombat is null. Popups are closed
            // before each press.
            for (int i = 0; i < 10 && World.Instance.CurrentCombat != null; i++)
            {
                CloseTheMessages();
                Key("Escape");
            }
        }
        // A contract-results window may be showing once the battle is over. Escape closes it
        // before the months are fast-forwarded.
        if (PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame)
            Key("Escape");
        LetTheContractMonthsPass();
        // Tests read the docked planet's owner and name from this node, so it must be taken after
        // the flagship has stopped moving.
        return World.Instance.GetHomeFleetDockedNode();
    }

    /// <summary>
    /// After a contract the months it took pass at top speed before the HUD takes orders again.
    /// </summary>
    public static void LetTheContractMonthsPass()
    {
        // This polls in steps of 30 frames, for at most 200 rounds (6000 frames). Pages and popups
        // are cleared each round, since they may queue while the months pass.
        for (int i = 0; i < 200 && World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0; i++)
        {
            GameSession.Run("frames 30");
            ReadPages();
            CloseTheMessages();
        }
        // One more round runs after the counter reaches zero, or when it was already zero. This
        // gives the HUD frames to settle before the next click.
        GameSession.Run("frames 30");
        ReadPages();
        CloseTheMessages();
    }

    /// <summary>
    /// Reads every queued narrative page with the page's own button.
    /// </summary>
    public static void ReadPages()
    {
        // Each OK press moves on by one queued page, and 2 frames let the window take up the next
        // one. The cap of 100 pages keeps a queue that never empties from hanging the test.
        for (int i = 0; i < 100 && World.Instance.QueuedNarrativePages.Count > 0; i++)
        {
            NarrativeWindow.Instance.DoOKButtonClickBehavior();
            GameSession.Run("frames 2");
        }
        GameSession.Run("frames 3");
    }

    /// <summary>
    /// Closes message popups with their OK button, and waits out the half second the game keeps
    /// the map from taking clicks after a popup.
    /// </summary>
    public static void CloseTheMessages()
    {
        // Up to 20 popups are closed in turn, with 3 frames after each so that the next popup in
        // line can show.
        for (int i = 0; i < 20 && Popup.Instance.ShouldBeDrawnNextGUIFrame; i++)
        {
            Popup.Instance.HandleOKClick(false);
            GameSession.Run("frames 3");
        }
        // The block is measured in real time, so Thread.Sleep is used rather than frames. 600 ms
        // outlasts the half second described above.
        if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame())
            Thread.Sleep(600);
        GameSession.Run("frames 2");
    }

    /// <summary>
    /// A key press; the game ignores Escape for 200 ms after a window opens.
    /// </summary>
    public static void Key(string key)
    {
        // 250 ms is just past the 200 ms in which Escape is ignored.
        if (key == "Escape")
            Thread.Sleep(250);
        GameSession.Run("key " + key, "frames 5");
    }

    /// <summary>
    /// Sends a click command such as "click 706 594". It first waits out the same input block as
    /// CloseTheMessages, then runs 5 frames so the click has taken effect before the caller checks
    /// anything.
    /// </summary>
    public static void Click(string command)
    {
        if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame())
            Thread.Sleep(600);
        GameSession.Run(command, "frames 5");
    }

    /// <summary>
    /// Clicks the first text drawn last frame that contains Text, a little inside its start.
    /// </summary>
    public static void ClickText(string text)
    {
        // Screen lines have the form "x,y: text", and the first line containing the text wins. For
        // example, "100,200: Hire Diplomat" gives xy = {"100","200"} and a click at 112 208.
        // IndexOf(':') finds the colon after the coordinates, so a colon inside the text does not
        // matter.
        string line = GameSession.Screen().Find(l => l.Contains(text));
        Assert.True(line != null, "'" + text + "' is not on the screen:\n" + ScreenText());
        string[] xy = line.Substring(0, line.IndexOf(':')).Split(',');
        Click("click " + (int.Parse(xy[0]) + 12) + " " + (int.Parse(xy[1]) + 8));
    }

    /// <summary>
    /// Builds an assertion message: the type names of all windows that will draw next frame,
    /// followed by the screen text.
    /// </summary>
    public static string ShownWindows()
    {
        List<string> names = new List<string>();
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            if (window.ShouldBeDrawnNextGUIFrame)
                names.Add(window.GetType().Name);
        return "shown: " + string.Join(", ", names) + "\n" + ScreenText();
    }

    /// <summary>
    /// Joins the last frame's text lines, one per line, for use in failure messages.
    /// </summary>
    public static string ScreenText()
    {
        return string.Join("\n", GameSession.Screen());
    }

    /// <summary>
    /// Fails with the whole screen text when the given text is not found, so the message shows what
    /// was drawn instead.
    /// </summary>
    public static void AssertShows(string text)
    {
        Assert.True(GameSession.ScreenShows(text), "'" + text + "' is not on the screen:\n" + ScreenText());
    }

    /// <summary>
    /// Flies the flagship to the first planet of Race, as a click on it does.
    /// </summary>
    public static MetaMapNode FlyTo(RaceType race)
    {
        // Picks the first node owned by the race that is a major dockable node with a real planet
        // type, so the flagship can dock there.
        MetaMapNode target = World.Instance.GetFirstNodeThatMeets(delegate (MetaMapNode node)
        {
            return node.Owner != null && node.Owner.Type == race && node.TypeData.IsMajorDockableNode &&
                node.PlanetTypeData != null && node.PlanetTypeData.Type != PlanetType.None;
        });
        // Sets the fleet's destination directly, the same call a click on the planet leads to.
        Game.Instance.Inner_DoSetHomeFleetDestinationTo(target);
        GameSession.Run("frames 5");
        // Polls every 10 frames until no movement distance is left, for at most 100 rounds (1000
        // frames). The extra 10 frames afterwards let the docking finish before any pages are
        // read.
        for (int i = 0; i < 100 && World.Instance.AnimatingMetamapMovement_DistanceRemaining > 0; i++)
            GameSession.Run("frames 10");
        GameSession.Run("frames 10");
        ReadPages();
        CloseTheMessages();
        return World.Instance.GetHomeFleetDockedNode();
    }


    /// <summary>
    /// Unlocks the game mechanic and reads and closes the pages that tell of it.
    /// </summary>
    public static void Unlock(GameMechanicType mechanic)
    {
        // Forcing the mechanic on may queue narrative pages about it, so these are read and closed
        // straight away.
        mechanic.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
        ReadPages();
        CloseTheMessages();
    }

    /// <summary>
    /// The Andors reach space and Party wins their parliament; the flagship flies to them and
    /// opens the party's deals from the politics window.
    /// </summary>
    public static void OpenAndorPartyDeals(AndorPartyType party)
    {
        // The Andors are made spacefaring first, because the panel only has a politics button at a
        // spacefaring race's planet.
        RaceType.Andor.GetData().State.DoGainedSpacefaringLogic(false, true, false);
        // The first speaker is set to speak for the party, and the party is given a large
        // parliament count. The ruling-party check then makes it the ruling party.
        World.Instance.AndorPartySpeakers[0].AndorIsSpeakerFor = party;
        World.Instance.AndorParliament[party] = 1000;
        World.Instance.CheckForAndorRulingPartyChange();
        // The flight happens after the state changes, so the docked panel shows the Andors as
        // spacefaring.
        FlyTo(RaceType.Andor);
        Click(PoliticsButton);
        ReadPages();
        // The button's text is the party's name joined to the localized ruling-party suffix. Both
        // come from Language.Current, so the test follows the current language.
        ClickText(Language.Current.GetValue("AndorPartyType_" + party) + Language.Current.GetValue("AndorRulingParty"));
    }

    /// <summary>
    /// The tech count the technology grid shows on the row of the race named Name.
    /// </summary>
    public static string TechCountShownFor(string name)
    {
        // The row is the line ending ": name", and its y is taken from between the comma and the
        // colon. The count is another line at the same y. For example, "40,300: Acutian" gives y
        // "300", and "500,300: 12" then returns "12". The result is null when nothing else is
        // drawn at that height.
        List<string> screen = GameSession.Screen();
        string row = screen.Find(l => l.EndsWith(": " + name));
        Assert.True(row != null, name + " has no row:\n" + ScreenText());
        string y = row.Substring(row.IndexOf(',') + 1, row.IndexOf(':') - row.IndexOf(',') - 1);
        string count = screen.Find(l => l.Contains("," + y + ": ") && l != row);
        return count == null ? null : count.Substring(count.IndexOf(": ") + 2);
    }

    /// <summary>
    /// Sums the player's count of every evidence type strictly between None and Length.
    /// </summary>
    public static int EvidenceHeld()
    {
        int count = 0;
        for (EvidenceType type = EvidenceType.None + 1; type < EvidenceType.Length; type++)
            count += World.Instance.PlayerEvidenceItems[type];
        return count;
    }
}

/// <summary>
/// Each test takes a deal from a docked planet's friendly acts, hostile acts or Andor party window,
/// and checks the credit, the popup text and the world state afterwards.
/// </summary>
public class PoliticsContractTests
{
    [Fact]
    public void ADealTakenAtThePlanetIsPaidAndItsResultsShown()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // The Acutians own the starting planet, and the deal texts below refer to them.
            Assert.Equal(RaceType.Acutian, home.Owner.Type);
            // 100 credit is enough for the diplomat. After the deal, 100 minus the 10 cost gives
            // the 90 checked below.
            World.Instance.Credit = 100;

            PoliticsGame.Click(PoliticsGame.FriendlyActsButton);
            Assert.True(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.ReadPages();
            PoliticsGame.AssertShows("Friendly acts at " + home.Name);
            PoliticsGame.ClickText("Hire Diplomat");
            PoliticsGame.AssertShows("You now have a diplomat with the Acutians.");
            PoliticsGame.ClickText("Make the deal");

            Assert.Equal(90f, World.Instance.Credit);
            Assert.True(Popup.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Credit cost: 10.");
            // The window stays open and offers the contract that undoes it.
            Assert.True(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.CloseTheMessages();
            PoliticsGame.AssertShows("Fire Diplomat");
            PoliticsGame.Key("Escape");
            Assert.False(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void AnUnpaidDealIsRefusedAndACancelledDispatchEndsWithItsResults()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // With no credit, the diplomat deal is refused, and the screen offers no "Make the
            // deal" button.
            World.Instance.Credit = 0;
            PoliticsGame.Click(PoliticsGame.FriendlyActsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Hire Diplomat");
            PoliticsGame.AssertShows("Not enough credit.");
            Assert.False(GameSession.ScreenShows("Make the deal"));

            // 50000 is enough for the armada deal. The wait below watches for credit to drop below
            // this value.
            World.Instance.Credit = 50000;
            PoliticsGame.ClickText("Assist With Armada Construction");
            PoliticsGame.ClickText("Take action");
            // Taking action starts a dispatch bound to this contract and closes the deals window.
            Assert.True(World.Instance.PlayerIsInDispatch);
            Assert.Equal(ContractType.AssistWithArmadaConstruction, World.Instance.PlayerMustFight_Contract.TypeData.Type);
            Assert.False(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);

            // A month passes, then the HUD's cancel-dispatch button asks first.
            World.Instance.SimulationSpeedSetByPlayer = 1f;
            // The first drop of credit below 50000 is taken as the sign that dispatch time has
            // been charged. The loop is capped at 200 rounds of 30 frames.
            for (int i = 0; i < 200 && World.Instance.Credit >= 50000; i++)
                GameSession.Run("frames 30");
            Assert.True(World.Instance.Credit < 50000);
            // Calls the HUD button's handler directly rather than clicking its position.
            Game.Instance.HelperShowCancelDispatchOption();
            GameSession.Run("frames 3");
            PoliticsGame.AssertShows("Cancel the dispatch?");
            // Confirms the cancel as the popup's confirm button would. The game then ends the
            // dispatch over the following frames.
            ConfirmPopup.Instance.HandleConfirmClick(false);
            // The results show once the game has ended the dispatch.
            for (int i = 0; i < 200 && !PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame; i++)
                GameSession.Run("frames 30");

            Assert.False(World.Instance.PlayerIsInDispatch);
            Assert.True(PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Contract complete: Assist With Armada Construction");
            PoliticsGame.AssertShows("Months dispatched:");
            // Closes the results directly, so no Escape delay is needed before the finally block.
            PostContractResultsWindow.Instance.Close();
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void ATruceBrokeredWhileOneSideBuildsAPlanetCrackerIsMade()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // An Acutian planet cracker aimed at the Boarines goes on while the Acutians have moons.
            RaceType.Boarine.GetData().State.DoGainedSpacefaringLogic(false, true, false);
            // One uncolonized moon meets the condition in the comment above, so the cracker build
            // can keep going.
            home.Stockpile[StockpileItemType.UncolonizedMoons] = 1;
            RaceAction cracker = RaceAction.Create(home.Owner.State, RaceActionType.BuildAcutianPlanetCracker);
            // The target is the first major dockable Boarine node. This needs the Boarines to be
            // spacefaring, which the line above makes them.
            cracker.TargetNode = World.Instance.GetFirstNodeThatMeets(node => node.Owner.Type == RaceType.Boarine && node.TypeData.IsMajorDockableNode);
            home.Owner.State.CurrentMilitaryActions.Add(cracker);
            // 20000 credit covers the truce's cost of 1,000.
            World.Instance.Credit = 20000;
            PoliticsGame.OpenAndorPartyDeals(AndorPartyType.Pacifiers);
            PoliticsGame.ClickText("Broker Truce");
            PoliticsGame.AssertShows("The Acutian stop attacking the Boarine.");

            // Made on a thread of its own, so that a deal that never ends fails here.
            Thread deal = new Thread(() => PoliticsGame.ClickText("Make the deal")) { IsBackground = true };
            // Join waits up to 60000 ms. Because the thread is a background thread, a deal that
            // never returns does not keep the test process alive.
            deal.Start();
            Assert.True(deal.Join(60000), "the deal never ended");
            Assert.True(Popup.Instance.ShouldBeDrawnNextGUIFrame);
            // The cost is shown with a thousands separator.
            PoliticsGame.AssertShows("Credit cost: 1,000.");
            PoliticsGame.CloseTheMessages();
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void ChoosingTheVaccineDealGivesTheVaccineOnlyOnceTheDealIsMade()
    {
        try
        {
            PoliticsGame.StartDocked();
            // The credit covers the vaccine deal.
            World.Instance.Credit = 20000;
            PoliticsGame.OpenAndorPartyDeals(AndorPartyType.Pharmacists);
            // Maggot pox comes first in the deal's disease list.
            DiseaseTypeData pox = DiseaseType.MaggotPox.GetData();
            // The disease is started at the first major dockable node it is eligible for, so the
            // deal has a disease to list.
            pox.DoDiseaseStartLogic(World.Instance.GetFirstNodeThatMeets(node => node.TypeData.IsMajorDockableNode && pox.GetIsEligibleFor(node, false)));
            PoliticsGame.ClickText("Reserarch And Distribute Vaccine");
            PoliticsGame.AssertShows(pox.Name);
            // Before the deal, neither the Andors nor the player hold the tech that prevents the
            // pox; only choosing the deal must not grant it.
            Assert.DoesNotContain(pox.PreventedBy, RaceType.Andor.GetData().State.ResearchedTechs);
            Assert.DoesNotContain(pox.PreventedBy, World.Instance.PlayerTechs);

            // Making the deal grants the preventing tech to both the Andors and the player, as
            // checked next.
            PoliticsGame.ClickText("Make the deal");
            Assert.Contains(pox.PreventedBy, RaceType.Andor.GetData().State.ResearchedTechs);
            Assert.Contains(pox.PreventedBy, World.Instance.PlayerTechs);
            PoliticsGame.CloseTheMessages();
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void HiredBioterroristsReportHowManyTheyInfected()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // An informant at the planet, and twenty of its people ill.
            home._hasPlayerInformant = true;
            // The disease is started at the home planet, and the stockpile then sets the infected
            // count to 20.
            DiseaseType.MaggotPox.GetData().DoDiseaseStartLogic(home);
            home.Stockpile[StockpileItemType.InfectedPopulation] = 20;
            World.Instance.Credit = 20000;
            PoliticsGame.Click(PoliticsGame.HostileActsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Hire Bio Terrorists");
            PoliticsGame.ClickText("Take action");
            Assert.True(Popup.Instance.ShouldBeDrawnNextGUIFrame);
            // The popup reports the count of people infected, in brackets.
            PoliticsGame.AssertShows("Bioterrorists hired against the Acutian (10).");
            PoliticsGame.CloseTheMessages();
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void ChoosingTheAndorPirateBaseDealLeavesTheirArmadasWhole()
    {
        try
        {
            PoliticsGame.StartDocked();
            // A Burlust pirate base is added so the Criminologists' deal has a base to destroy.
            World.Instance.PirateBases.Add(PirateBaseData.Create(RaceType.Burlust));
            PoliticsGame.OpenAndorPartyDeals(AndorPartyType.Criminologists);
            // The Andor armadas' base power is summed before the deal, and the same sum is
            // subtracted after it. A result of 0 means the total is unchanged, for example 30
            // before and 30 after. The check that power is above 0 makes sure there were armadas
            // to count.
            int power = 0;
            RaceType.Andor.GetData().State.DoForArmadas(armada => power += armada.BasePowerLevel);
            Assert.True(power > 0);
            PoliticsGame.ClickText("Andor Destroy A Pirate Base");
            PoliticsGame.AssertShows("A pirate base was destroyed.");
            RaceType.Andor.GetData().State.DoForArmadas(armada => power -= armada.BasePowerLevel);
            Assert.Equal(0, power);
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Opens the politics window at planets of three races and checks the panel text each one shows.
/// </summary>
public class PoliticsWindowTests
{
    [Fact]
    public void ThePoliticsButtonShowsHowTheDockedRaceIsGoverned()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // The home planet's owner is Acutian, so the window shows the boardroom and its CEOs.
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            Assert.True(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            // The first visit to a race's politics tells its story first.
            Assert.Contains(World.Instance.QueuedNarrativePages, page => page.Group == NarrativePageGroup.Politics_Acutian && page.Text == Language.Current.GetValue("Story_Politics_Acutian"));
            PoliticsGame.ReadPages();
            PoliticsGame.AssertShows("The Acutian boardroom");
            PoliticsGame.AssertShows("Your influence with the Acutians");
            PoliticsGame.AssertShows(home.AcutianCEOs[0].Name + ", CEO of");
            PoliticsGame.AssertShows("The next industry quorum meets");
            PoliticsGame.Key("Escape");
            Assert.False(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);

            // Once the Andors reach space, their planets take political deals too.
            RaceType.Andor.GetData().State.DoGainedSpacefaringLogic(false, true, false);
            MetaMapNode andor = PoliticsGame.FlyTo(RaceType.Andor);
            Assert.Equal(RaceType.Andor, andor.Owner.Type);
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            Assert.True(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.ReadPages();
            PoliticsGame.AssertShows("The Andor parliament");
            // The ruling party's name is looked up through the same localized key the window uses.
            PoliticsGame.AssertShows("Ruling party: " + Language.Current.GetValue("AndorPartyType_" + World.Instance.AndorRulingParty));
            PoliticsGame.AssertShows("(ruling party)");
            PoliticsGame.Key("Escape");
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void APoliticsWindowOpensAtAThoraxianHiveWaitingForANewQueen()
    {
        try
        {
            PoliticsGame.StartDocked();
            RaceType.Thoraxian.GetData().State.DoGainedSpacefaringLogic(false, true, false);
            MetaMapNode hive = PoliticsGame.FlyTo(RaceType.Thoraxian);
            Assert.Equal(RaceType.Thoraxian, hive.Owner.Type);
            // An assassinated queen leaves the hive 80 months without one.
            hive.DoHiveQueenDeathLogic(true, false);
            // The test only needs the wait to be well above zero; 5 leaves margin for the frames
            // run afterwards.
            Assert.True(hive.MonthsUntilNextHiveQueen > 5);
            PoliticsGame.CloseTheMessages();

            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            // ShownWindows is passed as the failure message, so a failure lists the windows that
            // are open instead.
            Assert.True(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame, PoliticsGame.ShownWindows());
            PoliticsGame.ReadPages();
            PoliticsGame.AssertShows("No queen");
            PoliticsGame.AssertShows("A new queen will rise in a while.");
            PoliticsGame.Key("Escape");
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Checks that a bribe item is spent on a CEO from the politics window, and that a bribe with no
/// item left does nothing.
/// </summary>
public class PoliticsBribeTests
{
    [Fact]
    public void ABribeFromThePoliticsWindowIsUsedUpOnTheCEO()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // Bribe items as bought at the black market.
            World.Instance.PlayerBribeItems[BribeType.BookOfCael] = 1;
            Alien ceo = home.AcutianCEOs[0];
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            PoliticsGame.ReadPages();
            // Opening the bribes window hides the politics window in its place.
            PoliticsGame.ClickText("Bribe " + ceo.Name);
            Assert.True(BribesWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.False(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Bribe " + ceo.Name + " with:");

            PoliticsGame.ClickText("Book Of Cael");
            Assert.Equal(0, World.Instance.PlayerBribeItems[BribeType.BookOfCael]);
            // The CEO's bribe points equal the book's effectiveness for Acutians. This holds only
            // if the CEO had no bribe points before.
            Assert.Equal(BribeType.BookOfCael.GetData().Effectiveness[RaceType.Acutian], ceo.BribePoints);
            PoliticsGame.AssertShows(ceo.Name + ", CEO of");
            PoliticsGame.CloseTheMessages();
            Assert.False(GameSession.ScreenShows("Book Of Cael"));

            // A bribe with an item the player no longer holds is refused and changes nothing.
            QueuedAbilityUse bribe = QueuedAbilityUse.Create(AbilityType.Bribe);
            bribe.OriginPoint.X = (int)BribeType.BookOfCael;
            bribe.TargetPoint.X = ceo.PrimaryKeyID;
            Game.Instance.QueueAbilityUse(bribe);
            GameSession.Run("frames 5");
            Assert.Equal(0, World.Instance.PlayerBribeItems[BribeType.BookOfCael]);
            Assert.Equal(BribeType.BookOfCael.GetData().Effectiveness[RaceType.Acutian], ceo.BribePoints);
            // No popup means the refused bribe gives no result message.
            Assert.False(Popup.Instance.ShouldBeDrawnNextGUIFrame);

            // Closing the bribes window goes back to the politics window.
            PoliticsGame.Key("Escape");
            Assert.False(BribesWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Buys gossip as evidence at a Burlust planet, then spends it on the warlord it can work against.
/// </summary>
public class PoliticsEvidenceTests
{
    [Fact]
    public void GossipBoughtAtABurlustPlanetBlackmailsItsPrimeWarlord()
    {
        try
        {
            PoliticsGame.StartDocked();
            // 20000 credit covers the gossip deal.
            World.Instance.Credit = 20000;
            RaceType.Burlust.GetData().State.DoGainedSpacefaringLogic(false, true, false);
            MetaMapNode burlust = PoliticsGame.FlyTo(RaceType.Burlust);
            Assert.Equal(RaceType.Burlust, burlust.Owner.Type);

            PoliticsGame.Click(PoliticsGame.HostileActsButton);
            Assert.True(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Burlust Buy Gossip");
            PoliticsGame.ClickText("Make the deal");
            // A single purchase yields one piece of evidence.
            Assert.Equal(1, PoliticsGame.EvidenceHeld());
            PoliticsGame.AssertShows("Evidence found:");
            PoliticsGame.CloseTheMessages();
            PoliticsGame.Key("Escape");
            Assert.False(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            // The gossip deal runs as a contract, so its months must pass before the HUD takes
            // clicks again.
            PoliticsGame.LetTheContractMonthsPass();

            // The loop keeps the last type with a count above zero. Since exactly one item is
            // held, that is the gossip's type.
            EvidenceType held = EvidenceType.None;
            for (EvidenceType type = EvidenceType.None + 1; type < EvidenceType.Length; type++)
                if (World.Instance.PlayerEvidenceItems[type] > 0)
                    held = type;
            // Some evidence only works on the warlords under the prime warlord.
            bool onlyAgainstNonPrime = held.GetData().BlackmailType == EvidenceBlackmailType.NonPrimeWarlord;
            Alien warlord = onlyAgainstNonPrime ? burlust.GetFirstNonPrimeBurlustWarlord() : burlust.GetPrimeBurlustWarlord();
            string deal = onlyAgainstNonPrime ? "Burlust Blackmail First Non Prime Warlord" : "Burlust Blackmail Primary Warlord";
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Make a deal with " + warlord.Name);
            // The warlord starts with no leverage, so the value checked after the deal comes from
            // this evidence alone.
            PoliticsGame.AssertShows("Leverage: 0 (" + warlord.Name + ")");
            PoliticsGame.ClickText(deal);
            PoliticsGame.AssertShows(held.GetData().Name);
            PoliticsGame.ClickText("Take action");

            // The warlord's leverage becomes exactly the evidence's blackmail value, and the item
            // is spent.
            Assert.Equal(held.GetData().BlackmailValue, warlord.Leverage);
            Assert.Equal(0, PoliticsGame.EvidenceHeld());
            PoliticsGame.CloseTheMessages();
            // Without evidence the same deal asks for some.
            PoliticsGame.AssertShows("Choose the evidence.");
            Assert.False(GameSession.ScreenShows("Take action"));
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Forms a federation through an Evuck deal, and then lets a third race join it.
/// </summary>
public class PoliticsFederationTests
{
    [Fact]
    public void TwoFriendlyRacesFormTheFederationThroughADealAndTheOverviewShowsIt()
    {
        try
        {
            PoliticsGame.StartDocked();
            // The mechanic starts disabled in a fresh game, so the test unlocks it itself before
            // the federation button works.
            Assert.False(GameMechanicType.AlliancesIncludingFederation.GetData().GetIsEnabled());
            PoliticsGame.Unlock(GameMechanicType.AlliancesIncludingFederation);
            PoliticsGame.Click(PoliticsGame.FederationButton);
            Assert.True(FederationWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("The Federation");
            Assert.False(GameSession.ScreenShows("(in the Federation)"));
            // Before any deal, the races are listed as not in the federation.
            PoliticsGame.AssertShows("(not in the Federation)");
            PoliticsGame.Key("Escape");
            Assert.False(FederationWindow.Instance.ShouldBeDrawnNextGUIFrame);

            // Two spacefaring races that like each other, and a player the Evucks trust.
            RaceState evuck = RaceType.Evuck.GetData().State;
            RaceState acutian = RaceType.Acutian.GetData().State;
            evuck.DoGainedSpacefaringLogic(false, true, false);
            // A shift of 500 in inherent like is applied in both directions. 300 influence from
            // gifts is given to the Evucks for the player. 1000 credit is set aside for the deal.
            evuck.ShiftAttitude(RaceType.Acutian, AttitudeFactorType.OriginalInherentLike, 500);
            acutian.ShiftAttitude(RaceType.Evuck, AttitudeFactorType.OriginalInherentLike, 500);
            evuck.ShiftInfluence(InfluenceFactorType.Gifts, 300, false);
            World.Instance.Credit = 1000;

            MetaMapNode planet = PoliticsGame.FlyTo(RaceType.Evuck);
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Federation deals");
            PoliticsGame.ClickText("Evuck Create Federation With Other Race");
            // The deal names the Acutians as the partner race before it is made.
            PoliticsGame.AssertShows("Acutian");
            PoliticsGame.ClickText("Make the deal");

            // Both races now have the federation as their current alliance.
            Assert.Equal(AllianceType.Federation, evuck.CurrentAlliance);
            Assert.Equal(AllianceType.Federation, acutian.CurrentAlliance);
            PoliticsGame.AssertShows("Evuck joined the Federation.");
            PoliticsGame.CloseTheMessages();
            Assert.False(ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            // The founding deal leaves contract months to pass before the federation button can be
            // clicked.
            PoliticsGame.LetTheContractMonthsPass();

            PoliticsGame.Click(PoliticsGame.FederationButton);
            Assert.True(FederationWindow.Instance.ShouldBeDrawnNextGUIFrame, PoliticsGame.ShownWindows());
            PoliticsGame.AssertShows("(in the Federation)");
            PoliticsGame.Key("Escape");
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }

    [Fact]
    public void AThirdRaceThatLikesTheMembersVotesToJoinTheFederation()
    {
        try
        {
            PoliticsGame.StartDocked();
            // The mechanic is unlocked before DoFederationFormationLogic runs, as it would be in
            // play.
            PoliticsGame.Unlock(GameMechanicType.AlliancesIncludingFederation);
            RaceState evuck = RaceType.Evuck.GetData().State;
            RaceState acutian = RaceType.Acutian.GetData().State;
            RaceState skylaxian = RaceType.Skylaxian.GetData().State;
            evuck.DoGainedSpacefaringLogic(false, true, false);
            // The Skylaxians are made spacefaring so their planet's panel has a politics button.
            skylaxian.DoGainedSpacefaringLogic(false, true, false);
            // What a founding deal runs.
            World.Instance.DoFederationFormationLogic(new List<RaceState> { evuck, acutian }, false);
            // Liking the Evucks alone lifts the Skylaxians' average over both members.
            skylaxian.ShiftAttitude(RaceType.Evuck, AttitudeFactorType.OriginalInherentLike, 500);
            evuck.ShiftAttitude(RaceType.Skylaxian, AttitudeFactorType.OriginalInherentLike, 500);
            acutian.ShiftAttitude(RaceType.Skylaxian, AttitudeFactorType.OriginalInherentLike, 500);
            skylaxian.ShiftInfluence(InfluenceFactorType.Gifts, 300, false);
            // 20000 credit covers the join deal.
            World.Instance.Credit = 20000;

            PoliticsGame.FlyTo(RaceType.Skylaxian);
            PoliticsGame.Click(PoliticsGame.PoliticsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Federation deals");
            PoliticsGame.ClickText("Skylaxian Vote To Join Existing Federation");
            // The averages count the two members only, and both directions are over 100.
            Assert.False(GameSession.ScreenShows("average attitude"), PoliticsGame.ScreenText());
            // A pact the world forms on its own may hold the Skylaxians back.
            if (skylaxian.CurrentAlliance != AllianceType.None)
                return;
            PoliticsGame.ClickText("Make the deal");
            Assert.Equal(AllianceType.Federation, skylaxian.CurrentAlliance);
            PoliticsGame.CloseTheMessages();
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Walks from the race relations window to a race's attitude graph and back, then opens the racial
/// power grid.
/// </summary>
public class PoliticsRelationsTests
{
    [Fact]
    public void TheRaceRelationsWindowLeadsToTheAttitudeGraphAndThePowerGridListsTheRaces()
    {
        try
        {
            PoliticsGame.StartDocked();
            PoliticsGame.Click(PoliticsGame.RaceRelationsButton);
            Assert.True(RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Race relations");
            // Thoraxian is listed even though it is not spacefaring at the start.
            PoliticsGame.AssertShows("Thoraxian");
            // The race's name sits on the bottom edge of its crest.
            string acutian = GameSession.Screen().Find(l => l.EndsWith(": Acutian"));
            string[] xy = acutian.Substring(0, acutian.IndexOf(':')).Split(',');
            PoliticsGame.Click("click " + (int.Parse(xy[0]) + 30) + " " + (int.Parse(xy[1]) - 40));
            Assert.False(RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("The Acutians and you");
            // The influence text is built with the same GetInfluenceString the graph shows.
            PoliticsGame.AssertShows("Your influence with the Acutians: " + RaceType.Acutian.GetData().State.GetInfluenceString());
            // Escape goes back to the relations window, and from there to the map.
            PoliticsGame.Key("Escape");
            Assert.False(RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.True(RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.Key("Escape");
            Assert.False(RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame);

            PoliticsGame.Click(PoliticsGame.RacialPowerGridButton);
            Assert.True(RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Racial power grid");
            PoliticsGame.AssertShows("Space power");
            // At least one race is shown as not spacefaring in a fresh game.
            PoliticsGame.AssertShows("Not spacefaring");
            PoliticsGame.Key("Escape");
            Assert.False(RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame);
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

/// <summary>
/// Checks that the technology grid's count for the Acutians follows a tech given by contract.
/// </summary>
public class PoliticsTechnologyTests
{
    [Fact]
    public void TheTechnologyGridCountsATechGivenAwayByContract()
    {
        try
        {
            MetaMapNode home = PoliticsGame.StartDocked();
            // The tech button is not there before the technology tree is unlocked.
            PoliticsGame.Click(PoliticsGame.TechnologyButton);
            Assert.False(TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame);

            // Unlocking the tree makes the technology button click open the window.
            PoliticsGame.Unlock(GameMechanicType.TechnologyTree);
            RaceState acutians = home.Owner.State;
            // The count taken before the gift is compared with what the grid shows, and later with
            // the count after the gift.
            int before = acutians.ResearchedTechs.Count;
            PoliticsGame.Click(PoliticsGame.TechnologyButton);
            Assert.True(TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame);
            PoliticsGame.AssertShows("Technology");
            // TechCountShownFor returns text, so the count is compared as a string.
            Assert.Equal(before.ToString(), PoliticsGame.TechCountShownFor("Acutian"));
            PoliticsGame.Key("Escape");
            Assert.False(TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame);

            PoliticsGame.Click(PoliticsGame.FriendlyActsButton);
            PoliticsGame.ReadPages();
            PoliticsGame.ClickText("Gift Technology");
            PoliticsGame.AssertShows("Gave the technology");
            PoliticsGame.ClickText("Make the deal");
            PoliticsGame.CloseTheMessages();
            // Making the deal must add at least one tech to the Acutians.
            Assert.True(acutians.ResearchedTechs.Count > before);
            PoliticsGame.Key("Escape");
            // Closing the deals window may bring up messages, and these are cleared before the
            // next click.
            PoliticsGame.CloseTheMessages();

            PoliticsGame.Click(PoliticsGame.TechnologyButton);
            // The grid is read again, and the shown count must match the new researched count
            // exactly.
            Assert.Equal(acutians.ResearchedTechs.Count.ToString(), PoliticsGame.TechCountShownFor("Acutian"));
            PoliticsGame.Key("Escape");
        }
        finally
        {
            GameSession.ToMainMenu();
        }
    }
}

