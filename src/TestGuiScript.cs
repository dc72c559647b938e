/*
 * Draws two buttons in a 300×100 area at the top left that set the assigned card's tint; it also
 * runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestGuiScript : MonoBehaviour {
	public GUIStyle style;
	public CardScript card;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() {
		
		GUILayout.BeginArea(new Rect(0,0,300,100));
		if (GUILayout.Button("Tint1")) {
			card.Tint = CardTintStyle.Red;
		}
		
		if (GUILayout.Button("Tint2")) {
			card.Tint = CardTintStyle.Selectable;
		}
			
	
		GUILayout.EndArea();
	}
	
	
}
