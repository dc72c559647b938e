/*
 * Builds one shared catalogue of card definitions, each pairing a name, card type, faction and two
 * numbers with the ability objects that run when the card is played, allied, activated, scrapped
 * or triggered, and the ability classes those definitions use. The singleton's constructor calls
 * Init, which fills a name-keyed dictionary and a separate list of gambit definitions.
 * CreateStartDeck then asks a GameState to make card instances by name, and GetDef resolves names
 * back to definitions. Each ability implements Process and descriptive queries, and SeqAbility
 * composes them by running its children in order and combining their answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds exactly one set of definitions for the whole program, reached through Instance; cards
/// elsewhere refer to these shared definition objects rather than owning copies.
/// </summary>
public class CardDefs
{
    /// <summary>
    /// Maps card name to definition; when two definitions share a name, the one added later
    /// replaces the earlier one.
    /// </summary>
    public Dictionary<string,GameCardDef> cardDefs = new Dictionary<string,GameCardDef>();
    /// <summary>
    /// Every definition whose IsGambit is true, kept in the order Init added them, so callers can
    /// walk gambits without scanning the dictionary.
    /// </summary>
    public List<GameCardDef> Gambits = new List<GameCardDef>();

    /// <summary>
    /// The constructor is private, so the static GlobalInstance below is the only way to get a
    /// filled catalogue.
    /// </summary>
    CardDefs()
    {
        Init();
    }
    /// <summary>
    /// Built when the class is first used, which runs Init once before Instance can return it.
    /// </summary>
    static CardDefs GlobalInstance = new CardDefs();

    static public CardDefs Instance { get { return GlobalInstance; } }

    // A single card can be present in multiple player's decks or the markaet, so
    // we need one instance of the card definition so we can reference it.

    void AddCardDef(GameCardDef def)
    {
        // Indexer assignment rather than Add, so a repeated name overwrites instead of throwing;
        // the Gambits list, however, would receive both entries.
        cardDefs[def.name] = def;
        // The gambit test comes from the definition itself, so the nine CardType.Gambit entries go
        // into Gambits, while cards such as Merc Cruiser, which set only IsGambitExpansionCard, go
        // into Gambits only if IsGambit also counts that flag.
        if( def.IsGambit )
        {
            Gambits.Add(def);
        }
    }

    /// <summary>
    /// Public and rebuildable: calling it again swaps in fresh collections, so anything that cached
    /// the old dictionary or list keeps the old definitions.
    /// </summary>
    public void Init()
    {
        // Replacing rather than clearing both collections keeps a second Init from doubling the
        // Gambits list.
        cardDefs = new Dictionary<string, GameCardDef>();
        Gambits = new List<GameCardDef>();

        GameCardDef def;

        // Each block creates a definition, fills only the ability slots that card uses and leaves
        // the others unset, then registers it; the fifth constructor argument is nonzero only on
        // Base entries.
        def = new GameCardDef( "Scout", CardType.Ship, "Unaligned", 0, 0 );
        def.playAbility = new AddTradeAbility( 1 );
        AddCardDef(def);

        def = new GameCardDef( "Viper", CardType.Ship, "Unaligned", 0, 0 );
        def.playAbility = new AddCombatAbility(1);
        AddCardDef(def);

        def = new GameCardDef( "Explorer", CardType.Ship, "Unaligned", 2, 0 );
        def.playAbility = new AddTradeAbility( 2 );
        def.scrapAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef( "Barter World", CardType.Base, "Federation", 4, 4 );
        // ChoiceAbility takes a title followed by the options; each ChoiceItem pairs the label
        // shown to the player with the ability run if it is picked.
        def.actionAbility = new ChoiceAbility("Barter World", new ChoiceItem("Add 2 Authority", new AddAuthorityAbility(2)), new ChoiceItem("Add 2 Trade", new AddTradeAbility(2)));
        def.scrapAbility = new AddCombatAbility(5);
        AddCardDef(def);

        def = new GameCardDef( "Central Office", CardType.Base, "Federation", 7, 6 );
        def.actionAbility = new SeqAbility( new AddTradeAbility(2), new NextAcquireTopDeckAbility() );
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef( "Command Ship", CardType.Ship, "Federation", 8, 0 );
        def.playAbility = new SeqAbility( new AddAuthorityAbility(4), new AddCombatAbility(5), new DrawCardAbility(2) );
        def.allyAbility = new DestroyTargetBaseAbility();
        AddCardDef(def);

        def = new GameCardDef( "Cutter", CardType.Ship, "Federation", 2, 0 );
        def.playAbility = new SeqAbility( new AddAuthorityAbility(4), new AddTradeAbility(2) );
        def.allyAbility = new AddCombatAbility(4);
        AddCardDef(def);

        def = new GameCardDef( "Defense Center", CardType.Base, "Federation", 5, 5 );
        def.actionAbility = new ChoiceAbility("Defense Center", new ChoiceItem("Add Three Authority", new AddAuthorityAbility(3)), new ChoiceItem("Add Two Combat", new AddCombatAbility(2)));
        def.allyAbility = new AddCombatAbility(2);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef("Embassy Yacht", CardType.Ship, "Federation", 3, 0);
        // A MinBasesAbility wraps another ability and comes last in the sequence, so the trade and
        // authority are always granted and only the card draw depends on its count argument.
        def.playAbility = new SeqAbility(new AddTradeAbility(2), new AddAuthorityAbility(3), new MinBasesAbility(2, new DrawCardAbility(2)));
        AddCardDef(def);

        def = new GameCardDef( "Federation Shuttle", CardType.Ship, "Federation", 1, 0 );
        def.playAbility = new AddTradeAbility(2);
        def.allyAbility = new AddAuthorityAbility(4);
        AddCardDef(def);

        def = new GameCardDef( "Flagship", CardType.Ship, "Federation", 6, 0 );
        def.playAbility = new SeqAbility( new AddCombatAbility(5), new DrawCardAbility(1) );
        def.allyAbility = new AddAuthorityAbility(5);
        AddCardDef(def);

        def = new GameCardDef( "Freighter", CardType.Ship, "Federation", 4, 0 );
        def.playAbility = new AddTradeAbility(4);
        def.allyAbility = new NextAcquireTopDeckAbility();
        AddCardDef(def);

        def = new GameCardDef( "Port of Call", CardType.Base, "Federation", 6, 6 );
        def.actionAbility = new AddTradeAbility(3);
        def.scrapAbility = new SeqAbility( new DrawCardAbility(1), new DestroyTargetBaseAbility() );
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Trade Escort", CardType.Ship, "Federation", 5, 0 );
        def.playAbility = new SeqAbility( new AddAuthorityAbility(4), new AddCombatAbility(4) );
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef( "Trading Post", CardType.Base, "Federation", 3, 4 );
        def.actionAbility = new ChoiceAbility("Trading Post", new ChoiceItem("Add One Authority", new AddAuthorityAbility(1)), new ChoiceItem("Add One Trade", new AddTradeAbility(1)));
        def.scrapAbility = new AddCombatAbility(3);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef("Battlecruiser", CardType.Ship, "Star Empire", 6, 0);
        def.playAbility = new SeqAbility(new AddCombatAbility(5), new DrawCardAbility(1));
        def.scrapAbility = new SeqAbility(new DrawCardAbility(1), new DestroyTargetBaseAbility()); 
        def.allyAbility = new DiscardCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("Corvette", CardType.Ship, "Star Empire", 2, 0);
        def.playAbility = new SeqAbility( new AddCombatAbility(1), new DrawCardAbility(1)); 
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef("Dreadnaught", CardType.Ship, "Star Empire", 7, 0);
        def.playAbility = new SeqAbility( new AddCombatAbility(7), new DrawCardAbility(1));
        def.scrapAbility = new AddCombatAbility(5);
        AddCardDef(def);

        def = new GameCardDef("Fleet HQ", CardType.Base, "Star Empire", 8, 8);
        // A base with no action, ally or scrap ability, only a trigger ability, so its effect has
        // to come from whatever code invokes triggerAbility.
        def.triggerAbility = new AddCombatPerShipTriggerAbility();
        AddCardDef(def);

        def = new GameCardDef("Imperial Fighter", CardType.Ship, "Star Empire", 1, 0);
        def.playAbility = new SeqAbility( new AddCombatAbility(2), new DiscardCardAbility(1) );
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef("Imperial Frigate", CardType.Ship, "Star Empire", 3, 0);
        def.playAbility = new SeqAbility( new AddCombatAbility(4), new DiscardCardAbility(1) );
        def.allyAbility = new AddCombatAbility(2);
        def.scrapAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("Recycling Station", CardType.Base, "Star Empire", 4, 4);
        // The second option's ability has its own label text and a count of 2, matching the 0-2 in
        // the choice label.
        def.actionAbility = new ChoiceAbility("Recycling Station", new ChoiceItem("Add One Trade", new AddTradeAbility(1)), new ChoiceItem("Discard and redraw 0-2 cards", new DiscardHandAndRedrawAbility("Discard and redraw ", 2)) );
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef("Royal Redoubt", CardType.Base, "Star Empire", 6, 6);
        def.actionAbility = new AddCombatAbility(3);
        def.allyAbility = new DiscardCardAbility(1);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef("Space Station", CardType.Base, "Star Empire", 4, 4);
        def.actionAbility = new AddCombatAbility(2);
        def.allyAbility = new AddCombatAbility(2);
        def.scrapAbility = new AddTradeAbility(4);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef("Survey Ship", CardType.Ship, "Star Empire", 3, 0);
        def.playAbility = new SeqAbility(new AddTradeAbility(1), new DrawCardAbility(1) );
        def.scrapAbility = new DiscardCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("War World", CardType.Base, "Star Empire", 5, 4);
        def.actionAbility = new AddCombatAbility(3);
        def.allyAbility = new AddCombatAbility(4);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Battle Mech", CardType.Ship, "Machine Cult", 5, 0 );
        def.playAbility = new SeqAbility( new AddCombatAbility(4), new ScrapHandDiscardAbility() );
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef( "Battle Station", CardType.Base, "Machine Cult", 3, 5 );
        def.scrapAbility = new AddCombatAbility(5);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Brain World", CardType.Base, "Machine Cult", 8, 6 );
        def.actionAbility = new ScrapAndRedrawAbility("Scrap cards from your hand or discard pile, then redraw that many cards", 2);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Junkyard", CardType.Base, "Machine Cult", 6, 5 );
        def.actionAbility = new ScrapHandDiscardAbility();
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Machine Base", CardType.Base, "Machine Cult", 7, 6 );
        def.actionAbility = new DrawAndDiscardAbility(1,true);
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Mech World", CardType.Base, "Machine Cult", 5, 6 );
        // Extra factions go into the definition's factions collection, which already holds the
        // constructor's faction, so this base counts as all four factions.
        def.factions.Add("Federation");
        def.factions.Add("Star Empire");
        def.factions.Add("Blob");
        def.isOutpost = true;
        AddCardDef(def);

        def = new GameCardDef( "Missile Bot", CardType.Ship, "Machine Cult", 2, 0 );
        def.playAbility = new SeqAbility( new AddCombatAbility(2), new ScrapHandDiscardAbility() );
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef( "Missile Mech", CardType.Ship, "Machine Cult", 6, 0 );
        def.playAbility = new SeqAbility( new AddCombatAbility(6), new DestroyTargetBaseAbility() );
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef( "Patrol Mech", CardType.Ship, "Machine Cult", 4, 0 );
        def.playAbility = new ChoiceAbility("Patrol Mech", new ChoiceItem( "Add 3 Trade", new AddTradeAbility(3)), new ChoiceItem("Add 5 Combat", new AddCombatAbility(5)));
        def.allyAbility = new ScrapHandDiscardAbility();
        AddCardDef(def);

        def = new GameCardDef( "Stealth Needle", CardType.Ship, "Machine Cult", 4, 0 );
        // Uses beforePlayAbility instead of playAbility, which makes it the only definition here
        // that fills that slot.
        def.beforePlayAbility = new StealthNeedleAbility();
        AddCardDef(def);

        def = new GameCardDef( "Supply Bot", CardType.Ship, "Machine Cult", 3, 0 );
        def.playAbility = new SeqAbility(new AddTradeAbility(2), new ScrapHandDiscardAbility());
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef( "Trade Bot", CardType.Ship, "Machine Cult", 1, 0 );
        def.playAbility = new SeqAbility(new AddTradeAbility(1), new ScrapHandDiscardAbility());
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef("Battle Blob", CardType.Ship, "Blob", 6, 0 );
        def.playAbility = new AddCombatAbility(8);
        def.allyAbility = new DrawCardAbility(1);
        def.scrapAbility = new AddCombatAbility(4);
        AddCardDef(def);

        def = new GameCardDef("Battle Pod", CardType.Ship, "Blob", 2, 0 );
        def.playAbility = new SeqAbility(new AddCombatAbility(4), new ScrapCenterRowAbility() );
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);

        def = new GameCardDef("Blob Carrier", CardType.Ship, "Blob", 6, 0 );
        def.playAbility = new AddCombatAbility(7);
        def.allyAbility = new AcquireShipToTopAbility();
        AddCardDef(def);

        def = new GameCardDef("Blob Destroyer", CardType.Ship, "Blob", 4, 0 );
        def.playAbility = new AddCombatAbility(6);
        def.allyAbility = new SeqAbility( new DestroyTargetBaseAbility(), new ScrapCenterRowAbility() );
        AddCardDef(def);

        def = new GameCardDef("Blob Fighter", CardType.Ship, "Blob", 1, 0 );
        def.playAbility = new AddCombatAbility(3);
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("Blob Wheel", CardType.Base, "Blob", 3, 5 );
        def.actionAbility = new AddCombatAbility(1);
        def.scrapAbility = new AddTradeAbility(3);
        AddCardDef(def);

        def = new GameCardDef("Blob World", CardType.Base, "Blob", 8, 7 );
        def.actionAbility = new ChoiceAbility("Blob World", new ChoiceItem( "Add 5 Combat", new AddCombatAbility(5)), new ChoiceItem("Draw for each Blob Card Played", new DrawForEachBlobPlayedAbility()));
        AddCardDef(def);

        def = new GameCardDef("Mothership", CardType.Ship, "Blob", 7, 0 );
        def.playAbility = new SeqAbility( new AddCombatAbility(6), new DrawCardAbility(1));
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("Ram", CardType.Ship, "Blob", 3, 0 );
        def.playAbility = new AddCombatAbility(5);
        def.allyAbility = new AddCombatAbility(2);
        def.scrapAbility = new AddTradeAbility(3);
        AddCardDef(def);

        def = new GameCardDef("The Hive", CardType.Base, "Blob", 5, 5 );
        def.actionAbility = new AddCombatAbility(3);
        def.allyAbility = new DrawCardAbility(1);
        AddCardDef(def);

        def = new GameCardDef("Trade Pod", CardType.Ship, "Blob", 2, 0 );
        def.playAbility = new AddTradeAbility(3);
        def.allyAbility = new AddCombatAbility(2);
        AddCardDef(def);


        def = new GameCardDef("Bold Raid", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new SeqAbility(new DestroyTargetBaseAbility(),new DrawCardAbility(1));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Energy Shield", CardType.Gambit, "Gambit", 0, 0 );
        // Gambit with a trigger ability constructed with -1, plus a scrap ability that draws a
        // card.
        def.triggerAbility = new EnergyShieldTriggerAbility(-1);
        def.scrapAbility = new DrawCardAbility(1);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Frontier Fleet", CardType.Gambit, "Gambit", 0, 0 );
        def.actionAbility = new AddCombatAbility(1);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Surprise Assault", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new AddCombatAbility(8);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Political Maneuver", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new AddTradeAbility(2);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Rise to Power", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new SeqAbility(new AddAuthorityAbility(8),new DrawCardAbility(1));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Salvage Operation", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new FromDiscardToDeckTopAbility();
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Smuggling Run", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new AcquireCardForFreeAbility(4);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Unlikely Alliance", CardType.Gambit, "Gambit", 0, 0 );
        def.scrapAbility = new DrawCardAbility(2);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        // Unaligned ship that is marked as a gambit-expansion card while keeping CardType.Ship, so
        // it goes into the market deck under GambitsShipsOnly rather than being treated as a
        // gambit by type.
        def = new GameCardDef("Merc Cruiser", CardType.Ship, "Unaligned", 3, 0 );
        List<ChoiceItem> choiceItems = new List<ChoiceItem>();
        // Builds one option per faction, four in total; picking one, for example "Blob", runs
        // AddCombatAbility(5) and then AddFactionAbility("Blob") on the played card.
        foreach(string f in new string[]{"Federation","Star Empire", "Machine Cult", "Blob"} )
        {
            choiceItems.Add(new ChoiceItem(f, new SeqAbility(new AddCombatAbility( 5 ),new AddFactionAbility(f))));
        }
        // ToArray turns the list into the separate option arguments that the ChoiceAbility
        // constructor takes.
        def.playAbility = new ChoiceAbility("Select a faction", choiceItems.ToArray());
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("The Ark", CardType.Ship, "Machine Cult", 7, 0);
        def.scrapAbility = new DestroyTargetBaseAbility();
        def.playAbility = new SeqAbility(new ScrapAndRedrawAbility("Scrap cards from your hand or discard pile, then redraw that many cards", 2), new AddCombatAbility(5));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Megahauler", CardType.Ship, "Federation", 7, 0 );
        def.playAbility = new SeqAbility(new AddAuthorityAbility(5), new AcquireShipToTopAbility());
        def.allyAbility = new DrawCardAbility(1);
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Battle Screecher", CardType.Ship, "Blob", 4, 0);
        def.allyAbility = new AddTradeAbility(2);
        // Unlike Battle Pod and Blob Destroyer, this passes an argument of 5 to
        // ScrapCenterRowAbility.
        def.playAbility = new SeqAbility(new AddCombatAbility(5), new ScrapCenterRowAbility(5));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Battle Barge", CardType.Ship, "Star Empire", 4, 0);
        // Nesting shown: the outer sequence always adds 5 combat and asks for one discard, and the
        // inner sequence (3 more combat, then returning a target base) runs only through
        // MinBasesAbility with count 2.
        def.playAbility = new SeqAbility(new AddCombatAbility(5), new DiscardCardAbility(1), new MinBasesAbility(2, new SeqAbility(new AddCombatAbility(3), new ReturnTargetBaseAbility())));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Fortress Oblivion", CardType.Base, "Machine Cult", 3, 4);
        def.isOutpost = true;
        // IfPlayedBaseAbility takes a count of 1 and the ability it guards; the same pattern is
        // repeated for the next three bases.
        def.actionAbility = new IfPlayedBaseAbility(1, new ScrapHandDiscardAbility());
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Breeding Site", CardType.Base, "Blob", 4, 7);
        def.actionAbility = new IfPlayedBaseAbility(1, new AddCombatAbility(5));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Starbase Omega", CardType.Base, "Star Empire", 4, 6);
        def.actionAbility = new IfPlayedBaseAbility(1, new DrawCardAbility(1) );
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Starmarket", CardType.Base, "Federation", 4, 6);
        def.actionAbility = new IfPlayedBaseAbility(1, new ChoiceAbility("Choose one of the abilities", new ChoiceItem("Gain 5 Authority", new AddAuthorityAbility(5)), new ChoiceItem("Gain 3 trade", new AddTradeAbility(3)) ));
        def.IsGambitExpansionCard = true;
        AddCardDef(def);

        /*==========================Crisis Cards============================*/

        def = new GameCardDef("Defense Bot", CardType.Ship, "Machine Cult", 2, 0);
        // Entries from here on set IsCrisisExpansionCard and go into the deck only when
        // CrisisBasesAndShips is selected.
        def.playAbility = new SeqAbility(new AddCombatAbility(1), new ScrapHandDiscardAbility(), new MinBasesAbility(2, new AddCombatAbility(8)));
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Construction Hauler", CardType.Ship, "Federation", 6, 0);
        def.playAbility = new SeqAbility(new AddAuthorityAbility(3),new AddTradeAbility(2), new DrawCardAbility(1));
        def.allyAbility = new AcquireBaseToGame();
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Fighter Base", CardType.Base, "Star Empire", 3, 5);
        def.isOutpost = true;
        def.allyAbility = new DiscardCardAbility(1);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Imperial Trader", CardType.Ship, "Star Empire", 5, 0);
        def.playAbility = new SeqAbility(new AddTradeAbility(3),new DrawCardAbility(1));
        def.allyAbility = new AddCombatAbility(4);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Mega Mech", CardType.Ship, "Machine Cult", 5, 0);
        def.playAbility = new SeqAbility(new AddCombatAbility(6), new ReturnTargetBaseAbility());
        def.allyAbility = new DrawCardAbility(1);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Obliterator", CardType.Ship, "Blob", 6, 0);
        // OppMinBasesAbility has the same shape as MinBasesAbility but a different class, so the
        // extra 6 combat depends on its own test.
        def.playAbility = new SeqAbility(new AddCombatAbility(7), new OppMinBasesAbility(2,new AddCombatAbility(6)));
        def.allyAbility = new DrawCardAbility(1);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Trade Raft", CardType.Ship, "Federation", 1, 0);
        def.playAbility = new AddTradeAbility(1);
        def.allyAbility = new DrawCardAbility(1);
        def.scrapAbility = new AddTradeAbility(1);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

        def = new GameCardDef("Trade Wheel", CardType.Base, "Blob", 3, 5);
        def.actionAbility = new AddTradeAbility(1);
        def.allyAbility = new AddCombatAbility(2);
        def.IsCrisisExpansionCard = true;
        AddCardDef(def);

    }
    /// <summary>
    /// Thin wrapper that asks the GameState to create qty cards named name into the given list at
    /// CardLoc.MainDeck.
    /// </summary>
    void AddDeck( GameState owner, List<GameCard> deck, int qty, string name )
    {
        // Passes null as the first argument; names are only checked by whatever CreateCards does
        // with them, so a misspelt name here is not caught in this method.
        owner.CreateCards(null, deck, qty, name, CardLoc.MainDeck );
    }

    /// <summary>
    /// Appends to the caller's list rather than replacing it. The base set adds 80 cards (21, 20,
    /// 20 and 19 across the four groups below), Crisis adds 12 and the gambit ships add 15, so with
    /// both expansions selected the list gains 107 cards.
    /// </summary>
    public void CreateStartDeck(GameState owner, List<GameCard> deck, SelectedExpansions exp)
    {
        // Fleet HQ is a Star Empire base but is added first, ahead of the Federation group.
        AddDeck(owner, deck, 1, "Fleet HQ");

        AddDeck(owner, deck, 3, "Federation Shuttle");
        AddDeck(owner, deck, 3, "Cutter");
        AddDeck(owner, deck, 2, "Trading Post");
        AddDeck(owner, deck, 2, "Embassy Yacht");
        AddDeck(owner, deck, 2, "Freighter");
        AddDeck(owner, deck, 2, "Barter World");
        AddDeck(owner, deck, 1, "Trade Escort");
        AddDeck(owner, deck, 1, "Defense Center");
        AddDeck(owner, deck, 1, "Port of Call");
        AddDeck(owner, deck, 1, "Flagship");
        AddDeck(owner, deck, 1, "Central Office");
        AddDeck(owner, deck, 1, "Command Ship");


        AddDeck(owner, deck, 3, "Blob Fighter");
        AddDeck(owner, deck, 2, "Battle Pod");
        AddDeck(owner, deck, 3, "Trade Pod");
        AddDeck(owner, deck, 2, "Ram");
        AddDeck(owner, deck, 3, "Blob Wheel");
        AddDeck(owner, deck, 2, "Blob Destroyer");
        AddDeck(owner, deck, 1, "The Hive");
        AddDeck(owner, deck, 1, "Battle Blob");
        AddDeck(owner, deck, 1, "Blob Carrier");
        AddDeck(owner, deck, 1, "Mothership");
        AddDeck(owner, deck, 1, "Blob World");

        AddDeck(owner, deck, 3, "Trade Bot");
        AddDeck(owner, deck, 3, "Missile Bot");
        AddDeck(owner, deck, 3, "Supply Bot");
        AddDeck(owner, deck, 1, "Stealth Needle");
        AddDeck(owner, deck, 2, "Battle Station");
        AddDeck(owner, deck, 2, "Patrol Mech");
        AddDeck(owner, deck, 1, "Junkyard");
        AddDeck(owner, deck, 1, "Battle Mech");
        AddDeck(owner, deck, 1, "Mech World");
        AddDeck(owner, deck, 1, "Machine Base");
        AddDeck(owner, deck, 1, "Missile Mech");
        AddDeck(owner, deck, 1, "Brain World");

        AddDeck(owner, deck, 2, "Corvette");
        AddDeck(owner, deck, 3, "Imperial Fighter");
        AddDeck(owner, deck, 3, "Imperial Frigate");
        AddDeck(owner, deck, 3, "Survey Ship");
        AddDeck(owner, deck, 2, "Space Station");
        AddDeck(owner, deck, 1, "War World");
        AddDeck(owner, deck, 2, "Recycling Station");
        AddDeck(owner, deck, 1, "Royal Redoubt");
        AddDeck(owner, deck, 1, "Battlecruiser");
        AddDeck(owner, deck, 1, "Dreadnaught");


        // Every card named in this block was defined with IsCrisisExpansionCard, so this flag
        // alone decides whether they appear.
        if (exp.CrisisBasesAndShips)
        {
            AddDeck(owner, deck, 2, "Defense Bot");
            AddDeck(owner, deck, 1, "Construction Hauler");
            AddDeck(owner, deck, 2, "Fighter Base");
            AddDeck(owner, deck, 1, "Imperial Trader");
            AddDeck(owner, deck, 1, "Mega Mech");
            AddDeck(owner, deck, 1, "Obliterator");
            AddDeck(owner, deck, 2, "Trade Raft");
            AddDeck(owner, deck, 2, "Trade Wheel");
        }

        // Only gambit-expansion ships and bases are added here; none of the CardType.Gambit
        // definitions are put into this deck.
        if (exp.GambitsShipsOnly)
        {
            AddDeck(owner, deck, 3, "Merc Cruiser");
            AddDeck(owner, deck, 2, "Battle Barge");
            AddDeck(owner, deck, 2, "Battle Screecher");
            AddDeck(owner, deck, 1, "Breeding Site");
            AddDeck(owner, deck, 2, "Fortress Oblivion");
            AddDeck(owner, deck, 1, "Megahauler");
            AddDeck(owner, deck, 1, "Starbase Omega");
            AddDeck(owner, deck, 2, "Starmarket");
            AddDeck(owner, deck, 1, "The Ark");
        }
    }

    /// <summary>
    /// Throws instead of returning null, so callers never need a null check; a null name throws
    /// ArgumentNullException from the dictionary before the custom message is reached.
    /// </summary>
    public GameCardDef GetDef( string name )
    {
        // Looks the key up once to test it and again to read it; TryGetValue would do both in one
        // lookup.
        if( !cardDefs.ContainsKey(name) )
        {
            throw new System.Exception("Unable to find card:" + name +".");
        }
        return  cardDefs[name];
    }
    

}

