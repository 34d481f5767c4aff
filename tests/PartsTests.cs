/*
 * Exercises the game's smaller parts one at a time on top of the frame loop: named sounds in the
 * audio manager, the two save classes and their files, the bomb refill timer, translation lookup,
 * the text mesh builder, the bonus round simulation, the vector PID and some behaviours of a drop
 * round. Tests share static game state and one save folder, so each starts from Game.Menu or
 * Game.NewPlayer. Before touching a save file they call Game.WaitForSaves, so a background save
 * cannot write over the file being replaced.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Save files sit directly in persistentDataPath, the folder whose *.sav files NewPlayer
    /// deletes.
    /// </summary>
    static string SaveFile(string name) { return Path.Combine(Application.persistentDataPath, name); }

    [Fact]
    public void AudioManagerPlaysStopsAndMutesSoundsByName()
    {
        Game.Menu();
        AudioManager audio = AudioManager.Instance;
        // The last argument is a percentage: 50 gives the volume of 0.5 asserted below.
        AudioSource explode = audio.PlaySound("explode", 2f, 50);
        Assert.True(explode.isPlaying);
        Assert.Equal(2f, explode.pitch);
        Assert.Equal(0.5f, explode.volume);
        // Twelve semitones up is 1.05946 to the 12th power, about 2, which is one octave; the test
        // demands exactly that product.
        Assert.Equal(Mathf.Pow(1.05946f, 12), audio.PlaySoundWithSemitoneOffset("hit1", 12).pitch);
        AudioSource thruster = audio.PlaySoundLoop("thruster");
        Assert.True(thruster.loop);

        audio.MuteSound("thruster");
        Assert.True(thruster.mute);
        audio.UnmuteSound("thruster");
        Assert.False(thruster.mute);
        // Stopping clears isPlaying at once. After one more frame the stopped source compares
        // equal to null.
        audio.StopSound("explode");
        Assert.False(explode.isPlaying);
        Host.Frame(1f / 60f);
        Assert.True(explode == null);

        // A delayed sound has no source after one frame, and one with the pickup clip appears once
        // "wait 0.5" has advanced time.
        audio.PlaySoundWithDelay("pickup", 0.5f);
        Host.Frame(1f / 60f);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), s => ((AudioSource)s).clip.name == "pickup");
        Game.Do("wait 0.5");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), s => ((AudioSource)s).clip.name == "pickup");

        // Looping sources go too: thruster was looped and compares equal to null after the next
        // frame.
        audio.StopAllSounds();
        Host.Frame(1f / 60f);
        Assert.True(thruster == null);

        // An unknown name prints an error and returns null instead of throwing.
        AudioSource missing = null;
        Assert.Contains("Error: Invalid audio name: nothing", Game.Log(() => missing = audio.PlaySound("nothing")));
        Assert.Null(missing);
    }

    /// <summary>A folder in the save file's place: it can be neither read nor written.</summary>
    static void WithUnwritableSave(string name, Action action)
    {
        // Waiting first keeps a pending save from recreating the file after the delete. A
        // directory under the same name then makes every open of that path fail.
        Game.WaitForSaves();
        File.Delete(SaveFile(name));
        Directory.CreateDirectory(SaveFile(name));
        try
        {
            action();
        }
        finally
        {
            // Waiting again lets any save the action started end before the directory is removed.
            Game.WaitForSaves();
            Directory.Delete(SaveFile(name));
        }
    }

    [Fact]
    public void SaveDataSavesLoadsAndResetsOnAMissingForeignOrUnwritableFile()
    {
        Game.NewPlayer();
        SaveData.LoadSettings();
        // A new player's loaded defaults are -1 for a high score and 100 bombs.
        Assert.Equal(-1, SaveData.DropHighScore);
        Assert.Equal(100, SaveData.Bombs);

        SaveData.DropHighScore = 1234;
        SaveData.CheckpointHighScore = 600;
        SaveData.Bombs = 40;
        SaveData.BombRegenerationLevel = 3;
        SaveData.JuggleHighScore = 500;
        SaveData.SaveSettings();
        // Saving also writes this PlayerPrefs value, which is 50 with these settings.
        Assert.Equal(50, PlayerPrefs.GetInt("BRIBEBEX_BB_DROP_MULTIPLIER"));
        // The values are changed before loading, so the assertions below prove they came back from
        // the file.
        SaveData.DropHighScore = 0;
        SaveData.Bombs = 0;
        SaveData.BombRegenerationLevel = 1;
        SaveData.LoadSettings();
        Assert.Equal(1234, SaveData.DropHighScore);
        Assert.Equal(600, SaveData.CheckpointHighScore);
        Assert.Equal(40, SaveData.Bombs);
        Assert.Equal(3, SaveData.BombRegenerationLevel);
        Assert.Equal(500, SaveData.JuggleHighScore);

        // A SaveData2 file copied over sav01.sav is a file of the wrong kind, and loading it
        // resets the values to their defaults.
        SaveData2.Hash = new Hashtable();
        SaveData2.SaveSettings();
        Game.WaitForSaves();
        File.Copy(SaveFile("sav02.sav"), SaveFile("sav01.sav"), true);
        SaveData.LoadSettings();
        Assert.Equal(-1, SaveData.DropHighScore);
        Assert.Equal(100, SaveData.Bombs);
        Assert.Equal(-1, SaveData.JuggleHighScore);

        // A non-default score is set first, so the -1 afterwards shows that the unreadable path
        // reset it.
        SaveData.DropHighScore = 1234;
        WithUnwritableSave("sav01.sav", SaveData.LoadSettings);
        Assert.Equal(-1, SaveData.DropHighScore);
    }

    [Fact]
    public void SpendingBelowTheMostBombsStartsTheRefillTimerOnce()
    {
        Game.NewPlayer();
        SaveData.LoadSettings();
        SaveData.Bombs = 99;
        DateTime refill = SaveData.NextTimeTillBombs;
        // The deadline lands just under MinutesPerRefill from now; the 0.1-minute slack covers the
        // time between setting and reading.
        Assert.InRange((refill - DateTime.Now).TotalMinutes, StaticData.MinutesPerRefill - 0.1, StaticData.MinutesPerRefill);
        // A second spend while the timer runs keeps the first deadline.
        SaveData.Bombs = 98;
        Assert.Equal(refill, SaveData.NextTimeTillBombs);
        // Refilling to MaxBombs moves the deadline to now or earlier.
        SaveData.Bombs = StaticData.MaxBombs;
        Assert.True(SaveData.NextTimeTillBombs <= DateTime.Now);
    }

    [Fact]
    public void SaveData2SavesLoadsAndResetsOnAMissingForeignOrUnwritableFile()
    {
        Game.NewPlayer();
        SaveData2.LoadSettings();
        Assert.Empty(SaveData2.Hash);

        // A fixed spin time lets the reload be compared exactly.
        DateTime spin = new DateTime(2030, 1, 2, 3, 4, 5);
        SaveData2.NextTimeTillSpin = spin;
        // The values are mixed, an int and an int array, to show that both survive the file.
        SaveData2.Hash = new Hashtable { { "spins", 3 }, { "table", new[] { 1, 2 } } };
        SaveData2.SaveSettings();
        // Hash is set to null so the checks below prove LoadSettings replaced it.
        SaveData2.Hash = null;
        SaveData2.LoadSettings();
        Assert.Equal(spin, SaveData2.NextTimeTillSpin);
        Assert.Equal(3, SaveData2.Hash["spins"]);
        Assert.Equal(new[] { 1, 2 }, (int[])SaveData2.Hash["table"]);

        Game.WaitForSaves();
        // Text that is not a save gives an empty table when loaded.
        File.WriteAllText(SaveFile("sav02.sav"), "not a save");
        SaveData2.LoadSettings();
        Assert.Empty(SaveData2.Hash);

        // Set to null again, so Assert.Empty shows the failed load still built an empty table.
        SaveData2.Hash = null;
        WithUnwritableSave("sav02.sav", SaveData2.LoadSettings);
        Assert.Empty(SaveData2.Hash);
    }

    [Fact]
    public void TranslatorGivesTheTextOrTheKeyItDoesNotKnow()
    {
        Assert.Equal("HEALTH DEPLETED", Translator.GetTranslation("#health_depleted"));
        Assert.Equal("#unknown", Translator.GetTranslation("#unknown"));
    }

    /// <summary>
    /// Each label starts from a fresh menu and gets its mesh on the next frame. The Font gives
    /// every printable ASCII character a box 0.5 wide and 1 high.
    /// </summary>
    static MyDynamicFont Label(string text, TextAlignment alignment, TextAnchor anchor)
    {
        Game.Menu();
        GameObject go = new GameObject("Label");
        go.AddComponent<MeshFilter>();
        MyDynamicFont font = go.AddComponent<MyDynamicFont>();
        font._Font = new Font();
        font._Text = text;
        font._Alignment = alignment;
        font._Anchor = anchor;
        Host.Frame(1f / 60f);
        return font;
    }

    [Fact]
    public void MyDynamicFontBuildsAQuadPerCharacterWithItsOutlineAndLines()
    {
        // '§' is not printable ASCII, yet it still takes a quad, coloured clear, and it moves C
        // one unit down to a new line.
        MyDynamicFont font = Label("AB§C", TextAlignment.Left, TextAnchor.UpperLeft);
        Mesh mesh = font.GetComponent<MeshFilter>().mesh;
        // Each character has its 4 corners plus 4 vertices per outline step, and the outline
        // vertices start at index 4.
        int perCharacter = 4 + 4 * font._OutlineDetail;
        Assert.Equal(4 * perCharacter, mesh.vertices.Length);
        Assert.Equal(0f, mesh.vertices[0].x, 3);
        // B starts 0.5 to the right, the width the Font gives each glyph.
        Assert.Equal(0.5f, mesh.vertices[perCharacter].x, 3);
        Assert.Equal(-1f, mesh.vertices[3 * perCharacter].y - mesh.vertices[0].y, 3);
        Vector3 outline = mesh.vertices[4] - mesh.vertices[0];
        Assert.Equal(font._OutlineWidth, Mathf.Sqrt(outline.x * outline.x + outline.y * outline.y), 3);
        Assert.Equal(Color.clear, mesh.colors[2 * perCharacter]);
        Assert.Equal(font._TextColor, mesh.colors[0]);
        Assert.Equal(font._OutlineColor, mesh.colors[4]);

        // Centred, "AB" is 1 unit wide, so its left edge is at -0.5.
        font = Label("AB", TextAlignment.Center, TextAnchor.UpperCenter);
        Assert.Equal(-0.5f, font.GetComponent<MeshFilter>().mesh.vertices[0].x, 3);

        // Eight '§' give 17 quads and eight line breaks, so the last digit is 8 units below the
        // first.
        font = Label("1§2§3§4§5§6§7§8§9", TextAlignment.Left, TextAnchor.UpperLeft);
        mesh = font.GetComponent<MeshFilter>().mesh;
        Assert.Equal(17 * perCharacter, mesh.vertices.Length);
        Assert.Equal(-8f, mesh.vertices[16 * perCharacter].y - mesh.vertices[0].y, 3);
    }

    [Fact]
    public void TheBonusRoundSimulationLogsItsAveragesEvery1000Rounds()
    {
        Game.Menu();
        new GameObject("Simulation").AddComponent<TestBonusRound>();
        string log = Game.Log(() => Host.Frame(1f / 60f));
        // Splitting on the three labels leaves just the averaged numbers, in order.
        string[] parts = log.Trim().Split(new[] { "credits: ", ", mysterys: ", ", spins: " }, StringSplitOptions.RemoveEmptyEntries);
        Assert.InRange(float.Parse(parts[0]), 16f, 21.5f);
        Assert.InRange(float.Parse(parts[1]), 5f, 7.5f);
        Assert.InRange(float.Parse(parts[2]), 13.5f, 16.5f);
    }

    [Fact]
    public void VectorPidAddsItsProportionalIntegralAndDerivativeParts()
    {
        VectorPid pid = new VectorPid(2, 1, 0.5f);
        // With gains 2, 1 and 0.5, an error of 1 over 0.5 s gives 2 + 1·0.5 + 0.5·(1−0)/0.5 = 2 +
        // 0.5 + 1 = 3.5. The previous error starts at 0.
        Assert.Equal(new Vector3(3.5f, 0, 0), pid.Update(new Vector3(1, 0, 0), 0.5f));
        // The integral grows to 0.75, so 1 + 0.75 + 0.5·(0.5−1)/0.5 = 1 + 0.75 − 0.5 = 1.25.
        Assert.Equal(new Vector3(1.25f, 0, 0), pid.Update(new Vector3(0.5f, 0, 0), 0.5f));
    }

    [Fact]
    public void TheRoundsSmallBehavioursDoTheirOneThing()
    {
        BombManager m = Game.Round("DropButton");
        Camera gui = GameObject.Find("GUICamera").GetComponent<Camera>();
        // This is the world point 10 units in front of the GUI camera at 90% of the screen's width
        // and height; NumBombs must sit exactly there.
        Vector3 corner = gui.ScreenToWorldPoint(new Vector3(0.9f * Screen.width, 0.9f * Screen.height, 10));
        Assert.Equal(corner, GameObject.Find("NumBombs").transform.position);
        Assert.Equal(1000, m._GridPlane.renderer.material.renderQueue);

        Pickup pickup = (Pickup)UnityEngine.Object.Instantiate(m._CheckpointPrefab);
        Game.Do("wait 1");
        // After a second the pickup's forward axis is at right angles to world forward, to two
        // decimals.
        Assert.Equal(0f, Vector3.Dot(pickup.transform.rotation * Vector3.forward, Vector3.forward), 2);

        // Escape brings up PostGame, whose panel mesh has 16 vertices with edges at ±0.3.
        Game.Do("key escape");
        Host.Frame(1f / 60f);
        Vector3[] panel = GameObject.Find("PostGame").GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(16, panel.Length);
        Assert.Equal(-0.3f, panel[1].x, 3);
        Assert.Equal(0.3f, panel[4].y, 3);
    }
}
