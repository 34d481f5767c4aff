/*
 * Keeps high scores, the bomb count and the next refill time in static fields. It writes them to a
 * binary file under persistentDataPath on a background thread and reads them back. The juggle
 * score and two multipliers derived from the scores go to PlayerPrefs instead. LoadSettings must
 * run before the fields mean anything. _IsSaving makes a new write wait for an earlier one and
 * makes a read wait for a pending write.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Snapshot written to the save file. JuggleHighScore is not part of it.
/// </summary>
[Serializable]
public class SaveDataContainer
{
    public int CheckpointHighScore;
    public int DropHighScore;
    public int TimeHighScore;
    public int Bombs;
    public int BombRegenerationLevel;
    public DateTime NextTimeTillBombs;
    public bool GoogleConnected;
}

public static class SaveData
{
    /// <summary>
    /// -1 means no score has been recorded. ClearSaveData restores these values.
    /// </summary>
    public static int CheckpointHighScore = -1;
    public static int DropHighScore = -1;
    public static int TimeHighScore = -1;
	public static int JuggleHighScore = -1;

	public static bool GoogleConnected = false;

    /// <summary>
    /// Stored count. Reads go through Bombs, which can report a different value.
    /// </summary>
    private static int _Bombs = 100;
    public static int BombRegenerationLevel = 1;

	public static int Bombs
	{
		// When the BRIBEBEX_BB_FULL PlayerPrefs key is 1, the getter reports 1000 whatever the stored
		// count. The setter still stores the value it is given.
		get { return PlayerPrefs.GetInt("BRIBEBEX_BB_FULL", 0) == 1 ? 1000 : _Bombs; }
		set
		{
			// The setter also runs the refill timer. At or above StaticData.MaxBombs the timer is
			// set to now. Below it, a new countdown of MinutesPerRefill minutes starts only if the
			// previous one has passed, so spending another bomb during a running countdown leaves
			// its end time unchanged.
			if (value >= StaticData.MaxBombs)
			{
				NextTimeTillBombs = DateTime.Now;
			}
			else if (DateTime.Now > NextTimeTillBombs)
			{
				NextTimeTillBombs = DateTime.Now + new TimeSpan(0, StaticData.MinutesPerRefill, 0);
			}
			_Bombs = value;
		}
	}

    public static DateTime NextTimeTillBombs;
	
	/// <summary>
	/// Returns a seed that changes each calendar day and scales with the DAILYLEVEL PlayerPrefs
	/// value, which is created as 1 when absent. Years count as 365 days, so within a year the
	/// result grows by 323 times DAILYLEVEL per day. Ten days after the reference day, with
	/// DAILYLEVEL 1, it returns 3230.
	/// </summary>
	public static int GetCurrentSeedOffset()
	{
		if (!PlayerPrefs.HasKey("DAILYLEVEL"))
		{
			PlayerPrefs.SetInt("DAILYLEVEL", 1);
		}
		
       		 DateTime daysSince = new DateTime(2014, 12, 20);

        return ((DateTime.Now.DayOfYear + DateTime.Now.Year * 365 - daysSince.Year * 365 - daysSince.DayOfYear) * 323) * PlayerPrefs.GetInt("DAILYLEVEL");
	}
	
    /// <summary>
    /// A single fixed path under persistentDataPath, shared by saves and loads.
    /// </summary>
    private static string FileName = Application.persistentDataPath + "/sav01.sav";
    /// <summary>
    /// Resets every value to its default and writes the file at once. SaveSettings writes the reset
    /// juggle score to PlayerPrefs.
    /// </summary>
    public static void ClearSaveData()
    {
        CheckpointHighScore = -1;
        DropHighScore = -1;
        TimeHighScore = -1;
        
        _Bombs = 100;
        BombRegenerationLevel = 1;

        NextTimeTillBombs = DateTime.Now;

		GoogleConnected = false;

		JuggleHighScore = -1;

        SaveSettings();
    }
    public static void SaveSettings()
    {
        SaveDataContainer container = new SaveDataContainer();

		PlayerPrefs.SetInt("JUGGLEHIGHSCORE", JuggleHighScore);
        
        container.CheckpointHighScore = CheckpointHighScore;
        container.DropHighScore = DropHighScore;
        container.TimeHighScore = TimeHighScore;

        // Integer division gives 25 per full 500 points. A score of 1234 gives 25 × 2 = 50, and
        // the default -1 gives 0.
        int climbMultiplier = 25 * (CheckpointHighScore / 500);
        int dropMultiplier = 25 * (DropHighScore / 500);

        PlayerPrefs.SetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", climbMultiplier);
        PlayerPrefs.SetInt("BRIBEBEX_BB_DROP_MULTIPLIER", dropMultiplier);

        container.Bombs = _Bombs;
        container.BombRegenerationLevel = BombRegenerationLevel;
        container.NextTimeTillBombs = NextTimeTillBombs;

		container.GoogleConnected = GoogleConnected;

        // Returns as soon as the write starts; the file is written on another thread.
        SerializeObject(container);
    }

    /// <summary>
    /// A missing or unreadable file gives null, so the defaults are written and then read back.
    /// That read waits on _IsSaving, which SerializeObject sets before starting its thread, so it
    /// sees the finished file. If that write failed too, the defaults stay in the fields.
    /// </summary>
    public static void LoadSettings()
    {
        SaveDataContainer container = DeSerializeObject();
        if (container == null)
        {
            ClearSaveData();

            container = DeSerializeObject();
            if (container == null)
            {
                return;
            }
        }

		// Creates the key when missing so a new player reads -1 rather than the 0 that GetInt
		// returns for an absent key.
		if (!PlayerPrefs.HasKey("JUGGLEHIGHSCORE"))
		{
			PlayerPrefs.SetInt("JUGGLEHIGHSCORE", -1);
		}
		JuggleHighScore = PlayerPrefs.GetInt("JUGGLEHIGHSCORE");
       
        CheckpointHighScore = container.CheckpointHighScore;
        DropHighScore = container.DropHighScore;
        TimeHighScore = container.TimeHighScore;
        _Bombs = container.Bombs;
        BombRegenerationLevel = container.BombRegenerationLevel;
        NextTimeTillBombs = container.NextTimeTillBombs;

		GoogleConnected = container.GoogleConnected;

        // Recomputed from the loaded scores the same way SaveSettings does.
        int climbMultiplier = 25 * (CheckpointHighScore / 500);
        int dropMultiplier = 25 * (DropHighScore / 500);

        PlayerPrefs.SetInt("BRIBEBEX_BB_CLIMB_MULTIPLIER", climbMultiplier);
        PlayerPrefs.SetInt("BRIBEBEX_BB_DROP_MULTIPLIER", dropMultiplier);
    }

    /// <summary>
    /// True from the moment a write is requested until the background thread finishes. It is
    /// volatile so the waiting loops see the change.
    /// </summary>
    public static volatile bool _IsSaving = false;
    private static void SerializeObject(SaveDataContainer objectToSerialize)
    {
        // Waits for any earlier write to finish before starting another.
        while (_IsSaving)
        {
            System.Threading.Thread.Sleep(1);
        }
        _IsSaving = true;

        System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SaveFileOnOtherThread));
        thread.Start(objectToSerialize);
    }

    private static void SaveFileOnOtherThread(object objectToSerialize)
    {
        _IsSaving = true;
        try
        {
            using (Stream stream = File.Open(FileName, FileMode.Create))
            {
            BinaryFormatter bformatter = new BinaryFormatter();

            bformatter.Serialize(stream, objectToSerialize);
            }
        }
        catch
        { 
            _IsSaving = false;
        }
        _IsSaving = false;
    }

    /// <summary>
    /// Any failure, including a missing file or a rejected type, comes back as null.
    /// </summary>
    private static SaveDataContainer DeSerializeObject()
    {
        while (_IsSaving)
        {
            System.Threading.Thread.Sleep(1);
        }
        try
        {
            
            SaveDataContainer objectToSerialize;
            using (Stream stream = File.Open(FileName, FileMode.Open))
            {
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new SaveDataBinder();

            objectToSerialize = (SaveDataContainer)bformatter.Deserialize(stream);
            }
            return objectToSerialize;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Accepts only the exact SaveDataContainer type name. Any other type in the stream throws,
    /// which DeSerializeObject turns into null and LoadSettings into a reset.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SaveDataContainer).FullName)
            {
                return typeof(SaveDataContainer);
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}
