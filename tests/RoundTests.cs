/*
 * Plays rounds of each mode through the Game helper and checks what the player sees and what is
 * saved. Game.Round starts a mode by its menu button name and returns the round's BombManager.
 * Game.Do sends scripted commands such as taps at screen points, clicks on named buttons, key
 * presses and waits. Game.Text, Game.Shown and Game.Log read back labels, visibility and printed
 * output, while Field and SetField read and write private fields by name. PlayerPrefs keys and
 * SaveData show which results outlive the round.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    static Vector3 Torso(BombManager m) { return m._CamFollow.position; }

    /// <summary>Spends the round's bombs, sends the ragdoll 1200 m down and waits for the result screen.</summary>
    static BombManager EndDropRound()
    {
        BombManager m = Game.Round("DropButton");
        // Ten taps spend the drop round's whole allotment of 10 before the ragdoll is moved.
        for (int i = 0; i < 10; i++)
        {
            Game.Do("tap 640 500");
        }
        Game.MoveRagdoll(m, new Vector3(0, -1200, 0));
        Assert.True(Game.RunUntil(() => Game.Shown("PostGame"), 60));
        return m;
    }

    [Theory]
    [InlineData("DropButton", "HOW LOW CAN YOU GO?§TAP SCREEN TO BLAST", "10/10")]
    [InlineData("ClimbButton", "HOW HIGH CAN YOU FLY?§TAP SCREEN TO BLAST", "100/100")]
    public void ARoundStartsWithItsObjectiveCounterAndWorld(string mode, string objective, string counter)
    {
        Game.Round(mode, false);
        Assert.Equal(objective, Game.Text("Objective"));
        Assert.Equal(counter, Game.Text("NumBombs"));
        Assert.True(Game.Shown("BonusBombs"));
        // The round builds 25 sectors, and every sector except the one at (0,0) holds at least one
        // cube or cylinder.
        SectorObject[] sectors = Object.FindObjectsOfType(typeof(SectorObject)).Cast<SectorObject>().ToArray();
        Assert.Equal(25, sectors.Length);
        Assert.All(sectors.Where(s => s.Pos != new Point2(0, 0)), s => Assert.NotEmpty(s.Cubes.Concat(s.Cylinders)));
    }

    [Fact]
    public void BonusBombsCostCoinsAndTooFewCoinsOpenTheGetMoreCoinsPanel()
    {
        Game.Round("DropButton", false);
        // Bonus2 raises the drop allotment from 10 to 12, leaves a balance of @10000, and closes
        // the bonus panel.
        Game.Do("click Bonus2Button");
        Assert.Equal("12/12", Game.Text("NumBombs"));
        Assert.Equal("@10000", Game.Text("Coins"));
        Assert.False(Game.Shown("BonusBombs"));

        Game.Round("DropButton", false);
        // The balance is set directly to 5000, which Bonus1 refuses. The coin panel opens, the
        // bonus panel stays, and the balance is unchanged.
        PlayerPrefs.SetInt("BRIBEBEX_BB_COINS_COUNTER", 5000);
        Game.Do("click Bonus1Button");
        Assert.True(Game.Shown("GetMoreCoins"));
        Assert.True(Game.Shown("BonusBombs"));
        Assert.Equal(5000, PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER"));
    }

    [Fact]
    public void ATapBelowTheRagdollBlastsItUpAndCountsABomb()
    {
        BombManager m = Game.Round("DropButton");
        Game.Do("tap 640 250");
        Assert.Equal("9/10", Game.Text("NumBombs"));
        GameObject bomb = GameObject.Find("Bomb(Clone)");
        // The bomb's renderer is hidden at once, and the explosion emits 50 particles.
        Assert.False(bomb.renderer.enabled);
        Assert.Equal(50, GameObject.Find("ExplosionParticle2").GetComponent<ParticleSystem>().particleCount);

        // After 0.9 s the torso is above 5, the bomb has grown to scale 30 and is almost
        // transparent. After 0.2 s more it is destroyed, which the == null check detects because
        // Unity objects compare equal to null once destroyed.
        Game.Do("wait 0.9");
        Assert.True(Torso(m).y > 5);
        Assert.Equal(30f, bomb.transform.localScale.x, 0.01f);
        Assert.True(bomb.renderer.material.GetColor("_Color").a < 0.1f);
        Game.Do("wait 0.2");
        Assert.True(bomb == null);
    }

    [Fact]
    public void OutOfBombsAClimbEndsWhenTheRagdollFallsBackForThreeSeconds()
    {
        BombManager m = Game.Round("ClimbButton");
        // With 99 of the 100 climb bombs marked used, the next tap spends the last one.
        Game.SetField(m, "_UsedBombs", 99);
        Game.Do("tap 640 250");
        Assert.Equal("0/100", Game.Text("NumBombs"));
        // A tap with no bombs left spawns no second bomb, so only the first Bomb remains.
        Game.Do("tap 640 250");
        Assert.Single(Object.FindObjectsOfType(typeof(Bomb)));
        Assert.True(Game.RunUntil(() => Game.Shown("PostGame"), 20));
        Assert.Equal("WELL DONE", Game.Text("PostGameTitle"));
    }

    [Fact]
    public void ACheckpointRoundSpendsSavedBombsAndCannotBlastWithoutThem()
    {
        BombManager m = Game.Round("CheckpointButton");
        // A checkpoint round shows a plain count read from SaveData.Bombs, with no slash or
        // allotment.
        Assert.Equal("100", Game.Text("NumBombs"));
        SaveData.Bombs = 1;
        Game.Do("tap 640 250");
        Assert.Equal("0", Game.Text("NumBombs"));
        Game.Do("tap 640 250");
        Assert.Single(Object.FindObjectsOfType(typeof(Bomb)));
        Assert.Equal(0, SaveData.Bombs);
    }

    [Fact]
    public void ShowPrintsTheArrowTowardTheCheckpointOnlyWhileTheRoundHasOne()
    {
        Game.Round("DropButton");
        Assert.DoesNotContain("arrow:", Game.Log(() => Game.Do("show")));

        BombManager m = Game.Round("CheckpointButton");
        // After Trim, Substring(8) drops "arrow: (", which is eight characters, and TrimEnd drops
        // the closing parenthesis. The values split on ", " are parsed with the invariant culture,
        // so the decimal point is '.' in any locale. Only x and y are compared, each within 0.06.
        Vector3 toward = (((Transform)Game.Field(m, "_ArrowTarget")).position - Torso(m)).normalized;
        string line = Game.Log(() => Game.Do("show")).Split('\n').Single(l => l.StartsWith("arrow: "));
        float[] arrow = line.Trim().Substring(8).TrimEnd(')').Split(", ").Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        Assert.Equal(toward.x, arrow[0], 0.06f);
        Assert.Equal(toward.y, arrow[1], 0.06f);
    }

    [Fact]
    public void TheWorldIsTheSameForTheSameSeedAndIsRebuiltAsTheRagdollMoves()
    {
        Game.Round("DropButton", false);
        List<Vector3> first = Object.FindObjectsOfType(typeof(SectorObject)).Cast<SectorObject>()
            .SelectMany(s => s.Cubes.Concat(s.Cylinders)).Select(c => c.transform.position).ToList();
        BombManager m = Game.Round("DropButton");
        List<Vector3> second = Object.FindObjectsOfType(typeof(SectorObject)).Cast<SectorObject>()
            .SelectMany(s => s.Cubes.Concat(s.Cylinders)).Select(c => c.transform.position).ToList();
        // List equality compares position by position, so the two rounds must place every cube and
        // cylinder identically and in the same enumeration order.
        Assert.Equal(first, second);

        // Moving 60 units along x shifts the loaded sectors so that column 3 appears and column -2
        // is dropped.
        Game.MoveRagdoll(m, new Vector3(60, 0, 0));
        Host.Frame(1f / 60f);
        Point2[] places = Object.FindObjectsOfType(typeof(SectorObject)).Cast<SectorObject>().Select(s => s.Pos).ToArray();
        Assert.Contains(new Point2(3, 0), places);
        Assert.DoesNotContain(new Point2(-2, 0), places);
    }

    [Fact]
    public void PickupsDoWhatRegisterPickupSays()
    {
        BombManager m = Game.Round("DropButton");
        Game.Do("tap 640 250");
        // The checkpoint prefab is instantiated as a Pickup, retyped to NOGRAVITY and placed on
        // the torso, so it is collected within 0.1 s.
        Pickup pickup = (Pickup)Object.Instantiate(m._CheckpointPrefab);
        pickup.SetType(PickupType.NOGRAVITY);
        pickup.transform.position = Torso(m);
        Game.Do("wait 0.1");
        Assert.True(pickup == null);
        Assert.Equal(Vector3.zero, Physics.gravity);
        Assert.Equal("NO GRAVITY 15s", Game.Text("Info"));

        m.RegisterPickup(PickupType.DOUBLEGRAVITY);
        // Each pickup replaces the previous effect: double gravity gives -40, and CRAZYBENNY gives
        // -20.
        Assert.Equal(new Vector3(0, -40, 0), Physics.gravity);
        Assert.Equal("DOUBLE GRAVITY 20s", Game.Text("Info"));

        m.RegisterPickup(PickupType.CRAZYBENNY);
        Assert.Equal(new Vector3(0, -20, 0), Physics.gravity);
        Assert.StartsWith("CRAZY BENNY", Game.Text("Info"));

        m.RegisterPickup(PickupType.BENNYBOOST);
        Assert.True(m._BennyBoostParticle.emit);
        Assert.StartsWith("BENNY BOOST", Game.Text("Info"));

        m.RegisterPickup(PickupType.WIND);
        // WIND stops the boost particles, and after 3.1 s gravity has a sideways x component.
        Assert.False(m._BennyBoostParticle.emit);
        Game.Do("wait 3.1");
        Assert.NotEqual(0f, Physics.gravity.x);
        Assert.True(m._WindParticle.emit);

        m.RegisterPickup(PickupType.BLASTFRENZY);
        Assert.Equal("FREE", Game.Text("NumBombs"));
        Game.Do("tap 640 250");
        // One bomb was used by the tap before any pickup, so _UsedBombs staying at 1 means the tap
        // under BLASTFRENZY cost nothing.
        Assert.Equal(1, (int)Game.Field(m, "_UsedBombs"));

        m.RegisterPickup(PickupType.BENNYCOINS);
        Assert.Equal(35000, PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER"));

        int bombs = SaveData.Bombs;
        m.RegisterPickup(PickupType.CHECKPOINT);
        // CHECKPOINT adds 10 saved bombs, and the arrow appears within 5 s.
        Assert.Equal(bombs + 10, SaveData.Bombs);
        Assert.True(Game.RunUntil(() => Game.Shown("Arrow"), 5));
    }

    [Fact]
    public void Every500MetresPaysCoinsAndRaisesTheMultiplierAndClimbKeepsItsBestHeight()
    {
        BombManager m = Game.Round("DropButton");
        Game.MoveRagdoll(m, new Vector3(0, -510, 0));
        Host.Frame(1f / 60f);
        // After passing 510 m down the test expects a balance of 30100 and a drop multiplier of
        // 25. The "+ @100" banner appears only after a short wait.
        Assert.Equal(30100, PlayerPrefs.GetInt("BRIBEBEX_BB_COINS_COUNTER"));
        Assert.Equal(25, PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER"));
        Game.Do("wait 0.1");
        Assert.Equal("+ @100", Game.Text("HeightRewardText"));

        m = Game.Round("ClimbButton");
        Game.MoveRagdoll(m, new Vector3(0, 600, 0));
        Host.Frame(1f / 60f);
        Game.MoveRagdoll(m, new Vector3(0, -500, 0));
        Host.Frame(1f / 60f);
        // Rising 600 and falling back 500 still shows 600m, because the climb counter keeps the
        // best height reached.
        Assert.Equal("600m", Game.Text("Height"));
        Assert.Equal(25, PlayerPrefs.GetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER"));
    }

    /// <summary>
    /// Gives every body part a straight-down velocity of 60 so that it hits what lies below.
    /// </summary>
    static void ThrowDown(BombManager m)
    {
        foreach (BodyPart part in m._BodyParts)
        {
            part.rigidbody.velocity = new Vector3(0, -60, 0);
        }
    }

    [Fact]
    public void HardHitsBleedSoundAndDamageAndAnEmptyHealthBarEndsACheckpointRound()
    {
        BombManager m = Game.Round("CheckpointButton");
        Game.Do("tap 640 250");
        GameObject block = GameObject.CreatePrimitive(PrimitiveType.Cube);
        block.transform.localScale = new Vector3(20, 1, 20);
        // A 20×1×20 block is placed 4 units under the torso for the thrown ragdoll to strike.
        block.transform.position = Torso(m) + new Vector3(0, -4, 0);
        ThrowDown(m);
        Material bar = m._HealthBar.renderer.material;
        // A slider strictly between 0 and 1 within one second means the hit cost health without
        // emptying the bar.
        Assert.True(Game.RunUntil(() => bar.GetFloat("_XSlider") > 0 && bar.GetFloat("_XSlider") < 1, 1));
        Assert.True(GameObject.Find("Blood(Clone)").GetComponent<ParticleEmitter>().particleCount > 0);
        Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)), s => ((AudioSource)s).clip != null && ((AudioSource)s).clip.name.StartsWith("hit"));

        // With health set to 0.5, the second throw empties the bar to 0 and ends the round as
        // HEALTH DEPLETED within 5 s.
        Game.SetField(m, "_Health", 0.5f);
        Game.MoveRagdoll(m, new Vector3(0, 2, 0));
        ThrowDown(m);
        Assert.True(Game.RunUntil(() => Game.Shown("PostGame"), 5));
        Assert.Equal("HEALTH DEPLETED", Game.Text("PostGameTitle"));
        Assert.Equal(0f, bar.GetFloat("_XSlider"));
    }

    [Fact]
    public void TheResultScreenShowsTheMetresAndANewHighScoreThatIsSaved()
    {
        string log = null;
        BombManager m = null;
        // The log covers the whole round, so the score submission printed at the end can be
        // checked.
        log = Game.Log(() => m = EndDropRound());
        // The torso sits below the start, so its absolute y truncated to an int gives the metres
        // shown, at least the 1200 it was moved.
        int metres = (int)Mathf.Abs(Torso(m).y);
        Assert.True(metres >= 1200);
        Assert.Equal(metres + " METERS§§NEW HIGHSCORE!", Game.Text("PostGameInfo"));
        Assert.Equal("WELL DONE", Game.Text("PostGameTitle"));
        Assert.StartsWith("NEW @-MULTIPLIER: x1.", Game.Text("NewMultiplier"));
        // The submitted score is the same truncated metre value, sent under the id given.
        Assert.Contains("Social: score " + metres + " on CgkImJTOjZQREAIQAQ", log);

        // Once the result screen is up, a tap spends no bomb and escape leaves the screen open.
        Game.Do("tap 640 250");
        Game.Do("key escape");
        Assert.Equal("0/10", Game.Text("NumBombs"));
        Assert.True(Game.Shown("PostGame"));
        // Overwriting the in-memory score before LoadSettings proves the value comes back from
        // saved storage.
        SaveData.DropHighScore = -1;
        SaveData.LoadSettings();
        Assert.Equal(metres, SaveData.DropHighScore);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        BombManager m = Game.Round("DropButton");
        Game.Do("key escape");
        // The pause screen reuses PostGame but hides the share button, and a tap while paused
        // spends no bomb.
        Assert.True(Game.Shown("PostGame"));
        Assert.False(Game.Shown("ShareButton"));
        Game.Do("tap 640 250");
        Assert.Equal("10/10", Game.Text("NumBombs"));
        Game.Do("wait 1");
        // Time slows toward a stop while paused and returns to near normal about 2 s after
        // resuming.
        Assert.True(Time.timeScale < 0.2f);

        Game.Do("key escape");
        Assert.False(Game.Shown("PostGame"));
        Game.Do("wait 2");
        Assert.True(Time.timeScale > 0.9f);
    }

    [Fact]
    public void RetrySpendsTheModesBombsOrShowsNoMoreBombsAndMenuHidesTheBanner()
    {
        Game.Round("DropButton");
        Game.Do("key escape");
        Game.Do("click RetryButton");
        // Retrying a drop round takes its 10 bombs from the saved total, leaving 90.
        Assert.Equal(90, SaveData.Bombs);
        Game.Do("wait 0.1");
        Assert.True(Game.Shown("BonusBombs"));

        Game.Do("click StartButton");
        // With only 5 saved bombs, fewer than the 10 a drop round takes, retry shows NoMoreBombs
        // and stays in level 1.
        SaveData.Bombs = 5;
        Game.Do("key escape");
        Game.Do("click RetryButton");
        Assert.True(Game.Shown("NoMoreBombs"));
        Assert.Equal(1, Application.loadedLevel);

        string log = Game.Log(() => Game.Do("click MenuButton"));
        // The menu button hides the banner at once, and level 0 with its menu page loads after a
        // short wait.
        Assert.Contains("Ads: banner hidden", log);
        Game.Do("wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Game.Shown("MenuPage"));
    }

    [Fact]
    public void ShareOpensTheFeedWithTheEscapedScore()
    {
        BombManager m = EndDropRound();
        int metres = (int)Mathf.Abs(Torso(m).y);
        string log = Game.Log(() => Game.Do("click ShareButton"));
        Assert.Contains("Analytics: screen BB - FB SHARE SCORE", log);
        // The feed URL carries the store link percent-encoded. The description uses form encoding,
        // with + for spaces and %3A and %21 for the colon and exclamation mark.
        Assert.Contains("OpenURL: http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=https%3A%2F%2Fplay.google.com", log);
        Assert.Contains("&description=New+Highscore%3A+" + metres + "+metres%21&", log);
    }

    [Fact]
    public void AchievementsAreReportedOnlyWhenSignedIn()
    {
        BombManager m = Game.Round("DropButton");
        Assert.True(MainMenu.SOCIAL_CONNECTED);
        string log = Game.Log(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                m.RegisterPickup(PickupType.BENNYCOINS);
            }
        });
        // Three BENNYCOINS pickups while signed in report the given achievement at 100.
        Assert.Contains("Social: achievement CgkImJTOjZQREAIQGw at 100", log);

        // With the static flag cleared, a further pickup prints nothing prefixed "Social:".
        MainMenu.SOCIAL_CONNECTED = false;
        log = Game.Log(() => m.RegisterPickup(PickupType.BENNYCOINS));
        Assert.DoesNotContain("Social:", log);
    }

    [Fact]
    public void TheCameraFollowsAndHighSpeedSlowsTimeAndRaisesTheWind()
    {
        BombManager m = Game.Round("DropButton");
        Game.MoveRagdoll(m, new Vector3(0, -30, 0));
        Game.Do("wait 2");
        // After 2 s of following, the camera sits within 0.1 of the torso plus _CamOffset.
        Assert.True(Vector3.Distance(m._GameCamera.transform.position, Torso(m) + m._CamOffset) < 0.1f);

        Game.Do("tap 640 500");
        Game.MoveRagdoll(m, new Vector3(0, 0, 100));
        foreach (BodyPart part in m._BodyParts)
        {
            part.rigidbody.velocity = new Vector3(0, -150, 0);
        }
        // A downward speed of 150 turns on the high-speed particles, slows time below 0.8 and
        // raises the wind volume above 0.5.
        Game.Do("wait 1.5");
        Assert.True(m._HighSpeedParticle.emit);
        Assert.True(Time.timeScale < 0.8f);
        Assert.True(m._WindSource.volume > 0.5f);
    }

    [Fact]
    public void ATimeRoundCountsDownAndEndsWhenTimeIsUp()
    {
        Game.Round("TimeButton");
        Assert.Equal("60s", Game.Text("NumBombs"));
        Game.Do("wait 3");
        Assert.Equal("57s", Game.Text("NumBombs"));
        // 3 s plus 58 s is 61 s, past the 60 s limit, so the round has ended.
        Game.Do("wait 58");
        Assert.Equal("TIME UP", Game.Text("PostGameInfo"));
        Assert.Equal("GAME OVER", Game.Text("PostGameTitle"));
    }

    [Fact]
    public void ATimeRoundIsWonAtTheCheckpointInTime()
    {
        BombManager m = Game.Round("TimeButton");
        Game.Do("tap 640 250");
        // The pickup lying 1000 units from the origin, within 1, is taken to be the round's
        // checkpoint.
        Pickup checkpoint = Object.FindObjectsOfType(typeof(Pickup)).Cast<Pickup>()
            .Single(p => Mathf.Abs(Vector3.Distance(p.transform.position, Vector3.zero) - 1000) < 1);
        Game.MoveRagdoll(m, checkpoint.transform.position - Torso(m));
        Game.Do("wait 0.1");
        Assert.Equal("WELL DONE", Game.Text("PostGameTitle"));
        Assert.Equal("+20 BOMBS", Game.Text("PostGameInfo"));
        // Reaching it ends the round as a win worth 20 bombs, leaving 120 saved.
        Assert.Equal(120, SaveData.Bombs);
    }
}
