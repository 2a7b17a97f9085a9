using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Xunit.Abstractions;

public class WorldJobExplore
{
    private readonly ITestOutputHelper output;
    public WorldJobExplore(ITestOutputHelper output) { this.output = output; }

    private void Dump(string title)
    {
        output.WriteLine("== " + title);
        foreach (string l in GameSession.Screen()) output.WriteLine(l);
    }
    private static string Serialize()
    {
        ZenmevelSerializationBuffer buffer = new ZenmevelSerializationBuffer();
        World.Instance.SerializeWorldMetadataTo(buffer, false);
        return buffer.ToString();
    }

    [Fact]
    public void Explore()
    {
        GameSession.ToMainMenu();
        MainMenu.Instance.StartGameButton_HandleClick(MetaMapType.Default, CombatDifficultyType.LowerNormal, StrategicDifficultyType.Normal, RaceType.Andor,
            new List<ConductType> { ConductType.ObserverMode }, false, false, 0, SolarMapBackgroundType.Random, GameModeType.Standard);
        GameSession.Run("frames 10");
        Game.Instance.DoSuperFastForwardButtonLogic_SolarMap(true);
        DateTime start = DateTime.Now;
        while (World.Instance.SolarMonths < 60 && (DateTime.Now - start).TotalSeconds < 60)
            GameSession.Run("frames 10");
        output.WriteLine("months " + World.Instance.SolarMonths + " in " + (DateTime.Now - start).TotalSeconds);
        Dump("map");
        string before = Serialize();
        World.Instance.SaveWorldToDisk("WJExplore");
        bool ok = World.Instance.LoadWorldFromDisk("WJExplore");
        output.WriteLine("load: " + ok);
        string after = Serialize();
        File.WriteAllText("/tmp/wj/ser_a.txt", before.Replace(",", "\n"));
        File.WriteAllText("/tmp/wj/ser_b.txt", after.Replace(",", "\n"));
    }
}
