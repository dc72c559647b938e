/*
 * Collects exceptions from any caller into a locked queue, and Update takes at most one of them
 * per frame. When showErrors is set, a dequeued exception tears down the scene: it removes the
 * other scripts on this object, every other non-camera GameObject and most main-camera components,
 * and then OnGUI paints the exception text. With showErrors off, dequeued exceptions are dropped.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class ErrorHandler : MonoBehaviour {

    public bool showErrors = false;

    /// <summary>
    /// Add may be called from another thread, so every access to this queue goes through lock(eq).
    /// </summary>
    private Queue<Exception> eq = new Queue<Exception>();
    private Exception currentEx = null;

    public void Add(Exception ex)
    {
        lock(eq)
        {
            eq.Enqueue(ex);
        }
    }
	// Use this for initialization
	void Start () {
	}

    void Update()
    {
        Exception e = null;
        lock(eq)
        {
            if(eq.Count>0)
            {
                // Only one exception is handled per frame, and each later one overwrites
                // currentEx.
                e = eq.Dequeue();    
            }
        }
        if(e!=null)
        {
            if (showErrors)
            {
                var mbs = this.gameObject.GetComponents<MonoBehaviour>();
                foreach (var mb in mbs)
                {
                    // Empty catches here and in Clean keep one failed destroy from stopping the
                    // sweep.
                    try
                    {
                        if (!(mb is ErrorHandler))
                        {
                            GameObject.Destroy(mb);
                        }
                    }
                    catch
                    {
                    }
                }
                Clean();
                currentEx = e;
            }
        }
    }

    private void Clean()
    {
        var objs = GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject o in objs)
        {
            try
            {
                if (!gameObject.Equals(o) && !o.GetComponent(typeof(Camera)))
                {
                    // Destroying a parent also destroys its children, which may still be in objs;
                    // the empty catch absorbs any errors from touching them.
                    GameObject.DestroyImmediate(o);
                }
            }
            catch
            {
            }
        }

        objs = Camera.main.GetComponents(typeof(Component));
        foreach (Component o in objs)
        {
            try
            {
                // Keeping Camera, Transform and GUILayer leaves the main camera able to draw the
                // OnGUI box.
                if (!(o is GUILayer || o is Camera || o is Transform))
                {
                    GameObject.DestroyImmediate(o);
                }
            }
            catch
            {
            }
        }
    }

    void OnGUI()
    {
       
        if(currentEx!=null)
        {
           GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.contentColor = Color.red;
GUI.backgroundColor = Color.green;
GUI.color = Color.white;
            String txt = currentEx.ToString();
            if(txt.Length==0)
            {
                txt = currentEx.GetType().ToString();
            }
            // The box covers the middle 80% of the screen: at 1920x1080 it starts at (192, 108)
            // and is 1536x864.
            GUI.Box(new Rect((float)(0.1*Screen.width), (float)(0.1*Screen.height), 0.8f * Screen.width, 0.8f * Screen.height),txt);
        }
    }
}
