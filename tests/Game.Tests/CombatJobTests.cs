using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays a battle as the player does: the first battle of a fresh game, its story pages and
/// explanation popups, and its turns through the combat keys.
/// </summary>
public static class CombatJobPlayer
{
    /// <summary>
    /// A fresh game from the main menu (quick start), through its story pages and explanations,
    /// up to the first turn of the first battle.
    /// </summary>
    public static CombatEncounter StartFirstBattle()
    {
        GameSession.ToMainMenu();
        GameSession.NewGame();
        Settle();
        Assert.NotNull(World.Instance.CurrentCombat);
        return World.Instance.CurrentCombat;
    }

    /// <summary>
    /// Ends a running scene, clicks through story pages and confirms popups, then waits out the
    /// half second in which the game still holds input back after a popup closes.
    /// </summary>
    public static void Settle()
    {
        for (int i = 0; i < 100 && (Cutscene.CurrentScene != null || NarrativeSceneHandler.GetIsActive() || Popup.Instance.ShouldBeDrawnNextGUIFrame); i++)
        {
            if (Cutscene.CurrentScene != null)
                GameSession.Run("key Escape");
            else if (NarrativeSceneHandler.GetIsActive())
                NarrativeWindow.Instance.DoOKButtonClickBehavior();
            else
            {
                GameSession.Run("key Return", "frames 3");
                // Return goes to a focused control first; the OK button itself always answers.
                if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
                    Popup.Instance.HandleOKClick(false);
            }
            GameSession.Run("frames 3");
        }
        for (int i = 0; i < 100 && ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame(); i++)
        {
            Thread.Sleep(20);
            GameSession.Run("frames 1");
        }
    }

    /// <summary>
    /// Presses a key (with frames between presses, as a hand would) until the condition holds.
    /// </summary>
    public static void PressUntil(string key, Func<bool> done)
    {
        for (int i = 0; i < 10 && !done(); i++)
        {
            if (i > 0)
                Thread.Sleep(50); // a press right after a window opened is held back for a moment
            GameSession.Run("key " + key, "frames 3");
            Settle();
        }
        Assert.True(done(), "pressing " + key + " had no effect");
    }

    /// <summary>
    /// One turn: the key picks the attack mode (movement stays put), the same key again starts
    /// the turn, which then plays out.
    /// </summary>
    public static void PlayTurn(CombatEncounter combat, string key)
    {
        int turn = combat.CurrentTurn;
        PressUntil(key, () => combat.NextTurn_HasSetMovement || combat.CurrentTurn != turn);
        PressUntil(key, () => combat.CurrentTurn != turn);
        PlayTurnOut(combat);
    }

    /// <summary>
    /// Lets the started turn play out (2.5 s of game time), confirming what pops up on the way.
    /// </summary>
    public static void PlayTurnOut(CombatEncounter combat)
    {
        for (int i = 0; i < 600 && combat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0
            && combat.GetCombatConclusion() == ContractConclusionType.NotConcluded; i++)
        {
            GameSession.Run("frames 1");
            if (Popup.Instance.ShouldBeDrawnNextGUIFrame || NarrativeSceneHandler.GetIsActive())
                Settle();
        }
        Settle();
    }

    public static List<Ship> HostileShipsAlive(CombatEncounter combat)
    {
        List<Ship> ships = new List<Ship>();
        combat.GetPlayerSide().DoForShipsThatAreHostileToMe(delegate (Ship ship)
        {
            if (ship.GetCurrentHullStrength() > 0)
                ships.Add(ship);
        });
        return ships;
    }

    /// <summary>
    /// Escape on a concluded battle ends it (EndCombat), as the End Combat button does.
    /// </summary>
    public static void EndCombat()
    {
        PressUntil("Escape", () => World.Instance.CurrentCombat == null);
        GameSession.Run("frames 3");
    }
}

public class CombatJobFightTests
{
    [Fact]
    public void FirstBattleSeedsSeveralShipTypesThatMoveFightAndEnd()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        Assert.Equal(ScenarioType.FirstEncounter, combat.Scenario);
        Assert.True(GameSession.ScreenShows("Turn 1"), string.Join("\n", GameSession.Screen()));
        Contract contract = combat.RelatedContract;

