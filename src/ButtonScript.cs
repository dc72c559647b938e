/*
 * Textured button driven by Unity mouse events. It swaps the material's main texture for the
 * normal, hover and pressed states and, on release, sends a named message to a target object.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {
    public Texture2D NormalTexture;
    public Texture2D HoverTexture;
    public Texture2D ClickTexture;

    public GameObject target;
    public string targetMessage;

    public void OnMouseDown()
    {
        this.gameObject.renderer.material.SetTexture("_MainTex", ClickTexture);
    }

    public bool Visible
    {
        set
        {
            // Disabling the collider as well stops mouse events from reaching a hidden button.
            this.collider.enabled = value;
            this.renderer.enabled = value;
        }
    }

    public void OnMouseEnter()
    {
        this.gameObject.renderer.material.SetTexture("_MainTex", HoverTexture);
    }

    public void OnMouseExit()
    {
        this.gameObject.renderer.material.SetTexture("_MainTex", NormalTexture);
    }

    public void OnMouseUp()
    {
        this.gameObject.renderer.material.SetTexture("_MainTex", NormalTexture);
        
        if(target != null)
        {
            // SendMessage calls the method named targetMessage on the target's components; no call
            // is made when target is unset.
            target.SendMessage(targetMessage);
        }
    }
}
