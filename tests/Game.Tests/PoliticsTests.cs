using System;
using System.Collections.Generic;
using Xunit;
using Xunit.Abstractions;

public static class PoliticsGame
{
    /// <summary>
    /// A fresh game on the solar map: the intro pages read, the first battle won through the
    /// auto-resolve the combat HUD offers and left with Escape, popups closed; the flagship is
    /// docked at its home planet.
    /// </summary>
    public static MetaMapNode StartDocked()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        for (int i = 0; i < 100 && World.Instance.QueuedNarrativePages.Count > 0; i++)
        {
            NarrativeWindow.Instance.DoOKButtonClickBehavior();
            GameSession.Run("frames 2");
        }
        if (World.Instance.CurrentCombat != null)
        {
            bool canBeDone;
            World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim(false, out canBeDone);
            for (int i = 0; i < 10 && World.Instance.CurrentCombat != null; i++)
            {
                // The game ignores Escape for 200 ms after a window opens.
                System.Threading.Thread.Sleep(250);
                GameSession.Run("key Escape", "frames 5");
            }
        }
        GameSession.Run("frames 30");
        CloseTheMessages();
        return World.Instance.GetHomeFleetDockedNode();
    }

    /// <summary>
    /// Closes the popups (first-time explanations, results) with Escape, and waits out the half
    /// second the game keeps blocking clicks on the map after a popup.
    /// </summary>
    public static void CloseTheMessages()
    {
        for (int i = 0; i < 20 && Popup.Instance.ShouldBeDrawnNextGUIFrame; i++)
        {
            Popup.Instance.HandleOKClick(false);
            GameSession.Run("frames 3");
        }
        System.Threading.Thread.Sleep(600);
        GameSession.Run("frames 2");
    }

    public static string ScreenText()
    {
        return string.Join("\n", GameSession.Screen());
    }
}

public class PoliticsExplore
{
    private readonly ITestOutputHelper output;
    public PoliticsExplore(ITestOutputHelper output) { this.output = output; }

    void ReadPages()
    {
        for (int i = 0; i < 100 && World.Instance.QueuedNarrativePages.Count > 0; i++)
        {
            NarrativeWindow.Instance.DoOKButtonClickBehavior();
            GameSession.Run("frames 2");
        }
        GameSession.Run("frames 3");
    }

    void Dump()
    {
        string f = System.IO.Path.Combine(GameSession.Folder, "user", "AVVW", "UnhandledErrors.txt");
        if (System.IO.File.Exists(f)) { string[] ls = System.IO.File.ReadAllLines(f); var seen = new HashSet<string>(); for (int i = 0; i + 1 < ls.Length; i++) if (ls[i].Contains("Exception") && !ls[i].Contains("Stack") && seen.Add(ls[i] + ls[i + 1])) output.WriteLine(ls[i] + " | " + ls[i + 1]); }
        f = System.IO.Path.Combine(GameSession.Folder, "user", "AVVW", "LocalizationMissingErrors.txt");
        if (System.IO.File.Exists(f)) { var seen = new SortedSet<string>(); foreach (string l in System.IO.File.ReadAllLines(f)) { int k = l.IndexOf("MISSING LOCALIZATION: "); if (k >= 0) seen.Add(l.Substring(k + 22)); } output.WriteLine("MISSINGKEYS " + string.Join(" ", seen)); }
    }

    void Show(string what)
    {
        output.WriteLine("=== " + what);
        output.WriteLine(PoliticsGame.ScreenText());
    }

