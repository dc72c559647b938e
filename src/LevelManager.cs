/*
 * Tracks campaign progress and gambit ownership in DataManager's key-value store. Completing a
 * level stores a levelcomplete.<level> flag, reads the level's XML resource for gambit rewards,
 * grants each reward the player does not own yet, awards avatars, logs an analytics event and
 * saves. Gambit counts are stored under the card name itself, and LevelManager is created lazily
 * as a single shared instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.Cloud.Analytics;

public class Level
{
    public string Name { get; set; }
    public string Script { get; set; }
}

public class LevelReward
{
    public string RewardedCardName = null;
    public int count = 0;
}

public class LevelManager
{
    public List<Level> Levels = new List<Level>();
    static LevelManager mGlobalInstance = null;
    public static LevelManager Instance
    {
        get
        {
            if (mGlobalInstance == null)
                mGlobalInstance = new LevelManager();
            return mGlobalInstance;
        }
    }

    public bool HasAnyGambits
    {
        get
        {
            foreach (var def in CardDefs.Instance.Gambits)
            {
                // True as soon as any gambit definition has a positive stored count.
                if (GetOwnedGambitCount(def.name) > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public int GetOwnedGambitCount(string gambitName)
    {
        int total = 0;
        total += DataManager.Instance.GetData(gambitName, 0);
        return total;
    }

    public void EarnGambit(string cardName, int addition)
    {
        // Adds to the current total, e.g. owning 2 and adding 3 stores 5.
        int newTotal = GetOwnedGambitCount(cardName) + addition;
        DataManager.Instance.SetData(cardName, newTotal);
        Debug.Log(cardName + " = " + newTotal);
	}

	public void UnearnGambit(string cardName)
	{
		// Once the key is removed, GetOwnedGambitCount falls back to its default of 0.
		DataManager.Instance.RemoveData(cardName);
		Debug.Log(cardName + " = 0");
	}

    public void RemoveGambits(List<string> gambits)
    {
        foreach ( var card in gambits)
        {
            int earned = DataManager.Instance.GetData<int>(card);
            DataManager.Instance.SetData(card, earned - 1);
        }
    }

    string GetXmlAttr(XmlNode node, string attr, string def)
    {
        // Gives def when the attribute is absent.
        if (node.Attributes[attr] != null)
            return node.Attributes[attr].Value;
        return def;
    }

    public LevelReward MarkComplete(string level)
    {
        LevelReward reward = null;
        string key = "levelcomplete." + level;
        Debug.Log("Setting " + key + " = complete");
        DataManager.Instance.SetData(key, 1);
        TextAsset txt = (TextAsset)Resources.Load(level);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(txt.text);
        doc.Normalize();
        // Expects <level><rewards><reward type="gambit" name="…" qty="…"/></rewards></level>;
        // other reward types are ignored.
        var rewardsNode = doc.SelectSingleNode("level/rewards");
        if (rewardsNode != null)
        {
            foreach (XmlNode opt in rewardsNode.SelectNodes("reward"))
            {
                if (Instance.GetXmlAttr(opt, "type", string.Empty).Equals("gambit"))
                {
                    var name = Instance.GetXmlAttr(opt, "name", string.Empty);
                    // A missing qty parses as 0, and a non-numeric one makes int.Parse throw.
                    var qty = int.Parse(Instance.GetXmlAttr(opt, "qty", "0"));
                    // Only unowned gambits are granted, so replaying a level does not stack them;
                    // if several are granted, only the last is returned.
                    if ( GetOwnedGambitCount(name) == 0)
                    {
                        EarnGambit(name, qty);
                        reward = new LevelReward()
                        {
                            RewardedCardName = name,
                            count = qty
                        };
                    }
                }
            }
        }

        OnlineInfoManager.Instance.AwardAvatars();

        UnityAnalytics.CustomEvent("LevelComplete", new Dictionary<string, object>
        {
            { "level", level}
        });

        // Saves after every write above; MarkIncomplete removes its key without saving.
        DataManager.Instance.SaveData();
        return reward;
    }

    static public void MarkIncomplete(string level)
    {
        string key = "levelcomplete." + level;
        Debug.Log("Setting " + key + " = incomplete");
        DataManager.Instance.RemoveData(key);
    }

    static public bool IsLevelComplete(string level)
    {
        // Any positive stored value counts as complete.
        int complete = DataManager.Instance.GetData("levelcomplete." + level, 0);
        return (complete > 0);
    }
}
