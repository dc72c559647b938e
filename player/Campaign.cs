/*
 * Builds the campaign menu screens from Kit helpers: a chapter list, the five chapter screens, a
 * gambit picker and a tutorial list. The chapter list's buttons send LoadMenu with a scene name.
 * Each chapter scene passes its scene name and a lower-case chapter key to the shared Chapter
 * builder. Chapter fills the fields of one MissionIntroScreen2: the mission row with its
 * MissionButton prefab, a box of five overlapping pages, and the prev, next and accept controls.
 * Both deck pages, built by DeckPage, share one zoom object, so cards on either page open the same
 * enlarged image.
 */
using System.Linq;
using UnityEngine;

// The campaign screens: the chapter choice, the five chapter screens with their mission briefings, the gambit choice,
// and the tutorial's four parts.
public static partial class Scenes
{
	[Scene("SelectChapterMenu")]
	static void SelectChapterMenu() {
		// Kit.Screen makes the root full-screen, sets MainMenu as its BackMenu and uses the scene
		// name as the telemetry name.
		var root = Kit.Screen<StartMenuScreen>("SelectChapterMenu", "MainMenu").gameObject;
		Kit.Label(root, "Title", "Choose a chapter", 0.1f);
		string[] names = { "One", "Two", "Three", "Four", "Five" };
		// Each name supplies both the caption and the LoadMenu parameter, and the buttons step 0.1
		// from y 0.2. Chapter Three (i = 2) sits at 0.4 and sends ChapterThree, which is the name
		// ChapterThree registers below. The last chapter sits at 0.6, which leaves a gap above
		// Back at 0.8.
		for (int i = 0; i < names.Length; i++)
			Kit.Button(root, "Chapter " + names[i], root, "LoadMenu", "Chapter" + names[i], 0.2f + i * 0.1f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.8f);
	}

	/// <summary>
	/// The five chapter scenes differ only in the scene name and the lower-case key passed to
	/// Chapter. Every one of them goes back to SelectChapterMenu.
	/// </summary>
	[Scene("ChapterOne")] static void ChapterOne() { Chapter("ChapterOne", "chapterone"); }
	[Scene("ChapterTwo")] static void ChapterTwo() { Chapter("ChapterTwo", "chaptertwo"); }
	[Scene("ChapterThree")] static void ChapterThree() { Chapter("ChapterThree", "chapterthree"); }
	[Scene("ChapterFour")] static void ChapterFour() { Chapter("ChapterFour", "chapterfour"); }
	[Scene("ChapterFive")] static void ChapterFive() { Chapter("ChapterFive", "chapterfive"); }

	// A mission button: its image and button are placed along the row by the chapter screen; stars show from SetStars.
	[Prefab("prefabs/MissionButton")]
	static void MissionButton(GameObject root) {
		// The image and the button get the same rect, a tenth of the width at full height, so the
		// clickable area matches the picture.
		Kit.Add<GuiImage>(root, g => { g.location = new Rect(0, 0, 0.1f, 1); g.scaleFromParent = true; });
		Kit.Add<GuiButton>(root, b => { b.location = new Rect(0, 0, 0.1f, 1); b.scaleFromParent = true; b.text = ""; });
		// ToArray forces the lazy Select, so the three stars are created during this init rather
		// than on first use. They are hidden at x 0.1, 0.4 and 0.7 of the prefab root's space and
		// arrive in the array in the order Star1 to Star3.
		Kit.Add<MissionButtonScript>(root, m => m.stars = Enumerable.Range(0, 3).Select(i => {
			var star = Kit.Gui<GuiImage>(root, "Star" + (i + 1), 0.1f + i * 0.3f, 0.7f, 0.2f, 0.3f, s => s.texture = Resources.Load<Texture2D>("gui/star"));
			star.gameObject.SetActive(false);
			return (GuiElement)star;
		}).ToArray());
	}

