/*
 * Button that cycles its text through LabelList on each click and exposes the current label as
 * selection. Start needs at least one label, and the click is forwarded to the base handler only
 * when a target is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalleryFactionSelectionButton : GuiButton {
	public List<string> LabelList = new List<string>(16);

	public string selection;
	int selectionIndex=0;

	void Start() {
		text=LabelList[0];
		selection=text;
	}
	
	public void AddLabel(string l) {
		LabelList.Add(l);
	}

	protected override void HandleButtonClick() {
		// The index wraps with the modulo; with three labels, successive clicks show labels 1, 2,
		// 0, 1.
		selection=LabelList[++selectionIndex % LabelList.Count];
		text=selection;
		if (target!=null) {
			base.HandleButtonClick();
		}
	}
}