/// <summary>
/// Raises the card owner's authority by a fixed amount and records the gain for the card.
/// </summary>
public class AddAuthorityAbility : CardAbility
{
    int mValue;
    public AddAuthorityAbility(int v)
    {
        this.mValue = v;
    }

    public override void Process(GameContext ctx)
    {
        // Computes the new total from the owner's current authority, so with authority 10 and
        // mValue 4 it calls SetAuthority with 14, passing ctx through to the setter.
        ctx.card.game.SetAuthority(ctx.card.owner, ctx.card.owner.authority + this.mValue, ctx );
        // Records the gain separately from setting the total, after the new value is applied.
        ctx.card.game.TrackAuthority(ctx.card, mValue);

    }

    public override string GetDescription()
    {
        return "Add " + mValue + " Authority";
    }

    public override bool IsSimple()
    {
        return true;
    }
}

/// <summary>
/// Same pattern as AddAuthorityAbility but for trade, and it also reports its amount as potential
/// trade gain.
/// </summary>
public class AddTradeAbility : CardAbility
{
    int mValue;
    public AddTradeAbility(int v)
    {
        this.mValue = v;
    }

    public override void Process(GameContext ctx)
    {
        var card = ctx.card;
        card.game.SetTrade(card.owner, card.owner.trade + this.mValue, ctx);
        ctx.card.game.TrackTrade(ctx.card, mValue);
    }
    public override string GetDescription()
    {
        return "Add " + mValue + " Trade";
    }

