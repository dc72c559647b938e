/*
 * Provides the AI's decision helpers: enumerating ordered index selections and keeping the
 * best-scoring one, filtering center-row cards by cost, and picking among rated cards or objects.
 * The rating records sort highest first, so a negative top rating means no choice, and equal top
 * ratings are broken at random or, in ConsiderTies, by the next delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

internal class AiLib
{
	/// <summary>
	/// Fills arr one position at a time with indices 0 to n-1 not yet marked in used, so for n=2
	/// and length 2 dlg sees [0,1] then [1,0]. The same arr is passed every time and then
	/// overwritten, so a callback that keeps it must copy it.
	/// </summary>
	private static void GenerateCombiInternal (int n, int pos, int[] arr,
	                                          bool[] used, CombiCallback dlg)
	{
		if (pos >= arr.Length) {
			dlg (arr);
			return;
		}
		
		for (int i = 0; i < n; ++i)
			if (!used[i]) {
				used[i] = true;
				arr[pos] = i;
				GenerateCombiInternal (n, pos + 1, arr, used, dlg);
				// Clearing the mark lets later branches use index i at another position.
				used[i] = false;
			}
	}
	
	
	/// <summary>
	/// Calls dlg with the empty selection, then every ordered selection of each size from 1 to n;
	/// n=3 gives 1+3+6+6=16 calls.
	/// </summary>
	public static void GenerateCombis (int n, CombiCallback dlg)
	{
		// generate empty set
		dlg (new int[0]);
		
		for (int size = 1; size <= n; ++size) {
			int[] arr = new int[size];
			bool[] used = new bool[n];
			GenerateCombiInternal (n, 0, arr, used, dlg);
		}
	}

	/// <summary>
	/// Keeps the first selection with the strictly highest score above zero; later equal scores do
	/// not replace it, and with no positive score answer is empty.
	/// </summary>
	public static void MaxCombi (int n, CombiEvaluator eval, out int[] answer)
	{
		float highest_score = -1;
		int[] highest_answer = null;
		
		AiLib.GenerateCombis(n, delegate(int[] indexes) {
			
			float score = eval(indexes);
			if (score > highest_score && score > 0) {
				highest_score = score;
				highest_answer = new int[indexes.Length];
				for (int i=0; i<indexes.Length; i++)
					highest_answer[i] = indexes[i];
			}
			
		});
		
		if (highest_answer == null)
			answer = new int[0];
		else
			answer = highest_answer;
	}

	public static List<T> SelectList<T> (IList<T> src, int[] indexes)
	{
		if (indexes == null || indexes.Length == 0)
			return new List<T> ();
		List<T> list = new List<T> (indexes.Length);
		for (int i=0; i<indexes.Length; i++)
			list.Add (src[indexes[i]]);
		return list;
	}

	/// <summary>
	/// Collects non-null center-row cards with tradeCost from mintrade to maxtrade inclusive, plus
	/// the last explorerRow card when explorers is set and the range includes 2.
	/// </summary>
	public static List<GameCard> BuildConsiders (GameState game, int mintrade, int maxtrade, bool explorers)
	{
		List<GameCard> considers = new List<GameCard> ();
		for (int i=0; i<game.centerRow.Length; i++) {
			GameCard cc = game.centerRow[i];
			if (cc == null)
				continue;
			if (cc.def.tradeCost <= maxtrade && cc.def.tradeCost >= mintrade)
				considers.Add (cc);
		}
		if (explorers && mintrade <= 2 && maxtrade >= 2 && game.explorerRow.Count > 0) {
			GameCard e = game.explorerRow[game.explorerRow.Count - 1];
			considers.Add (e);
		}

		string desc = "BuildConsider( "+mintrade+","+maxtrade+") = ";
		foreach (GameCard c in considers)
			desc += c.def.name + " (" + c.def.tradeCost + ")";
		Debug.Log (desc);
				
		return considers;
	}
}

internal class ObjectConsiderRec : IComparable<ObjectConsiderRec>
{
	public object obj;
	public float rating;
	
	public ObjectConsiderRec (object gc, float arating)
	{
		obj = gc;
		rating = arating;
	}
	
	public int CompareTo(ObjectConsiderRec other)
	{
		// Operands are reversed so List.Sort puts the highest rating first.
		return other.rating.CompareTo(rating);
	}

		public static object ConsiderObjects (List<object> options, ObjectRatingDelegate dlg)
	{
		var considers = new List<ObjectConsiderRec>();
		foreach (object obj in options) {
			considers.Add (new ObjectConsiderRec(obj, dlg(obj)));
  		}
		considers.Sort();

		if (considers[0].rating < 0)
			return null;
		
		// get possible choices
		int maxc = 1;
		// Equal top ratings sit together at the front, so maxc counts them and Random.Range, whose
		// int upper bound is exclusive, picks index 0 to maxc-1.
		for (int i=1; i<considers.Count; i++)
			if (considers[i].rating == considers[0].rating)
				++maxc;
		return considers[UnityEngine.Random.Range (0, maxc)].obj;
	}
}

internal class GameCardConsiderRec : IComparable<GameCardConsiderRec>
{
	public GameCard card;
	public float rating;
	
	public GameCardConsiderRec (GameCard gc, float arating)
	{
		card = gc;
		rating = arating;
	}
	
	public int CompareTo(GameCardConsiderRec other)
	{
		return other.rating.CompareTo(rating);
	}
			

	public static GameCard Consider (IEnumerable<GameCard> cards, GameCardRatingDelegate dlg)
	{
		var ie = cards.GetEnumerator ();
		if (!ie.MoveNext ())
			return null;

		var considers = new List<GameCardConsiderRec>();
		foreach (GameCard gc in cards) {
			considers.Add (new GameCardConsiderRec(gc, dlg(gc)));
  		}
		considers.Sort();
		
		string desc = "Considering ";
		foreach (GameCardConsiderRec con in considers)
			desc += con.card.def.name + "(" + con.rating + ") ";
		Debug.Log (desc);

		// A zero rating still allows a choice; only a negative best returns null.
		if (considers[0].rating < 0)
			return null;
		
		// get possible choices
		int maxc = 1;
		for (int i=1; i<considers.Count; i++)
			if (considers[i].rating == considers[0].rating)
				++maxc;
		
		GameCard answer = considers[UnityEngine.Random.Range (0, maxc)].card;
		Debug.Log ("Consider() returning "+answer.def.name);
		return answer;
	}


	/// <summary>
	/// Rates with dlgs[0]; if several cards share the best rating and more delegates remain, only
	/// those go on to the rest, so ratings 5, 5, 3 send the two 5s to dlgs[1]. Otherwise a random
	/// tied card is returned. A single card is returned unrated.
	/// </summary>
	public static GameCard ConsiderTies (List<GameCard> cards, params GameCardRatingDelegate[] dlgs)
	{
		if (cards.Count == 1)
			return cards[0];
		if (cards.Count == 0)
			return null;
		
		var considers = new List<GameCardConsiderRec>();
		foreach (GameCard gc in cards) {
			considers.Add (new GameCardConsiderRec(gc, dlgs[0](gc)));
  		}
		considers.Sort();
		
		string desc = "ConsiderTies ";
		foreach (GameCardConsiderRec con in considers)
			desc += con.card.def.name + "(" + con.rating + ") ";
		Debug.Log (desc);
		
		if (considers[0].rating < 0)
			return null;
		
		// get possible choices
		int maxc = 1;
		for (int i=1; i<considers.Count; i++)
			if (considers[i].rating == considers[0].rating)
				++maxc;
		
		if (maxc == 1) {
			Debug.Log ("ConsiderTies() returning "+considers[0].card.def.name);
			return considers[0].card;
		}
		
		if (dlgs.Length > 1) {
			GameCardRatingDelegate[] copy = new GameCardRatingDelegate[dlgs.Length-1];
			for (int i=0; i<copy.Length; i++)
				copy[i] = dlgs[i+1];
			List<GameCard> candidates = new List<GameCard>();
			for (int i=0; i<maxc; i++)
				candidates.Add (considers[i].card);
			return ConsiderTies(candidates,copy);
		}
		
		GameCard answer = considers[UnityEngine.Random.Range (0, maxc)].card;
		Debug.Log ("ConsiderTies() returning "+answer.def.name);
		return answer;
	}
}