        HashSet<ShipType> types = new HashSet<ShipType>();
        Dictionary<Ship, Vector2> startedAt = new Dictionary<Ship, Vector2>();
        combat.DoForShips(delegate (Ship ship)
        {
            startedAt[ship] = ship.WorldLocation;
            // The space is centred on Configuration.CombatCenter; nothing is placed off the map.
            Assert.True(ship.WorldLocation.x > 10000 && ship.WorldLocation.y > 10000, ship.Design.TypeData.Type + " at " + ship.WorldLocation);
        });
        bool moved = false;
        for (int turn = 0; turn < 40 && combat.GetCombatConclusion() == ContractConclusionType.NotConcluded; turn++)
        {
            CombatJobPlayer.PlayTurn(combat, "F");
            combat.DoForShips(delegate (Ship ship)
            {
                types.Add(ship.Design.TypeData.Type);
                if (startedAt.ContainsKey(ship) && Vector2.Distance(ship.WorldLocation, startedAt[ship]) > 200)
                    moved = true;
            });
        }

        Assert.True(types.Count >= 5, "ship types seen: " + string.Join(", ", types));
        Assert.Contains(World.Instance.HomeFleet.ShipType, types);
        Assert.True(moved, "no ship moved");
        Assert.True(combat.Stats_KillsByPlayerSide + combat.Stats_PlayerHullDamageTaken + combat.Stats_PlayerShieldDamageTaken > 0, "nobody was hit");
        Assert.NotEqual(ContractConclusionType.NotConcluded, combat.GetCombatConclusion());
        Assert.True(GameSession.ScreenShows("End the combat."), string.Join("\n", GameSession.Screen()));

        CombatJobPlayer.EndCombat();
        Assert.Null(World.Instance.PlayerMustFight_Contract);
        Assert.DoesNotContain(contract, contract.ParentNode.Contracts);
        Assert.True(GameSession.ScreenShows("Contract complete: First Battle"), string.Join("\n", GameSession.Screen()));
        GameSession.ToMainMenu();
    }

    [Fact]
    public void AHitBeyondTheShieldsTakesTheRestFromTheHull()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        Ship target = CombatJobPlayer.HostileShipsAlive(combat).Find(ship => ship.GetCurrentShieldStrength() > 0 && ship.GetCurrentHullStrength() > 1000
            && !ship.Design.TypeData.ImmuneToAllDamage && !ship.Design.TypeData.NeverRenders && !ship.IsCompletelyHiddenAndDisabled);
        Assert.NotNull(target);
        int shields = target.GetCurrentShieldStrength();
        int hull = target.GetCurrentHullStrength();
        target.TakeDamage(shields + 500, null, null, true, true);
        Assert.Equal(0, target.GetCurrentShieldStrength());
        Assert.Equal(hull - 500, target.GetCurrentHullStrength());
        GameSession.ToMainMenu();
    }
}

public class CombatJobControlTests
{
    [Fact]
    public void CombatKeysSetSpeedWeaponOrdersAndAbilities()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        CombatJobPlayer.PressUntil("RightBracket", () => World.Instance.CombatSpeedRequestedByPlayer > 1f);
        GameSession.Run("frames 2");
        Assert.True(GameSession.ScreenShows("Speed 1.5x"), string.Join("\n", GameSession.Screen()));
        CombatJobPlayer.PressUntil("LeftBracket", () => World.Instance.CombatSpeedRequestedByPlayer == 1f);

        // Tab cycles the flagship's direct-fire weapon; key 1 switches back to the first.
        CombatJobPlayer.PressUntil("Tab", () => World.Instance.HomeFleet.NextDirectFireWeaponIndex == 1);
        CombatJobPlayer.PressUntil("Alpha1", () => World.Instance.HomeFleet.NextDirectFireWeaponIndex == 0);

