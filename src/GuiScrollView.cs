/*
 * Vertical list of buttons inside a scroll area. Clicking a button sends its index to a target
 * object, and the entry at selectedIndex is drawn with a separate style.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiScrollView : GuiElement
{
    public string[] values;
    
    public GameObject target;
    public string targetMessage;
    /// <summary>
    /// Kept between frames so the scroll position survives each OnGUI call.
    /// </summary>
    private Vector2 mScrollPos = Vector2.zero;    
    public int selectedIndex = -1;
    public string buttonStyle = "button_scrollview";
    public string selectedButtonStyle = "button_scrollview_selected";
    public string bkgStyle = "scrollview";
    public string vertScrollStyle = "verticalscrollbar";

    void OnGUI()
    {

        Rect loc = BaseDraw();

        // GUILayout uses the active skin, so this component's skin is set before layout begins.
        GUI.skin = skin;
        GUILayout.BeginArea(loc);
        mScrollPos = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar,  skin.GetStyle(vertScrollStyle), skin.GetStyle(bkgStyle));

        var lblStyle = skin.GetStyle(buttonStyle);
        for (int i = 0; i < values.Length; i++)
        {
            GUI.depth = guiDepth + 1;
            // A selectedIndex of -1 matches no entry; the component itself never changes
            // selectedIndex.
            var s = i == selectedIndex ? skin.GetStyle(selectedButtonStyle): lblStyle;            

            if (GUILayout.Button(values[i], s))
            {
                target.SendMessage(targetMessage, i);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();


    }

}
