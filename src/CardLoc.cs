/*
 * Each location is a distinct power of two, so several can share one int through bitwise OR.
 * CardMovedReason says why a card moved.
 */
using UnityEngine;



public enum CardLoc {
	Hand = 1,
	Deck = 2,
	Played = 4,
	Discard = 8,
	CenterRow = 0x10,
	MainDeck = 0x20,
	ExplorerRow = 0x40,
	Base = 0x80,
	Null = 0x100,
	OtherPlayerHand = 0x200,
	OtherPlayerDiscard = 0x400
	
}



public enum CardMovedReason {
	Draw,
	PlayShip,
	PlayBase,
	Discard,
	Scrap,
	Shuffle,
	FillCenterRow,
	Acquire,
	AcquireTopDeck,
	AcquireBaseToPlay,
	ReturnToTopDeck,
	ReturnToHand,
	RotateCenterRow,
	Create
}
