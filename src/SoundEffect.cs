/*
 * Pairs a name with a clip and is serializable, so arrays of it appear in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffect
{
  public string name;
  public AudioClip clip;
}