    public override bool IsSimple()
    {
        return true;
    }
    /// <summary>
    /// Lets SeqAbility add up trade across its children, so a Cutter-style sequence reports 2 from
    /// its AddTradeAbility(2) plus whatever the authority child reports.
    /// </summary>
    public override int GetPotentialTradeGain()
    {
        return mValue;
    }
}

/// <summary>
/// Adds combat to the owner and is the only ability shown that records a gambit's turn.
/// </summary>
public class AddCombatAbility : CardAbility
{
    int mValue;
    public AddCombatAbility(int v)
    {
        this.mValue = v;
    }

    /// <summary>
    /// Exposes the amount read-only so code outside the class can read it.
    /// </summary>
    public int Value { get { return mValue; } }

    public override void Process(GameContext ctx)
    {
        var card = ctx.card;
        card.game.SetCombat(card.owner, card.owner.combat + this.mValue, ctx);
        // Records the turn only while the field is still -1, so if Surprise Assault (8 combat) is
        // scrapped on turn 5 and Frontier Fleet adds combat on turn 7, the field stays at 5.
        if( ctx.card.def.IsGambit && (card.game.turnThatPlayedGambit == -1))
        {
            card.game.turnThatPlayedGambit = card.game.Turn;
        }
    }

    public override string GetDescription()
    {
        return "Add " + mValue + " Combat";
    }

