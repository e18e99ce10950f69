/*
 * Keeps three save slots in memory and on disk, one binary file per slot under the persistent data
 * path. Before the first scene loads, every slot is read into sSavedGames. A missing file, or one
 * that fails with a SerializationException, becomes a blank SaveData, so list index N stays slot
 * N. A binder limits which types the file may create. Save and SaveCompletedLevel write the
 * current slot back and raise OnSave, while ClearSaveData and Reset delete files and blank the
 * in-memory slots.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System;

public class SaveMgr : MonoBehaviour
{
    public static SaveMgr theMgr;

    public const int kNumSaveSlots = 3;

    /// <summary>
    /// Expected to stay below kNumSaveSlots, because GetCurrentSaveData pads the list only up to
    /// that count.
    /// </summary>
    public static int sCurrentSaveSlot;
    public static List<SaveData> sSavedGames; // savedgames[0] for PC
    /// <summary>
    /// Load sets this false as soon as any slot file deserializes.
    /// </summary>
    public static bool sIsFirstLoad = true;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        // Load appends one entry per slot rather than assigning by index, so it needs an empty
        // list.
        sSavedGames = new List<SaveData>();
        Load();
    }

    public delegate void SaveEvent();
    public static event SaveEvent OnSave;

    // Only lets the save file's own types through when reading it back
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for names it cannot resolve, and those fall through to the
            // exception.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != null && IsAllowed(type))
                return type;

            throw new SerializationException("Unexpected type in save data: " + typeName);
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays and List<T> are judged by their element type, so List<LevelSaveData> passes
            // while a list of any other class fails.
            if (type.IsArray)
                return IsAllowed(type.GetElementType());

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowed(type.GetGenericArguments()[0]);

            // Primitives cover the int, float and bool fields, and SVector3 covers stored level
            // positions.
            return type.IsPrimitive ||
                type == typeof(string) ||
                type == typeof(SaveData) ||
                type == typeof(LevelSaveData) ||
                type == typeof(SVector3);
        }
    }

    /// <summary>
    /// The first instance becomes the shared manager and survives scene loads; any later copy
    /// destroys its own GameObject.
    /// </summary>
    void Start()
    {
        // Singleton
        if (theMgr == null)
        {
            theMgr = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void Load()
    {
        // Load all save slots
        bool hasLoadedAnyData = false;

        for (int slot = 0; slot < kNumSaveSlots; ++slot)
        {
            string filePath = Application.persistentDataPath + "/save" + slot + ".yankai";

            if (File.Exists(filePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // With this binder, a file naming any other type is rejected with a
                // SerializationException.
                bf.Binder = new SaveDataBinder();
                // A slot that cannot be read stays empty, so the remaining slots still load.
                FileStream file = File.Open(filePath, FileMode.Open);
                try
                {
                    sSavedGames.Add((SaveData)bf.Deserialize(file));
                    hasLoadedAnyData = true;
                }
                catch (SerializationException e)
                {
                    Debug.Log("Warning: Could not load save slot " + slot + ": " + e.Message);
                    sSavedGames.Add(new SaveData());
                }
                finally
                {
                    // Runs on success and on failure, so the handle is closed before the next
                    // slot's file is opened.
                    file.Close();
                }
            }
            else
            {
                sSavedGames.Add(new SaveData());
            }
        }

        // True only when none of the three slot files could be loaded.
        sIsFirstLoad = !hasLoadedAnyData;
    }

    /// <summary>
    /// An out-of-range slot gets a new blank SaveData that is not stored in the list, so changes to
    /// it are lost.
    /// </summary>
    public static SaveData GetSaveDataFromSlot(int slot)
    {
        if (slot < sSavedGames.Count)
            return sSavedGames[slot];

        return new SaveData();
    }

    public static SaveData GetCurrentSaveData()
    {
        // Pads with blank slots when the list is short; for example, a one-entry list with slot 2
        // gains two entries, so index 2 exists.
        if (sCurrentSaveSlot >= sSavedGames.Count)
        {
            for (int slotIt = sSavedGames.Count; slotIt < kNumSaveSlots; ++slotIt)
            {
                sSavedGames.Add(new SaveData());
            }
        }

        return sSavedGames[sCurrentSaveSlot];
    }

    // Autosaves as well
    public static void Save()
    {
        var saveData = GetCurrentSaveData();
        // Copies the game manager's world and level into the slot first, so the file records the
        // current position.
        saveData.SaveFromCurrentGameState();

        // Save it!
        SerializeSaveData(sCurrentSaveSlot, saveData);
    }

    public static bool HasCompletedGame()
    {
        var saveData = GetCurrentSaveData();

        // The level scan runs only once the farthest world reached is the last one; with 4 worlds,
        // mTopWorld must be at least 3. Worlds are checked from 1, so world 0's levels never
        // affect the result.
        if (saveData.mTopWorld >= GameMgr.sNWorlds - 1)
        {
            for (int wIt = 1; wIt < GameMgr.sNWorlds; ++wIt)
            {
                for (int lIt = 0; lIt < GameMgr.GetNumLevels(wIt); ++lIt)
                {
                    // Reads the beaten flag from the save record that LoadToCurrentGameState
                    // attaches to each level.
                    if (GameMgr.GetLevelData(wIt, lIt).mSaveData.mIsBeaten == false)
                        return false;
                }
            }

            return true;
        }

        return false;
    }

    public static bool HasCompletedLevel(LevelData data)
    {
        var saveData = GetCurrentSaveData();
        return saveData.HasCompletedLevel(data);
    }

    // Returns true if it's the first time beating
    public static bool SaveCompletedLevel(LevelData data)
    {
        var saveData = GetCurrentSaveData();
        bool firstTime = saveData.SaveCompletedLevel(data);

        if (firstTime) // Save it, too
        {
            Save();
            return true;
        }
        else // always serialize just in case of new stats on the level
        {
            // A repeat completion skips SaveFromCurrentGameState and writes the slot as it stands,
            // so the level's stats are stored without changing the saved position.
            SerializeSaveData(sCurrentSaveSlot, saveData);
            return false;
        }
    }

    /// <summary>
    /// slot must index into sSavedGames. The file, if present, is deleted and the entry blanked but
    /// kept, and the game manager returns to world 0, level 0.
    /// </summary>
    public static void ClearSaveData(int slot)
    {
        string filePath = Application.persistentDataPath + "/save" + slot + ".yankai";
        File.Delete(filePath);
        sSavedGames[slot].Reset();

        GameMgr.theWorld = 0;
        GameMgr.theLvl = 0;
    }

    public static void SerializeSaveData(int slot, SaveData data)
    {
        string filePath = Application.persistentDataPath + "/save" + slot + ".yankai";
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file for this slot.
        FileStream file = File.Create(filePath);
        bf.Serialize(file, data);
        file.Close();

        // User-assigned event!!
        if (OnSave != null)
            OnSave();
    }

    /// <summary>
    /// Wipes every slot the list holds, on disk and in memory; unlike ClearSaveData, it leaves the
    /// game manager's world and level alone.
    /// </summary>
    public static void Reset()
    {
        for (int sgIt = 0; sgIt < sSavedGames.Count; ++sgIt)
        {
            File.Delete(Application.persistentDataPath + "/save" + sgIt + ".yankai");
            sSavedGames[sgIt].Reset();
        }
    }
}
