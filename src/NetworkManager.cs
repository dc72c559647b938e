/*
 * Records game actions as network message objects in a per-turn queue and, in online play, hands
 * that queue to OnlineInfoManager at the end of each turn. A single lazily created instance
 * carries the mode, the replay flag, the current GameState and the queue that every Send method
 * shares. Each Send method copies ids and values out of game objects into a message and passes it
 * to SendRpcMsg, which only appends it. Incoming XML goes the other way through ReceiveGameMsg,
 * which rebuilds a message and applies it to Game.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Text;
using System;
using System.Collections.Generic;
using Launchie;
public  class NetworkManager {
    public bool DebugNetworkMessages = false;
    public INetworkInterface Interface {
        get;
        set;
    }
    static NetworkManager GlobalInstance;
    /// <summary>
    /// While set, SendRpcMsg drops every message and the end-of-turn upload is skipped, so nothing
    /// is queued during replay.
    /// </summary>
    private bool mReplayMode;
    public NetworkManagerMode Mode;
    public bool ReplayMode {
        get {
            return mReplayMode;
        }
        set {
            Debug.Log("NetworkManager.ReplyMode=" + value);
            mReplayMode = value;
        }
    }
    
    public GameState Game = null;
    public String LocalPlayerName;
    public String RemotePlayerName;

    /// <summary>
    /// Holds the messages queued since the last SendEndTurn, in the order the actions were sent.
    /// </summary>
    public List<NetworkMessage> MessageQueue = new List<NetworkMessage>();
    public String StatusMessage;
    public NetworkManager() {
        Interface = new NullInterface();
    }
    public static NetworkManager Instance {
        get {
            if (GlobalInstance == null) {
                GlobalInstance = new NetworkManager();
            }
            return GlobalInstance;
        }
    }
    public void SendStartGame(StartGameInfo info) {
		// In Online mode no start message is queued.
		if(Mode==NetworkManagerMode.Online)
			return;
        StartGameNetworkMessage msg = new StartGameNetworkMessage();
        msg.info = info;
        SendRpcMsg(msg);
    }
    public void SendClientReady() {
        SendRpcMsg(new ClientReadyNetworkMessage());
    }
    public void SendCardMoved(GameCard c, CardMovedReason reason, CardLoc prevloc, int previdx, GameContext ctx) {
        CardMovedNetworkMessage msg = new CardMovedNetworkMessage();
        msg.cardId = c.CardId;
        msg.reason = reason;
        msg.prevLoc = prevloc;
        msg.prevIdx = previdx;
        SendRpcMsg(msg);

    }
    public void SendSetCardDamage(GameCard c, int newdmg) {
        Debug.Log("SendSetCardDamage: " + c.def.name + "(" + c.CardId + ") " + newdmg);
    }
    public void SendShuffleDiscard(GamePlayer pl) {
        // Records the deck's current order as card ids, front to back.
        List<int> order = new List<int>();
        foreach (GameCard gc in pl.deck) {
            order.Add(gc.CardId);
        }
        ShuffleDiscardNetworkMessage msg = new ShuffleDiscardNetworkMessage();
        msg.playerId = pl.PlayerId;
        msg.order = order;
        SendRpcMsg(msg);
    }
    public void SendSetPlayerVar(GamePlayer pl, PlayerVar pv, int v, GameContext ctx) {
        // Without a context the message carries -1 as card id and an empty source.
        int cardId = -1;
        string src = string.Empty;
        if (ctx != null) {
            cardId = ctx.card.CardId;
            src = ctx.source;
        }
        SetPlayerVarNetworkMessage msg = new SetPlayerVarNetworkMessage();
        msg.playerId = pl.PlayerId;
        msg.pv = pv;
        msg.v = v;
        msg.ctxCardId = cardId;
        msg.ctxSrc = src;
        SendRpcMsg(msg);
    }
    public void SendShowMessage(string msg, GameContext ctx) {
        int cardId = -1;
        string src=string.Empty;
        if (ctx != null) {
            cardId = ctx.card.CardId;
            src = ctx.source;
        }
        ShowTitleNetworkMessage title = new ShowTitleNetworkMessage();
        title.title = msg;
        title.ctxCardId = cardId;
        title.ctxSrc = src;
        SendRpcMsg(title);
    }
    public void SendEndTurn() {
        // The end-turn message is queued first so it is part of the uploaded list; the queue is
        // cleared after the call in every mode, so the next turn starts empty.
        SendRpcMsg(new EndTurnNetworkMessage());
        if (Mode == NetworkManagerMode.Online && !ReplayMode) {
            OnlineInfoManager.Instance.EndTurn(Game.OnlineGameId, Game.StartTurnState, MessageQueue, Game);
        }
        MessageQueue.Clear();
    }
    public void SendEndGame() {
        if (Mode == NetworkManagerMode.Online && !ReplayMode) {
            OnlineInfoManager.Instance.EndTurn(Game.OnlineGameId, Game.StartTurnState, MessageQueue, Game);
        }
    }

    public void SendDiscardPlayerCards(GamePlayer pl, int redraw) {
        DiscardPlayerCardsNetworkMessage msg = new DiscardPlayerCardsNetworkMessage();
        msg.playerId = pl.PlayerId;
        msg.redraw = redraw;
        SendRpcMsg(msg);
    }
    public void SendCardCreated(GameCard gc) { 
        // Cards without an owner are sent with owner id -1.
        int owner = gc.owner == null? -1: gc.owner.PlayerId;
		CardCreatedNetworkMessage msg = new CardCreatedNetworkMessage();
		msg.cardId = gc.CardId;
		msg.cardName= gc.def.name;
		msg.ownerId = owner;
		msg.loc = gc.loc;
		SendRpcMsg(msg);
	}
    public void ReceiveGameMsg(string msgxml) {
        Debug.Log("Received "+msgxml);
        // The subclasses in addTypes are passed to the deserializer so the XML comes back as the
        // concrete message type, whose HandleMessage then applies it to Game.
        NetworkMessage msg = MyDeserializer.DeserializeObject<NetworkMessage>(msgxml, addTypes);
        msg.HandleMessage(Game);
    }
    void ReceiveRpcMsg(byte[] msgbytes) {
        String msgxml = System.Text.Encoding.UTF8.GetString(msgbytes);
        ReceiveGameMsg(msgxml);
    }
    public void SendRpcMsg(NetworkMessage msg) {
        // Replay mode returns before both the debug log and the queueing.
        if (ReplayMode) {
            return;
        }
        if (DebugNetworkMessages) {
            Debug.Log("Sending " + msg.GetType().FullName+" on "+Interface);
        }
        MessageQueue.Add(msg);
    }

    /// <summary>
    /// Message subclasses that the deserializer in ReceiveGameMsg can rebuild from XML.
    /// </summary>
    private static System.Type[] addTypes = {
        typeof(CardMovedNetworkMessage),
        typeof(ClientReadyNetworkMessage),
        typeof(DiscardPlayerCardsNetworkMessage),
        typeof(EndTurnNetworkMessage),
        typeof(SetPlayerVarNetworkMessage),
        typeof(ShowTitleNetworkMessage),
        typeof(ShuffleDiscardNetworkMessage),
        typeof(StartGameNetworkMessage)
    };

    public  void Disconnect()
    {
        Interface.Disconnect();
        // After disconnecting, a NullInterface takes its place so later calls on Interface do
        // nothing.
        Interface = new NullInterface();
    }

}
/// <summary>
/// Network interface whose Send and Disconnect do nothing; used at construction and after
/// Disconnect.
/// </summary>
public class NullInterface : INetworkInterface {
    public void Send(string xml) {
    }
    public void Disconnect() {
    }
}
