using System.Linq;
using UnityEngine;
using Xunit;

public class IslandTests
{
    [Fact]
    public void AnimalsLiveOnTheIslandOneSecondAfterTheGameStarts()
    {
        Game.Launch(1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Animal"));
        Engine.Run(1.1f);
        var animals = GameObject.FindGameObjectsWithTag("Animal").GroupBy(a => a.name.Replace("GreyWolf", "Wolf")).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(1, animals["Bear(Clone)"]);
        Assert.Equal(7, animals["Boar(Clone)"]);
        Assert.Equal(5, animals["Rabbit(Clone)"]);
        Assert.Equal(5, animals["Stag(Clone)"]);
        Assert.Equal(2, animals["Wolf(Clone)"]);
        Bounds island = Game.Find("Island").GetComponent<Collider>().bounds;
        Assert.All(GameObject.FindGameObjectsWithTag("Animal"), a => Assert.Equal(island.max.y, a.transform.position.y));
    }
}
