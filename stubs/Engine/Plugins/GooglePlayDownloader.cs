// Stand-in for the Google Play expansion-file downloader plug-in: the expansion path and main OBB are reported present, so nothing is downloaded.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath() => Application.persistentDataPath;

    public static string GetMainOBBPath(string expansionFilePath) => Path.Combine(expansionFilePath, "main.obb");

    public static void FetchOBB() { }
}
