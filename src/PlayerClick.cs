/*
 * Drives a player portrait on the board: it loads the avatar texture, shows the name and an
 * authority number on one of two text meshes, toggles a glow that turns green under the mouse, and
 * plays explosion effects. A double-click on the opponent's portrait is forwarded to the UI's
 * input handler; single clicks do nothing and the portrait can't be dragged.
 */
using UnityEngine;
using System;


public class PlayerClick : MouseHandlerScript
{
    public bool IsOppPlayer;
    public void Start()
    {
        // Portraits start with the glow hidden.
        GlowOff();
    }
    public override void OnDoubleClick()
    {
        // Only the opponent's portrait reacts, passing the game's remote player.
        if (IsOppPlayer)
        {
            ui.TopInputHandler.PlayerDoubleClicked(ui.game.remotePlayer);
        }
    }
    public override void OnClick()
    {

    }
    public override bool IsDraggable()
    {
        return false;
    }
    
    public void Explode()
    {       
        Debug.Log("EXPLODING!");
        if (authorityText2Digit != null)
        {
            authorityText2Digit.transform.parent.gameObject.SetActive(false);
            authorityText3Digit.transform.parent.gameObject.SetActive(false);
        }      
        ExploderUtils.SetActive(gameObject, true);
        // The scene's ExploderObject is moved to the portrait's centroid before it explodes.
        ExploderObject exobj = FindObjectOfType<ExploderObject>();
        exobj.transform.position = ExploderUtils.GetCentroid(gameObject);      
        exobj.Explode();
    }
    public void GlowOn(){
        if (glowObject == null) {
            return;
        }
        glowObject.gameObject.renderer.enabled = true;
    }
    public void ZoomGlow() {
        if (glowObject == null) {
            return;
        }
        glowObject.ZoomMode = true;
    }
    public void GlowOff() {
        if (glowObject == null) {
            return;
        }
        glowObject.gameObject.renderer.enabled = false;
        glowObject.ZoomMode = false;
    }
    public override void Update2() {
        if (glowObject != null) {
            // Green while hovered, blue-green otherwise, reapplied on every update.
            glowObject.GlowStyle = IsMouseOver ? (CardTintStyle.Green2) : CardTintStyle.BlueGreen;
        }
    }
    public void Detonate()
    {
        // Errors from the detonator are logged and swallowed, so a failed effect doesn't stop the
        // caller.
        try {
            detonator.Explode();
        } catch (System.Exception e) {
            Debug.LogError("Error exploding detonator " + e);
            
        }
    }
    public void BigDetonate() {
        try {
            bigDetonator.Explode();
        } catch (System.Exception e) {
            Debug.LogError("Error exploding detonator " + e);

        }
    }
    public void SetAvatar(string avatar)
    {                
        Texture2D tex = (Texture2D)Resources.Load("avatar/"+avatar);
        // A missing avatar falls back to the Brain World texture; the portrait is then made
        // visible.
        if(tex==null) {
            Debug.Log("Unable to find avatar "+avatar+".");
            tex = (Texture2D)Resources.Load("avatar/Brain World");
        }
        cardRenderer.material.SetTexture("_MainTex", tex);
        Visible = true;
    }
    public void SetName(String s)
    {
        nameText.text = s;
    }
    void ShowCorrectAuthorityText()
    {
        // Values below 100 use the two-digit mesh and all others the three-digit one: 99 shows on
        // the first, 100 on the second.
        if (mAuthority < 100)
        {
            authorityText2Digit.gameObject.SetActive(true);
            authorityText3Digit.gameObject.SetActive(false);
            authorityText2Digit.text = mAuthority.ToString();
        }
        else
        {
            authorityText2Digit.gameObject.SetActive(false);
            authorityText3Digit.gameObject.SetActive(true);
            authorityText3Digit.text = mAuthority.ToString();
        }
    }
    public void SetAuthority(int auth)
    {
        
        mAuthority = auth;

        ShowCorrectAuthorityText();
    }
    int mAuthority;
    public TextMesh authorityText2Digit;
    public TextMesh authorityText3Digit;
    public TextMesh nameText;
    public AppUi ui;
	/// <summary>
	/// Write-only: hiding turns off both authority meshes, while showing turns back on only the one
	/// that fits the current value.
	/// </summary>
	public bool Visible
    {
        set
        {
            cardRenderer.enabled = value;
            authorityText2Digit.transform.parent.renderer.enabled = value;
            if (!value)
            {
                authorityText2Digit.gameObject.SetActive(value);
                authorityText3Digit.gameObject.SetActive(value);
            }
            else
            {
                ShowCorrectAuthorityText();
            }
        }
    }
    public Detonator detonator;
    public Detonator bigDetonator;
    public Renderer cardRenderer;
    public GlowScript glowObject;
   
}
