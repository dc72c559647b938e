/*
 * Shows a text message with an optional OK button on a UI object that starts hidden. ShowMessage
 * sets the text and the button and makes the object visible, and Hide hides it again.
 */
using UnityEngine;

public class MessageBoxScript : MonoBehaviour
{
    public GuiLabel label;
    public GuiButton okBtn;
    public GameObject uiObject;

    public void Start()
    {
        uiObject.SetActive(false);
    }

    public void ShowMessage( string msg, string okmsg = null )
    {
        if( okBtn != null )
        {
            // A null or empty okmsg disables the OK button component. Any other value enables the
            // button and sets its label.
            if( string.IsNullOrEmpty( okmsg ) )
            {
                okBtn.enabled = false;
            }
            else
            {
                okBtn.enabled = true;
                okBtn.text = okmsg;
            }
        }
        label.text = msg;
        uiObject.SetActive(true);
    }

    public void Hide()
    {
        uiObject.SetActive(false);
    }
}
