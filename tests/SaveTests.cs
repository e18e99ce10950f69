/*
 * Covers what startup reads from player prefs and from the save slot files, and how SaveMgr
 * writes, loads, clears and judges completed games. Prefs and files are written first, then
 * RunStartup is called so the managers pick them up, and state is read back from SaveMgr and
 * GameMgr statics. Slot files live under mDataPath and are read with BinaryFormatter; there are
 * three slots, and loading clamps unknown worlds and levels.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void PlatformPrefsApplyBeforeTheFirstScene()
    {
        // Prefs must be set before startup, because startup is when PlatformMgr reads them.
        PlayerPrefs.SetInt(PlatformMgr.kPrefIsUIAlwaysOn, 1);
        PlayerPrefs.SetInt(PlatformMgr.kPrefSwipeControls, 1);
        RunStartup();
        // Off mobile the frame rate is 60, vsync is off, and swipe and haptics are off; the
        // UI-always-on pref holds.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(PlatformMgr.sUseSwipeControls || PlatformMgr.sUseHaptics);
        Assert.True(PlatformMgr.sIsUIAlwaysOn);
        Assert.Equal("0.04", PlatformMgr.GetVersion());
    }

    [Fact]
    public void MobileHasSwipeAndHapticsByDefaultUnlessThePrefsTurnThemOff()
    {
        DebugMgr.sForceMobile = true;
        RunStartup();
        // On mobile the frame rate is 30 and swipe and haptics default on; a pref of 0 turns
        // haptics off at the next startup.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(PlatformMgr.sUseSwipeControls && PlatformMgr.sUseHaptics);
        Assert.False(PlatformMgr.sIsUIAlwaysOn);

        PlayerPrefs.SetInt(PlatformMgr.kPrefHaptics, 0);
        RunStartup();
        Assert.True(PlatformMgr.sUseSwipeControls);
        Assert.False(PlatformMgr.sUseHaptics);
    }

    [Fact]
    public void ASlotSavedWithACompletedLevelLoadsOnTheNextStart()
    {
        RunStartup();
        Assert.True(SaveMgr.sIsFirstLoad);
        SaveMgr.sCurrentSaveSlot = 1;
        GameMgr.theWorld = 2;
        GameMgr.theLvl = GameMgr.sLvlLastPlayed = 1;
        int saves = 0;
        SaveMgr.OnSave += () => ++saves;
        var level = GameMgr.GetLevelData(2, 0);
        // A second save of the same level returns false, yet OnSave still fires, giving 2.
        Assert.True(SaveMgr.SaveCompletedLevel(level));
        Assert.False(SaveMgr.SaveCompletedLevel(level));
        Assert.Equal(2, saves);

        GameMgr.theWorld = GameMgr.theLvl = 0;
        // Restarting reloads from the slot files, so this is no longer a first load.
        RunStartup();
        Assert.False(SaveMgr.sIsFirstLoad);
        Assert.False(SaveMgr.GetSaveDataFromSlot(0).HasData());
        var data = SaveMgr.GetSaveDataFromSlot(1);
        Assert.Equal(new[] { 2, 2, 1, 1 }, new[] { data.mWorld, data.mTopWorld, data.mLvl, data.mLvlLastPlayed });
        data.LoadToCurrentGameState();
        Assert.Equal(2, GameMgr.theWorld);
        Assert.Equal(1, GameMgr.theLvl);
        // The level's record is the loaded one again.
        Assert.True(SaveMgr.HasCompletedLevel(GameMgr.GetLevelData(2, 0)));
        Assert.False(SaveMgr.HasCompletedLevel(GameMgr.GetLevelData(2, 1)));
    }

    [Fact]
    public void ASlotFileHoldingAForeignTypeIsRefusedAndClosedAndTheNextSlotsStillLoad()
    {
        // Slot 0 holds a Hashtable, which loading refuses; slot 1 holds a SaveData whose level
        // list is null.
        using (var file = File.Create(mDataPath + "/save0.yankai"))
            new BinaryFormatter().Serialize(file, new System.Collections.Hashtable());
        using (var file = File.Create(mDataPath + "/save1.yankai"))
            new BinaryFormatter().Serialize(file, new SaveData { mWorld = 2, mCompletedLevelData = null });
        Assert.Contains("Could not load save slot 0", Log(RunStartup));
        Assert.False(SaveMgr.sIsFirstLoad || SaveMgr.GetSaveDataFromSlot(0).HasData());
        // Opening with FileShare.None succeeds only if loading closed slot 0 after the failed
        // read.
        File.Open(mDataPath + "/save0.yankai", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        // A slot read back with a null list can still record a level.
        SaveMgr.sCurrentSaveSlot = 1;
        Assert.True(SaveMgr.SaveCompletedLevel(GameMgr.GetLevelData(2, 0)));
    }

    [Fact]
    public void TheGameIsCompletedOnlyWithTheLastWorldReachedAndEveryLevelOfWorlds1To6Beaten()
    {
        RunStartup();
        foreach (var level in GameMgr.sLevelData)
            if (level.mWorld > 0)
                SaveMgr.SaveCompletedLevel(level);
        // World 5 with every level beaten is not enough; the game counts as complete only with
        // world 6 reached.
        GameMgr.theWorld = 5;
        SaveMgr.Save();
        Assert.False(SaveMgr.HasCompletedGame());

        GameMgr.theWorld = 6;
        SaveMgr.Save();
        Assert.True(SaveMgr.HasCompletedGame());
        // Un-beating a single level in world 6 makes the game incomplete again.
        GameMgr.GetLevelData(6, 2).mSaveData.mIsBeaten = false;
        Assert.False(SaveMgr.HasCompletedGame());
    }

    [Fact]
    public void ClearResetAndSlotsOutOfRange()
    {
        RunStartup();
        GameMgr.theWorld = 3;
        SaveMgr.SaveCompletedLevel(GameMgr.GetLevelData(3, 0));
        SaveMgr.sCurrentSaveSlot = 2;
        SaveMgr.SaveCompletedLevel(GameMgr.GetLevelData(3, 1));

        // Clearing slot 2 deletes its file and empties its data, leaves slot 0's file, and sets
        // the current world back to 0.
        SaveMgr.ClearSaveData(2);
        Assert.False(File.Exists(mDataPath + "/save2.yankai"));
        Assert.True(File.Exists(mDataPath + "/save0.yankai"));
        var cleared = SaveMgr.GetSaveDataFromSlot(2);
        Assert.False(cleared.HasData());
        Assert.Empty(cleared.mCompletedLevelData);
        Assert.Equal(0, GameMgr.theWorld);
        Assert.True(SaveMgr.GetSaveDataFromSlot(0).HasData());

        // Reset deletes every save file and empties slot 0 as well.
        SaveMgr.Reset();
        Assert.Empty(Directory.GetFiles(mDataPath, "save*"));
        Assert.False(SaveMgr.GetSaveDataFromSlot(0).HasData());
        Assert.Empty(SaveMgr.GetSaveDataFromSlot(0).mCompletedLevelData);

        // Past the last slot: an empty save that is not kept.
        SaveMgr.GetSaveDataFromSlot(3).mWorld = 4;
        // Slot 3 hands back a fresh save each call, so the change above is lost and the list stays
        // at 3.
        Assert.False(SaveMgr.GetSaveDataFromSlot(3).HasData());
        Assert.Equal(3, SaveMgr.sSavedGames.Count);
    }

    [Fact]
    public void LoadingClampsUnknownWorldAndLevelsAndGivesOtherLevelsFreshRecords()
    {
        RunStartup();
        GameMgr.GetLevelData(1, 0).mSaveData.mIsBeaten = true;
        // World 9 is clamped to 6, and levels 5 and 4 to 2; the clamped values are written back
        // into the SaveData too.
        var data = new SaveData { mWorld = 9, mLvl = 5, mLvlLastPlayed = 4, mVersion = "0.03" };
        string log = Log(data.LoadToCurrentGameState);
        Assert.Contains("Version mismatch", log);
        Assert.Equal(new[] { 6, 2, 2 }, new[] { GameMgr.theWorld, GameMgr.theLvl, GameMgr.sLvlLastPlayed });
        Assert.Equal(new[] { 6, 2, 2 }, new[] { data.mWorld, data.mLvl, data.mLvlLastPlayed });
        // Levels missing from the loaded data get fresh records, so level (1, 0) is no longer
        // beaten.
        Assert.False(GameMgr.GetLevelData(1, 0).mSaveData.mIsBeaten);
    }

    [Fact]
    public void TheSavedTextFadesInThenOutOnEachSave()
    {
        RunStartup();
        var image = new GameObject().AddComponent<Image>();
        image.color = new Color(1, 1, 1, 0);
        image.gameObject.AddComponent<SavedText>();
        for (int save = 0; save < 2; ++save)
        {
            SaveMgr.Save();
            // Each save hides the text for 0.4 seconds, shows it at 0.8, and hides it again within
            // a further second.
            Step(4, 0.1f);
            Assert.Equal(0f, image.color.a);
            Step(4, 0.1f);
            Assert.Equal(1f, image.color.a);
            Step(10, 0.1f);
            Assert.Equal(0f, image.color.a);
        }
    }
}
