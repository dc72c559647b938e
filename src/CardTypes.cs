/*
 * Enums for card type and coroutine state, plus an interface reporting whether a card
 * animation has ended.
 */
using UnityEngine;

public enum CardType {
	Ship,
	Base,
	Gambit
}


internal enum CoroutineAnimState {
    NotStarted,
    Started,
    Ended
}

public interface ICardAnim {

	bool IsEnded { get; }
	
}
