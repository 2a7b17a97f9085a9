/*
 * Checks that AlphanumComparator orders digit runs by their value, so Ironman_9 sorts before
 * Ironman_10.
 */
using System.Collections.Generic;
using Xunit;

public class SortingTests
{
    [Fact]
    public void SaveNamesSortByTheValueOfTheirNumbers()
    {
        List<string> names = new List<string> { "Ironman_10", "Ironman_9", "Ironman_1", "Alpha" };
        names.Sort(new AlphanumComparator());
        Assert.Equal(new[] { "Alpha", "Ironman_1", "Ironman_9", "Ironman_10" }, names);
    }
}
