/*
 * Scrolls the credits text resource upward in a loop. Update raises a fractional offset and, each
 * time a full line has passed, advances the first visible line with wrap-around. OnGUI draws
 * numVisibleLines labels shifted up by that fraction.
 */
using UnityEngine;


public class CreditsScreenScript : StartMenuScreen
{	
	public string labelStyle = "label";
	public int numVisibleLines = 10;
	public float scrollSpeed = .01f;
	
	public Color normalColor = Color.white;
	public Color headerColor = Color.yellow;

	string[] mTextLines;
	
	float	mOffsetY;
	int		mVisLineIdx;
	
	new public void Start()
	{
		base.Start();
		var txt = AppUtils.LoadTextResource("credits", "txt");
		mTextLines = txt.Split(new char[]{'\n'});		
	}
	
	new public void Update()
	{
		base.Update();
		// With the default scrollSpeed of 0.01, mOffsetY takes 100 seconds to reach 1 and move on
		// by one line.
		mOffsetY += scrollSpeed * Time.deltaTime;
		if (mOffsetY >= 1)
		{
			mOffsetY = 0;
			mVisLineIdx = (mVisLineIdx+1) % mTextLines.Length;
		}
	}
	
	Color clr(Color c, float alpha)
	{
		return new Color(c.r, c.g, c.b, alpha);
	}
	
	public void OnGUI()
	{		
		var rect = BaseDraw();
		// Shifts every label up by the current fraction of the area height.
		rect.y -= location.height*mOffsetY*GuiScaleH;
		var labelSkin = new GUIStyle(skin.GetStyle(labelStyle));
		labelSkin.alignment = TextAnchor.MiddleCenter;
		
		
		// example:
		// mOfsetY .5 * 100 = 50 offset
		// draw -50 for a label of height 100.. half covered top pixel moved down to 0
		// draw +50 for a label of height 100 from 100 .. half covered bottom pixel moved up to 50
		
		for (int i=0; i<numVisibleLines; i++)
		{

			var color = normalColor;
			
			string txt = mTextLines[(mVisLineIdx+i)%mTextLines.Length];
			// Lines starting with "H:" are headers: the prefix is removed and headerColor is used.
			if (txt.StartsWith("H:"))
			{
				txt = txt.Substring(2);
				color = headerColor;
			}
			
			var skin = labelSkin;
			if (i == 0)
			{
				skin.normal.textColor = clr(color, 1-mOffsetY);
			}
			else if (i == numVisibleLines-1)
			{
				skin.normal.textColor = clr(color, mOffsetY);
			}
			else
			{
				skin.normal.textColor = clr(color, 1);
			}
			GUI.Label(rect, txt, skin);
			rect.y += rect.height;			
		}
	}

}
