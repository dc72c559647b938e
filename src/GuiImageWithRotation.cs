/*
 * Rotates the GUI by angle degrees around the transform's x and y, then draws the inherited image.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiImageWithRotation : GuiImage {

    public float angle;

    Transform t;

	// Use this for initialization
	void Start () {
        t = transform;
	}
	
    void OnGUI()
    {
        GUIUtility.RotateAroundPivot(angle, new Vector2(transform.position.x, transform.position.y));
        base.OnGUI();       
    }
}
