// The scenes table: what Unity's scene files would hold (engine scenes are not written),
// built with the engine stand-in when Application.LoadLevel names them.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	public static void register() {
		// Only this builder creates the Work and Sound objects; the other scenes build their own
		// Manager but no Work.
		Engine.RegisterScene("Title", () => {
			camera();
			new GameObject("Work").AddComponent<WorkMB>();
			new GameObject("Sound").AddComponent<SoundMB>();
			new GameObject("Manager").AddComponent<ManagerMB>();
			new GameObject("AdMobManager").AddComponent<AdMobManager>();
			new GameObject("Title").AddComponent<TitleMB>();
		});
		Engine.RegisterScene("GameMode", () => {
			camera();
			new GameObject("Manager").AddComponent<ManagerMB>();
			new GameObject("AdMobManager").AddComponent<AdMobManager>();
			new GameObject("GameMode").AddComponent<GameModeMB>();
		});
		// The card games share game(), which builds the camera, Manager and GameField and then
		// returns an empty "Game" object that receives the game's own component.
		Engine.RegisterScene("GamePyramid", () => game().AddComponent<GamePyramidMB>());
		Engine.RegisterScene("GameKlondike", () => game().AddComponent<GameKlondikeMB>());
		Engine.RegisterScene("GameSpider", () => game().AddComponent<GameSpiderMB>());
		Engine.RegisterScene("GamePoker", () => {
			game().AddComponent<GamePokerMB>();
			// Positions here are field coordinates, x -320 to 320 and y 0 to 960, the same space
			// ManagerMB converts touches into.
			GameObject boss = new GameObject("spBoss");
			boss.AddComponent<SpriteRenderer>();
			boss.transform.position = new Vector3(0, 550, 0);
		});
		Engine.RegisterScene("Achievement", () => {
			camera();
			new GameObject("Manager").AddComponent<ManagerMB>();
			AchievementMB achievement = new GameObject("Achievement").AddComponent<AchievementMB>();
			GameObject list = new GameObject("PanelList");
			list.AddComponent<RectTransform>();
			list.transform.position = new Vector3(0, 790, 0);
			text("TextTop", null, new Vector3(0, 930, 0));
			text("TextMessage", null, new Vector3(0, 880, 0));
			// Each button is 280 by 80 centred on its position, so A covers x -300..-20 and B
			// covers x 20..300, both over y 10..90.
			Button a = button("ButtonA", new Vector3(-160, 50, 0));
			// Clicks on A and B go to the handlers of the AchievementMB instance created above.
			a.onClick.AddListener(achievement.onClickButtonA);
			text("TextButtonA", a.gameObject, Vector3.zero);
			Button b = button("ButtonB", new Vector3(160, 50, 0));
			b.onClick.AddListener(achievement.onClickButtonB);
			text("TextButtonB", b.gameObject, Vector3.zero);
		});
	}

	static void camera() {
		GameObject go = new GameObject("Main Camera");
		go.AddComponent<Camera>();
		go.AddComponent<CameraMB>();
	}

	static GameObject game() {
		camera();
		new GameObject("Manager").AddComponent<ManagerMB>();
		new GameObject("GameField").AddComponent<GameFieldMB>();
		return new GameObject("Game");
	}

	static Button button(string name, Vector3 pos) {
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(280, 80);
		go.transform.position = pos;
		return go.AddComponent<Button>();
	}

	static void text(string name, GameObject parent, Vector3 pos) {
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.AddComponent<Text>();
		if(parent != null) go.transform.SetParent(parent.transform);
		// SetParent keeps the world position, so the local position is set afterwards;
		// Vector3.zero then puts a label at its button's centre, and with no parent pos is a world
		// position.
		go.transform.localPosition = pos;
	}
}