    /// <summary>
    /// The AI takes the same path as a human player, since the amount needs no choice.
    /// </summary>
    public override void AI_Process(GameContext ctx)
    {
        Process(ctx);
    }

    public override bool IsSimple()
    {
        return true;
    }

    public override int GetPotentialCombatGain()
    {
        return mValue;
    }
}

/// <summary>
/// Gives the played card an extra temporary faction and shows the faction name as a message; Merc
/// Cruiser's choices use it after adding combat.
/// </summary>
public class AddFactionAbility : CardAbility
{
    string mFaction;

    public AddFactionAbility(string fac)
    {
        mFaction = fac;
    }

    public string Faction {  get { return mFaction; } }

    public override void Process(GameContext ctx)
    {
        var card = ctx.card;
        // The faction is added to the card instance from ctx, not to the shared definition, so
        // other copies of the same card are unaffected.
        card.AddTempFaction(mFaction);
        card.game.ShowMessage(mFaction, ctx);
    }

    public override bool IsSimple()
    {
        return true;
    }
}



/// <summary>
/// Composite ability: each query or action is applied to every child in array order, and the
/// results are combined as all, any, sum or joined text.
/// </summary>
public class SeqAbility : CardAbility
{
    /// <summary>
    /// Holds the child abilities exactly as passed to the params constructor, so the order written
    /// in Init is the order they run.
    /// </summary>
    public CardAbility[] mAbilties;
    public SeqAbility(params CardAbility[] abs)
    {
        mAbilties = abs;
    }

