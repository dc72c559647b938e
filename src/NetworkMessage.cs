/*
 * Defines the game messages. Each subclass applies itself to a GameState in HandleMessage; the
 * base class does nothing and refuses to coalesce. StringValuePair pairs a string key with an
 * untyped value.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringValuePair
{
	public string Key;
	public object Value;

	    public StringValuePair() { }

	    public StringValuePair(string akey, object aval)
	    {
	        Key = akey;
	        Value = aval;	
	    }

}

public class NetworkMessage
{
    
	public virtual void HandleMessage(GameState game)
    {
    }
    /// <summary>
    /// By default a message never merges with another.
    /// </summary>
    public virtual bool CanCoalesce(NetworkMessage msg)
    {
        return false;
    }
}

public class EndTurnNetworkMessage: NetworkMessage
{
    public override void HandleMessage(GameState game)
    {
        game.RcvEndTurn();
    }
}

public class ShowTitleNetworkMessage:NetworkMessage
{
    public string title;
    public int ctxCardId;
    public string ctxSrc;

    public override void HandleMessage(GameState game)
    {
        // A negative ctxCardId means no context card, so a null context is passed; SetPlayerVar
        // uses the same rule.
        GameContext ctx = null;
        if (ctxCardId >= 0)
            ctx = new GameContext(game.FindCard(ctxCardId), ctxSrc);
        game.RcvShowMessage(title, ctx);
    }
}

public class ClientReadyNetworkMessage:NetworkMessage
{
    public override void HandleMessage(GameState game)
    {
		// Loads the "gameboard" scene without using the game state.
		Application.LoadLevel("gameboard");
    }
}

public class SetPlayerVarNetworkMessage:NetworkMessage
{
    public int ctxCardId;
    public string ctxSrc;
    public int playerId;
    public PlayerVar pv;
    public int v;

    public override void HandleMessage(GameState game)
    {
        GameContext ctx = null;
        if (ctxCardId >= 0)
            ctx = new GameContext(game.FindCard(ctxCardId), ctxSrc);
        game.RcvSetPlayerVar(playerId, pv, v, ctx);
    }
}

public class ShuffleDiscardNetworkMessage:NetworkMessage
{
    public int playerId;
    public List<int> order;

    public override void HandleMessage(GameState game)
    {
        game.RcvShuffleDiscard(playerId, order);
    }
}

public class StartGameNetworkMessage:NetworkMessage
{
    public StartGameInfo info;

    public override void HandleMessage(GameState game)
    {
    }


}

public class DiscardPlayerCardsNetworkMessage:NetworkMessage
{
    public int playerId;
    public int redraw;

    public override void HandleMessage(GameState game)
    {
        game.RcvDiscardPlayerCards(playerId, redraw);
    }

}

public class CardCreatedNetworkMessage:NetworkMessage
{
    public int ownerId;
    public int cardId;
    public string cardName;
    public CardLoc loc;

    public override void HandleMessage(GameState game)
    {
        // Only cards created in the explorer row are handled; other locations are ignored. A
        // negative ownerId creates the card with no owner.
        if (loc == CardLoc.ExplorerRow)
        {
            List<GameCard> list = game.explorerRow;
            GameCard c = game.CreateCard((ownerId < 0) ? null : game.players[ownerId], cardId, list, cardName, loc);
            game.Ui.CardCreated(c);
        }
    }
}

public class CardMovedNetworkMessage:NetworkMessage
{
    public int cardId;
    public CardMovedReason reason;
    public CardLoc prevLoc;
    public int prevIdx;

    public override void HandleMessage(GameState game)
    {
        game.ReceiveCardMoved(cardId, reason, prevLoc, prevIdx);
    }

    public override string ToString()
    {
        return string.Format("[CardMovedNetworkMessage cardid:{0} reason:{1} prevloc:{2} previdx:{3}]", cardId, reason, prevLoc, prevIdx);
    }

    public override bool CanCoalesce(NetworkMessage msg)
    {
        // Merging is allowed only when both this message and msg are Draw moves. Two draws in a
        // row can merge; a draw followed by any other move cannot.
        if (reason != CardMovedReason.Draw)
            return false;
        if ((msg is CardMovedNetworkMessage) == false)
            return false;
        CardMovedNetworkMessage other = msg as CardMovedNetworkMessage;
        return other.reason == CardMovedReason.Draw;
    }
}
