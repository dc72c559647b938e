/*
 * Adds scene-specific clips and a music volume; Start registers it with SoundManager, which fades
 * the music to musicVolume and searches these clips after its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManagerAdd : MonoBehaviour
{
  public SoundEffect[] Effects;
  public float musicVolume = 1.0f;

  public Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();
  
  public void Start() {
    SoundManager man = SoundManager.Find();
    man.HandleAdd(this);
  }

  public void Awake() {
    foreach (var ef in Effects) {
      mClips[ef.name] = ef.clip;
    }
  }
}
