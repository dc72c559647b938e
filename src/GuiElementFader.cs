/*
 * Fades the tint of a GUI hierarchy from StartColor to EndColor over AnimTime seconds, using a
 * short-lived helper object that destroys itself when done. FadeOut, FadeOutAndDestroy and FadeIn
 * each create a new GameObject carrying this component and set its fields in the same call, before
 * Unity runs Start. Start records the start time, applies StartColor and turns controls off across
 * the target and all of its descendants. Each Update lerps the color; once the time has passed, it
 * applies EndColor and then destroys the target tree, re-enables its controls, or does neither.
 */
using UnityEngine;

public class GuiElementFader : MonoBehaviour
{
    public GameObject target;
    public float AnimTime = 1;
    public Color StartColor = Color.black;
    public Color EndColor = Color.white;
    public bool ActivateOnComplete = true;
    public bool DestroyOnComplete;

    float mStartTime;

    /// <summary>
    /// Sets GuiColor on every GuiElement of the object, then recurses into each child so the whole
    /// subtree shares one color.
    /// </summary>
    void SetTargetColor(GameObject gobj, Color c)
    {
        if (gobj == null)
            return;
        GuiElement[] comps = gobj.GetComponents<GuiElement>();
        foreach (var g in comps)
            g.GuiColor = c;
        for (int i = 0; i < gobj.transform.childCount; i++)
            SetTargetColor(gobj.transform.GetChild(i).gameObject, c);
    }

    /// <summary>
    /// Walks the subtree the same way, but only touches the single GuiElement that GetComponent
    /// returns on each object.
    /// </summary>
    void SetTargetEnabled(GameObject gobj, bool v)
    {
        if (gobj == null)
            return;
        GuiElement comp = gobj.GetComponent<GuiElement>();
        if (comp != null)
            comp.ControlEnabled = v;
        for (int i = 0; i < gobj.transform.childCount; i++)
            SetTargetEnabled(gobj.transform.GetChild(i).gameObject, v);
    }

    static void SetTargetActive(GameObject gobj, bool v)
    {
        if (gobj == null)
            return;
        gobj.SetActive(v);
        for (int i = 0; i < gobj.transform.childCount; i++)
            SetTargetActive(gobj.transform.GetChild(i).gameObject, v);
    }

    public void Start()
    {
        mStartTime = Time.time;
        SetTargetColor(target, StartColor);
        // Controls stay off during the fade; for example, GuiImageButton ignores clicks while
        // ControlEnabled is false.
        SetTargetEnabled(target, false);
    }


    /// <summary>
    /// Children are destroyed before their parent, and Destroy takes effect at the end of the
    /// frame.
    /// </summary>
    void DestroyRecursive(GameObject gobj)
    {
        if (gobj == null)
            return;
        for (int i = 0; i < gobj.transform.childCount; i++)
            DestroyRecursive(gobj.transform.GetChild(i).gameObject);
        Destroy(gobj);
    }

    public void Update()
    {
        float t = Time.time - mStartTime;
        // Example: with AnimTime 2 and 0.5 s elapsed, t / AnimTime is 0.25, so the color is a
        // quarter of the way to EndColor.
        if (t > AnimTime)
        {
            SetTargetColor(target, EndColor);
            // DestroyOnComplete takes precedence; with neither flag set, controls stay disabled
            // after the fade.
            if (DestroyOnComplete)
                DestroyRecursive(target);
            else if (ActivateOnComplete)
                SetTargetEnabled(target, true);
            // Removing its own object stops further Updates, so the end branch runs once.
            Destroy(gameObject);
        }
        else
        {
            SetTargetColor(target, Color.Lerp(StartColor, EndColor, t / AnimTime));
        }
    }

    /// <summary>
    /// Fades from opaque white to clear and leaves controls disabled; callers may still change the
    /// returned fader before its Start runs.
    /// </summary>
    public static GuiElementFader FadeOut(GameObject gobj, float timing)
    {
        GameObject g = new GameObject("FadeOut - "+gobj.name, typeof(GuiElementFader));
        GuiElementFader f = g.GetComponent<GuiElementFader>();
        f.AnimTime = timing;
        f.target = gobj;
        f.StartColor = Color.white;
        f.EndColor = Color.clear;
        f.ActivateOnComplete = false;
        return f;
    }

    public static void FadeOutAndDestroy(GameObject gobj, float timing)
    {
        GameObject g = new GameObject("FadeOut - "+gobj.name, typeof(GuiElementFader));
        GuiElementFader f = g.GetComponent<GuiElementFader>();
        f.AnimTime = timing;
        f.target = gobj;
        f.StartColor = Color.white;
        f.EndColor = Color.clear;
        f.DestroyOnComplete = true;
    }

    /// <summary>
    /// The subtree is activated first so it can be seen while fading in; ActivateOnComplete keeps
    /// its default of true, so controls come back at the end.
    /// </summary>
    public static GuiElementFader FadeIn(GameObject gobj, float timing)
    {
        SetTargetActive(gobj, true);
        GameObject g = new GameObject("FadeIn - "+gobj.name, typeof(GuiElementFader));
        GuiElementFader f = g.GetComponent<GuiElementFader>();
        f.AnimTime = timing;
        f.target = gobj;
        f.StartColor = Color.clear;
        f.EndColor = Color.white;
        return f;
    }

}
