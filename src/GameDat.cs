/*
 * GameDat keeps a game record as one serializable object: a starting snapshot, the network
 * messages and an ending snapshot. Deserialize runs SanityCheck on each snapshot that is not null
 * before returning it. StartGameCardInfo turns a GameCard into plain fields. FillGameCard rebuilds
 * cards from those fields through game.CreateCard, then restores the activation flags, added
 * factions and the "stealthneedle" marker.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

public class GameDat
{
		public StartGameInfo start;
		public List<NetworkMessage> messages;
		public StartGameInfo end;

		public GameDat ()
		{
		}

		public GameDat (StartGameInfo astart, List<NetworkMessage> amessages, StartGameInfo aend)
		{
				start = astart;
				messages = amessages;
				end = aend;
		}

		public static GameDat Deserialize (string txt)
		{
				GameDat dat = MyDeserializer.DeserializeObject<GameDat> (txt);
				dat.SanityCheck ();
				return dat;
		}

		public string Serialize ()
		{
				return MySerializer.SerializeObject (this);
		}

		public void SanityCheck ()
		{
				if (start != null) {
						start.SanityCheck ();
				}
				if (end != null) {
						end.SanityCheck ();
				}
		}
}

public class StartGameCardInfo
{
		public int CardId;
		public string CardName;
		public bool ActionActivated;
		public bool AllyActivated;
		public bool AllyAvailable;
		public string Effect;
		public string[] addFactions;

		public StartGameCardInfo ()
		{
		}

		public StartGameCardInfo (GameCard gc)
		{
				CardId = gc.CardId;
				CardName = gc.def.name;
				ActionActivated = gc.actionActivated;
				AllyActivated = gc.allyActivated;
				AllyAvailable = gc.allyAvailable;
				// addFactions stays null when the card has none, and FillGameCard skips a null
				// array.
				if (gc.addFactions.Count > 0) {
						addFactions = gc.addFactions.ToArray ();
				}
				// Only the marker string is stored for a non-null origDef, not the definition
				// itself.
				if (gc.origDef != null) {
						Effect = "stealthneedle";
				}
		}

		public static void FillCardInfo (List<StartGameCardInfo> dest, List<GameCard> src)
		{
				foreach (GameCard gc in src) {
						dest.Add (new StartGameCardInfo (gc));	
				}
		}

		public static void FillGameCard (GameState game, GamePlayer owner, List<GameCard> dest, List<StartGameCardInfo> src, CardLoc loc)
		{
				foreach (StartGameCardInfo si in src) {
						GameCard gc = game.CreateCard (owner, si.CardId, dest, si.CardName, loc);
						gc.actionActivated = si.ActionActivated;
						gc.allyActivated = si.AllyActivated;
						gc.allyAvailable = si.AllyAvailable;
						
						// For the marker, origDef becomes the Stealth Needle definition, and
						// "Machine Cult" is added to a clone of the card's def only if it is
						// absent, so the faction is never listed twice.
						if (si.Effect == "stealthneedle") {
								gc.origDef = CardDefs.Instance.GetDef ("Stealth Needle");
								gc.def = gc.def.Clone ();
								if (!gc.def.factions.Contains ("Machine Cult")) {
										gc.def.factions.Add ("Machine Cult");
								}
						}
						if (si.addFactions != null) {
								foreach (string s in si.addFactions) {
										gc.addFactions.Add (s);
								}
						}
				}
		}
}
