/*
 * Toggles the in-game menu panel and fills its turn, objective and online labels according to
 * AppUi's mode. In a campaign it reads the header and in-game text from the level XML. In an
 * online game it shows the opponent and the selected expansions and requests the opponent's
 * profile. Other modes show a plain turn count. Update polls that request and refreshes the
 * concede button while the menu is open. GameLogScriptButton toggles the log panel; when it opens
 * the log, it scrolls to the end and closes the menu.
 */
using UnityEngine;
using System.Xml;

public class GameLogScriptButton : GuiButton {
	public GameLogScript targetLog;
	public GameMenu menu;
	
	protected override void HandleButtonClick() {
		if(targetLog.GuiColor.a == 0) {
			targetLog.ScrollToEnd();
			targetLog.GuiColor = Color.white;
			menu.CloseMenu();
		}
		else targetLog.GuiColor = Color.clear;
	}
}

public class GameMenu : MonoBehaviour {
	public AppUi Ui;
	
	public GuiLabel TurnLabel;
	public GuiLabel MainLabel;
	public GuiLabel OnlineLabel;
	public SelectedExpansionsScript2 expansions;
	public GuiElement UiParent;
	
	WWW mFetchOppInfo = null;
	string mOppInfo = null;
	
	public GuiButton concedeButton;
	
	public static GameMenu Find() {
		return (GameMenu)FindObjectOfType(typeof(GameMenu));
	}
	
	public void CloseMenu() {
		UiParent.gameObject.SetActive(false);
	}
	
	void ShowConcedeButton() {
		concedeButton.enabled = Ui.CanConcede;
	}
	
	public void ShowMenu() {
		// The same call opens or closes the menu, and the labels are refreshed only when it opens.
		UiParent.gameObject.SetActive(!UiParent.gameObject.activeSelf);
		if(UiParent.gameObject.activeSelf) {
			ShowConcedeButton();
			if(Ui.UiMode == AppUiMode.SinglePlayer_Campaign) {
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(AppUtils.LoadTextResource(Ui.game.LevelStr, "xml"));
				TurnLabel.text = string.Format("Turn {0} - {1}",
					Ui.game.Turn,
					doc.SelectSingleNode("level/cutscene/@header").Value
				);
				string ingameText = string.Empty;
				foreach(XmlNode n in doc.SelectNodes("level/ingametext/p")) {
					// Each <p> element becomes its own line. When there are none, a default
					// objective is shown.
					ingameText += n.InnerText + "\n";
				}
				if(ingameText.Length == 0) ingameText = "Objective: Defeat your opponent!";
				MainLabel.text = ingameText;
				OnlineLabel.text = string.Empty;
				expansions.gameObject.SetActive(false);
			}
			else if(Ui.UiMode == AppUiMode.Online) {
				string oppName = Ui.game.remotePlayer.name;
				TurnLabel.text = string.Format("Turn {0} vs {1}", Ui.game.Turn, oppName);
				MainLabel.text = string.Empty;
				
				if(mOppInfo != null) {
					OnlineLabel.text = mOppInfo;
				}
				else {
					OnlineLabel.text = "Fetching Details...";
				}
				
				expansions.gameObject.SetActive(true);
				expansions.ShowSelected(Ui.onlineInfo.expansions);

				// A new request starts whenever none is pending, including after an earlier reply.
				// Until it completes, the cached mOppInfo is shown if there is one.
				if(mFetchOppInfo == null) {
					mFetchOppInfo = OnlineInfoManager.Instance.GetUserInfoWww(oppName);
				}
			}
			else {
				TurnLabel.text = string.Format("Turn {0}", Ui.game.Turn);
				MainLabel.text = "Objective: Defeat your opponent!";
				OnlineLabel.text = string.Empty;
				expansions.gameObject.SetActive(false);
			}
		}
	}
	
	public void Update() {
		// On error the label keeps its previous text. Either way the handle is cleared, so
		// ShowMenu can request again.
		if(mFetchOppInfo != null && mFetchOppInfo.isDone) {
			if(mFetchOppInfo.error != null) {
				mFetchOppInfo = null;
			}
			else {
				var user = new UserProfile(mFetchOppInfo.text);
				string oppName = Ui.game.remotePlayer.name;
				mOppInfo = string.Format("{0} is Level <b>{1}</b>  {2} / {3} Wins.",
						oppName, user.level, user.currentStars, user.totalStars);
				OnlineLabel.text = mOppInfo;
			}
			mFetchOppInfo = null;
		}
		if(UiParent.gameObject.activeSelf) {
			ShowConcedeButton();
		}
	}
}