        // Q skips the movement, then chooses hold fire, then starts the turn.
        int turn = combat.CurrentTurn;
        CombatJobPlayer.PressUntil("Q", () => combat.NextTurn_HasSetMovement);
        CombatJobPlayer.PressUntil("Q", () => combat.NextTurn_PlayerAttackMode == PlayerAttackMode.HoldFire);
        CombatJobPlayer.PressUntil("Q", () => combat.CurrentTurn == turn + 1);
        Assert.Equal(PlayerAttackMode.HoldFire, combat.PlayerCurrentAttackMode);
        CombatJobPlayer.PlayTurnOut(combat);

        // A click on open space orders the flagship there; the turn moves it.
        Vector2 before = combat.PlayerShip.WorldLocation;
        GameSession.Run("click 900 250", "frames 3");
        Assert.True(combat.NextTurn_HasSetMovement);
        Assert.Single(combat.NextTurn_TargetMovementLocations);
        Vector2 target = combat.NextTurn_TargetMovementLocations[0].ToVector2();
        CombatJobPlayer.PlayTurn(combat, "F");
        Vector2 after = combat.PlayerShip.WorldLocation;
        Assert.True(Vector2.Distance(after, target) < Vector2.Distance(before, target) - 30, before + " -> " + after + " towards " + target);

        // Abilities 4 to 9 answer once the player has unlocked special abilities.
        GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
        GameSession.Run("frames 3");
        CombatJobPlayer.Settle();
        int slot = -1;
        for (int i = 3; i < 9 && slot < 0; i++)
        {
            ShipSystem system = combat.PlayerShip.GetNthSpecialAbility(i);
            if (system != null && system.TypeData.Category == ShipSystemCategory.DroneBay && system.GetCanBeFired(null, false) == AbilityUseResultType.Unknown)
                slot = i;
        }
        Assert.True(slot >= 0, "no drone bay ready");
        ShipSystemType drones = combat.PlayerShip.GetNthSpecialAbility(slot).TypeData.Type;
        CombatJobPlayer.PressUntil("Alpha" + (slot + 1), () => combat.Stats_SpecialAbilityUsesByType[drones] > 0);
        GameSession.ToMainMenu();
    }
}

public class CombatJobAutoResolveTests
{
    [Fact]
    public void AutoResolveButtonWinsTheFirstBattleAtOnce()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        int hullBefore = combat.PlayerShip.GetCurrentHullStrength();
        float creditBefore = World.Instance.Credit;
        Assert.NotEmpty(CombatJobPlayer.HostileShipsAlive(combat));