	/// <summary>
	/// Everything here is stored on the screen script's fields. The chapter argument is used only
	/// as chapterName, while scene also names the root object.
	/// </summary>
	static void Chapter(string scene, string chapter) {
		var s = Kit.Screen<MissionIntroScreen2>(scene, "SelectChapterMenu");
		var root = s.gameObject;
		s.chapterName = chapter;
		// Replace inserts the space for the subhead, so ChapterFour is shown as Chapter Four.
		s.subheadText = Kit.Gui<GuiLabel>(root, "Subhead", 0.05f, 0.01f, 0.5f, 0.06f, l => { l.text = scene.Replace("Chapter", "Chapter "); l.OverrideFontColor = true; });
		// The difficulty button gets no caption here. The screen instead holds both mode captions
		// and a single style name, which both modes share.
		s.difficultyButton = Kit.Gui<GuiButton>(root, "Difficulty", 0.6f, 0.01f, 0.2f, 0.06f, b => { b.target = root; b.targetMessage = "ToggleDifficulty"; });
		s.normalModeText = "Normal Mode";
		s.hardModeText = "Hard Mode";
		s.normalModeStyle = s.hardModeStyle = "button";
		Kit.Gui<GuiButton>(root, "Back", 0.85f, 0.01f, 0.1f, 0.06f, b => { b.text = "Back"; b.target = root; b.targetMessage = "GoBack"; });
		s.missionButtonRow = Kit.Gui<GuiElement>(root, "Missions", 0.05f, 0.08f, 0.9f, 0.12f);
		s.missionButtonPrefab = Kit.Asset("prefabs/MissionButton");
		// This makes nine entries in a fixed order: mission1 to mission8, then boss. Each entry
		// loads gui/<name> and gui/<name>-locked, so mission3 pairs gui/mission3 with
		// gui/mission3-locked. Resources.Load gives null for a missing texture. The row and the
		// prefab are only stored here, and no mission buttons are instantiated.
		s.buttonInfo = Enumerable.Range(1, 8).Select(i => "mission" + i).Concat(new[] { "boss" }).Select(n => new MissionButtonInfo {
			buttonName = n, normalTexture = Resources.Load<Texture2D>("gui/" + n), lockedTexture = Resources.Load<Texture2D>("gui/" + n + "-locked") }).ToArray();

		// The box fills the space under the mission row. The row ends at y 0.2 (0.08 + 0.12), and
		// the box runs from 0.22 to 0.98.
		var box = Kit.Gui<GuiBox>(root, "MainBox", 0.05f, 0.22f, 0.9f, 0.76f);
		var m = box.gameObject;
		s.mainBox = box;
		s.coloredElements = new GuiElement[] { box };
		s.headerLabel = Kit.Gui<GuiLabel>(m, "Header", 0, 0, 1, 0.07f);
		// The five pages share one rect, from 0.08 to 0.88 in the box, between the header and the
		// bottom buttons. They are reached by index from here on, so 0 is Story, 1 Rules, 2
		// PlayerDeck, 3 OpponentDeck and 4 Achievements. Reordering the name array would move the
		// controls below onto the wrong pages.
		s.pages = new[] { "Story", "Rules", "PlayerDeck", "OpponentDeck", "Achievements" }.Select(n => Kit.Gui<GuiElement>(m, n, 0, 0.08f, 1, 0.8f)).ToArray();
		GameObject story = s.pages[0].gameObject, rules = s.pages[1].gameObject, ach = s.pages[4].gameObject;
		s.bkgImage = Kit.Gui<GuiImage>(story, "Background", 0, 0, 1, 1);
		s.storyLabel = Kit.Gui<GuiLabel>(story, "Story", 0.05f, 0, 0.9f, 0.6f, l => l.OverrideFontColor = true);
		s.synopsisLabel = Kit.Gui<GuiLabel>(story, "Synopsis", 0.05f, 0.62f, 0.9f, 0.3f);
		// Both More buttons send their messages to the screen root rather than to the page that
		// holds them.
		s.storyScroller = Kit.Gui<GuiButton>(story, "MoreStory", 0.85f, 0.92f, 0.15f, 0.08f, b => { b.text = "More"; b.target = root; b.targetMessage = "NextStory"; });
		s.bkgImage2 = Kit.Gui<GuiImage>(rules, "Background", 0, 0, 1, 1);
		s.header2Label = Kit.Gui<GuiLabel>(rules, "Briefing", 0, 0, 1, 0.08f);
		s.screen2SubHeader = Kit.Gui<GuiLabel>(rules, "Title", 0, 0.09f, 1, 0.08f);
		s.rulesLabel = Kit.Gui<GuiLabel>(rules, "Rules", 0.05f, 0.2f, 0.9f, 0.7f);
		s.rulesScroller = Kit.Gui<GuiButton>(rules, "MoreRules", 0.85f, 0.92f, 0.15f, 0.08f, b => { b.text = "More"; b.target = root; b.targetMessage = "NextRules"; });

		// A single zoom object serves both deck pages. It is a child of the root, not of the box,
		// and its close plane spans the zoom's whole space at depth 0.
		var zoom = Kit.Obj("ZoomCard", root);
		Kit.Add<MissionIntroZoomCardScript>(zoom, z => {
			z.cancelPlane = Kit.Gui<GuiButton>(zoom, "CancelPlane", 0, 0, 1, 1, b => { b.text = "Close"; b.target = zoom; b.targetMessage = "DismissZoom"; b.guiDepth = 0; });
			z.cardImage = Kit.Gui<GuiImage>(zoom, "Card", 0.35f, 0.1f, 0.3f, 0.8f, g => g.guiDepth = 0);
		});
		// The zoom script is read back after Add has run its init, so both deck pages receive the
		// same fully wired instance.
		s.playerScreen = DeckPage(s.pages[2].gameObject, zoom.GetComponent<MissionIntroZoomCardScript>());
		s.aiScreen = DeckPage(s.pages[3].gameObject, zoom.GetComponent<MissionIntroZoomCardScript>());
		// This label is added to the opponent page only, below the DeckPage layout at y 0.9.
		s.aiLabel = Kit.Gui<GuiLabel>(s.pages[3].gameObject, "Opponent", 0, 0.9f, 1, 0.08f);

		s.achievementsHeader = Kit.Gui<GuiLabel>(ach, "AchievementsHeader", 0, 0, 1, 0.1f);
		// The three lines step 0.2 from y 0.2, so line i = 2 sits at 0.6. Each line has a star at
		// x 0.05 and a label from 0.15. The line keeps the star's GameObject rather than its
		// GuiImage.
		s.achievementLines = Enumerable.Range(0, 3).Select(i => new AchievementLine {
			star = Kit.Gui<GuiImage>(ach, "Star" + (i + 1), 0.05f, 0.2f + i * 0.2f, 0.08f, 0.12f, g => g.texture = Resources.Load<Texture2D>("gui/star")).gameObject,
			label = Kit.Gui<GuiLabel>(ach, "Achievement" + (i + 1), 0.15f, 0.2f + i * 0.2f, 0.8f, 0.12f) }).ToArray();

		// Prev, Next and Accept share the strip at y 0.9. Only the GameObjects of Prev and Next
		// are kept. The lock icon (x 0.3 to 0.34) and the lock label (0.35 to 0.65) overlap the
		// Accept button's slot.
		s.prevButton = Kit.Gui<GuiButton>(m, "Prev", 0.02f, 0.9f, 0.15f, 0.08f, b => { b.text = "Prev"; b.target = root; b.targetMessage = "PrevPage"; }).gameObject;
		s.nextButton = Kit.Gui<GuiButton>(m, "Next", 0.83f, 0.9f, 0.15f, 0.08f, b => { b.text = "Next"; b.target = root; b.targetMessage = "NextPage"; }).gameObject;
		s.acceptButton = Kit.Gui<GuiButton>(m, "Accept", 0.35f, 0.9f, 0.3f, 0.08f, b => { b.text = "Accept Mission"; b.target = root; b.targetMessage = "AcceptMission"; });
		s.lockIcon = Kit.Gui<GuiImage>(m, "LockIcon", 0.3f, 0.9f, 0.04f, 0.08f, g => g.texture = Resources.Load<Texture2D>("gui/lock"));
		s.lockLabel = Kit.Gui<GuiLabel>(m, "LockLabel", 0.35f, 0.9f, 0.3f, 0.08f);
	}

