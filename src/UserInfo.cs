/*
 * Reads and writes the player's progress and settings as PlayerPrefs keys; a level never passed
 * reads as 0 stars. Stars are kept per mode and level. A new best uploads every level's stars as
 * one string of digits. A synced string only raises stored stars, never lowering them and never
 * uploading again.
 */
using System.Text;
using UnityEngine;
using AWSSDK.Examples;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs. Stars and the remove-ads purchase are
/// also handed to the cloud save.
/// </summary>
public static class UserInfo
{
    static int LevelCount
    {
        get { return UILevelMap.CHAPTER_COUNT_PER_MODE * UILevelMap.LEVEL_COUNT_PER_CHAPTER; }
    }

    static string LevelStarKey(int index, int mode)
    {
        // Mode comes before index: mode 1, level 5 gives LevelStar_1_5.
        return "LevelStar_" + mode + "_" + index;
    }

    public static int GetLevelStar(int index, int mode)
    {
        return PlayerPrefs.GetInt(LevelStarKey(index, mode));
    }

    /// <summary>
    /// Keeps the best star count of a level.
    /// </summary>
    public static void SaveLevelStar(int index, int mode, int star)
    {
        // An equal or lower count changes nothing and uploads nothing.
        if (star <= GetLevelStar(index, mode))
        {
            return;
        }
        PlayerPrefs.SetInt(LevelStarKey(index, mode), star);
        CognitoSyncManagerSample.SaveLevelInfo(GetLevelInfo());
    }

    /// <summary>
    /// One digit a level, the levels of mode 0 first.
    /// </summary>
    static string GetLevelInfo()
    {
        // Each count is appended in decimal, so one character per level holds only while stars
        // stay in 0 to 9. Mode 1, level 2 then sits at index LevelCount + 2.
        StringBuilder sb = new StringBuilder();
        for (int mode = 0; mode < UILevelMap.MODE_COUNT; ++mode)
        {
            for (int i = 0; i < LevelCount; ++i)
            {
                sb.Append(GetLevelStar(i, mode));
            }
        }
        return sb.ToString();
    }

    public static void OnSyncLevelInfo(string levelInfo)
    {
        // A shorter string updates only the levels it covers; characters past all modes' levels
        // are ignored.
        for (int i = 0; i < levelInfo.Length && i < UILevelMap.MODE_COUNT * LevelCount; ++i)
        {
            int star = levelInfo[i] - '0';
            // Index i splits back into level i % LevelCount and mode i / LevelCount.
            if (star > GetLevelStar(i % LevelCount, i / LevelCount))
            {
                PlayerPrefs.SetInt(LevelStarKey(i % LevelCount, i / LevelCount), star);
            }
        }
    }

    /// <summary>
    /// The first level of the mode without stars, at most the last one.
    /// </summary>
    public static int GetModeFocusLevel(int mode)
    {
        for (int i = 0; i < LevelCount; ++i)
        {
            if (GetLevelStar(i, mode) == 0)
            {
                return i;
            }
        }
        return LevelCount - 1;
    }

    public static int GetAllStarCount()
    {
        int count = 0;
        for (int mode = 0; mode < UILevelMap.MODE_COUNT; ++mode)
        {
            for (int i = 0; i < LevelCount; ++i)
            {
                count += GetLevelStar(i, mode);
            }
        }
        return count;
    }

    public static bool IsHasedPassedAllLevels()
    {
        return PlayerPrefs.GetInt("PassedAllLevels") == 1;
    }

    public static void DoPassedAllLevels()
    {
        PlayerPrefs.SetInt("PassedAllLevels", 1);
    }

    /// <summary>
    /// A guide is open once its level is reached in its mode.
    /// </summary>
    public static bool CheckGuide(int id)
    {
        DataManager.LevelDataWithMode data = DataManager.GetGuideData(id);
        // The focus level itself counts as reached.
        return data.levelData.LevelId <= GetModeFocusLevel((int)data.mode);
    }

    public static bool IsBuyedRemoveAds()
    {
        return PlayerPrefs.GetInt("BuyedRemoveAds") == 1;
    }

    public static void DoBuyedRemoveAds(bool b)
    {
        PlayerPrefs.SetInt("BuyedRemoveAds", b ? 1 : 0);
        // Without the sync object, only the local flag changes.
        if (CognitoSyncManagerSample.Instance != null)
        {
            CognitoSyncManagerSample.Instance.SaveBuyedRemoveAds(b ? "1" : "0");
        }
    }

    public static void OnSyncsBuyedRemoveAds(string isBuyed)
    {
        // Any other value leaves the local flag, so a sync never clears the purchase.
        if (isBuyed == "1")
        {
            PlayerPrefs.SetInt("BuyedRemoveAds", 1);
        }
    }

    public static bool CheckLevelHint(int level)
    {
        // The key has no mode, so a level's hint flag is shared by all modes.
        return PlayerPrefs.GetInt("LevelHint_" + level) == 1;
    }

    public static void CompleteLevelHint(int level)
    {
        PlayerPrefs.SetInt("LevelHint_" + level, 1);
    }

    public static void SaveLanguageInfo(string language)
    {
        PlayerPrefs.SetString("Language", language);
    }

    public static string GetLanguageInfo()
    {
        return PlayerPrefs.GetString("Language");
    }

    public static void SaveVolume(float volume)
    {
        PlayerPrefs.SetFloat("Volume", volume);
    }

    public static float GetVolume()
    {
        // Gives full volume when nothing was saved.
        return PlayerPrefs.GetFloat("Volume", 1);
    }
}
