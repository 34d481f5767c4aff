/*
 * Builds a three-symbol reel by hand and checks that one roll stops on the requested symbol ids.
 * It also checks that the element pools hold the same total before and after the roll, and that no
 * extra RollElement objects appear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RollTests
{
    static Roll Reel()
    {
        // Game.Menu runs before any reel object is created.
        Game.Menu();
        Roll roll = new GameObject("Reel").AddComponent<Roll>();
        roll._RollElementPrefabs = new RollElement[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject symbol = new GameObject("Symbol" + i);
            symbol.AddComponent<MeshFilter>();
            MyDynamicFont label = symbol.AddComponent<MyDynamicFont>();
            label._Font = new Font();
            // Each prefab's RollElement points at the font label on the same object, and
            // Host.Prefab registers the whole symbol object as a prefab.
            roll._RollElementPrefabs[i] = symbol.AddComponent<RollElement>();
            roll._RollElementPrefabs[i]._TextDisplay = label;
            Host.Prefab(symbol);
        }
        // A linear curve from (0,0) to (1,1).
        roll._RollCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        roll.Initialize(new[] { new KeyValuePair<int, int>(10, 3), new KeyValuePair<int, int>(20, 2), new KeyValuePair<int, int>(50, 1) });
        return roll;
    }

    [Fact]
    public void ARollLandsOnTheGivenSymbolsWithRowsTakenFromThePools()
    {
        Roll roll = Reel();
        List<Queue<RollElement>> pools = (List<Queue<RollElement>>)Game.Field(roll, "_ElementPool");
        // Fifteen minus five, so the pools hold ten elements in total before rolling.
        Assert.Equal(3 * 5 - 5, pools.Sum(pool => pool.Count));
        roll.StartCoroutine(roll.RollSequence(new[] { 2, 0, 1 }));
        Assert.True(roll.Rolling);
        // RunUntil returns false if the reel is still rolling when the limit of 14 is reached.
        Assert.True(Game.RunUntil(() => !roll.Rolling, 14));
        Assert.Equal(new[] { 2, 0, 1 }, roll.GetCurrentElements(3).Select(e => e.Id).ToArray());
        // The pools hold the same ten afterwards, and only five RollElement objects exist in the
        // scene, so rows displaced by the roll must go back into the pools.
        Assert.Equal(3 * 5 - 5, pools.Sum(pool => pool.Count));
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType(typeof(RollElement)).Length);
    }
}
