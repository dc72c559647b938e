/*
 * Holds a snapshot of position, rotation and scale, with a label and the AppUi used to run
 * animations. SaveLoc captures a marker object's world transform and destroys the marker. Rotate,
 * RotateY, Offset and OffsetY return adjusted copies with descriptive names and leave the original
 * unchanged. Cards are then moved by queuing a CardAnim on the AppUi, by a HOTween tween, or
 * instantly with MoveTo.
 */
using UnityEngine;

public class SaveTransform
{
    public AppUi ui;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;

    public string name;

    /// <summary>
    /// Copy constructor used by the derive methods; the copy shares the same ui.
    /// </summary>
    public SaveTransform(SaveTransform t)
    {
        this.ui = t.ui;
        this.position = t.position;
        this.rotation = t.rotation;
        this.localScale = t.localScale;
        this.name = t.name;
    }

    public SaveTransform(AppUi aui, Transform t, string aname)
    {
        ui = aui;
        this.position = t.position;
        this.rotation = t.rotation;
        this.localScale = t.localScale;
        this.name = aname;
    }

    public SaveTransform(AppUi aui, Vector3 pos, Quaternion rot, Vector3 scale, string aname)
    {
        ui = aui;
        this.position = pos;
        this.rotation = rot;
        this.localScale = scale;
        this.name = aname;
    }

    public static SaveTransform SaveLoc(AppUi ui, string locname)
    {
        // The marker object is destroyed after capture, so it works as a one-time placeholder.
        GameObject o = GameObject.Find(locname);
        if (o == null)
        {
            Debug.LogWarning("Error finding " + locname);
            return null;
        }
        SaveTransform t = new SaveTransform(ui, o.transform, locname);
        UnityEngine.Object.Destroy(o);
        return t;
    }

    public SaveTransform Rotate(float x, float y, float z)
    {
        SaveTransform o = new SaveTransform(this);
        
        // The Euler rotation is applied on the left, in world axes; RotateY(90) on "hand" gives
        // the name "hand+r0,90,0".
        o.rotation = Quaternion.Euler(x, y, z) * o.rotation;
        o.name = string.Format("{0}+r{1},{2},{3}", this.name, x, y, z);
        return o;
    }
    public SaveTransform RotateY(float y)
    {
        return Rotate(0, y, 0);
    }

    public SaveTransform OffsetY(float dy)
    {
        SaveTransform o = new SaveTransform(this);
        o.position.y += dy;
        // OffsetY(0.5) on "hand" gives the name "hand+0.5".
        o.name = this.name + "+" + dy;
        return o;
    }

    public SaveTransform Offset(float dx, float dy, float dz)
    {
        SaveTransform o = new SaveTransform(this);
        o.position.x += dx;
        o.position.y += dy;
        o.position.z += dz;
        o.name = string.Format("{0}+{1},{2},{3}", this.name, dx, dy, dz);
        return o;
    }

    public void TweenTo(GameCard acard, float time)
    {
        ui.AddAnim(new CardAnim(this, acard, time));
    }

    public void TweenTo(GameCard acard, float time, AnimationCurve crv)
    {
        ui.AddAnim(new CardAnim(this, acard, time, crv));
    }
    
    public Holoville.HOTween.IHOTweenComponent CreateTweener(GameObject target, float time)
    {
        Holoville.HOTween.TweenParms tp = new Holoville.HOTween.TweenParms();
        tp.Prop("position", position);
        // Rotation is tweened as Euler angles.
        tp.Prop("rotation", rotation.eulerAngles);
        tp.Prop("localScale", localScale);
        // With no target, nothing is tweened and null is returned.
        if (target == null) return null;
        
        return Holoville.HOTween.HOTween.To(target.transform, time, tp);
    }

    public void MoveTo(Transform tr)
    {
        tr.position = position;
        tr.rotation = rotation;
        tr.localScale = localScale;
    }

    public override string ToString()
    {
        return string.Format("[SaveTransform {0}]", name);
    }


}
