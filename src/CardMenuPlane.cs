/*
 * Clicking this plane closes the card menu and removes the top input handler.
 */
using UnityEngine;

public class CardMenuPlane : MonoBehaviour
{
    public AppUi ui;

    void OnMouseDown()
    {
        ui.cardMenuSystem.HideMenu(true);
        ui.PopInputHandler();
    }
}
