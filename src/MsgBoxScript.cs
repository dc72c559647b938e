/*
 * Shows a message box from a prefab in Resources and runs an optional callback when it closes.
 * Close destroys the instance and then calls the callback.
 */
using UnityEngine;

public class MsgBoxScript : MonoBehaviour
{
    public GuiLabel label;
    public System.Action OnCloseDelegate;

    public static void Show(string txt,System.Action dlg)
    {
        GameObject o = GameObject.Instantiate( Resources.Load("prefabs/MsgBox") ) as GameObject;
        o.GetComponent<MsgBoxScript>().Text=txt;
        o.GetComponent<MsgBoxScript>().OnCloseDelegate = dlg;
    }

    public static void Show(string txt)
    {
        Show(txt,null);
    }

    public string Text { set { label.text = value; } }

    public void Close()
    {
        GameObject.Destroy(this.gameObject);
        // Unity destroys the object at the end of the frame, so the callback runs while the box
        // still exists.
        if( OnCloseDelegate != null )
            OnCloseDelegate();
    }
	
}
