using UnityEngine;
 



/// <summary>
/// Toggles the achievement panel: if it is showing, it is hidden; otherwise the star count for the
/// current game is computed and shown, with a no-op callback.
/// </summary>
public class AchievementButton : MonoBehaviour {

    public void ShowAchievments()
    {
        AchievementPanel aps = FindObjectOfType<AchievementPanel>();

        if (aps.IsShowing)
        {
            aps.Done();
        }
        else
        {
            AppUi ui = FindObjectOfType<AppUi>();
            aps.Show(Achievements.Instance.ComputeAchievements(ui.game), false, () => { });
        }
    }
}
