/*
 * Checks three core pieces: a seeded generator repeats its draws and can return its inclusive
 * upper bound, fixed-point numbers keep their fraction through arithmetic, and a debug line
 * reaches both the log file and the screen.
 */
using System.IO;
using Xunit;

public class CoreTests
{
    [Fact]
    public void TheGeneratorRepeatsItsSequenceForASeedAndReachesItsInclusiveBound()
    {
        MersenneTwister first = new MersenneTwister(42);
        MersenneTwister second = new MersenneTwister(7);
        // Reseeding a generator built with another seed must give the same draws as one built with
        // 42.
        second.ReinitializeWithSeed(42);
        bool sawUpperBound = false;
        // Over 200 draws from three values, never drawing 3 is very unlikely, so this shows the
        // bound is inclusive.
        for (int i = 0; i < 200; i++)
        {
            int value = first.NextWithInclusiveUpperBound(1, 3);
            Assert.Equal(value, second.NextWithInclusiveUpperBound(1, 3));
            Assert.InRange(value, 1, 3);
            sawUpperBound |= value == 3;
        }
        Assert.True(sawUpperBound);
    }

    [Fact]
    public void FixedPointNumbersKeepTheirFractionThroughArithmetic()
    {
        FInt oneAndAHalf = FInt.FromParts(1, 500);
        Assert.Equal(3, (oneAndAHalf * (FInt)2).IntValue);
        // Halving 1.5 gives 0.75, compared to three decimal places.
        Assert.Equal(0.75, (oneAndAHalf / (FInt)2).ToDoubleNonSim(), 3);
        Assert.True(oneAndAHalf - (FInt)1 < (FInt)1);
    }

    [Fact]
    public void ADisplayedDebugLineLandsInTheLogFileAndTheMessageLog()
    {
        GameSession.ToMainMenu();
        ZenmevelDebugging.ZenmevelDebugLogSingleLine("Core test line 4711");
        string log = File.ReadAllText(Configuration.GetLocalApplicationDataFolder() + "ZenmevelDebugLog.txt");
        Assert.Contains("Core test line 4711", log);
        // The log file is read with no frames run; the message log shows the line only once frames
        // are drawn.
        GameSession.Run("frames 2");
        Assert.True(GameSession.ScreenShows("Core test line 4711"), string.Join("\n", GameSession.Screen()));
    }
}