    public override void Process(GameContext ctx)
    {
        // Runs children one after another with the same context, so earlier effects such as added
        // trade are in place before later children run.
        foreach (var a in mAbilties)
        {
            a.Process(ctx);
        }
    }
    public override string GetDescription()
    {
        string result = string.Empty;
        foreach (var v in mAbilties)
        {
            // Puts ", " before every description except the first; Cutter's sequence gives "Add 4
            // Authority, Add 2 Trade". If the first child returns an empty string, result is still
            // empty, so the second is added without a leading comma.
            result += (result == string.Empty ? string.Empty : ", ") + v.GetDescription();
        }
        return result;
    }

    public override bool IsSimple()
    {
        // The sequence is simple only when every child is; an empty sequence counts as simple.
        foreach(var a in mAbilties)
        {
            if( !a.IsSimple()) { return false; }
        }
        return true;
    }

    public override bool NeedsInput(GameContext ctx)
    {
        foreach(var v in mAbilties)
        {
            // Stops at the first child that needs input, so a sequence that needs input anywhere
            // is treated as needing input as a whole.
            if( v.NeedsInput(ctx) ) { return true; }
        }
        return false;
    }
    public override bool HasAbility(Type t)
    {
        // Compares exact types one level deep: for Battle Barge's sequence, asking for
        // ReturnTargetBaseAbility gives false, because that ability sits inside the nested
        // sequence under MinBasesAbility, and subclasses of t also give false.
        if( this.GetType() == t ) { return true; }
        foreach (var a in mAbilties)
        {
            if( a.GetType() == t) { return true; }
        }
        return false;
    }
    public override void AI_Process(GameContext ctx)
    {
        foreach (var a in mAbilties)
        {
            a.AI_Process(ctx);
        }
    }

    public override int GetPotentialTradeGain()
    {
        int result = 0;
        foreach (var a in mAbilties)
        {
            result += a.GetPotentialTradeGain();
        }
        return result;
    }

    public override int GetPotentialCombatGain()
    {
        int result = 0;
        foreach (var a in mAbilties)
        {
            result += a.GetPotentialCombatGain();
        }
        return result;
    }

    /// <summary>
    /// Passes the whole input map to each child in order; the map is keyed by CardAbility, so one
    /// dictionary can carry inputs for several children.
    /// </summary>
    public override void ProcessWithInputs(GameContext ctx, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
    {
        foreach(var a in mAbilties)
        {
            a.ProcessWithInputs(ctx, inputs);
        }
    }

}
