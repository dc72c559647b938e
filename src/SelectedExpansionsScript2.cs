/*
 * Builds a row of expansion toggle buttons from inspector data and converts between their states
 * and SelectedExpansions. Awake creates the buttons only in play mode, so buttons stays unset in
 * the editor. GetSelectedExpansions and ShowSelected index buttons in step with buttonInfo, so
 * they need Awake to have run first.
 */
using System;
using UnityEngine;

/// <summary>
/// One entry per button: the expansion it stands for, its label, its textures for the off and on
/// states, and its lock type.
/// </summary>
[Serializable]
public class ExpansionButtonInfo
{
    public StarRalmsExpansion expansion;
    public string text;
    public Texture deselectedTexture;
    public Texture selectedTexture;
    public LockType lockType;
}

[ExecuteInEditMode]
public class SelectedExpansionsScript2 : GuiElement
{
    public GameObject buttonPrefab;

    public ExpansionButtonInfo[] buttonInfo;

    [NonSerialized]
    public ExpansionToggleButton[] buttons;

    public string prefPrefix = "selexp.";

    public void Awake()
    {
        if (Application.isPlaying)
        {
            buttons = new ExpansionToggleButton[buttonInfo.Length];
            for (int i = 0; i < buttonInfo.Length; ++i)
            {
                var info = buttonInfo[i];
                var go = Instantiate(buttonPrefab) as GameObject;
                var btn = go.GetComponent<ExpansionToggleButton>();
                btn.offImage.texture = info.deselectedTexture;
                btn.offLabel.text = info.text;
                btn.onImage.texture = info.selectedTexture;
                btn.onLabel.text = info.text;
                btn.lockType = info.lockType;

                // With an empty prefix the button gets an empty pref key; otherwise the key is the
                // prefix followed by the expansion value as text.
                if (string.IsNullOrEmpty(prefPrefix)) {
                    btn.SetPref(string.Empty);
                } else {
                    btn.SetPref(prefPrefix + info.expansion);
                }
                // The buttons split the width evenly: with four entries, each is 0.25 wide and
                // sits at x = 0, 0.25, 0.5 and 0.75.
                var width = 1.0f/buttonInfo.Length;
                var x = i*width;
                btn.location = new Rect(x, 0.0f, width, 1.0f);
                go.transform.parent = transform;
                buttons[i] = btn;
            }
        }
    }

    public SelectedExpansions GetSelectedExpansions()
    {
        var sel = new SelectedExpansions();
        for (int i = 0; i < buttonInfo.Length; ++i)
        {
            sel.SetExpansion(buttonInfo[i].expansion, buttons[i].Toggled);
        }
        return sel;
    }

    /// <summary>
    /// Turns the buttons into a read-only display of sel, with an empty pref key and no lock.
    /// </summary>
    public void ShowSelected(SelectedExpansions sel)
    {
        for (int i = 0; i < buttonInfo.Length; ++i)
        {
            buttons[i].SetGuiDepth(guiDepth);
            buttons[i].SetPref(string.Empty);
			buttons[i].lockType = LockType.None;
            buttons[i].ReadOnly = true;

            buttons[i].Toggled = sel.HasExpansion(buttonInfo[i].expansion);
        }
    }

    private void OnGUI()
    {
        BaseDraw();
    }
}