    [Fact]
    public void Explore5()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        ReadPages();
        bool ok;
        World.Instance.CurrentCombat.CalculateAutoResolveResultsNonSim(false, out ok);
        for (int i = 0; i < 10 && World.Instance.CurrentCombat != null; i++)
        {
            System.Threading.Thread.Sleep(250);
            GameSession.Run("key Escape", "frames 5");
            output.WriteLine("esc " + i + " combat " + (World.Instance.CurrentCombat != null) + " results " + PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame + " popup " + Popup.Instance.ShouldBeDrawnNextGUIFrame + " credit " + World.Instance.Credit);
        }
        GameSession.Run("frames 5");
        output.WriteLine("results " + PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame + " popup " + Popup.Instance.ShouldBeDrawnNextGUIFrame);
        Show("after combat");
        Dump();
    }

    [Fact]
    public void Explore4()
    {
        MetaMapNode docked = PoliticsGame.StartDocked();
        output.WriteLine("results after first battle " + PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame + " credit " + World.Instance.Credit + " speed " + World.Instance.SimulationSpeedSetByPlayer);
        World.Instance.Credit = 50000;
        GameSession.Run("click 706 594", "frames 5"); ReadPages();
        GameSession.Run("click 300 130", "frames 5");
        Show("dispatch selected");
        GameSession.Run("click 990 680", "frames 5");
        output.WriteLine("dispatch " + World.Instance.PlayerIsInDispatch + " contract " + (World.Instance.PlayerMustFight_Contract == null ? "null" : World.Instance.PlayerMustFight_Contract.TypeData.Type.ToString()) + " window " + ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("after GO");
        ContractsOrPoliticalDealsWindow.Instance.Close(true);
        World.Instance.SimulationSpeedSetByPlayer = 1f;
        GameSession.Run("frames 600");
        output.WriteLine("months " + World.Instance.SolarMonths + " credit " + World.Instance.Credit + " dispatch " + World.Instance.PlayerIsInDispatch);
        Game.Instance.HelperShowCancelDispatchOption();
        GameSession.Run("frames 3");
        Show("cancel confirm");
        output.WriteLine("confirm " + ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame);
        ConfirmPopup.Instance.HandleConfirmClick(false);
        GameSession.Run("frames 5");
        output.WriteLine("cancelled " + (World.Instance.PlayerMustFight_Contract == null ? "null" : World.Instance.PlayerMustFight_Contract.DispatchHasBeenCancelled.ToString()));
        GameSession.Run("frames 600");
        output.WriteLine("months " + World.Instance.SolarMonths + " credit " + World.Instance.Credit + " dispatch " + World.Instance.PlayerIsInDispatch);
        Show("after");
        Dump();
    }

    [Fact]
    public void Explore3()
    {
        MetaMapNode docked = PoliticsGame.StartDocked();
        GameSession.Run("click 404 665", "frames 5"); ReadPages();
        GameSession.Run("mouse 352 480", "frames 2", "click 352 480", "frames 5");
        output.WriteLine("relations " + RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame + " bar " + RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame);
        if (!RaceAttitudeBarGraphWindow.Instance.ShouldBeDrawnNextGUIFrame) { RaceRelationsWindow.Instance.Close(); RaceAttitudeBarGraphWindow.Instance.Show(RaceType.Acutian); GameSession.Run("frames 3"); }
        Show("bar");
        RaceAttitudeBarGraphWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        GameMechanicType.TechnologyTree.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
        GameMechanicType.AlliancesIncludingFederation.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
        GameSession.Run("frames 3"); ReadPages(); PoliticsGame.CloseTheMessages();
        GameSession.Run("click 534 665", "frames 5"); ReadPages();
        output.WriteLine("tech " + TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("tech");
        TechnologyWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        GameSession.Run("click 534 631", "frames 5"); ReadPages();
        output.WriteLine("fed " + FederationWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("fed");
        FederationWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        World.Instance.PlayerBribeItems[BribeType.RoboticPersonalAssistant] = 2;
        for (BribeType b = BribeType.RoboticPersonalAssistant; b < BribeType.Length; b++) World.Instance.PlayerBribeItems[b] = 1;
        PoliticsWindow.Instance.Show(); GameSession.Run("frames 3"); ReadPages();
        Show("politics with bribes");
        Alien ceo = docked.AcutianCEOs[0];
        BribesWindow.Instance.Show(ceo); GameSession.Run("frames 3");
        output.WriteLine("bribes " + BribesWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("bribes");
        Dump();
    }

    [Fact]
    public void Explore2()
    {
        MetaMapNode docked = PoliticsGame.StartDocked();
        output.WriteLine("fed " + GameMechanicType.AlliancesIncludingFederation.GetData().GetIsEnabled() + " tech " + GameMechanicType.TechnologyTree.GetData().GetIsEnabled());
        GameSession.Run("click 274 665", "frames 5"); ReadPages();
        output.WriteLine("grid " + RacialPowerGridWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("grid");
        RacialPowerGridWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        GameSession.Run("click 404 665", "frames 5"); ReadPages();
        output.WriteLine("relations " + RaceRelationsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("relations");
        RaceRelationsWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        GameSession.Run("click 534 665", "frames 5"); ReadPages();
        output.WriteLine("tech " + TechnologyWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("tech");
        TechnologyWindow.Instance.Close(); GameSession.Run("frames 2"); PoliticsGame.CloseTheMessages();
        GameSession.Run("click 534 631", "frames 5"); ReadPages();
        output.WriteLine("fed " + FederationWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Show("fed");
        Dump();
    }

    [Fact]
    public void Explore()
    {
        MetaMapNode docked = PoliticsGame.StartDocked();
        foreach (Contract c in docked.Contracts)
        {
            var r = c.CheckForInvalidatingReasons(c.TypeData.Category);
            output.WriteLine("C " + c.TypeData.Type + " cat " + c.TypeData.Category + " div " + c.TypeData.Division + " noncombat " + c.GetIsNonCombatMission() + " dispatch " + c.TypeData.IsDispatch + " reasons " + string.Join(",", r));
        }
        output.WriteLine("docked " + (docked == null ? "null" : docked.Name + " owner " + docked.Owner.Type + " type " + docked.TypeData.Type + " playerowned " + docked.GetIsPlayerOwned(true)));
        GameSession.Run("click 706 662", "frames 5");
        output.WriteLine("politics " + PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        ReadPages();
        output.WriteLine("politics " + PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        output.WriteLine(PoliticsGame.ScreenText());
        PoliticsWindow.Instance.Close(); GameSession.Run("frames 2");
        PoliticsGame.CloseTheMessages();
        GameSession.Run("click 706 594", "frames 5");
        output.WriteLine("contracts " + ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        ReadPages();
        output.WriteLine("contracts " + ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        output.WriteLine(PoliticsGame.ScreenText());
        output.WriteLine("credit " + World.Instance.Credit);
        World.Instance.Credit = 100;
        GameSession.Run("click 300 50", "frames 5");
        output.WriteLine(PoliticsGame.ScreenText());
        GameSession.Run("click 990 680", "frames 5");
        output.WriteLine("AFTER GO credit " + World.Instance.Credit + " results " + PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame + " contracts " + ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        output.WriteLine(PoliticsGame.ScreenText());
        string f = System.IO.Path.Combine(GameSession.Folder, "user", "AVVW", "UnhandledErrors.txt");
        if (System.IO.File.Exists(f)) { string[] ls = System.IO.File.ReadAllLines(f); var seen = new HashSet<string>(); for (int i = 0; i + 1 < ls.Length; i++) if (ls[i].Contains("Exception") && !ls[i].Contains("Stack") && seen.Add(ls[i] + ls[i + 1])) output.WriteLine(ls[i] + " | " + ls[i + 1]); }
        f = System.IO.Path.Combine(GameSession.Folder, "user", "AVVW", "LocalizationMissingErrors.txt");
        if (System.IO.File.Exists(f)) { var seen = new SortedSet<string>(); foreach (string l in System.IO.File.ReadAllLines(f)) { int k = l.IndexOf("MISSING LOCALIZATION: "); if (k >= 0) seen.Add(l.Substring(k + 22)); } output.WriteLine("MISSINGKEYS " + string.Join(" ", seen)); }
    }
}
