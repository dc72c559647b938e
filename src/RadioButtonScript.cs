/*
 * Button group where selecting one restyles every button, optionally saves the index to a pref,
 * and fires OnClick.
 */
using System;
using UnityEngine;

public class RadioButtonScript : GuiElement {
	public GuiButton[] radios;
	public UnityEngine.Events.UnityEvent OnClick;
	
	public int SelectedIndex;
	
	public string PrefName;
	public string selectedStyle = "button_selected";
	public string deselectedStyle = "button_deselected";

	
	public void Start() {
		if (!string.IsNullOrEmpty(PrefName)) {
			Select(PlayerPrefs.GetInt(PrefName).ToString());
		} else {
			Select("0");
		}
	}
	
	/// <summary>
	/// The string must parse as an integer. An out-of-range index leaves no button selected.
	/// OnClick fires here on the initial Start selection too.
	/// </summary>
	public void Select(string idxstr) {
		int idx = Convert.ToInt32(idxstr);
		SelectedIndex = idx;
		for (int ii = 0 ; ii != radios.Length ; ii++) {
			radios[ii].guiStyleName = ii == idx ? selectedStyle : deselectedStyle;
		}
		if (!string.IsNullOrEmpty(PrefName)) {
			PlayerPrefs.SetInt(PrefName,SelectedIndex);
			PlayerPrefs.Save();
		}
		OnClick.Invoke();
	}
}
