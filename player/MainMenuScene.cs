/*
 * Builds the loading scene and the main menu in code and reports the menu's live state as text.
 * BuildLoading makes a UI camera and a LoadingScene with its tip, slider, text, video texture and
 * looping main theme. Build creates the theme and audio objects, then panels under "Main Menu" for
 * home, level select, options, outfits, trophies and coin store. Nav wires panel switches between
 * them, and Msg wires calls by name. Build ends by deactivating every panel but Home and Options.
 * Show appends what the active menu displays to a StringBuilder, including the current level page
 * derived from the level buttons' names.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static Player.Prefabs;

namespace Player
{
	/// <summary>
	/// Builds the first (loading) scene and the "MainMenu" scene as their scene files would: the objects, components, names, tags and
	/// references the menu's scripts look up, with blank placeholder art.
	/// </summary>
	public static class MainMenuScene
	{
		/// <summary>
		/// These are foreground and background colours for the last unlocked, standard and locked
		/// level buttons. Show sorts a level by comparing its foreground with the "last" and
		/// "locked" colours.
		/// </summary>
		static readonly Color FLast = new Color(1f, 0.8f, 0.1f), FStandard = Color.white, FLocked = new Color(0.4f, 0.4f, 0.4f);
		static readonly Color BLast = new Color(0.9f, 0.5f, 0f), BStandard = new Color(0.1f, 0.5f, 0.1f), BLocked = new Color(0.2f, 0.2f, 0.2f);
		/// <summary>
		/// Each level button gets one sprite per name, using the lower-case name as the sprite, so
		/// "Medal_Gold" shows "medal_gold".
		/// </summary>
		static readonly string[] MedalNames = { "Medal_Bronze", "Medal_Silver", "Medal_Gold", "Medal_Locked", "Medal_Last" };

		/// <summary>The first scene: the loading screen, which loads the main menu (whose panels play the splash).</summary>
		public static void BuildLoading()
		{
			GameObject root = Go("UI Root");
			GameObject cam = Go("UI Camera", root);
			cam.AddComponent<Camera>().orthographic = true;
			GameObject loading = Go("Loading", root);
			LoadingScene ls = loading.AddComponent<LoadingScene>();
			ls.cam = cam.AddComponent<UICamera>();
			ls.LoadingTip = Label(loading, "Tip", "").gameObject;
			ls.LodScreen = Go("Loading Screen", loading);
			ls.Slider = ls.LodScreen.AddComponent<UISlider>();
			ls.LodText = Label(loading, "Loading Text", "...").gameObject;
			ls.VideoTexture = Go("Video", loading).AddComponent<UITexture>();
			ls.Music = loading.AddComponent<AudioSource>();
			// The loading scene plays the same MainTheme clip as the menu, on a loop.
			ls.Music.clip = MenuAssets.MainTheme;
			ls.Music.loop = true;
		}

		public static void Build()
		{
			// The theme comes first: OptionsPanel finds it by its tag when it wakes.
			GameObject theme = Go("Main Theme");
			theme.tag = "MainTheme";
			AudioSource music = theme.AddComponent<AudioSource>();
			music.clip = MenuAssets.MainTheme;
			music.loop = true;
			music.volume = GameManager.MAX_MUSIC_VOLUME;
			// The theme source starts disabled with the MAX_MUSIC_VOLUME level already set.
			music.enabled = false;
			theme.AddComponent<AudioMainTheme>();

			GameObject audio = Go("Audio Manager");
			audio.AddComponent<AudioManager>();
			// Unlike the level scene, the menu libraries take whole clip arrays from MenuAssets
			// instead of filling them by enum names.
			audio.AddComponent<AudioFXLibrary>().clipList = MenuAssets.Effects;
			audio.AddComponent<AudioMusicLibrary>().clipList = MenuAssets.Themes;

			GameObject root = Go("UI Root");
			GameObject cam = Go("UI Camera", root);
			cam.AddComponent<Camera>().orthographic = true;
			cam.AddComponent<UICamera>();

			GameObject menu = Go("Main Menu", root);
			MainMenu mm = menu.AddComponent<MainMenu>();

			GameObject home = Go("Home", menu);
			home.AddComponent<TweenScale>().enabled = false;
			Label(home, "Coins", "").gameObject.AddComponent<UpdateCoinsAmmount>();

			// Level select, its loading preview and the special level's play button
			GameObject levels = Go("Level Select", menu);
			GameObject preview = Go("LoadingPreview", menu);
			GameObject lw = Go("LoadingWindow", preview);
			mm.loadingWindow = lw.AddComponent<LoadingWindow>();
			TweenScale lwTween = lw.AddComponent<TweenScale>();
			lwTween.from = new Vector3(0.8f, 0.8f, 1f);
			lwTween.duration = 0.3f;
			Label(lw, "Loading", "...");
			LoadSpecialLevelButton special = Go("Btn_PlaySpecial", preview).AddComponent<LoadSpecialLevelButton>();
			// The special button and every level button start with an empty nextLevel.
			special.nextLevel = "";

			GameObject play = Button(home, "Btn_Play");
			mm.LevelButtons = play;
			// Btn_Play shows Level Select and hides Home.
			Nav(play, levels, home);
			GameObject scroll = Go("Scroll", levels);
			UIDraggablePanel panel = scroll.AddComponent<UIDraggablePanel>();
			GameObject grid = Go("Grid", scroll);
			UICenterOnChild center = grid.AddComponent<UICenterOnChild>();
			GameObject[] buttons = new GameObject[GameManager.MAX_LEVELS];
			// Buttons are made for levels 1..MAX_LEVELS. LevelButton reads LevelTable for each
			// one, so a level past LevelTable.Count makes Get throw.
			for (int i = 1; i <= buttons.Length; i++)
				buttons[i - 1] = LevelButton(grid, i, preview, special);
			ScrollButton sb = levels.AddComponent<ScrollButton>();
			sb.draggablePanel = panel;
			sb.Center = center;
			sb.PanelList = buttons;
			// There are six page dots. With five levels per page, as Show assumes, they cover 30
			// levels.
			sb.RadioButtons = new Transform[6];
			for (int i = 0; i < 6; i++)
				sb.RadioButtons[i] = Sprite(levels, "Dot" + (i + 1), "dot").transform;
			sb.ButtonLeft = Sprite(levels, "Btn_Prev", "arrow_left");
			Msg(sb.ButtonLeft.gameObject, levels, "ShowPrevious");
			sb.ButtonRight = Sprite(levels, "Btn_Next", "arrow_right");
			Msg(sb.ButtonRight.gameObject, levels, "ShowNext");
			GameObject back = Button(levels, "Btn_Home");
			Nav(back, home, levels);
			GameObject last = Button(levels, "Btn_Continue");
			// Btn_Continue sends "LoadLastUnlockedLevel" to the Main Menu object. Its
			// HideHomeButton refers to the level select's Btn_Home.
			Msg(last, menu, "LoadLastUnlockedLevel");
			last.AddComponent<HideHomeButton>().homeButton = back;

			// Options: it applies the kept settings when it wakes, then hides itself.
			GameObject options = Go("Options", menu);
			// SoundEnable holds the "Music Off" icon and then the "Effects On" icon, in that
			// order.
			options.AddComponent<OptionsPanel>().SoundEnable = new GameObject[] {
				Sprite(options, "Music Off", "music_off").gameObject, Sprite(options, "Effects On", "fx_on").gameObject };
			Msg(Button(options, "Btn_Music"), options, "ToggleMusic");
			Msg(Button(options, "Btn_Effects"), options, "ToggleFx");
			Nav(Button(options, "Btn_Back"), home, options);
			// Options and Home switch both ways through a pair of Nav buttons. The other panels
			// are wired the same way.
			Nav(Button(home, "Btn_Options"), options, home);

			// Outfits
			GameObject outfits = Go("Outfits", menu);
			OutfitManager om = outfits.AddComponent<OutfitManager>();
			om.SelectedSprite = Sprite(outfits, "Worn", "");
			om.SelectButton = Button(outfits, "Btn_Select");
			Msg(om.SelectButton, outfits, "SetCurrentOutfit");
			om.BuyButton = Button(outfits, "Btn_Buy");
			Msg(om.BuyButton, outfits, "BuySelected");
			om.costLabel = Label(om.BuyButton, "Price", "");
			om.totalCoins = Label(outfits, "Coins", "");
			om.totalCoins.gameObject.AddComponent<UpdateCoinsAmmount>();
			GameObject list = Go("List", outfits);
			// There is one button per OutfitType from Classic to Gold, 90 apart in x by the type's
			// value.
			for (OutfitType t = OutfitType.Classic; t <= OutfitType.Gold; t++)
			{
				GameObject b = Go(t.ToString(), list, 90 * (int)t, 0);
				OutfitButton ob = b.AddComponent<OutfitButton>();
				ob.type = t;
				ob.manager = om;
				ob.background = Sprite(b, "Background", "outfit_bg");
				// Backgrounds start grey. Show takes a background of exactly (1, 0.815, 0) as the
				// previewed outfit.
				ob.background.color = new Color(0.3f, 0.3f, 0.3f);
				ob.shirtSprite = Sprite(b, "Shirt", "");
			}
			Nav(Button(outfits, "Btn_Back"), home, outfits);
			Nav(Button(home, "Btn_Outfits"), outfits, home);

			// Trophy room: medal counts, hall of fame with the kicker videos, sharing its picture
			GameObject trophies = Go("Trophy Room", menu);
			MedalRecords mr = trophies.AddComponent<MedalRecords>();
			mr.RecordLabels = new UILabel[] { Label(trophies, "Bronze Medals", ""), Label(trophies, "Silver Medals", ""), Label(trophies, "Gold Medals", "") };
			mr.totalCoins = Label(trophies, "Coins", "");
			GameObject viewer = Go("Kickers Viewer", trophies);
			KickersViewer kv = viewer.AddComponent<KickersViewer>();
			kv.movieTexture = viewer.AddComponent<MobileMovieTexture>();
			kv.movieTexture.enabled = false;
			kv.playButton = Button(viewer, "Btn_Replay");
			kv.playButton.AddComponent<ReplayKickerVideo>().mobileMovieTexture = kv.movieTexture;
			kv.playButton.SetActive(false);
			GameObject fame = Go("Hall Of Fame", trophies);
			List<Transform> entries = new List<Transform>();
			// The hall of fame gets one entry per kicker from L_ChicaPollo to L_Bailarina, placed
			// 100 apart by enum value. Show finds each entry's "CHAR" and "STAR" children by these
			// names.
			for (Kickers k = Kickers.L_ChicaPollo; k <= Kickers.L_Bailarina; k++)
			{
				GameObject e = Go(k.ToString(), fame, 100 * (int)k, 0);
				Sprite(e, "CHAR", "").gameObject.AddComponent<ShowKickerVideo>().kickerViewer = kv;
				Sprite(e, "STAR", "star");
				entries.Add(e.transform);
			}
			fame.AddComponent<FameKickerList>().kickerlist = entries.ToArray();
			GameObject share = Go("Btn_Share", trophies);
			Sprite(share, "Icon", "facebook_share");
			FacebookShareTrophyRoom fst = share.AddComponent<FacebookShareTrophyRoom>();
			Nav(Button(trophies, "Btn_Back"), home, trophies);
			GameObject openTrophies = Button(home, "Btn_Trophies");
			openTrophies.AddComponent<FacebookInitTrophyRoom>().facebookShare = fst;
			Nav(openTrophies, trophies, home);
			// The viewer is made inactive only after its children and the hall of fame entries are
			// wired.
			viewer.SetActive(false);

			// Coin store: the store plays in and the home panel out when there is a connection
			GameObject store = Go("Coin Store", menu);
			store.AddComponent<TweenScale>().from = new Vector3(0.8f, 0.8f, 1f);
			StoreCoinsManager scm = store.AddComponent<StoreCoinsManager>();
			scm.totalCoins = Label(store, "Coins", "");
			int[] amounts = { 100, 250, 600, 1500, 5000 };
			for (int i = 0; i < amounts.Length; i++)
			{
				GameObject p = Go("Pack_" + amounts[i], store, 150 * i, 0);
				CoinsPacket cp = p.AddComponent<CoinsPacket>();
				cp.storeCoinsManager = scm;
				cp.ammount = amounts[i];
				// Product types follow the amounts in order from C100, so the 250 pack gets C100 +
				// 1 and the 5000 pack gets C100 + 4.
				cp.productType = InAppPurchase.EProductType.C100 + i;
				cp.priceLabel = Label(p, "Price", "");
				cp.ammountLabel = Label(p, "Amount", "");
				cp.promoLabel = Label(p, "Promo", "x2").gameObject;
			}
			Nav(Button(store, "Btn_Back"), home, store);
			GameObject coins = Button(home, "Btn_Coins");
			OpenStoreCoins osc = coins.AddComponent<OpenStoreCoins>();
			// Both tweens sit on Btn_Coins. One plays the store forward, and the other plays the
			// Home panel with playDirection −1.
			osc.storeCoins = coins.AddComponent<UIPlayTween>();
			osc.storeCoins.tweenTarget = store;
			osc.panelFrom = coins.AddComponent<UIPlayTween>();
			osc.panelFrom.tweenTarget = home;
			osc.panelFrom.playDirection = -1;
			osc.panelFrom.disableWhenFinished = -1;

			// Facebook and the links
			Button(home, "Btn_Facebook").AddComponent<FacebookAuthentication>();
			Button(home, "Btn_Web").AddComponent<OpenWebLink>().WebLink = "http://www.game.example/";
			GameObject imprint = Button(home, "Btn_Impressum");
			imprint.AddComponent<HyperLink>().address = "http://www.game.example/impressum";
			// The imprint button sends "OnSingleClick" to itself.
			Msg(imprint, imprint, "OnSingleClick");

			// The splash panels over the menu; the animation's end tells the GameManager.
			mm.SplashBlack = Go("Splash Black", menu).AddComponent<UIPanel>();
			mm.SplashTIM = Go("Splash Logo", menu).AddComponent<UIPanel>();
			GameObject anima = Go("Splash Anima", menu);
			mm.SplashAnima = anima.AddComponent<UIPanel>();
			anima.AddComponent<OnSplashFinishedEvent>();
			// The splash animation plays on its own with a 2.5-second "SplashAnima" clip that
			// names "OnSplashFinished" as its event. The same object carries
			// OnSplashFinishedEvent.
			Anim(anima, Clip("SplashAnima", 2.5f, 2.5f, "OnSplashFinished")).playAutomatically = true;

			// Home and Options stay active; every other panel starts hidden.
			foreach (GameObject hidden in new GameObject[] { levels, preview, outfits, trophies, store })
				hidden.SetActive(false);
		}

		static GameObject LevelButton(GameObject grid, int level, GameObject preview, LoadSpecialLevelButton special)
		{
			// Buttons are spaced 135 apart starting at x = 135 × level − 397. Level 1 sits at
			// −262, level 2 at −127 and level 3 at 8.
			GameObject b = Go(level.ToString(), grid, 135 * level - 397, 0);
			LoadLevelButton llb = b.AddComponent<LoadLevelButton>();
			UIButtonActivate show = b.AddComponent<UIButtonActivate>();
			show.target = preview;
			b.AddComponent<UIDragPanelContents>();
			llb.nextLevel = "";
			// The special flag comes from LevelTable, so only level 12's button gets it.
			llb.special = LevelTable.Get(level).special;
			llb.specialButton = special;
			llb.backGround = Sprite(b, "Background", "level_bg");
			llb.foreGround = Sprite(b, "Foreground", "level_fg");
			Label(b, "LevelID", "");
			llb.recordLabel = Label(b, "Record", "");
			llb.Medals = new GameObject[MedalNames.Length];
			// Show reports the last of these medal objects that is active.
			for (int i = 0; i < MedalNames.Length; i++)
				llb.Medals[i] = Sprite(b, MedalNames[i], MedalNames[i].ToLower()).gameObject;
			llb.kickerAchieve = Sprite(b, "Kicker", "");
			llb.fLastLevelColor = FLast;
			llb.fStandardLevelColor = FStandard;
			llb.fLockedLevelColor = FLocked;
			llb.bLastLevelColor = BLast;
			llb.bStandardLevelColor = BStandard;
			llb.bLockedLevelColor = BLocked;
			return b;
		}

		static UILabel Label(GameObject parent, string name, string text)
		{
			UILabel l = Go(name, parent).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		static UISprite Sprite(GameObject parent, string name, string sprite)
		{
			UISprite s = Go(name, parent).AddComponent<UISprite>();
			s.spriteName = sprite;
			return s;
		}

		static GameObject Button(GameObject parent, string name)
		{
			return Sprite(parent, name, name.ToLower()).gameObject;
		}

		/// <summary>A button that shows one panel and hides another, as the UI toolkit's activators set in the editor.</summary>
		static void Nav(GameObject button, GameObject show, GameObject hide)
		{
			// One button carries two activators. The first turns the shown panel on, and the
			// second, with state false, turns the other panel off.
			UIButtonActivate a = button.AddComponent<UIButtonActivate>();
			a.target = show;
			a = button.AddComponent<UIButtonActivate>();
			a.target = hide;
			a.state = false;
		}

		static void Msg(GameObject button, GameObject target, string function)
		{
			UIButtonMessage m = button.AddComponent<UIButtonMessage>();
			m.target = target;
			m.functionName = function;
		}

		/// <summary>What the main menu shows beyond its labels: buttons, level buttons of the page, music, outfits, hall of fame.</summary>
		public static void Show(StringBuilder o)
		{
			List<string> names = new List<string>();
			// FindObjectsOfType skips inactive objects, so buttons on hidden panels are not
			// listed.
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
				if (go.name.StartsWith("Btn_"))
					names.Add(go.name);
			if (names.Count > 0)
				o.AppendLine("buttons: " + string.Join(", ", names));
			GameObject theme = GameObject.FindWithTag("MainTheme");
			if (theme != null)
			{
				AudioSource a = theme.GetComponent<AudioSource>();
				o.AppendLine("music: " + (a.isPlaying ? "playing" : "stopped") + ", volume " + a.volume.ToString("0.00") + "; ui sounds volume " + NGUITools.soundVolume.ToString("0.00"));
			}
			OptionsPanel op = Object.FindObjectOfType<OptionsPanel>();
			if (op != null)
			{
				names.Clear();
				foreach (GameObject icon in op.SoundEnable)
					if (icon.activeSelf)
						names.Add(icon.name);
				o.AppendLine("icons: " + (names.Count > 0 ? string.Join(", ", names) : "-"));
			}
			ScrollButton sb = Object.FindObjectOfType<ScrollButton>();
			if (sb != null)
			{
				int page = sb.GetCurrentPage();
				// The current dot is the first one at exactly unit scale. If none matches,
				// FindIndex gives −1 and the line shows dot 0.
				int dot = System.Array.FindIndex(sb.RadioButtons, d => d.localScale == Vector3.one);
				o.AppendLine("page: " + (page + 1) + "/" + sb.RadioButtons.Length + ", dot " + (dot + 1) + ", arrows "
					+ (sb.ButtonLeft.alpha < 1f ? "dim" : "lit") + "/" + (sb.ButtonRight.alpha < 1f ? "dim" : "lit"));
				foreach (LoadLevelButton b in Object.FindObjectsOfType<LoadLevelButton>())
				{
					int level;
					// Only buttons whose name parses as a number and that fall on the current page
					// are reported. Page index 1, for example, covers levels 6 to 10, since (level
					// − 1) / 5 equals 1.
					if (!int.TryParse(b.name, out level) || (level - 1) / 5 != page)
						continue;
					string medal = "-";
					foreach (GameObject m in b.Medals)
						if (m.activeSelf)
							medal = m.name;
					// Any colour other than the "last" and "locked" colours counts as open.
					string colour = b.foreGround.color == b.fLastLevelColor ? "last unlocked" : b.foreGround.color == b.fLockedLevelColor ? "locked" : "open";
					o.AppendLine("level " + level + ": " + colour + ", record " + (b.recordLabel.text == "" ? "-" : b.recordLabel.text) + ", " + medal
						+ ", kicker " + (b.kickerAchieve.enabled ? b.kickerAchieve.spriteName : "-"));
				}
			}
			OutfitManager om = Object.FindObjectOfType<OutfitManager>();
			if (om != null)
			{
				string marked = "-";
				foreach (OutfitButton b in om.GetComponentsInChildren<OutfitButton>())
					if (b.background.color == new Color(1f, 0.815f, 0f))
						marked = b.name;
				o.AppendLine("outfit worn: " + om.SelectedSprite.spriteName + ", previewed: " + marked);
			}
			FameKickerList fame = Object.FindObjectOfType<FameKickerList>();
			if (fame != null)
			{
				names.Clear();
				foreach (Transform e in fame.kickerlist)
					if (e.Find("CHAR").gameObject.activeSelf)
						names.Add(e.name + (e.Find("STAR").gameObject.activeSelf ? " (star)" : ""));
				o.AppendLine("hall of fame: " + (names.Count > 0 ? string.Join(", ", names) : "-"));
			}
		}
	}
}
