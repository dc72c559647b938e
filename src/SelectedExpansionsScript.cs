/*
 * Turns three toggle buttons into a SelectedExpansions value; the Gambits flag is on when either
 * the gambit-bases toggle or the gambit-cards toggle is on.
 */
using UnityEngine;

public class SelectedExpansionsScript : GuiElement
{
	public GuiToggleButton gambitBtn_bases;
	public GuiToggleButton gambitBtn_gambits;
	public GuiToggleButton crisis_basesAndShips;
	
	public SelectedExpansions GetSelectedExpansions() {
		return new SelectedExpansions() { 
			Gambits = gambitBtn_bases.Toggled || gambitBtn_gambits.Toggled,
			GambitsCardsOnly = gambitBtn_gambits.Toggled,
			GambitsShipsOnly = gambitBtn_bases.Toggled,
			CrisisBasesAndShips = crisis_basesAndShips.Toggled
		};
	}
}
