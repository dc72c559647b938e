/*
 * Keeps three kinds of encrypted save. Online games are serialized GameDat files in the persistent
 * data folder, one per game id and player name; single-player and pass-and-play games are
 * serialized StartGameInfo strings under one fixed PlayerPrefs key each, so a new save replaces
 * the old one.
 */
using System;
using System.IO;
using UnityEngine;

public class SaveGameManager
{
    private static string online_file(int onlineid,string playername) {
        // For game 42 and player name x this gives g42-x.dat.
        string fname = string.Format("g{0}-{1}.dat", onlineid, playername);
        return Path.Combine(Application.persistentDataPath, fname);
    }
    public static void SaveOnlineGame(GameDat dat,string playername) {        
        string fname = online_file(dat.start.OnlineGameId,playername);
        Debug.Log("Saving Online Game "+fname);
        string enc = SecurityUtils.Encrypt(MySerializer.SerializeObject(dat));
        File.WriteAllText(fname, enc);
    }
    public static GameDat LoadOnlineGame(int onlineid,string playername) {
        string fname = online_file(onlineid,playername);
        try
        {
            string dat = File.ReadAllText(fname);;
            GameDat gameDat = GameDat.Deserialize(SecurityUtils.Decrypt(dat));
            return gameDat;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }
    public static void SaveGame(StartGameInfo info)
    {
        Debug.Log("SaveGame()");
        PlayerPrefs.SetString("singleplayer.savegame2", SecurityUtils.Encrypt(MySerializer.SerializeObject(info)));
        // Saving right away writes the preferences to disk instead of waiting for the app to quit.
        PlayerPrefs.Save();
    }
    public static void CancelSaveGame()
    {
        PlayerPrefs.DeleteKey("singleplayer.savegame2");
        PlayerPrefs.Save();
        Debug.Log("Save Game cancelled");
    }
    public static bool HasSaveGame
    {
        get
        {
            return PlayerPrefs.HasKey("singleplayer.savegame2");
        }
    }
    public static StartGameInfo LoadGame()
    {
        // Nothing is caught here, unlike LoadOnlineGame; check HasSaveGame before calling.
        var xml = PlayerPrefs.GetString("singleplayer.savegame2");
        return StartGameInfo.Deserialize(SecurityUtils.Decrypt(xml));
    }
    // Passandplay APIs
    public static void SavePassAndPlayGame(StartGameInfo info)
    {
        Debug.Log("SaveGame()");
        PlayerPrefs.SetString("passandplay.savegame2", SecurityUtils.Encrypt(MySerializer.SerializeObject(info)));
        PlayerPrefs.Save();
    }
    public static void CancelPassAndPlaySaveGame()
    {
        PlayerPrefs.DeleteKey("passandplay.savegame2");
        PlayerPrefs.Save();
        Debug.Log("Save Game cancelled");
    }
    public static bool HasPassAndPlaySaveGame
    {

        get
        {
            return PlayerPrefs.HasKey("passandplay.savegame2");
        }
    }
    public static StartGameInfo LoadPassAndPlayGame()
    {
        // Same as LoadGame but for the pass-and-play key; check HasPassAndPlaySaveGame first.
        var xml = PlayerPrefs.GetString("passandplay.savegame2");
        return StartGameInfo.Deserialize(SecurityUtils.Decrypt(xml));


    }
}
