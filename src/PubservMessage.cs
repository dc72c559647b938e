/*
 * Parses a notice body into a game id, a turn number and text, using -1 for an id or turn that is
 * absent.
 */
using System;


public class PubservMessage
{
	public PubservMessage() {
	}
	
	public int GameId { get;set; }
	public int GameTurn { get; set; }
	
	public string Msg { get; set; }
	
	public static string NextToken(ref string s,char tok)
	{
		int i = s.IndexOf(tok);
		
		if (i < 0)
			return null;
			
		string token = s.Substring(0,i).Trim();
			
		s = s.Substring(i+1);
		return token;
	}

	/// <summary>
	/// For "g:4 t:141 msg:Your move" this reads 4, then 141, then takes everything after "msg:" as
	/// Msg. A g or t value must be followed by a space, or int.Parse receives null and throws.
	/// </summary>
	public static PubservMessage Parse(string s) { // "g:4 t:141 ", "msg" ,"");
		PubservMessage msg = new PubservMessage();
		
		msg.GameId = -1;
		msg.GameTurn = -1;
			

		while (true) {
			string token = NextToken(ref s,':');
			if (token == "g") {
				msg.GameId = int.Parse(NextToken(ref s,' '));  
			} else if (token == "t") {
				msg.GameTurn = int.Parse(NextToken(ref s,' '));  
			} else if (token == "msg") {
				msg.Msg = s.Trim();
				break;
			} else if (token == null) {
				break;
			}
		}
		
		return msg;

	}
	
	public override string ToString()
	{
		return string.Format("[PubservMessage: GameId={0}, GameTurn={1}, Msg={2}]", GameId, GameTurn, Msg);
	}
	
	
	
}
