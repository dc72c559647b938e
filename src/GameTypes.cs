/*
 * Shared enums and delegate signatures for the card game, plus IAppUi, through which game logic
 * reports card moves, player value changes, messages and the end of the game to the interface.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public enum GameCardAction {
	Play,
	Action,
	Ally
}

public enum GameMode {
	SinglePlayer,
	PassAndPlay,
	MultiHost,
	MultiClient
}

public enum PlayCardMode {
	BeforePlay,
	Play,
	Activate,
	Scrap,
	Ally
}

public enum PlayerVar {
	Trade,
	Combat,
	Authority,
	DiscardAtStart
}

internal enum MouseState {
	NoState,
	MouseDown,
	LongPress,
	Drag,
	MouseEnter,
	MouseExit
}

public delegate SaveTransform ComputeTransformDelegate(SaveTransform src);
public delegate void DelegateAnimEmptyHandler();
public delegate void DelegateAnimHandler(object data);
public delegate bool GameCardFilterDelegate(GameCard gc);
public delegate float GameCardRatingDelegate(GameCard gc);
public delegate float ObjectRatingDelegate(object gc);
public delegate void PromptCallback(object data, int result);
public delegate void ResetUiEndDelegate();
public delegate bool cardSelector(GameCard gc);

public interface IAppUi {

	GameState game { get; }

	/// <summary>
	/// prevLoc and prevIdx give where the card was before this move.
	/// </summary>
	void CardMoved(GameCard gc, CardMovedReason reason, CardLoc prevLoc, int prevIdx);
	void ShuffleDiscard(GamePlayer pl);
	void CardsMoved(List<GameCard> cards, CardMovedReason reason);
	void CardCreated(GameCard gc);
	void ResetUi(bool startTurn);
	/// <summary>
	/// old holds the variable's value before the change.
	/// </summary>
	void PlayerVarChanged(GamePlayer pl, PlayerVar pv, int old, GameContext ctx);
	void PlayerEffectChanged(GamePlayer pl);
	void BeginSeq();
	void CommitSeq();
	/// <summary>
	/// Returns an IEnumerator, the form that Unity coroutines iterate.
	/// </summary>
	IEnumerator WaitAnim();
	void ShowMessage(string title);
	void ShowMessage(string title, GameContext ctx);
	void EndGame(GamePlayer winner, string msg);
}
