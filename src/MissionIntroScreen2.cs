/*
 * Drives a chapter's mission selection and briefing screen. Start reads the saved hard-mode flag
 * and calls SetHardMode, which recolors the UI and calls LoadChapter. LoadChapter builds the
 * chapter's level list, spawns one button per level, and selects one through SelectMissionLevel,
 * which calls LoadMissionLevel to read that level's XML. LoadMissionLevel rebuilds mScenes, the
 * ordered list of briefing scenes (story paragraphs, rules paragraphs, player deck pages, AI deck
 * pages, then a final page) that NextPage and PrevPage step through. AcceptMission then either
 * opens gambit selection or loads the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityExtensions;
using System;

/// <summary>
/// page selects the entry in pages: 0 story, 1 rules, 2 player deck, 3 AI deck, 4 final. subpage is
/// the paragraph or deck sub-page within that page.
/// </summary>
public class Scene
{
    public int page;
    public int subpage;
}

/// <summary>
/// Normal and locked textures for one mission button, found by buttonName in GetBtnInfo.
/// </summary>
[System.Serializable]
public class MissionButtonInfo
{
    public string buttonName;
    public Texture2D normalTexture;
    public Texture2D lockedTexture;
}

/// <summary>
/// One of the three achievement rows; the star is shown when that achievement has been earned.
/// </summary>
[System.Serializable]
public class AchievementLine
{
    public GuiLabel label;
    public GameObject star;
}

public class MissionIntroScreen2 : StartMenuScreen 
{
    public string chapterName;

    public MissionButtonInfo[] buttonInfo;
    public GameObject missionButtonPrefab;

    public GuiElement missionButtonRow;

    private int mSelPageIdx;
    private int mSelSceneIdx;
    
	/// <summary>
	/// One entry per story paragraph of the loaded level; mSelStoryIdx indexes it, and mRulesText
	/// with mSelRulesIdx works the same way.
	/// </summary>
	private string[] mStoryText;
    private int mSelStoryIdx;

	private string[] mRulesText;
    private int mSelRulesIdx;

    public GuiElement[] pages;

    public MissionIntroPlayerScreen playerScreen;
    public MissionIntroPlayerScreen aiScreen;

    public GuiElement mainBox;
    public GuiLabel headerLabel;
    public GuiLabel header2Label;
    public GuiLabel screen2SubHeader;
    public GuiLabel synopsisLabel;
    public GuiLabel storyLabel;
    public GuiLabel rulesLabel;
    public GuiLabel aiLabel;

    public GuiButton storyScroller;
    public GuiButton rulesScroller;
    public GameObject nextButton;
    public GameObject prevButton;
    public GuiButton acceptButton;
    public GuiImage lockIcon;
    public GuiLabel lockLabel;
	
	public GuiImage bkgImage;
	public GuiImage bkgImage2;
    
    public GuiButton difficultyButton;
    public GuiElement[] coloredElements;
    public Color selectedButtonTint = Color.white;
    public string normalModeText;
    public string hardModeText;
    public string normalModeStyle;
    public string hardModeStyle;

    public GuiLabel achievementsHeader;
    public AchievementLine[] achievementLines;
    
    /// <summary>
    /// Buttons spawned by LoadChapter, index-aligned with mLevels.
    /// </summary>
    private GameObject[] mMissionButtons;

    public Color normalColor = Color.blue;
    public Color hardColor = Color.red;

    public GuiLabel subheadText;

    private LevelInfo[] mLevels;
    private int mSelLevelIdx;
    /// <summary>
    /// Persisted under the key chapterName + ".hardmode", so each chapter remembers its own
    /// difficulty.
    /// </summary>
    private BoolPrefBackedVar mHardMode;

    /// <summary>
    /// The player screens append their deck scenes into this same list through SetPages.
    /// </summary>
    private List<Scene> mScenes = new List<Scene>();

    public AudioSource narratorAudio;

    /// <summary>
    /// Hard mode is forced off unless HasMainPackageVar is true. The chapter is then reloaded,
    /// because every level path depends on the "-hard" suffix.
    /// </summary>
    private void SetHardMode(bool v, bool selectHighest)
    {
        if (v && !Registration.Instance.HasMainPackageVar.Value)
            v = false;
        mHardMode.Value = v;
        if (mHardMode.Value)
        {
            difficultyButton.text = hardModeText;
            difficultyButton.guiStyleName = hardModeStyle;
            subheadText.OverrideColor = hardColor;
            Array.ForEach<GuiElement>(coloredElements, c => c.GuiColor = hardColor);
        }
        else
        {
            difficultyButton.text = normalModeText;
            difficultyButton.guiStyleName = normalModeStyle;
            subheadText.OverrideColor = normalColor;
            Array.ForEach<GuiElement>(coloredElements, c => c.GuiColor = normalColor);
        }
        LoadChapter(selectHighest);
    }

    private void ToggleDifficulty()
    {
        // Passing false for selectHighest keeps mSelLevelIdx, so the same mission position is
        // selected again in the other difficulty.
        SetHardMode(!mHardMode.Value, false);
    }

    private void SelectPage(int idx)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].gameObject.SetActive(false);
        }
        mSelPageIdx = idx;
        pages[mSelPageIdx].gameObject.SetActive(true);
    }

    /// <summary>
    /// Clamps idx into 0..Count-1, so Prev on the first scene and Next on the last stay put. For
    /// example, with 5 scenes an idx of 7 becomes 4.
    /// </summary>
    private void SelectScene(int idx)
    {
        if (idx < 0)
            idx = 0;
        if (idx >= mScenes.Count)
            idx = mScenes.Count - 1;
        mSelSceneIdx = idx;
        Scene selPage = mScenes[mSelSceneIdx];
        SelectPage(selPage.page);

        // Page 4, the final page, has no sub-pages, so it needs no case here.
        switch (selPage.page)
        {
            case 0:
                SelectStoryPage(selPage.subpage);
                break;
            case 1:
                SelectRulesPage(selPage.subpage);
                break;
            case 2:
                playerScreen.SelectPage(selPage.subpage);
                break;
            case 3:
                aiScreen.SelectPage(selPage.subpage);
                break;
        }

        prevButton.SetActive(mSelSceneIdx > 0);
        nextButton.SetActive(mSelSceneIdx < mScenes.Count-1);
    }

    /// <summary>
    /// String form for message-driven callers; text that does not parse as an integer is ignored.
    /// </summary>
    private void SelectScene(string idx)
    {
        int iidx;
        if (int.TryParse(idx, out iidx))
        {
            SelectScene(iidx);
        }
    }

    public void NextPage()
    {
        SelectScene(mSelSceneIdx + 1);
    }
    public void PrevPage()
    {
        SelectScene(mSelSceneIdx - 1);
    }

    /// <summary>
    /// Joins the nodes' inner text with newlines and no leading newline; an empty list gives an
    /// empty string.
    /// </summary>
    private string catstr(XmlNodeList l)
    {
        string str = string.Empty;
        foreach (XmlNode n in l)
        {
            if (str.Length > 0)
                str += '\n';
            str += n.InnerText;
        }
        return str;
    }

    private string[] strarr(XmlNodeList l)
    {
        List<string> ar = new List<string>();
        foreach (XmlNode n in l)
        {
            ar.Add(n.InnerText);
        }
        return ar.ToArray();
    }


    private void SelectStoryPage(int idx)
    {
        mSelStoryIdx = idx;
        storyLabel.text = mStoryText[mSelStoryIdx];

        storyScroller.enabled = false;
    }
    private void NextStory()
    {
        // Wraps to the first paragraph after the last. HasMoreStory is false on the last
        // paragraph; the rules methods below behave the same way.
        SelectStoryPage((mSelStoryIdx + 1) % mStoryText.Length);
    }
    private bool HasMoreStory()
    {
        return mSelStoryIdx < mStoryText.Length - 1;
    }

    private void SelectRulesPage(int idx)
    {
        mSelRulesIdx = idx;
        rulesLabel.text = mRulesText[mSelRulesIdx];

        rulesScroller.enabled = false;
    }
    private void NextRules()
    {
        SelectRulesPage((mSelRulesIdx + 1) % mRulesText.Length);
    }
    private bool HasMoreRules()
    {
        return mSelRulesIdx < mRulesText.Length - 1;        
    }
    
    /// <summary>
    /// buttonInfo needs an entry for every name LoadChapter uses ("mission1", "mission2", … and
    /// "boss"), because LoadChapter reads the textures from the result.
    /// </summary>
    private MissionButtonInfo GetBtnInfo(string s)
    {
        foreach(var mbi in buttonInfo)
        {
            if (mbi.buttonName == s)
                return mbi;
        }
        Debug.LogWarning("Unable to find btninfo=" + s);
        return null;
    }

    /// <summary>
    /// Each card node needs "qty" and "name" attributes, and Convert.ToInt32 throws on a
    /// non-numeric qty.
    /// </summary>
    private CardPage LoadCardPage(string name, XmlNodeList nodes)
    {
        List<CardQty> cards = new List<CardQty>();
        foreach (XmlNode cardnode in nodes)
        {
            cards.Add(new CardQty()
            {
                qty = System.Convert.ToInt32(cardnode.Attributes["qty"].Value),
                card = cardnode.Attributes["name"].Value
            });
        }
        return new CardPage() { pageName = name, cards = cards.ToArray() };
    }

    /// <summary>
    /// Fills a deck screen from one player XML node. pagenum becomes Scene.page for every scene
    /// this adds (2 for the player, 3 for the AI). Authority defaults to 50 and the avatar to
    /// "Brain World".
    /// </summary>
    private void SetupPlayerScreen(XmlNode player, MissionIntroPlayerScreen screen,
         int pagenum)
    {
        GuiLabel authlabel = screen.authLabel;
        authlabel.text = XmlUtils.GetIntAttr(player, "authority", 50).ToString();
        
        // Keeps the text before the first colon of the mission header, such as "Mission 3" from
        // "Mission 3: Ambush".
        string headertext = headerLabel.text.Split(':')[0];
        
        screen.playerNameLabel.text = string.Format("{0}: {1}'s Starting Deck", headertext, player.Attributes["name"].Value);
        
        string avatarname = XmlUtils.GetXmlAttr(player, "avatar", "Brain World");
        Texture2D avatarTexture = Resources.Load("avatar/" + avatarname) as  Texture2D;
        screen.avatarImage.texture = avatarTexture.ToGuiTexture();

        List<CardPage> cardpages = new List<CardPage>();

        // With no deck element the player gets a built-in deck of 2 Viper and 8 Scout. A deck
        // element with no cards gives an empty "Special Deck" page.
        if (player.SelectSingleNode("deck") == null)
        {
            cardpages.Add(new CardPage()
            {
                pageName = "Starting Deck",
                cards = new CardQty[]{
                            new CardQty(){ qty=2, card="Viper"},
                            new CardQty(){ qty=8, card="Scout"}}
            });
        }
        else
        {
            if (player.SelectNodes("deck/card").Count > 0)
                cardpages.Add(LoadCardPage("Starting Deck", player.SelectNodes("deck/card")));
            else
                cardpages.Add(new CardPage() { pageName = "Special Deck", cards = new CardQty[0] });
        }

        // For the human player (no "ai" attribute) with the gambits expansion, the base names are
        // added to the SelectGambitScript argument table. LoadMissionLevel creates that table
        // before calling this.
        if (player.SelectSingleNode("bases") != null)
        {
            var bases = player.SelectNodes("bases/card");
            cardpages.Add(LoadCardPage("Cards in Play", bases));
            if (Registration.Instance.HasGabmbitsExpansion.Value && 
                XmlNodeExtensions.GetAttr(player, "ai", string.Empty) == string.Empty)
            {
                var imports = new List<string>();
                for (int i = 0; i < bases.Count; i++)
                    imports.Add(XmlNodeExtensions.GetAttr(bases.Item(i), "name", ""));
                var args = InitArgs.Get(typeof(SelectGambitScript));
                if (args != null)
                    args.Add("bases", imports);
            }
        }
        
        // Scenes are appended in call order, so the player's deck scenes follow the story and
        // rules scenes.
        screen.SetPages(cardpages.ToArray(), mScenes, pagenum);
    }

    /// <summary>
    /// mScenes is rebuilt here in a fixed order: story, rules, player deck, AI deck, then the final
    /// page 4. SelectScene(0) only runs once everything is loaded.
    /// </summary>
    private void LoadMissionLevel(string level, bool accessible)
    {
        Debug.Log("Loading mission level " + level);

        mScenes = new List<Scene>();

        
        string xmltext = AppUtils.LoadTextResource(level, "xml");
        XmlDocument levelxml = new XmlDocument();
        levelxml.LoadXml(xmltext);

        // Normalize merges adjacent text nodes.
        levelxml.Normalize();
 
        mStoryText = strarr(levelxml.SelectNodes("level/cutscene/story/p"));
        for (var i = 0; i < mStoryText.Length; i++)
        {
            mScenes.Add(new Scene() { subpage = i });
        }
        SelectStoryPage(0);

		mRulesText = strarr(levelxml.SelectNodes("level/cutscene/rules/p"));
        if (mRulesText.Length == 0)
        {
            // A level with no rules paragraphs still gets one rules scene showing this default
            // text.
            mRulesText = new string[] { "Standard Star Realms rules apply. Defeat your opponent to advance." };
        }
        for (var i = 0; i < mRulesText.Length; i++)
        {
            mScenes.Add(new Scene() { page = 1, subpage = i });
        }
        SelectRulesPage(0);

        synopsisLabel.text  = catstr(levelxml.SelectNodes("level/cutscene/synopsis/li"));
        headerLabel.text = levelxml.SelectSingleNode("level/cutscene").Attributes["header"].Value;
        // Split's array is passed as the format arguments, so {0} is the text before the first
        // colon. "Mission 3: Ambush" gives "Mission 3: Mission Briefing", and the next line takes
        // " Ambush". The header must contain a colon, or that index fails.
        header2Label.text = string.Format("{0}: Mission Briefing",headerLabel.text.Split(':'));
        screen2SubHeader.text = headerLabel.text.Split(':')[1];
        
        bkgImage.texture = (Texture2D)Resources.Load(levelxml.SelectSingleNode("level/cutscene").Attributes["bkg"].Value);
		bkgImage2.texture = (Texture2D)Resources.Load(levelxml.SelectSingleNode("level/cutscene").Attributes["bkg"].Value);

        // A fresh argument table for each level, so base names from an earlier level do not carry
        // over.
        InitArgs.Set(typeof(SelectGambitScript), new System.Collections.Hashtable());

        //
        //  Players
        //

        XmlNode aiPlayer = levelxml.SelectSingleNode("level/player[@ai]");
        // The AI is the player node with an "ai" attribute; the human is the one without it.
        aiLabel.text = aiPlayer.Attributes["name"].Value;
        SetupPlayerScreen(levelxml.SelectSingleNode("level/player[not(@ai)]"),
            playerScreen, 2);

        SetupPlayerScreen(aiPlayer,
            aiScreen, 3);

        //
        //  Sound
        //

        SoundManager.Find().StopNarratorAudio();
        // Any narration already playing was stopped above. The new clip plays only for an
        // accessible level, and only if it loads.
        string narratorPath = XmlUtils.GetXmlAttr(levelxml.SelectSingleNode("level/cutscene"), "narrator", null);
        if (narratorPath != null)
        {
            
            if (accessible)
            {
                AudioClip playerTextAudio = Resources.Load(narratorPath) as AudioClip;
                if (playerTextAudio != null)
                    SoundManager.Find().PlayNarratorAudio(playerTextAudio);
            }
        }

        //
        //  Achievements
        //

        XmlNode ach = levelxml.SelectSingleNode("level/achievements");
        // The lines below read the first three achievementDatas entries and achievementLines, so
        // both need at least three.
        Achievements.Instance.ParseAchievements(ach);

        achievementsHeader.text = headerLabel.text;
        // earned is the saved star count. For example, earned = 2 lights the stars on rows 0 and
        // 1.
        int earned = 0;
        if (DataManager.Instance.HasData(level + "_achievement"))
        {
            earned = DataManager.Instance.GetData<int>(level + "_achievement");
        }

        for (int i = 0; i < 3; i++)
        {
            achievementLines[i].star.SetActive(false);
            achievementLines[i].label.text = Achievements.Instance.achievementDatas[i].exp;
            if (i+1 <= earned)
            {
                achievementLines[i].star.SetActive(true);
            }
        }

        //
        //  Finish page setup
        //

        mScenes.Add(new Scene() { page=4 });

        // mainBox stays hidden from Start until the first level has loaded.
        mainBox.gameObject.SetActive(true);

        SelectScene(0);
    }

    private bool IsLevelAccessible(int i)
    {
        // A null prereq means the level is always open.
        return mLevels[i].prereq == null || LevelManager.IsLevelComplete(mLevels[i].prereq);
    }

	private void SelectMissionLevel(string istr)
	{
        int idx = System.Convert.ToInt32(istr);
		mSelLevelIdx = idx;
		string level = mLevels[mSelLevelIdx].level;

        bool accessible = IsLevelAccessible(mSelLevelIdx);

		LoadMissionLevel(level, accessible);

        if (accessible)
        {
            lockIcon.enabled = false;
            lockLabel.enabled = false;
            acceptButton.enabled = true;
            storyLabel.OverrideColor = Color.white;
        }
        else
        {
            lockIcon.enabled = true;
            lockLabel.enabled = true;
            // Only in hard mode does level 0 have a prerequisite: the chapter's normal-mode boss
            // level. That is why it gets its own message.
            if (mSelLevelIdx == 0)
            {
                lockLabel.text = "Complete normal mode to unlock.";
            }
            else
            {
                lockLabel.text = "Complete the previous mission to unlock.";
            }
            // SelectScene has already shown the navigation buttons; hiding them keeps a locked
            // briefing on its first scene.
            nextButton.SetActive(false);
            prevButton.SetActive(false);
            acceptButton.enabled = false;
            storyLabel.OverrideColor = Color.gray;
        }
        // Every button is reset to white before the selected one is tinted, so only one stays
        // highlighted.
        foreach (var b in mMissionButtons)
        {
            b.GetComponent<GuiImage>().GuiColor = Color.white;
        }
        mMissionButtons[mSelLevelIdx].GetComponent<GuiImage>().GuiColor = selectedButtonTint;

	}
	
	/// <summary>
	/// chapterName must be one of the five chapters below. Example, chapter one in normal mode:
	/// missions level1 to level5, each needing the one before it, with mission 1's prerequisite set
	/// to null. The boss is "levels/pirates" and needs level5. In hard mode each path gets "-hard",
	/// and mission 1 needs the normal-mode boss.
	/// </summary>
	private void LoadChapter(bool selectHighest)
	{
        string hardSuffix = mHardMode.Value ? "-hard" : string.Empty;
        if (chapterName == "chapterfive")
        {
            mLevels = new LevelInfo[7];
            for (int i=0; i<mLevels.Length-1; i++)
            {
                mLevels[i] = new LevelInfo()
                {
                    buttonName = "mission" + (i + 1),
                    prereq = "levels/level" + (i + 28) + hardSuffix,
                    level = "levels/level" + (i + 29) + hardSuffix
                };
            }
            mLevels[0].prereq = mHardMode.Value ? "levels/colossus" : null;
            mLevels[6] = new LevelInfo()
            {
                buttonName = "boss",
                prereq = "levels/level34" + hardSuffix,
                level = "levels/colossus" + hardSuffix
            };
        } else if (chapterName == "chapterfour")
        {
            mLevels = new LevelInfo[6];
            for (int i = 0; i < mLevels.Length - 1; i++)
            {
                mLevels[i] = new LevelInfo()
                {
                    buttonName = "mission" + (i + 1),
                    prereq = "levels/level" + (i + 22) + hardSuffix,
                    level = "levels/level" + (i + 23) + hardSuffix
                };
            }
            mLevels[0].prereq = mHardMode.Value ? "levels/sardius" : null;
            mLevels[5] = new LevelInfo()
            {
                buttonName = "boss",
                prereq = "levels/level27" + hardSuffix,
                level = "levels/sardius" + hardSuffix
            };
        } else if (chapterName == "chapterthree")
        {
            mLevels = new LevelInfo[7];
            // This loop also fills index 6, which the boss entry then replaces, leaving six
            // missions, level16 to level21.
            for (int i = 0; i < mLevels.Length; i++)
            {
                mLevels[i] = new LevelInfo()
                {
                    buttonName = "mission" + (i + 1),
                    prereq = "levels/level" + (i + 15) + hardSuffix,
                    level = "levels/level" + (i + 16) + hardSuffix
                };
            }
            mLevels[0].prereq = mHardMode.Value ? "levels/kingsbounty" : null;
            mLevels[6] = new LevelInfo()
            {
                buttonName = "boss",
                prereq = "levels/level21" + hardSuffix,
                level = "levels/kingsbounty" + hardSuffix
            };
        } else if (chapterName == "chaptertwo")
        {
            mLevels = new LevelInfo[9];
            for (int i = 0; i < 8; i++)
            {
                mLevels[i] = new LevelInfo()
                {
                    buttonName = "mission" + (i + 1),
                    prereq = "levels/level" + (i + 6) + hardSuffix,
                    level = "levels/level" + (i + 7) + hardSuffix
                };
            }
            mLevels[0].prereq = mHardMode.Value ? "levels/nemesis" : null;
            mLevels[8] = new LevelInfo()
            {
                buttonName = "boss",
                prereq = "levels/level14" + hardSuffix,
                level = "levels/nemesis" + hardSuffix
            };
        } else if (chapterName == "chapterone")
        {
            mLevels = new LevelInfo[6];
            for (int i = 0; i < 5; i++)
            {
                mLevels[i] = new LevelInfo()
                {
                    buttonName = "mission" + (i + 1),
                    prereq = "levels/level" + i + hardSuffix,
                    level = "levels/level" + (i + 1) + hardSuffix
                };
            }
            mLevels[0].prereq = mHardMode.Value ? "levels/pirates" : null;
            mLevels[5] = new LevelInfo()
            {
                buttonName = "boss",
                prereq = "levels/level5" + hardSuffix,
                level = "levels/pirates" + hardSuffix
            };
        }
        // Old buttons are destroyed first, so reloading after a difficulty toggle does not stack a
        // second row.
        if (mMissionButtons != null)
        {
            foreach (var mb in mMissionButtons)
                Destroy(mb);
        }
        
        mMissionButtons = new GameObject[mLevels.Length];
        int highestAccessible = -1;
        for (int i=0; i < mLevels.Length; i++)
        {
            GameObject newButton = Instantiate(missionButtonPrefab) as GameObject;
            {
                newButton.transform.parent = missionButtonRow.gameObject.transform;
                if (DataManager.Instance.HasData(mLevels[i].level + "_achievement"))
                {
                    newButton.GetComponent<MissionButtonScript>().SetStars(DataManager.Instance.GetData<int>(mLevels[i].level + "_achievement"));
                }
                else
                {
                    newButton.GetComponent<MissionButtonScript>().SetStars(0);
                }
            }
            mMissionButtons[i] = newButton;
            MissionButtonInfo bkbtn = GetBtnInfo(mLevels[i].buttonName);
            GuiImage g = newButton.GetComponent<GuiImage>();
            // Buttons share the row equally. With 6 levels each is 1/6 wide, and button 2 starts
            // at x = 2/6.
            g.location.width = 1f / mLevels.Length;
            g.location.x = (1f / mLevels.Length) * i;
            GuiButton gb = newButton.GetComponent<GuiButton>();
            gb.location.width =  g.location.width;
            gb.location.x = g.location.x;
            gb.target = gameObject;
            // Locked and open buttons both send SelectMissionLevel, so a locked mission can still
            // be previewed; only the texture differs. highestAccessible ends as the last open
            // index.
            if (IsLevelAccessible(i))
            {
                g.texture = bkbtn.normalTexture;
                gb.targetMessage = "SelectMissionLevel";
                gb.targetParam = i.ToString();
                highestAccessible = i;
            }
            else
            {
                g.texture = bkbtn.lockedTexture;
                gb.targetMessage = "SelectMissionLevel";
                gb.targetParam = i.ToString();
            }
        }
        // Falls back to mission 0 when no level is open.
        if (selectHighest)
            SelectMissionLevel(highestAccessible < 0 ? "0" : highestAccessible.ToString());
        else
            SelectMissionLevel(mSelLevelIdx.ToString());
	}

    private void AcceptMission()
    {
        SoundManager.Find().StopNarratorAudio();

        string levelName = mLevels[mSelLevelIdx].level;

        // Gambits apply only to chapters three and four with the expansion. If any gambits exist,
        // the level name joins the base names already in the argument table and the gambit screen
        // opens. Otherwise AppUi receives an empty importedGambits list and the level loads
        // directly.
        if (Registration.Instance.HasGabmbitsExpansion.Value && IsGambitsSelectableFor(chapterName))
        {
            if (LevelManager.Instance.HasAnyGambits)
            {
                var args = InitArgs.Get(typeof(SelectGambitScript));
                if (args == null)
                {
                    InitArgs.Set(typeof(SelectGambitScript), new System.Collections.Hashtable
                    {
                        {"level", levelName}
                    });
                }
                else
                {
                    if (!args.ContainsKey("level"))
                        args.Add("level", levelName);
                    else
                        args["level"] = levelName;
                    InitArgs.Set(typeof(SelectGambitScript), args);
                }
                LoadMenu("SelectGambitScreen");
                return;
            }
            else
            {
                InitArgs.Set(typeof(AppUi), new System.Collections.Hashtable
                {
                    {"importedGambits", new List<string>() }
                });
            }
        }

        LoadLevel(levelName);
    }

    public override void GoBack()
    {
        // Narration is stopped so it does not keep playing after leaving the screen.
        SoundManager.Find().StopNarratorAudio();
        base.GoBack();
    }


    private bool IsGambitsSelectableFor(string chapter)
    {
        return chapter.Equals("chapterthree") || chapter.Equals("chapterfour");
    }

	void Start () {
        base.Start();
        mainBox.gameObject.SetActive(false);
        
        mHardMode = new BoolPrefBackedVar(chapterName + ".hardmode", false);
        // selectHighest true opens the furthest open mission on entry.
        SetHardMode(mHardMode.Value, true);

	}
	
}
