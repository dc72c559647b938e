// Stand-in for the SMTransition screen-transition plug-in: on Start it loads the scene named screenId and removes itself (no fade is drawn).
using UnityEngine;

public class SMTransition : MonoBehaviour
{
    public string screenId;

    void Start()
    {
        Application.LoadLevel(screenId);
        Destroy(gameObject);
    }
}
