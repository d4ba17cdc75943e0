/*
 * Loads level and localization tables from XML assets under Resources into static dictionaries and
 * answers lookups on them. Init has to run first. It reads the Normal and Extra level lists,
 * indexes the guide ids to the level and mode that carry them, and then loads the localized texts
 * keyed by id. The XML classes below the manager define the element and attribute names the
 * serializer expects.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class DataManager
{
    /// <summary>
    /// Holds only the Normal and Extra modes after InitLevel; other modes have no entry.
    /// </summary>
    static Dictionary<UILevelMap.ChapterMode, LevelTurnData[]> levelData;
    /// <summary>
    /// Maps each guide id found in a level's GuideCode to that level and its chapter mode.
    /// </summary>
    static Dictionary<int, LevelDataWithMode> levelGuideData;
    public class LevelDataWithMode
    {
        public UILevelMap.ChapterMode mode;
        public LevelTurnData levelData;
    }
    public static void Init()
    {
        InitLevel();
        InitLocalzation();
    }

    static void InitLevel()
    {
        levelData = new Dictionary<UILevelMap.ChapterMode, LevelTurnData[]>();
        TextAsset strLevel = Resources.Load("Data/Level") as TextAsset;
        Stream sLevel = new MemoryStream(strLevel.bytes);
        XmlSerializer xsLevel = new XmlSerializer(typeof(LevelDataContainer));
        var levelList = xsLevel.Deserialize(sLevel) as LevelDataContainer;
        levelData.Add(UILevelMap.ChapterMode.Normal, levelList.Levels);
        sLevel.Close();

        TextAsset strExtraLevel = Resources.Load("Data/LevelExtra") as TextAsset;
        Stream sLevelExtra = new MemoryStream(strExtraLevel.bytes);
        XmlSerializer xsLevelExtra = new XmlSerializer(typeof(LevelDataContainer));
        var levelList2 = xsLevelExtra.Deserialize(sLevelExtra) as LevelDataContainer;
        levelData.Add(UILevelMap.ChapterMode.Extra, levelList2.Levels);
        sLevelExtra.Close();

        levelGuideData = new Dictionary<int, LevelDataWithMode>();
        int guideId;
        foreach (var item in levelData)
        {
            foreach (var item2 in item.Value)
            {
                if (!string.IsNullOrEmpty(item2.GuideCode))
                {
                    // GuideCode is a comma-separated list. For example, "3,7" indexes guides 3 and
                    // 7 to this level, and parts that are not integers are skipped. A guide id
                    // that appears twice makes Add throw, which stops initialization.
                    string[] guideids = item2.GuideCode.Split(new char[] { ',' });
                    foreach (string id in guideids)
                    {
                        if (int.TryParse(id, out guideId))
                        {
                            LevelDataWithMode data = new LevelDataWithMode();
                            data.mode = item.Key;
                            data.levelData = item2;
                            levelGuideData.Add(guideId, data);
                        }
                    }

                }
            }
        }
        Debug.Log("levelGuideData count:" + levelGuideData.Count);
    }

    public static LevelDataWithMode GetGuideData(int guideId)
    {
        // Throws KeyNotFoundException for a guide id that no level lists.
        return levelGuideData[guideId];
    }

    //Localization
    static Dictionary<string, LocalizationData> dicLocalzationData;
    static void InitLocalzation()
    {
        TextAsset strLocalization = Resources.Load("Data/Localization") as TextAsset;
        Stream sLocalization = new MemoryStream(strLocalization.bytes);
        XmlSerializer xsLocalization = new XmlSerializer(typeof(LocalizationDataContainer));
        var localizationList = xsLocalization.Deserialize(sLocalization) as LocalizationDataContainer;

        dicLocalzationData = new Dictionary<string, LocalizationData>();
        foreach (var item in localizationList.LocalizationTexts)
        {
            // A duplicate text id makes Add throw.
            dicLocalzationData.Add(item.id, item);
        }

        sLocalization.Close();
    }

    //LevelInfo
    public static LevelTurnData GetLevelData(int id, UILevelMap.ChapterMode mode)
    {
        // Scans the mode's list in order. It returns null when no level has the id and throws if
        // the mode was never loaded.
        foreach (LevelTurnData data in levelData[mode])
        {
            if (data.LevelId == id)
            {
                return data;
            }
        }
        return null;
    }

    //Localization
    public static string GetText(string id)
    {
        if (dicLocalzationData.ContainsKey(id))
        {
            // Simplified Chinese gets the cn text and every other language gets the us text; an
            // unknown id gives an empty string.
            if(GameToolkit.Localization.Localization.Instance.CurrentLanguage== SystemLanguage.ChineseSimplified)
            {
                return dicLocalzationData[id].cn;
            }
            else
            {
                return dicLocalzationData[id].us;
            }
        }
        return string.Empty;
    }
}

/// <summary>
/// Matches a LevelCollection root with repeated Level elements, each read into a LevelTurnData.
/// </summary>
[XmlRoot("LevelCollection")]
public class LevelDataContainer
{
    [XmlElement("Level")]
    public LevelTurnData[] Levels;
}

public class LevelTurnData
{
    /// <summary>
    /// If the guideCode attribute is absent, GuideCode is left null, and the guide index skips that
    /// level.
    /// </summary>
    [XmlAttribute("id")]
    public int LevelId;
    [XmlAttribute("mapCode")]
    public string MapCode;
    [XmlAttribute("guideCode")]
    public string GuideCode;
}

/// <summary>
/// One Text element, holding its id and its us and cn texts.
/// </summary>
public class LocalizationData
{
    [XmlAttribute("id")]
    public string id;
    [XmlAttribute("us")]
    public string us;
    [XmlAttribute("cn")]
    public string cn;
}

[XmlRoot("Localization")]
public class LocalizationDataContainer
{
    [XmlElement("Text")]
    public LocalizationData[] LocalizationTexts;
}

public class UnitData
{
    public int posX;
    public int posY;
    public string name;
    public string modelName;
}
