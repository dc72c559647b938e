/*
 * Shows and flips the stored online turn-time choice, kept in the int preference
 * "online.turntime", which defaults to Long.
 */
using UnityEngine;

public class TurnTimeButtonScript : MonoBehaviour {
    public GuiButton btn;

    public string ShortGameText = "3 Min (Beta)";
    public string LongGameText = "48 Hours";

    private const int LongTurnPref = 1;
    /// <summary>
    /// TurnTime reads any stored value other than LongTurnPref as Short.
    /// </summary>
    private const int ShortTurnPref = 2;

    private IntPrefBackedVar mVar = new IntPrefBackedVar("online.turntime", LongTurnPref);

	// Use this for initialization
	void Start () {
        RefreshTimeButton();
	}

    void RefreshTimeButton()
    {
        
        btn.text = TurnTime == OnlineGameTurnTime.Long ? LongGameText : ShortGameText;
    }

    public void TimeButtonClick()
    {
        // Flips 1 to 2 and any other value to 1, then updates the label.
        mVar.Value = mVar.Value == LongTurnPref ? ShortTurnPref : LongTurnPref;
        RefreshTimeButton();
    }

    public OnlineGameTurnTime TurnTime { get { return mVar.Value == LongTurnPref ? OnlineGameTurnTime.Long : OnlineGameTurnTime.Short; } }
}
