/*
 * Checks the main menu for a new player. Loading level 0 shows the coin label and signs in, and a
 * mode button loads level 1. The purchase buttons report failure and change nothing, and opening a
 * round prints banner messages.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuShowsTheCoinsSignsInAndStartsTheChosenMode()
    {
        // Cleared first, so the later assertion shows that loading the menu itself set the flag.
        MainMenu.SOCIAL_CONNECTED = false;
        Game.Menu();
        Assert.Equal("@30000", Game.Text("MenuCoins"));
        Assert.True(MainMenu.SOCIAL_CONNECTED);
        Game.Do("click ClimbButton");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(GameMode.CLIMB, BombManager.GameMode);
    }

    [Fact]
    public void PurchasesThroughTheUnpaidBillingStandInChangeNothing()
    {
        Game.Menu();
        MainMenu.Instance._GetMoreCoinsContainer.SetActive(true);
        string log = Game.Log(() => Game.Do("click Coins5mButton"));
        Assert.Contains("purchasing product coins_5m result: False", log);
        // The game's own default is passed to GetInt, so a key that is unset or still at 30000
        // passes; only a changed count fails.
        Assert.Equal(30000, PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER", BombManager._DefaultCoins));
        Assert.True(Game.Shown("GetMoreCoins"));

        MainMenu.Instance.ShowNoMoreBombs();
        log = Game.Log(() => Game.Do("click FullVersionButton"));
        Assert.Contains("purchasing unconsumable product full_version result: False", log);
        Assert.False(PlayerPrefs.HasKey("BRIBEBEX_BB_FULL"));

        List<IAPProduct> products;
        CloverPurchases.Instance.RequestProductData(CloverPurchases.SKUS, out products);
        Assert.Empty(products);
    }

    [Fact]
    public void TheRoundShowsTheBanner()
    {
        // Passing false stops before StartButton, so only what opening the mode printed is
        // checked.
        string log = Game.Log(() => Game.Round("DropButton", false));
        Assert.Contains("Ads: banner YOUR_AD_UNIT_ID created at the Bottom", log);
        Assert.Contains("Ads: banner loaded and shown", log);
    }
}
