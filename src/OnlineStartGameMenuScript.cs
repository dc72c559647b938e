/*
 * Gathers online match options and hands a start-game request to the network screen. The pairing
 * radio switches between a quick-match label and the expansion picker, and the turn-time radio
 * picks Long or Short. StartGame builds the request and loads PerformNetworkScreen to send it.
 */
using UnityEngine;

public class OnlineStartGameMenuScript : StartMenuScreen {

    public SelectedExpansionsScript2 expansions;
    public RadioButtonScript TimePerTurnRadio;
    public RadioButtonScript PairingRadio;
    


    public GameObject quickMatchLabel;

    public void OnPairingClick()
    {
        quickMatchLabel.SetActive(PairingRadio.SelectedIndex==0);
        expansions.gameObject.SetActive(PairingRadio.SelectedIndex==1);
    }

    public void StartGame()
    {
        OnlineGameTurnTime turntime;
        // Radio index 0 means Long; every other index means Short.
        if (TimePerTurnRadio.SelectedIndex == 0)
        {
            turntime = OnlineGameTurnTime.Long;
        }
        else
        {
            turntime = OnlineGameTurnTime.Short;
        }
        // Quick match (pairing index 0) sends the fixed value 128 in place of the chosen
        // expansions' bit field.
        var expBits = PairingRadio.SelectedIndex == 0 ? SelectedExpansions.ANY : expansions.GetSelectedExpansions().BitField;
        Debug.Log("ExpBits= " + expBits);
        
        var www = OnlineInfoManager.Instance.getStartGameWww(turntime, expBits);
        PerformNetworkScript.Init("Start Game", "Starting Game...", www,
            (script, wtext) =>
            {
               
                // The reply text is not inspected; whatever the response, navigation goes to
                // "b:2".
                return "b:2";
                
            },true);
        LoadMenu("PerformNetworkScreen");
    }
}
