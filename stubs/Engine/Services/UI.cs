// Stand-in for UnityEngine.UI's Graphic, Text and RawImage (engine not available here): colour and text kept for the player's screen listing.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic { }
}
