/*
 * Plays named sound effects, background music and narration, and persists across scene loads.
 * Static Play finds the instance, or creates one from a prefab, and plays the clip; if the clip
 * isn't found, it falls back to the current SoundManagerAdd's clips. Sound and music on/off
 * settings are preference-backed. Music volume fades over three seconds when an addition
 * registers, when a scene loads without one, and when narration starts or stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
  public SoundEffect[] Effects;
  public float defaultMusicVolume = 1.0f;
  public AudioSource musicSource;
  
  public AudioSource narratorAudio;

  public string defaultMusic;

  private float mNarratorAudioStartTime;

  private BoolPrefBackedVar mSoundVar = new BoolPrefBackedVar("starrealms.sound", true);
  private BoolPrefBackedVar mMusicVar = new BoolPrefBackedVar("starrealms.music", true);
  public Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

  public SoundManagerAdd addition;
  
  public void Awake() {
    Debug.Log("Loading Sound Effects");
    foreach (var ef in Effects) {
      // If two entries share a name, the later one replaces the earlier one.
      mClips[ef.name] = ef.clip;
    }
    DontDestroyOnLoad(this);
    PlayMusic(defaultMusic);
  }

  public bool SoundEffects {
    get {
      return mSoundVar.Value;
    }
    set {
      mSoundVar.Value = value;
    }
  }

  public bool MusicEffects {
    get {
      return mMusicVar.Value;
    }
    set {
      mMusicVar.Value = value;
      RefreshMusicEffects();
    }
  }

  public void RefreshMusicEffects()
  {
    if (!mMusicVar.Value) {
      Debug.Log("Stopping Music");
      musicSource.Stop();
    } else {
      Debug.Log("Playing Music");
      musicSource.Play();
    }
  }

  public static SoundManager Find()
  {
    var ret = (SoundManager)FindObjectOfType(typeof(SoundManager));
    // Outside play mode no instance is created, so callers can receive null.
    if (ret == null && Application.isPlaying) {
      GameObject inst = (GameObject)Instantiate(Resources.Load("prefabs/SoundEffects"));
      ret = inst.GetComponent<SoundManager>();
    }
    return ret;
  }

  public static void Play(string s)
  {
    var inst = Find();
    if (inst != null)
      inst.PlayClip(s);
  }

  public void PlayClip(string s)
  {
    if (!SoundEffects)
      return;
    Debug.Log("Playing clip " + s);
    AudioClip clip = null;
    mClips.TryGetValue(s, out clip);
    if (clip == null && addition != null) {
      addition.mClips.TryGetValue(s, out clip);
    }
    if (clip == null) {
      Debug.LogError("Unable to find clip " + s);
    } else {
      AudioSource.PlayClipAtPoint(clip, gameObject.transform.position);
    }
  }

  public void PlayMusic(string clip)
  {
    AudioClip audioClip = null;
    // Music names are looked up only in this manager's own clips; an unknown name leaves the
    // current music unchanged.
    if (mClips.TryGetValue(clip, out audioClip)) {
      musicSource.clip = audioClip;
      RefreshMusicEffects();
    }
  }

  private IEnumerator AdjustMusicVolume(float target, float overtime)
  {
    float startTime = Time.time;
    float startLevel = musicSource.volume;
    for (;;) {
      // t is the fraction of the fade that has elapsed; for example, halfway through a fade from
      // 1.0 to 0.1 the volume is 0.55.
      float t = (Time.time - startTime) / overtime;
      if (t >= 1.0f) {
        musicSource.volume = target;
        break;
      } else {
        musicSource.volume = Mathf.Lerp(startLevel, target, t);
        yield return null;
      }
    }
  }

  public void HandleAdd(SoundManagerAdd add)
  {
    addition = add;
    StartCoroutine(AdjustMusicVolume(addition.musicVolume, 3.0f));
  }

  public void OnLevelWasLoaded(int level)
  {
    Debug.Log("OnLevelWasLoaded add=" + addition);
    // Fades back to the default volume only if no addition is registered, and clears the addition
    // either way so its clips are no longer searched.
    if (addition == null) {
      StartCoroutine(AdjustMusicVolume(defaultMusicVolume, 3.0f));
    }
    addition = null;
  }

  public void StopNarratorAudio()
  {
    narratorAudio.Stop();
    StartCoroutine(AdjustMusicVolume(defaultMusicVolume, 3.0f));
  }

  public void PlayNarratorAudio(AudioClip clip)
  {
    if (!SoundEffects)
      return;
    narratorAudio.clip = clip;
    narratorAudio.Play();
    mNarratorAudioStartTime = Time.time;

    // Music drops to 0.1 while narration plays; StopNarratorAudio fades it back to the default.
    StartCoroutine(AdjustMusicVolume(0.1f, 3.0f));
  }
}