	// One player's deck pages: the cards (a button each, whose first child shows the count and the card), and the zoom.
	static MissionIntroPlayerScreen DeckPage(GameObject page, MissionIntroZoomCardScript zoom) {
		// Add runs the init before returning, so every field of the page script is set when the
		// caller stores it.
		return Kit.Add<MissionIntroPlayerScreen>(page, p => {
			p.playerNameLabel = Kit.Gui<GuiLabel>(page, "PlayerName", 0, 0, 0.8f, 0.08f);
			p.authLabel = Kit.Gui<GuiLabel>(page, "Authority", 0.85f, 0, 0.15f, 0.08f);
			p.headerLabel = Kit.Gui<GuiLabel>(page, "DeckHeader", 0, 0.09f, 1, 0.08f);
			p.avatarImage = Kit.Gui<GuiImage>(page, "Avatar", 0, 0.2f, 0.15f, 0.3f);
			// There are six slots, 0.12 wide, stepping 0.135 from x 0.17, so the sixth runs from
			// 0.845 to 0.965. Each slot's targetParam is its zero-based index as text, so ViewCard
			// from Card3 carries "2".
			p.cardObjects = Enumerable.Range(0, 6).Select(i => {
				var card = Kit.Gui<GuiButton>(page, "Card" + (i + 1), 0.17f + i * 0.135f, 0.2f, 0.12f, 0.6f, b => { b.text = ""; b.target = page; b.targetMessage = "ViewCard"; b.targetParam = i.ToString(); }).gameObject;
				var face = Kit.Gui<GuiImage>(card, "Face", 0, 0, 1, 0.85f).gameObject;
				// The count label goes on the face object itself, next to its image, and covers
				// the bottom 0.15 of its space.
				Kit.Add<GuiLabel>(face, l => { l.location = new Rect(0, 0.85f, 1, 0.15f); l.scaleFromParent = true; });
				return card;
			}).ToArray();
			// MoreCards sends NextPage to the page object. The box's Next button sends the same
			// message name to the screen root.
			p.scrollerButton = Kit.Gui<GuiButton>(page, "MoreCards", 0.85f, 0.85f, 0.15f, 0.08f, b => { b.text = "More Cards"; b.target = page; b.targetMessage = "NextPage"; });
			p.zoomCard = zoom;
		});
	}

