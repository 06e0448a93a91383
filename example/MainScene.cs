using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part of loading the main scene: registers the prefabs that the scripts read
/// at once, builds the scene's objects with their inspector values, and wakes them as a scene load
/// does (AudioPlayer first).
/// </summary>
public static class MainScene
{
	public static readonly string[] TrackPieces = { "City_1_1", "City_1_2", "City_1_3" };

	/// <summary>The UI root: SelectMan, GameUI and one object per dialog class.</summary>
	public static Transform UIRoot;

	public static readonly System.Type[] Dialogs = {
		typeof(DailyRewardDlg), typeof(ThankfulGiftDlg), typeof(SuperGiftDlg), typeof(TuhaoGiftDlg),
		typeof(ShopDlg), typeof(UpgradeDlg), typeof(OptionDlg), typeof(CDKEYDlg), typeof(RankDlg),
		typeof(LotteryDlg), typeof(MissionDlg), typeof(ExitDlg), typeof(PauseDlg), typeof(ReviveDlg),
		typeof(GameOverDlg)
	};

	public static void Build()
	{
		RegisterPrefabs();

		List<GameObject> roots = new List<GameObject>();
		GameObject audio = Make("AudioPlayer", null);
		audio.AddComponent<AudioPlayer>();
		roots.Add(audio);

		GameObject rig = Make("CameraRig", null);
		GameObject cam = Make("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		roots.Add(rig);

		GameObject game = Make("Game", null);
		Game gameScript = game.AddComponent<Game>();
		gameScript.camDis = 6f;
		gameScript.camHeight = 3f;
		roots.Add(game);

		// The five menu hero models, each answering the clip events of its crawl animations.
		GameObject models = Make("SelectManScene", null);
		gameScript.selectManScene = models.transform;
		roots.Add(models);
		List<Transform> heroes = new List<Transform>();
		for (int i = 0; i < 5; i++)
		{
			GameObject hero = Make("SpiderMan" + i, models.transform);
			hero.AddComponent<AnimationEvent>();
			Animation anim = hero.AddComponent<Animation>();
			anim.AddClip(Clip("CrawlDown", "Down"), "CrawlDown");
			anim.AddClip(Clip("CrawlUp", "Up"), "CrawlUp");
			hero.AddComponent<SkinnedMeshRenderer>();
			heroes.Add(hero.transform);
		}

		GameObject ui = Make("UI Root", null);
		ui.AddComponent<UIPanel>();
		UIRoot = ui.transform;
		roots.Add(ui);

		GameObject selectMan = Make("SelectMan", ui.transform);
		selectMan.AddComponent<UIPanel>();
		SelectMan menu = selectMan.AddComponent<SelectMan>();
		foreach (Transform hero in heroes)
		{
			menu.SpiderManList.Add(hero);
			menu.SpiderManAnimList.Add(hero.GetComponent<Animation>());
			menu.SpiderManRenderList.Add(hero.GetComponent<SkinnedMeshRenderer>());
		}

		GameObject gameUI = Make("GameUI", ui.transform);
		gameUI.AddComponent<UIPanel>();
		gameUI.AddComponent<GameUI>().selectman = menu;

		// Each dialog is its own panel, so the UI root's panel holds no widget of a shown popup.
		foreach (System.Type dialog in Dialogs)
		{
			GameObject popup = Make(dialog.Name, ui.transform);
			popup.AddComponent<UIPanel>();
			popup.AddComponent(dialog);
		}
		MissionDlg missions = ui.transform.Find("MissionDlg").GetComponent<MissionDlg>();
		missions.missions_1 = new Mission[] {
			NewMission(Mission.MissionType.PlayTimes, 1, "Play 1 game", 200),
			NewMission(Mission.MissionType.PlayTimes, 3, "Play 3 games", 500) };
		missions.missions_2 = new Mission[] {
			NewMission(Mission.MissionType.Distance, 300, "Run 300m in a game", 300),
			NewMission(Mission.MissionType.Distance, 600, "Run 600m in a game", 600) };
		missions.missions_3 = new Mission[] {
			NewMission(Mission.MissionType.UseMagnetToday, 1, "Use 1 magnet", 5),
			NewMission(Mission.MissionType.UseMagnetToday, 2, "Use 2 magnets", 8) };
		missions.missions_4 = new Mission[] {
			NewMission(Mission.MissionType.UseSpiderWebToday, 1, "Use 1 shield", 5),
			NewMission(Mission.MissionType.UseSpiderWebToday, 2, "Use 2 shields", 8) };

		// Scene load: every object wakes once all are built, AudioPlayer first.
		foreach (GameObject root in roots)
		{
			root.SetActive(true);
		}
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.isPlaceholder = true;
		if (parent == null)
		{
			go.SetActive(false);
		}
		else
		{
			go.transform.parent = parent;
		}
		return go;
	}

	static AnimationClip Clip(string name, string endEvent)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		UnityEngine.AnimationEvent e = new UnityEngine.AnimationEvent();
		e.time = clip.length;
		e.functionName = endEvent;
		clip.AddEvent(e);
		return clip;
	}

	static Mission NewMission(Mission.MissionType type, int target, string describe, int reward)
	{
		Mission mission = new Mission();
		mission.type = type;
		mission.target = target;
		mission.describe = describe;
		mission.reward = reward;
		return mission;
	}

	/// <summary>
	/// The track pieces (a Scene on a straight two-node spline, naming the City_1_* pieces as next)
	/// and the intro, which the scripts load by path.
	/// </summary>
	static void RegisterPrefabs()
	{
		Piece("City_guide_htl");
		foreach (string name in TrackPieces)
		{
			Piece(name);
		}
		GameObject cg = Asset("CG");
		cg.AddComponent<CG>();
		Resources.Register("CG/CG", cg);
	}

	static void Piece(string name)
	{
		GameObject piece = Asset(name);
		Make("Node0", piece.transform).AddComponent<SplineNode>();
		GameObject end = Make("Node1", piece.transform);
		end.AddComponent<SplineNode>();
		end.transform.localPosition = new Vector3(0f, 0f, 100f);
		piece.AddComponent<Spline>();
		Scene scene = piece.AddComponent<Scene>();
		scene.within1200Scenes = scene.within2400Scenes = scene.within3600Scenes = scene.above3600Scenes = TrackPieces;
		Resources.Register("Scene/City/" + name, piece);
	}

	static GameObject Asset(string name)
	{
		GameObject go = Make(name, null);
		return go;
	}
}
