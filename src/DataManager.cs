/*
 * Lazily created singleton that holds a string-keyed dictionary of player data, stored as
 * encrypted JSON under the SyncedData PlayerPrefs key. The constructor loads that blob, then
 * copies in any positive legacy PlayerPrefs integers for gambit card names and for a fixed list of
 * level-completion keys. ProcessFetchedData merges in an encrypted remote blob, keeping local
 * values when keys clash, and returns the merged set encrypted. Changes reach PlayerPrefs only
 * when SaveData is called.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class DataManager {
		public delegate void onSyncComplete(bool success, string response);

		public onSyncComplete syncCompleteCallback;

		private static DataManager instance;
		private Dictionary<string, object> data = new Dictionary<string, object> ();

	    /// <summary>
	    /// Private, so Instance is the only way to obtain the object.
	    /// </summary>
	    private DataManager()
	    {
			if(PlayerPrefs.HasKey("SyncedData"))
			{
				string cdata = PlayerPrefs.GetString("SyncedData");
				string sdata = SecurityUtils.Decrypt(cdata);
				data = Json.Deserialize(sdata) as Dictionary<string, object>;
			}

			// Propagate from old version
			foreach(var card in CardDefs.Instance.Gambits) {
				// Legacy values above zero overwrite any value with the same key that was loaded
				// from the synced blob.
				MergeInt(card.name);
			}
			
			var levelsComplete = new string[] {
				"aggroai",
				"controlai",
				"easyai",
				"emilyai",
				"hardai",
				"kingsbounty-hard",
				"kingsbounty",
				"level1-hard",
				"level1",
				"level10-hard",
				"level10",
				"level11-hard",
				"level11",
				"level12-hard",
				"level12",
				"level13-hard",
				"level13",
				"level14-hard",
				"level14",
				"level16-hard",
				"level16",
				"level17-hard",
				"level17",
				"level18-hard",
				"level18",
				"level19-hard",
				"level19",
				"level2-hard",
				"level2",
				"level20-hard",
				"level20",
				"level21-hard",
				"level21",
				"level23-hard",
				"level23",
				"level24-hard",
				"level24",
				"level25-hard",
				"level25",
				"level26-hard",
				"level26",
				"level27-hard",
				"level27",
				"level3-hard",
				"level3",
				"level4-hard",
				"level4",
				"level5-hard",
				"level5",
				"level7-hard",
				"level7",
				"level8-hard",
				"level8",
				"level9-hard",
				"level9",
				"mediumai",
				"nemesis-hard",
				"nemesis",
				"pirates-hard",
				"pirates",
				"rankingai",
				"sardius-hard",
				"sardius",
				"testLevel",
				"tutorial1",
				"tutorial2",
				"tutorial3",
				"tutorial4",
			};
			foreach (string levelName in levelsComplete) {
				// Keys take the form levelcomplete.levels/<name>, for example
				// levelcomplete.levels/level1-hard.
				MergeInt("levelcomplete.levels/" + levelName);
			}
	    }

			public static DataManager Instance
			{
				get{
					if (instance == null)
					{
						instance = new DataManager();
					}
					return instance;
				}
			}

			/// <summary>
			/// PlayerPrefs.GetInt returns 0 for a missing key, so missing keys and keys set to zero
			/// are both skipped.
			/// </summary>
			void MergeInt(string n) {
				if(PlayerPrefs.GetInt(n) > 0) {
					SetData(n, PlayerPrefs.GetInt(n));
				}
			}

			public string ProcessFetchedData(string txt) {
				if(!string.IsNullOrEmpty(txt)) {
					Debug.Log("Recieved sync data");
					string fetchedData = SecurityUtils.Decrypt(txt);
					Dictionary<string, object> remoteData = Json.Deserialize(fetchedData) as Dictionary<string, object>;
				
					// Local entries win: a remote value is taken only for a key that is not
					// already present.
					foreach(KeyValuePair<string, object> pair in remoteData)
					{
						if(!data.ContainsKey(pair.Key))
						{
							data.Add(pair.Key,pair.Value);
						}
						
					}
				}
				Debug.Log("Remote data merged into local one - Sending local data");
			
				string pdata = Json.Serialize(data);
				string enc = SecurityUtils.Encrypt(pdata);
				return enc;
			}

			/// <summary>
			/// Values are stored in their ToString form, so the int 3 is kept as "3"; the typed
			/// getters convert it back.
			/// </summary>
			public void SetData(string key,object value)
			{
				Debug.Log("Setting data Key: " + key + " Data: \n" + value);
				if(data.ContainsKey(key))
				{
					data[key] = value.ToString();
				}
				else data.Add (key,value.ToString());
			}

			public void SaveData()
			{
				string sdata = Json.Serialize(data);
				string enc = SecurityUtils.Encrypt(sdata);
				PlayerPrefs.SetString("SyncedData",enc);
				PlayerPrefs.Save();
			}

			/// <summary>
			/// Converts the stored value with Convert.ChangeType, so "3" becomes int 3. Unlike the
			/// overloads that take a default, this one throws when the key is absent.
			/// </summary>
			public T GetData<T>(string key)
			{
				if(data.ContainsKey(key))
				{
					Debug.Log("Getting data Key: " + key + " Data: \n" + (T)System.Convert.ChangeType(data[key],typeof(T)));
					return (T)System.Convert.ChangeType(data[key],typeof(T));
				}
				else throw new System.Exception("Requested key doesn' t exist - Requested key: " + key);
			}
		
			public string GetData(string key, string defaultData)
			{
				if(data.ContainsKey(key))
				{
					return data[key].ToString();
				}
				else return defaultData;
			}

			/// <summary>
			/// Convert.ToInt32 parses the stored string, and a non-numeric value throws a
			/// FormatException.
			/// </summary>
			public int GetData(string key, int defaultData)
			{
				if(data.ContainsKey(key))
				{
					return System.Convert.ToInt32(data[key]);
				}
				else return defaultData;
			}
			public void RemoveData(string key)
			{
				if(data.ContainsKey(key))
				{
					data.Remove(key);
				}
			}
			public bool HasData(string key)
			{
				return data.ContainsKey(key);
			}
}
