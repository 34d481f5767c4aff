/*
 * Checks that code which writes a saved value and code which reads it use the same PlayerPrefs
 * key, and that the SKU list holds the expected ids.
 */
using UnityEngine;
using Xunit;

public class SharedNamesTests
{
    [Fact]
    public void AClimbRewardFollowedByASaveKeepsOneMultiplierUnderOneKey()
    {
        BombManager m = Game.Round("ClimbButton");
        Game.MoveRagdoll(m, new Vector3(0, 1010, 0));
        Host.Frame(1f / 60f);
        // Climbing 1010 m pays the climb multiplier up to 50, written under the key read here.
        Assert.Equal(50, PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER"));
        SaveData.CheckpointHighScore = 1010;
        SaveData.SaveSettings();
        // SaveSettings afterwards keeps the value at 50 and writes nothing under the TMDE-prefixed
        // key.
        Assert.Equal(50, PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER"));
        Assert.False(PlayerPrefs.HasKey("TMDE_BB_CLIMB_MULTIPLIER"));
    }

    [Fact]
    public void TheFullVersionFlagThatAPurchaseSetsIsTheOneBombsReads()
    {
        Game.NewPlayer();
        SaveData.LoadSettings();
        Assert.Equal(100, SaveData.Bombs);
        // Bombs reads 1000 right after the flag is set, without another LoadSettings, so it
        // consults this key on each read.
        PlayerPrefs.SetInt("BRIBEBEX_BB_FULL", 1);
        Assert.Equal(1000, SaveData.Bombs);
    }

    [Fact]
    public void TheSkuListNamesEachCoinPackThatIsCredited()
    {
        // Assert.Equal compares element by element, so the order of the ids matters as well as
        // their names.
        Assert.Equal(new[] { "full_version", "coins_1m", "coins_2m", "coins_5m" }, CloverPurchases.SKUS);
    }
}
