/*
 * Shows a three-slot star result panel and calls back when it is dismissed. Show lights the first
 * achievestars slots as stars and the rest as empty stars, and labels each slot from
 * Achievements.Instance. When animating, the slots fade in one after another in a single HOTween
 * sequence, with a sound after each earned slot. Done hides the panel and invokes the callback
 * that Show stored.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour 
{
	public System.Action onOk;

	public GameObject panel;
	public GameObject[] nostars;
	public GameObject[] stars;
	public Text[] text;
	public AudioClip[] sounds;
	
	public float animTime = 1;

	public bool IsShowing
	{
		get 
		{ 
			return panel.activeSelf; 
		}
	}

	public void Show(int achievestars, bool animate, System.Action ok)
	{
		panel.SetActive(true);
		onOk = ok;
		Sequence seq = new Sequence();

		// Zero stars skips the fade, so the panel appears fully visible at once.
		if (achievestars == 0)
		{
			animate = false;
		}

		for (int n = 0; n < 3; ++n)
		{
			bool active = n < achievestars;
			nostars[n].SetActive(!active);
			stars[n].SetActive(active);
			text[n].text = Achievements.Instance.achievementDatas[n].exp;

			Color initialColor = animate ? ( Color.clear ) : ( Color.white );
			nostars[n].GetComponent<RawImage>().color = initialColor;
			stars[n].GetComponent<RawImage>().color = initialColor;
			text[n].color = initialColor;

			if (animate)
			{
				// Each slot's three tweens start together inside sub, and appending sub makes slot
				// n+1 wait for slot n.
				Sequence sub = new Sequence();

				sub.Insert(0.0f, HOTween.To(stars[n].GetComponent<RawImage>(), animTime, "color", Color.white));
				sub.Insert(0.0f, HOTween.To(nostars[n].GetComponent<RawImage>(), animTime, "color", Color.white));
				sub.Insert(0.0f, HOTween.To(text[n], animTime, "color", (active) ? (Color.white) : (Color.gray)));
				seq.Append(sub);

				if (active)
				{
					// Copy of n for the closure: the lambda runs when the sequence reaches it,
					// after the loop has advanced n, so capturing n directly would pick the wrong
					// clip.
					int soundidx = n;
					seq.AppendCallback(
						() => 
						{
							Debug.Log("Playing audio");

							if (SoundManager.Find().SoundEffects)
							{
								AudioSource.PlayClipAtPoint(sounds[soundidx], Vector3.zero);
							}
						}
					);
				}
			}
		}

		seq.Play();
	}    

	public void Done()
	{
		panel.SetActive(false);
		onOk();
	}
}
