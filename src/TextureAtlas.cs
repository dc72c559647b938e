/*
 * Loads sprite frames for one atlas texture from a JSON description whose "frames" object maps
 * file names to pixel rects. Start converts each rect to normalised texture coordinates. GetFrame
 * looks frames up by name and returns null before Start or for unknown names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using ExtendedTextureAssets;
using TPMiniJSON;
using UnityExtensions;

[System.Serializable]
public class TextureAtlasFrame
{
    public string name;
    public Rect frame;
    public Rect coords;
}

[ExecuteInEditMode]
public class TextureAtlas : MonoBehaviour
{
    public Texture texture;
    public TextAsset jsonData;

    private int mWidth;
    private int mHeight;
    private TextureAtlasFrame[] mFrames;

    private static Rect ParseRect(IDictionary inp)
    {
        return new Rect(Convert.ToSingle(inp["x"]), Convert.ToSingle(inp["y"]),
                        Convert.ToSingle(inp["w"]), Convert.ToSingle(inp["h"]));
    }

    public TextureAtlasFrame GetFrame(string s)
    {
        if (mFrames == null) {
            return null;
        }

        foreach (var frame in mFrames)
        {
            if (frame.name == s) {
                return frame;
            }
        }

        return null;
    }

    public void Start()
    {
        var j = Json.Deserialize(jsonData.text) as IDictionary;
        var frames = j["frames"] as IDictionary;

        var atlasFrameList = new List<TextureAtlasFrame>();
        foreach (string fnam in frames.Keys)
        {
            var tafobj = new TextureAtlasFrame();
            // The last four characters are dropped, whatever they are.
            tafobj.name = fnam.Remove(fnam.Length - 4);     // delete '.png' extension
            var pobj = frames[fnam] as IDictionary;
            tafobj.frame = ParseRect(pobj["frame"] as IDictionary);
            // Normalised with the y axis flipped, because the JSON rect is measured from the top
            // while texture coordinates start at the bottom. On a 512x512 texture, frame x 0, y 0,
            // w 128, h 64 gives coords (0, 0.875, 0.25, 0.125).
            tafobj.coords = new Rect(
                tafobj.frame.x / texture.width,
                1.0f - (tafobj.frame.y + tafobj.frame.height) / texture.height,
                tafobj.frame.width / texture.width,
                tafobj.frame.height / texture.height 
                );

            atlasFrameList.Add(tafobj);
        }

        mFrames = atlasFrameList.ToArray();
    }
}