        // The Auto-resolve button sits at the bottom left of the combat HUD.
        GameSession.Run("click 38 697", "frames 3");
        Assert.True(ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Your side wins in"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows("Resolve"));
        ConfirmPopup.Instance.HandleConfirmClick(false);
        GameSession.Run("frames 3");
        CombatJobPlayer.Settle();

        Assert.False(ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.Equal(ContractConclusionType.Won, combat.GetCombatConclusion());
        Assert.Empty(CombatJobPlayer.HostileShipsAlive(combat));
        Assert.InRange(combat.PlayerShip.GetCurrentHullStrength(), 1, hullBefore);
        Assert.True(GameSession.ScreenShows("Victory! End the combat."), string.Join("\n", GameSession.Screen()));
        Contract contract = combat.RelatedContract;

        // Resolved on the first turn, the battle still counts as fought: the contract concludes.
        CombatJobPlayer.EndCombat();
        Assert.DoesNotContain(contract, contract.ParentNode.Contracts);
        Assert.True(GameSession.ScreenShows("Contract complete: First Battle"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows("Auto Resolved."), string.Join("\n", GameSession.Screen()));

        // The resolved rounds pay as a fight by hand does: kills, credit, rescued pilots.
        int credit = Mathf.RoundToInt(World.Instance.Credit - creditBefore);
        Assert.True(combat.Stats_KillsByPlayerSide > 0 && credit > 0, combat.Stats_KillsByPlayerSide + " kills, " + credit + " credit");
        Assert.Equal(combat.CreditGainedInCombat * contract.TypeData.GainCreditHostileStyle, credit);
        Assert.True(GameSession.ScreenShows("Your kills: " + combat.Stats_KillsByPlayerSide.ToString("#,##0")), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows("Credit gained: " + credit + "."), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows("Acutian pilots were rescued."), string.Join("\n", GameSession.Screen()));
        CombatJobPlayer.PressUntil("Escape", () => !PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Credit: " + World.Instance.Credit.ToString("#,##0")), string.Join("\n", GameSession.Screen()));
        GameSession.ToMainMenu();
    }

    [Fact]
    public void AutoResolveIsRefusedWhenYourSideCannotWin()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        // A flagship down to its last point of hull and shield cannot outlast the enemy, and
        // the first battle (kill to the end) offers no withdrawal instead.
        combat.PlayerShip.HullStrengthLost = combat.PlayerShip.GetMaxHullStrength() - 1;
        combat.PlayerShip.ShieldStrengthLost = combat.PlayerShip.GetMaxShieldStrength();
        int hostiles = CombatJobPlayer.HostileShipsAlive(combat).Count;

        GameSession.Run("click 38 697", "frames 3");
        Assert.False(ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(Popup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Cannot auto-resolve"), string.Join("\n", GameSession.Screen()));
        CombatJobPlayer.Settle();

        Assert.Equal(ContractConclusionType.NotConcluded, combat.GetCombatConclusion());
        Assert.Equal(hostiles, CombatJobPlayer.HostileShipsAlive(combat).Count);
        Assert.False(combat.IsPlayerWithdrawing);
        GameSession.ToMainMenu();
    }
}

public class CombatJobQuestTests
{
    /// <summary>
    /// A docked game whose quest banner offers one quest, of the first type from the given one on
    /// that the game can create (the game paused), clicked on the banner.
    /// </summary>
    private static Quest ClickTheBannerOfAQuest(QuestType from, Action<MetaMapNode> setUp = null)
    {
        MetaMapNode home = PoliticsGame.StartDocked();
        if (setUp != null)
            setUp(home);
        Quest quest = null;
        for (QuestType type = from; quest == null && type < QuestType.Length; type++)
            for (int i = 0; quest == null && i < 20; i++)
                quest = Quest.TryToBlindlyCreate(type);
        Assert.NotNull(quest);
        World.Instance.IsSimulationPaused = true;
        World.Instance.CurrentQuests.Clear();
        World.Instance.CurrentQuests.Add(quest);
        GameSession.Run("frames 3");

        // The banner's line at the top of the solar map is where the quest is clicked.
        string line = GameSession.Screen().Find(l => l.Contains(": Quest: " + quest.GetQuestName()));
        Assert.NotNull(line);
        MenuUi.Click(line.Substring(line.IndexOf(": ") + 2));
        return quest;
    }

    [Fact]
    public void AClickOnTheQuestBannerOffersTheQuestAndAcceptingSendsTheFlagshipToItsFight()
    {
        Quest quest = ClickTheBannerOfAQuest(QuestType.FreighterDistressCall);
        Assert.True(TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Accept this quest?"), string.Join("\n", GameSession.Screen()));
        MenuUi.Click("Accept");
        Assert.DoesNotContain(quest, World.Instance.CurrentQuests);
        Assert.Same(quest, World.Instance.PlayerMustFight_Contract.RelatedQuest);
        GameSession.ToMainMenu();
    }

    [Fact]
    public void AWonScientistDefectionNamesEachStolenTechnologyInItsResults()
    {
        // The defection only starts from a client planet whose economy is at -80 or below.
        Quest quest = ClickTheBannerOfAQuest(QuestType.ScientistDefection, home => home.ShiftRCIValue(RCIBarType.Economic, -200f, false));
        Assert.Equal(QuestType.ScientistDefection, quest.Type);
        List<TechType> techsBefore = new List<TechType>(World.Instance.PlayerTechs);
        MenuUi.Click("Accept");
        for (int i = 0; i < 200 && World.Instance.CurrentCombat == null; i++)
            GameSession.Run("frames 5");
        // The battle's explanations open one after another as its first frames render.
        CombatJobPlayer.Settle();
        for (int i = 0; i < 10 && Popup.Instance.ShouldBeDrawnNextGUIFrame; i++)
            CombatJobPlayer.Settle();

        // Won by the Auto-resolve button, the quest's results name each technology the scientist
        // brought, in a sentence.
        GameSession.Run("click 38 697", "frames 3");
        MenuUi.Click("Resolve");
        CombatJobPlayer.Settle();
        CombatJobPlayer.EndCombat();
        Assert.True(PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        List<TechType> stolen = World.Instance.PlayerTechs.FindAll(tech => !techsBefore.Contains(tech));
        Assert.NotEmpty(stolen);
        foreach (TechType tech in stolen)
            Assert.True(GameSession.ScreenShows("A scientist defected with the " + quest.ClientRace.GetData().Name + " technology " + tech.GetData().Name + "."), string.Join("\n", GameSession.Screen()));
        Assert.False(GameSession.ScreenShows("ERROR RESULT"), string.Join("\n", GameSession.Screen()));
        GameSession.ToMainMenu();
    }
}

public class CombatJobArmadaTests
{
    [Fact]
    public void ArmadaManagementStaysBehindTheMissingExpansion()
    {
        GameSession.ToMainMenu();
        // Armada management is the Betrayal game mode's HUD button; that mode needs the
        // expansion, which is not installed here.
        Assert.Equal(ExpansionsStatus.Missing, Game.Instance.GetExpansionStatus(Expansion.BetrayedHope));
        Assert.DoesNotContain(GameModeType.Betrayal_EXP1.GetData(), GameModeTypeData.ValidModeTypes);

        MainMenu.Instance.DoStartNewWorldPopup(true);
        GameSession.Run("frames 3");
        Assert.True(NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.False(GameSession.ScreenShows(Language.Current.GetValue("AdvancedStart_GameMode")), string.Join("\n", GameSession.Screen()));
        GameSession.Run("key Escape", "frames 3");

        CombatJobPlayer.StartFirstBattle();
        Assert.Equal(GameModeType.Standard, World.Instance.GameMode);
        GameSession.ToMainMenu();
    }
}

public class CombatJobFlagshipTests
{
    private static void EndFirstBattleAtOnce(CombatEncounter combat)
    {
        bool canBeDone;
        combat.CalculateAutoResolveResultsNonSim(false, out canBeDone);
        Assert.True(canBeDone);
        CombatJobPlayer.Settle();
        CombatJobPlayer.EndCombat();
        CombatJobPlayer.Settle();
        if (PostContractResultsWindow.Instance.ShouldBeDrawnNextGUIFrame)
            GameSession.Run("key Escape", "frames 3");
        CombatJobPlayer.Settle();
    }

    [Fact]
    public void ShipDetailsCustomizationAndInventoryShowAndChangeTheFlagship()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        GameSession.Run("key I", "frames 3");
        Assert.True(ShipTypeDetailsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.True(GameSession.ScreenShows("Ships in this battle"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(World.Instance.HomeFleet.Design.TypeData.Name.Split(' ')[0]));
        GameSession.Run("key Escape", "frames 3");
        Assert.False(ShipTypeDetailsWindow.Instance.ShouldBeDrawnNextGUIFrame);
        EndFirstBattleAtOnce(combat);

        // Customization (its HUD button shows once special abilities are unlocked): the fourth
        // slot gets another unlocked ability of its kind.
        GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization.GetData().ForceEnableOfGameMechanicIfNotAlreadyEnabled();
        GameSession.Run("frames 3");
        CombatJobPlayer.Settle();
        FlagshipCustomizationWindow.Instance.Show();
        GameSession.Run("frames 3");
        Assert.True(GameSession.ScreenShows("Flagship customization"), string.Join("\n", GameSession.Screen()));
        ZenmevelSingleSelectDropdown<ShipSystemType> slot = FlagshipCustomizationWindow.Instance.SpecialAbilityDropdowns[3];
        ShipSystemType before = World.Instance.HomeFleet.GetNthSpecialAbility(3);
        ShipSystemType other = slot.GetItems().Find(type => type != before);
        Assert.NotEqual(ShipSystemType.None, other);
        slot.SetSelectedItem(other);
        FlagshipCustomizationWindow.Instance.FlagshipCustomizationWindow_OK(false);
        GameSession.Run("frames 3");
        Assert.False(FlagshipCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame);
        Assert.Equal(other, World.Instance.HomeFleet.GetNthSpecialAbility(3));
        Assert.Equal(9, World.Instance.HomeFleet.SpecialAbilities.Count);

        // Inventory lists what the flagship holds, down to the last resource and evidence kinds.
        World.Instance.PlayerResourceCargo[PlanetRawResourceType.Xenotime] = 5;
        World.Instance.PlayerEvidenceItems[EvidenceType.MinorGossip] = 1;
        InventoryWindow.Instance.Show();
        GameSession.Run("frames 3");
        Assert.True(GameSession.ScreenShows("Inventory"), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(PlanetRawResourceType.Xenotime.GetData().Name), string.Join("\n", GameSession.Screen()));
        Assert.True(GameSession.ScreenShows(EvidenceType.MinorGossip.GetData().Name), string.Join("\n", GameSession.Screen()));
        GameSession.Run("key Escape", "frames 3");
        Assert.False(InventoryWindow.Instance.ShouldBeDrawnNextGUIFrame);
        World.Instance.PlayerResourceCargo[PlanetRawResourceType.Xenotime] = 0;
        World.Instance.PlayerEvidenceItems[EvidenceType.MinorGossip] = 0;
        GameSession.ToMainMenu();
    }

    [Fact]
    public void AbilityChangesAreRefusedInCombatAndForTheMissingExpansion()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        int count = World.Instance.HomeFleet.SpecialAbilities.Count;
        Game.Instance.QueueAbilityUse(QueuedAbilityUse.Create(AbilityType.ClearSpecialAbilities));
        GameSession.Run("frames 3");
        Assert.Equal(count, World.Instance.HomeFleet.SpecialAbilities.Count);

        EndFirstBattleAtOnce(combat);
        Assert.Equal(Expansion.BetrayedHope, ShipSystemType.Teleportation.GetData().AssociatedExpansion);
        QueuedAbilityUse add = QueuedAbilityUse.Create(AbilityType.AddSpecialAbility);
        add.IntMagnitude = (int)ShipSystemType.Teleportation;
        Game.Instance.QueueAbilityUse(add);
        GameSession.Run("frames 3");
        Assert.Equal(count, World.Instance.HomeFleet.SpecialAbilities.Count);
        Assert.DoesNotContain(World.Instance.HomeFleet.SpecialAbilities, ability => ability.SystemType == ShipSystemType.Teleportation);
        GameSession.ToMainMenu();
    }
}

public class CombatJobSaveTests
{
    [Fact]
    public void ACombatSavedMidFightLoadsBackWithItsShips()
    {
        CombatEncounter combat = CombatJobPlayer.StartFirstBattle();
        CombatJobPlayer.PlayTurn(combat, "F");
        int turn = combat.CurrentTurn;
        int ships = combat.GetCountOfShipsMatching(ship => true);
        string name = "CombatJobMidFight";
        string file = Configuration.CurrentDirectory + "Save/" + name + ".save";
        SaveGameWindow.Instance.DoSave(name, false, false);
        GameSession.Run("frames 3");
        Assert.True(File.Exists(file));

        GameSession.ToMainMenu();
        MainMenu.Instance.LoadGame(name);
        for (int i = 0; i < 300 && Game.Instance.RunStatus == RunStatus.GameStart; i++)
            GameSession.Run("frames 1");
        // The battle is drawn once its art has loaded.
        for (int i = 0; i < 600 && !GameSession.ScreenShows("Turn " + turn); i++)
            GameSession.Run("frames 1");

        // World.Loading.cs drops a loaded combat with any ship placed below 10000 on either axis.
        CombatEncounter loaded = World.Instance.CurrentCombat;
        Assert.NotNull(loaded);
        Assert.Equal(turn, loaded.CurrentTurn);
        Assert.Equal(ships, loaded.GetCountOfShipsMatching(ship => true));
        Assert.True(GameSession.ScreenShows("Turn " + turn), string.Join("\n", GameSession.Screen()));
        GameSession.ToMainMenu();
        File.Delete(file);
        File.Delete(Path.ChangeExtension(file, ".bak"));
    }
}
