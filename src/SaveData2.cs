/*
 * Saves the next free-spin time and a Hashtable of further values to a second binary file, using
 * the same flow as SaveData. Static fields hold the live values, and SaveSettings copies them into
 * a container that a background thread writes. LoadSettings reads them back, writing defaults
 * first when the file is missing or unreadable. _IsSaving makes a write wait for an earlier one
 * and a read wait for a pending write.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Collections;
using UnityEngine;

[Serializable]
public class SaveDataContainer2
{
    public DateTime NextTimeTillSpin;
    public Hashtable Hash;
}

public static class SaveData2
{
    public static DateTime NextTimeTillSpin;
	public static Hashtable Hash;

    private static string FileName = Application.persistentDataPath + "/sav02.sav";

    public static void ClearSaveData()
    {	
        NextTimeTillSpin = DateTime.Now;

		Hash = new Hashtable();

        SaveSettings();
    }
    public static void SaveSettings()
    {
        SaveDataContainer2 container = new SaveDataContainer2();

        container.NextTimeTillSpin = NextTimeTillSpin;
		// The Hashtable goes in by reference, not as a copy, and the background thread serializes
		// it after this method returns.
		container.Hash = Hash;

        SerializeObject(container);
    }

    public static void LoadSettings()
    {
        SaveDataContainer2 container = DeSerializeObject();
        if (container == null)
        {
            ClearSaveData();

            container = DeSerializeObject();
            if (container == null)
            {
                // The defaults could not be written either; they stay in the fields.
                return;
            }
        }
		
        NextTimeTillSpin = container.NextTimeTillSpin;
        // Hash holds whatever the file stored; after ClearSaveData it is an empty table.
        Hash = container.Hash;
    }

    public static volatile bool _IsSaving = false;
    private static void SerializeObject(SaveDataContainer2 objectToSerialize)
    {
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

    private static SaveDataContainer2 DeSerializeObject()
    {
        while (_IsSaving)
        {
            System.Threading.Thread.Sleep(1);
        }
        try
        {

            SaveDataContainer2 objectToSerialize;
            using (Stream stream = File.Open(FileName, FileMode.Open))
            {
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new SaveDataBinder();

            objectToSerialize = (SaveDataContainer2)bformatter.Deserialize(stream);
            }
            return objectToSerialize;
        }
        catch
        {
            return null;
        }
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the stored type by its name and assembly, and accepts it only if IsAllowedType
        /// passes. An unresolved or rejected type throws, which DeSerializeObject reports as null,
        /// and LoadSettings then resets.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsAllowedType(type))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }

        /// <summary>
        /// Arrays are judged by their innermost element type, so int[][] is checked as int. Every
        /// type from the game's own assembly passes.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            while (type.IsArray)
            {
                type = type.GetElementType();
            }
            return type == typeof(Hashtable)
                || type.IsPrimitive
                || type == typeof(string)
                || type == typeof(DateTime)
                || type == typeof(TimeSpan)
                || type == typeof(decimal)
                || type.Assembly == typeof(SaveDataContainer2).Assembly;
        }
    }
}
