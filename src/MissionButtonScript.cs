/*
 * SetStars activates the first s star elements and leaves the rest as they are.
 */
using UnityEngine;

public class MissionButtonScript : MonoBehaviour {

    public GuiElement[] stars;

    public void SetStars(int s)
    {
        for( int i=0; i < s; i++ )
        {
            stars[i].gameObject.SetActive(true);
        }
    }
}
