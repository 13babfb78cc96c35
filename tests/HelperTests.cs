using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : TestBase
{
    // J24: a batch of picks from the shuffle bag gives each value equally often in each full bag.
    [Fact]
    public void PseudoRandomGeneratorPicksEachValueEquallyOftenPerBag()
    {
        StandIn.Load("Menu");
        var generator = new GameObject("Generator").AddComponent<PseudoRandomGenerator>();
        generator.values = new[] { 1, 2, 3, 4 };
        generator.occuranceOfValuesInSeedList = 2;
        generator.numberOfCalls = 20;
        generator.pickRandom = true;
        StandIn.Step();

        Assert.False(generator.pickRandom);
        Assert.Equal(20, generator.pickedValues.Count);
        foreach (var bag in generator.pickedValues.Take(16).Select((v, i) => (v, i)).GroupBy(x => x.i / 8))
            Assert.All(generator.values, v => Assert.Equal(2, bag.Count(x => x.v == v)));
        Assert.Equal(4, generator.availableValues.Count);
    }
}
