/*
 * Base class for menu screens. A back target handed over in the static BackMenuArg is taken by the
 * next screen's Start and then cleared. Start also creates the GUI backdrop if no object with the
 * backdrop tag is in the scene. The navigation helpers fade this screen out and go through
 * GuiNavManager, using "s:" for menu screens and "l:" for Unity levels. ConsoleInput applies
 * space-separated debug commands, Escape triggers GoBack, and OnSyncGameData chains a fetch and a
 * push through PerformNetworkScript.
 */
using System;
using Launchie;
using UnityEngine;

public class StartMenuScreen : GuiElement
{
    /// <summary>
    /// Set by LoadMenuWithBack just before navigating; only the next screen to run Start picks it
    /// up.
    /// </summary>
    public static string BackMenuArg;

    public string BackMenu;
    public string telemetryName;

    public string backdropFindTag = "GUI_Backdrop";
    public string backdropPrefabName = "prefabs/GuiBackdrop";
    public float fadeTime = 0.2f;

    public void Start()
    {
        // Cleared once copied, so screens started later keep their own BackMenu.
        if (BackMenuArg != null)
        {
            BackMenu = BackMenuArg;
            BackMenuArg = null;
        }

        // A backdrop is created only when a prefab name is set and no object carries the backdrop
        // tag, so no second backdrop is made while one exists.
        if (!string.IsNullOrEmpty(backdropPrefabName) && GameObject.FindGameObjectWithTag(backdropFindTag) == null)
        {
            Debug.Log("Instantianing GUI_Backdrop");
            Instantiate(Resources.Load(backdropPrefabName));

            // Make sure the backdrop appears instantly, not via the fade in/out:
            var fader = FindObjectOfType(typeof(GuiElementFader)) as GuiElementFader;
            if (fader != null)
            {
                fader.AnimTime = 0.0f;
            }
        }

        // Make sure the music is started on our first menu:
        SoundManager.Find();
    }

    // Because this instance persists between screens, we can issue commands like this:
    // This lets testers set up/unlock their accounts throughout the app during testing
    // token [playername] [token]
    //     [playername] = name
    //     [token] = unique player identifier
    // completelevel [levelname]

    public void ConsoleInput(string s) {
        // Words are split on single spaces, and tmp[0] is the command. Each branch expects its
        // arguments as the following words; for example, "token name id" needs three words.
        string[] tmp = s.Split(new char[] { ' ' });
        if (tmp[0] == "token") {
            OnlineInfoManager.Instance.Token = tmp[2];
            OnlineInfoManager.Instance.PlayerName = tmp[1];
        }
        else if (tmp[0] == "completelevel") {
            LevelManager.Instance.MarkComplete(tmp[1]);
        }
        else if (tmp[0] == "uncompletelevel") {
            LevelManager.MarkIncomplete(tmp[1]);
        }
        else if (tmp[0] == "withgreatpower") {
            Registration.Instance.HasMainPackageVar.Value = true;       
        }
        else if (tmp[0] == "removegreatpower") {
            Registration.Instance.HasMainPackageVar.Value = false;
        }
        else if (tmp[0] == "gambitsexpansion") {
            Registration.Instance.HasGabmbitsExpansion.Value = true;
        }
        else if (tmp[0] == "removegambitsexpansion") {
            Registration.Instance.HasGabmbitsExpansion.Value = false;
        }
        else if (tmp[0] == "bnbexpansion") {
            Registration.Instance.HasCrisisBasesAndShips.Value = true;
        }
        else if (tmp[0] == "removebnbexpansion") {
            Registration.Instance.HasCrisisBasesAndShips.Value = false;
        }
        else if (tmp[0] == "earngambit") {
			// Takes everything after the command, so gambit names with spaces stay whole:
			// "earngambit Big Idea" gives "Big Idea".
			var n = s.Substring("earngambit".Length).Trim();
            LevelManager.Instance.EarnGambit(n, 1);
        }
        else if (tmp[0] == "unearngambit") {
			var n = s.Substring("unearngambit".Length).Trim();
            LevelManager.Instance.UnearnGambit(n);
        }
        else if (tmp[0] == "testpubserv") {
            OnlineInfoManager.Instance.HandleMessage(new PubservMessage{GameId = 666, Msg = "Test Game Msg"});
        }
        else if (tmp[0] == "startTesting") {
            string web = string.Empty;
            // The second word is optional and defaults to an empty string before it is passed to
            // StartTestingSeq.
            if(tmp.Length > 1)
             web = tmp[1];
            
            var go = new GameObject("_TestingGameobject");
            var tester = go.AddComponent<TestingScript>();
            tester.StartCoroutine("StartTestingSeq", web);
        }
        else if (tmp[0] == "setAchievement") {
            string id = tmp[1];
            string value = tmp[2];
            // Stores the value under the id with an "_achievement" suffix and saves at once:
            // "setAchievement win10 1" writes "1" to "win10_achievement".
            DataManager.Instance.SetData(id + "_achievement", value);
            DataManager.Instance.SaveData();
        }
    }

