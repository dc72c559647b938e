/*
 * Parses the server's XML game-list reply into the player's profile (level, stars, avatar,
 * unlocked expansions) and a read-only list of game entries, read back through Count and the
 * indexer. Optional attributes that are missing or not numeric fall back to the defaults passed to
 * the two reader helpers.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

public class GameList {

	/// <summary>
	/// Leaves the list empty and every property at its type default, so Avatar is null rather than
	/// the parsing constructor's default.
	/// </summary>
	public GameList() {
	}

	List<GameItem> mList = new List<GameItem>();
	
	public GameList(string txt) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(txt);

		Level = getIntAttr(doc.DocumentElement,"level",1);
		Stars = getIntAttr(doc.DocumentElement,"stars",0);
		StarsNeeded = getIntAttr(doc.DocumentElement,"total_stars",0);
		Avatar = getStringAttr(doc.DocumentElement,"avatar","Scout");
		int exp = getIntAttr(doc.DocumentElement,"exp",0);
		AvailableExpansions = new SelectedExpansions(exp);

		// id, status, lastagosecs, p1 and p2 are read without defaults. A game missing one of them
		// throws and ends the loop; games added before it are kept and the error is only logged.
		try {
			foreach (XmlNode gameNode in doc.SelectNodes("//games/game")) {
				GameItem g = new GameItem();
				g.GameId = int.Parse(gameNode.Attributes["id"].Value);
				g.Status = gameNode.Attributes["status"].Value;
				
				g.lastTimeAgo =  int.Parse(gameNode.Attributes["lastagosecs"].Value);
				
				g.p1 = gameNode.Attributes["p1"].Value;
				g.p2 = gameNode.Attributes["p2"].Value;
				
				g.p1auth = getIntAttr(gameNode,"p1auth",0);
				g.p2auth = getIntAttr(gameNode,"p2auth",0);
				
				g.GameTurn = getIntAttr(gameNode,"turn",0);
				
				g.CurrentPlayer = getIntAttr(gameNode,"currentplayer",0);
				
				g.WinPlayerIdx = getIntAttr(gameNode,"winner",-1);
				g.WinReason = getStringAttr(gameNode,"win_reason",string.Empty);
				g.Expansions = new SelectedExpansions(getIntAttr(gameNode,"exp",0));
				// A missing turn_time counts as 1 and gives Long; any other number gives Short.
				g.TurnTime = getIntAttr(gameNode,"turn_time",1) == 1 ? OnlineGameTurnTime.Long : OnlineGameTurnTime.Short;
				// Every game holds the same SelectedExpansions instance as the list itself.
				g.AvailableExpansions = AvailableExpansions;
				mList.Add(g);
			}

		} catch (Exception e) {
			Debug.LogException(e);
		}
	}
	
	public string Avatar { get; set; }

	public int Level { get; set; }
	public int Stars { get; set; }
	public int StarsNeeded { get; set; }
	
	public SelectedExpansions AvailableExpansions { get; set; }
	
	
	/// <summary>
	/// Returns def when the attribute is absent and when its text is not an integer.
	/// </summary>
	public int getIntAttr(XmlNode node, string attr,int def)
	{
		try {
			return int.Parse(node.Attributes[attr].Value);
		} catch {
			return def;
		}
	}
	
	public string getStringAttr(XmlNode node, string attr,string def)
	{
		try {
			return node.Attributes[attr].Value;
		} catch {
			return def;
		}
	}
	
	
	public int Count { get { return mList.Count; } }
	public GameItem this[int idx] { get { return mList[idx]; } }

}
