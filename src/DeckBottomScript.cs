/*
 * Clicking this collider zooms the remote player's deck through AppUi.
 */
using UnityEngine;

using UnityExtensions;

public class DeckBottomScript : MonoBehaviour {
    public AppUi ui;

    void OnMouseDown () {
        Debug.Log ("Deck Bottom Click!");
        ui.ZoomDeck (ui.game.remotePlayer);
    }
}