	[Scene("SelectGambitScreen")]
	static void SelectGambitScreen() {
		var s = Kit.Screen<SelectGambitScript>("SelectGambitScreen", "MainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Choose up to two gambits", 0.02f);
		// Both pages share one rect and differ only in which cards are parented to them.
		s.firstPage = Kit.Gui<GuiElement>(root, "Page1", 0.05f, 0.1f, 0.9f, 0.65f);
		s.secondPage = Kit.Gui<GuiElement>(root, "Page2", 0.05f, 0.1f, 0.9f, 0.65f);
		// Cards 0 to 4 go on the first page and 5 to 8 on the second. The column comes from i % 5,
		// so Gambit6 (i = 5) restarts at x 0 and Gambit9 (i = 8) sits at x 0.6. Each card is 0.18
		// wide within a 0.2 stride.
		s.cards = Enumerable.Range(0, 9).Select(i => {
			var page = (i < 5 ? s.firstPage : s.secondPage).gameObject;
			var go = Kit.Obj("Gambit" + (i + 1), page);
			Kit.Add<GambitCard>(go, c => {
				c.location = new Rect(i % 5 * 0.2f, 0, 0.18f, 1);
				c.scaleFromParent = true;
				c.selectGambitScript = s;
				// The toggle and the image share the top 0.8. Below them come the highlight strip
				// (0.8 to 0.85), the name (0.85 to 0.92) and the Zoom button (0.93 to 1).
				Kit.Gui<GuiButton>(go, "Toggle", 0, 0, 1, 0.8f, b => { b.text = ""; b.target = go; b.targetMessage = "ToggleGambit"; });
				c.EnabledTexture = Kit.Gui<GuiImage>(go, "Image", 0, 0, 1, 0.8f);
				c.highlightTexture = Kit.Gui<GuiImage>(go, "Highlight", 0, 0.8f, 1, 0.05f, g => g.texture = Resources.Load<Texture2D>("gui/selected"));
				c.cardName = Kit.Gui<GuiLabel>(go, "Name", 0, 0.85f, 1, 0.07f);
				Kit.Gui<GuiButton>(go, "Zoom", 0.25f, 0.93f, 0.5f, 0.07f, b => { b.text = "Zoom"; b.target = go; b.targetMessage = "ZoomCard"; });
			});
			return go;
		}).ToArray();
		// the mission whose level file rewards each gambit (a boss counts as the mission after its chapter's last)
		string[] gambits = { "Frontier Fleet", "Political Maneuver", "Smuggling Run", "Rise to Power", "Bold Raid", "Unlikely Alliance", "Surprise Assault", "Energy Shield", "Salvage Operation" };
		// The level for each gambit is taken by position through Select's index, so both arrays
		// must stay the same length and in the same order. For example, Energy Shield (index 7)
		// gets level 14.
		int[] awarded = { 2, 4, 6, 7, 9, 11, 13, 14, 15 };
		s.awardedLevels = gambits.Select((n, i) => new GambitAwardedLevel { name = n, level = awarded[i] }).ToList();
		// The initial text assumes two pages, matching firstPage and secondPage.
		s.pagesText = Kit.Label(root, "Pages", "Pages: 1 / 2", 0.78f);
		s.ScrollLeftButton = Kit.Gui<GuiButton>(root, "Prev", 0.05f, 0.78f, 0.15f, 0.06f, b => { b.text = "Prev"; b.target = root; b.targetMessage = "ScrollPrev"; }).gameObject;
		s.ScrollRightButton = Kit.Gui<GuiButton>(root, "Next", 0.8f, 0.78f, 0.15f, 0.06f, b => { b.text = "Next"; b.target = root; b.targetMessage = "ScrollNext"; }).gameObject;
		s.acceptBtn = Kit.Button(root, "Confirm", root, "Confirm", "", 0.86f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.93f);
		// This zoom overlay matches the chapter screens' version and adds a label for the awarding
		// level.
		var zoom = Kit.Obj("ZoomedCard", root);
		Kit.Add<SelectGambitZoomedCard>(zoom, z => {
			z.button = Kit.Gui<GuiButton>(zoom, "Unzoom", 0, 0, 1, 1, b => { b.text = "Close"; b.target = zoom; b.targetMessage = "UnzoomCard"; b.guiDepth = 0; });
			z.image = Kit.Gui<GuiImage>(zoom, "Card", 0.35f, 0.1f, 0.3f, 0.75f, g => g.guiDepth = 0);
			z.awardedLabel = Kit.Gui<GuiLabel>(zoom, "Awarded", 0.3f, 0.87f, 0.4f, 0.06f, l => l.guiDepth = 0);
		});
	}

	[Scene("Tutorial")]
	static void Tutorial() {
		var root = Kit.Screen<StartMenuScreen>("Tutorial", "MainMenu").gameObject;
		Kit.Label(root, "Title", "Tutorial", 0.1f);
		// Each part sends LoadLevel with levels/tutorialN. Because y starts from 0.15 + 0.1, part
		// 1 sits at 0.25 and part 4 at 0.55.
		for (int i = 1; i <= 4; i++)
			Kit.Button(root, "Tutorial Part " + i, root, "LoadLevel", "levels/tutorial" + i, 0.15f + i * 0.1f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.8f);
	}
}