    public void Pop()
    {
    }

    // An argument of "MainMenu" will load the MainMenu.  Please note this argument must be a root-level scene
    public void LoadMenuWithBack(string script, string back) {
        // Must be set before LoadMenu, since the new screen reads BackMenuArg in its Start.
        BackMenuArg = back;
        LoadMenu(script);
    }

    public void FadeOut()
    {
        GuiElementFader.FadeOutAndDestroy(gameObject, fadeTime);
    }

    /// <summary>
    /// Fades out and destroys this screen, then pushes the named menu. LoadMenuWithoutAddingStack
    /// does the same without a stack entry, and LoadUnityLevel neither fades nor uses the "s:"
    /// prefix.
    /// </summary>
    public void LoadMenu(string script)
    {
        FadeOut();
        GuiNavManager.Instance.Go("s:" + script);
    }
    
    public void LoadMenuWithoutAddingStack(string script) {
        FadeOut();
        GuiNavManager.Instance.GoWithoutStack("s:" + script);
    }

    public void LoadUnityLevel(string lvl) {
        GuiNavManager.Instance.Go("l:" + lvl);
    }

    /// <summary>
    /// arg is a level name, optionally followed by a comma and the level to return to; "a,b" starts
    /// a with return level b, and a bare name returns to "MainMenu".
    /// </summary>
    public void LoadLevel(string arg)
    {
        var tmp = arg.Split(new char[] { ',' });
        if (tmp.Length == 1) {
            AppUi.ReturnLevel = "MainMenu";
            AppUi.StartNewSinglePlayerLevel(arg);
        }
        else {
            AppUi.ReturnLevel = tmp[1];
            AppUi.StartNewSinglePlayerLevel(tmp[0]);
        }
        GuiNavManager.Instance.Go("l:gameboard");
    }

    public void OpenUrl(string arg)
    {
        Application.OpenURL(arg);
    }

    public void StartOnline()
    {
        if (OnlineInfoManager.Instance.IsLoggedIn)
        {
            LoadMenu("OnlineMainMenu");
        }
        else
        {
            LoadMenu("OnlineLoginScreen");
        }
    }

    public void ResumeGame()
    {
        // Without a save game, a new game on levels/easyai starts instead.
        if (SaveGameManager.HasSaveGame)
        {
            AppUi.LoadSinglePlayerGame(SaveGameManager.LoadGame());
            GuiNavManager.Instance.Go("l:gameboard");
        }
        else
        {
            AppUi.StartNewSinglePlayerLevel("levels/easyai");
            GuiNavManager.Instance.Go("l:gameboard");
        }
    }

    public void Quit() {
        Application.Quit();
    }

    public void ReadRules() {
        Application.OpenURL("http://cardgame.example/learn-to-play/");
    }

    public virtual void GoBack() {
        // The "!!Quit" back target makes going back quit the app instead of navigating.
        if (BackMenu == "!!Quit") {
            Quit();
        }
        else {
            FadeOut();
            GuiNavManager.Instance.GoBack();
        }
    }

    public void Update()
    {
        // Escape acts as back only while the screen accepts input.
        if (Input.GetKeyDown(KeyCode.Escape) && ControlEnabled)
        {
            GoBack();
        }
    }

    public void OnSyncGameData()
    {
        // Important: don't pass along the www object; we need the PerformNetworkScreen
        // to be in control and give it to the completion handler.
        var www = OnlineInfoManager.Instance.IsLoggedIn ? OnlineInfoManager.Instance.FetchSyncData() : null;
        var message = OnlineInfoManager.Instance.IsLoggedIn ?
                          string.Format("Syncing completion status for {0}", OnlineInfoManager.Instance.PlayerName) :
                          "Please login";

        PerformNetworkScript.Init("Online Sync", message, www,
            new NetworkCompletionHandler(
                (script, txt) =>
                    {
                        // Runs after the fetch. It merges the fetched text into local data, starts
                        // the push of the merged result, and swaps the static Www and
                        // CompletionHandler so that PerformNetworkScript waits on the push next.
                        var merged = DataManager.Instance.ProcessFetchedData(txt);
                        var www2 = OnlineInfoManager.Instance.PushSyncedData(merged);

                        // The PerformNetworkScript can now handle www2
                        PerformNetworkScript.Www = www2;
                        PerformNetworkScript.CompletionHandler = new NetworkCompletionHandler(
                            (script2, txt2) =>
                                {
                                    // Only once the push completes is the merged data kept locally
                                    // under "SyncedData".
                                    PlayerPrefs.SetString("SyncedData", merged);
                                    return "b:1";
                                });

                        return string.Empty;
                    }), 
            false);

        LoadMenu("PerformNetworkScreen");
    }
}
