/*
 * Shows a modal yes/no dialog with IMGUI in a centred 500×300 box. The yes button pops this
 * handler before it calls the yes handler, so a handler the callback pushes is not removed by that
 * pop; the no button only pops. A null cancel title hides the no button. Cards listed in tintCards
 * are tinted Selectable and zoom-tinted while the dialog is up.
 */
using UnityEngine;

#region MessageBoxInput Handler
public class MessageBoxInputHandler : InputHandler
{
    public delegate void MessageBoxHandler();

    string mTitle;
    string mYesTitle;
    string mNoTitle;
    MessageBoxHandler mYesHandler;
    AppUi ui;

    public GameCard[] tintCards = new GameCard[0];

    public MessageBoxInputHandler(AppUi aui, string atitle, string okmsg, string cancelmsg, MessageBoxHandler yesHandler)
    {
        ui = aui;
        mTitle = atitle;
        mYesTitle = okmsg;
        mNoTitle = cancelmsg;
        mYesHandler = yesHandler;
    }

    public override void OnGui()
    {
        GUILayout.BeginArea(GuiSetup.CenterRect(500, 300));
        GUILayout.BeginVertical("box");
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.alignment = TextAnchor.MiddleCenter;
		GUILayout.Label(mTitle, style);

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(mYesTitle))
        {
            ui.PopInputHandler();
            mYesHandler();
        }
        if (mNoTitle != null && GUILayout.Button(mNoTitle ))
        {
            ui.PopInputHandler();
        }

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    public override void Update()
    {
        // The opponent's glow stays off while the dialog is open.
        ui.OppPlayerScript.GlowOff();
    }

    public override CardTintStyle CardTint(CardScript cs)
    {
        foreach (GameCard card in tintCards)
            if (card == cs.card)
                return CardTintStyle.Selectable;
        return CardTintStyle.None;
    }

    public override bool ZoomTint(CardScript cs)
    {
        foreach (GameCard card in tintCards)
            if (card == cs.card)
                return true;
        return false;
    }
}
#endregion
