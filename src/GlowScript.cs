/*
 * Animates a card's emission colour every frame and, in zoom mode, its scale. Update looks up the
 * colour pair for the current GlowStyle in Styles, ping-pongs between the two over PingPongTime,
 * and writes the blend to the material's _Emission colour. In zoom mode the scale starts at
 * ZoomScale times ZoomScaleFrom, shrinks back over ZoomTime, then holds for ZoomStayTime before
 * the cycle repeats.
 */
using UnityEngine;

public enum CardTintStyle
{
    None,
    Red,
    Green,
    Selectable,
    Selected,
    Disabled,
	Gray,
	DarkGreen,
	Red2,
	Special,
	Hover,
	Green2,
	BlueGreen,
	Bright,
	Dark
};

[System.Serializable]
public class GlowColor
{
    public CardTintStyle style;
    public Color color1;
    public Color color2;
}

public class GlowScript : MonoBehaviour
{
    public float PingPongTime = 1.0f;
    public float GlowTimingOffset = 0;
    public CardTintStyle GlowStyle = CardTintStyle.None;
    public GlowColor[] Styles;
    public bool ZoomMode;
    public float ZoomTime = 1.0f;
    public float ZoomStayTime = 3.0f;
    public float ZoomScale = 2;
    public Vector3 ZoomScaleFrom = Vector3.one;

    void Start()
    {
        // Resetting the offset at start means every glow follows Time.time directly, so cards with
        // equal PingPongTime pulse in step.
        GlowTimingOffset = 0;
    }

    GlowColor FindGlow(CardTintStyle style)
    {
        foreach (GlowColor col in Styles)
        {
            if (col.style == style)
                return col;
        }
        // Any unmatched style falls back to the first entry, so Styles must hold at least one
        // entry.
        return Styles[0];
    }

    void Update()
    {
        GlowColor gc = FindGlow(GlowStyle);
        // Normalised to 0..1, e.g. PingPongTime 1 at time 1.25 gives 0.75.
        float f = Mathf.PingPong(Time.time + GlowTimingOffset, PingPongTime) / PingPongTime;
        Color c = Color.Lerp(gc.color1, gc.color2, f);
        renderer.material.SetColor("_Emission", c);

        if (ZoomMode)
        {
            f = Mathf.Repeat(Time.time, ZoomTime + ZoomStayTime);
            if (f > ZoomTime)
            {
                transform.localScale = ZoomScaleFrom;
            }
            else
            {
                // With ZoomScale 2 and ZoomTime 1, f = 0.25 gives 1 + 0.75 × 1 = 1.75 times
                // ZoomScaleFrom, reaching exactly 1× at f = ZoomTime.
                transform.localScale = ZoomScaleFrom * (1 + ((1 - f / ZoomTime) * (ZoomScale - 1))); 
            }
        }
        else
        {
            transform.localScale = ZoomScaleFrom;
        }
    }
}
