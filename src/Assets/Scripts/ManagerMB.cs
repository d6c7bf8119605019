// ゲーム管理（各シーンの "Manager" オブジェクトに付ける）
// タッチ、乱数、補間、時間計測、実績、セーブ、フッターメニュー、ポーズ画面などの共通処理
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class ManagerMB : MonoBehaviour {

	//--タッチ
	public const int IS_TOUCH_DOWN = 1;		// 押している
	public int isTouch;						// 0 か IS_TOUCH_DOWN
	public bool trgTouch;					// 押し始めたフレームだけ true
	public int touchNowX;					// 場の座標（x:-320～320）
	public int touchNowY;					// 場の座標（y:0～960）

	//--メニューの戻り値（WorkMB.MENU_KIND の値）
	public const int VAL_BTN_NONE = (int)WorkMB.MENU_KIND.NON;					// 0
	public const int VAL_BTN_YMOVER_UNDO = (int)WorkMB.MENU_KIND.UNDO;			// 4 一手戻る
	public const int VAL_BTN_GAME_RETRY = (int)WorkMB.MENU_KIND.RESTART;		// 5 新しく配り直す
	public const int VAL_BTN_GAME_AGAIN = (int)WorkMB.MENU_KIND.RETRY;			// 6 同じ配りでやり直す
	public const int VAL_BTN_GAME_MODE = (int)WorkMB.MENU_KIND.EXIT;			// 7 ゲームモードへ
	public const int VAL_BTN_ITEM_UNDOSET = (int)WorkMB.MENU_KIND.ITEM1;		// 8 アイテム：アンドゥ
	public const int VAL_BTN_ITEM_SKELETONSET = (int)WorkMB.MENU_KIND.ITEM2;	// 9 アイテム：スケルトン
	public const int VAL_BTN_ITEM_WINDEALSET = (int)WorkMB.MENU_KIND.ITEM3;	// 10 アイテム：勝てる配り

	//--タッチの状態
	public const int STATUS_TOUCH_PRESS = 1;		// カードを持っている
	public const int STATUS_TOUCH_DECK_TOTOP = 2;	// 山札をめくった
	public const int STATUS_TOUCH_RECYCL_DECK = 3;	// 山札が尽きた
	public const int STATUS_TOUCH_RETURN = 4;		// 離すのを待つ
	/// <summary>
	/// This has the same value as STATUS_TOUCH_RETURN, so a comparison with either name matches
	/// both.
	/// </summary>
	public const int STATUS_TOUCH_DOWN = 4;			// 押した（離すのを待つ）

	//--タッチエリア（FINISH+x は終了場 x）
	public enum AREA_TOUCH {
		PLAY_FIELD,
		APPEAR,
		DECK,
		FINISH
	}

	//--カードのある場所
	public enum FIELD_KIND {
		PLAY_FIELD,
		APPEAR,
		FINISH,
		DECK
	}

	//--ゲームの状態
	public enum CHK_STATUS {
		NOT_WIN_YET = 0,
		WIN = 2
	}

	//--カードの選択表示
	public static class SELECT_STATUS {
		public const int NORMAL = 0;
		public const int FRAME_CARDS = 1;
		public const int SELF_SIDE = 2;
	}

	//--表示順
	public static class SORTING {
		public const int MOVECARD = 1200;
	}

	//--カードの移動フレーム数
	public static class MOVESPEED {
		public const int NONE = 0;
		public const int NORMAL = 5;
		public const int SLOW = 10;
	}

	//--ボタン情報（children があればポップアップメニュー）
	public class ButtonInfo {
		public string text;
		public string sprite_name;
		public int kind;
		public List<ButtonInfo> children;

		public ButtonInfo(string text, string sprite_name, int kind, List<ButtonInfo> children){
			this.text = text;
			this.sprite_name = sprite_name;
			this.kind = kind;
			this.children = children;
		}
	}

	// 広告バナーの帯の高さ（場の下端から）
	const int HEIGHT_AD_BANNER = 100;
	/// <summary>
	/// A press that starts below this field-coordinate height is masked; the value is 100 while a
	/// banner is set and 0 otherwise.
	/// </summary>
	int marginBottom;
	bool isMaskedTouch;		// 広告の帯で押し始めたタッチ（離すまで無視）

	// 時間計測
	float playTime;
	bool isPlayTime;

	// 背景の城
	GameObject objBgCastle;

	// スプライトの読み込み済みリスト
	static Dictionary<string, Sprite[]> cacheSprites = new Dictionary<string, Sprite[]>();

	// ワーク（他のStartから先に呼ばれても良いように、使う時に探す）
	WorkMB workMB;
	/// <summary>
	/// The WorkMB is cached after the first lookup, and Unity's null check makes a destroyed one
	/// trigger a new Find. If no active object named Work exists, GetComponent is called on null
	/// and throws.
	/// </summary>
	WorkMB gw {
		get {
			if(workMB == null){
				workMB = GameObject.Find("Work").GetComponent<WorkMB>();
			}
			return workMB;
		}
	}

	// Update is called once per frame
	void Update () {
		updateTouch();
	}

	//====== タッチ ======
	void updateTouch(){
		// This is cleared every frame, so trgTouch is true only on the first frame of an unmasked
		// press.
		trgTouch = false;
		if(!Input.GetMouseButton(0)){
			isTouch = 0;
			isMaskedTouch = false;
			return;
		}

		// 画面の座標 → 場の座標
		CameraMB cam = GameObject.Find("Main Camera").GetComponent<CameraMB>();
		Vector3 pos = Input.mousePosition;
		// Worked example: a dispOffset of (20,0) and a dispScale of (0.5,0.5) turn screen (180,40)
		// into field (0,80). FloorToInt rounds fractions down, also below zero.
		int x = Mathf.FloorToInt((pos.x - cam.dispOffset.x) / cam.dispScale.x) - 320;
		int y = Mathf.FloorToInt((pos.y - cam.dispOffset.y) / cam.dispScale.y);

		// Only the first frame of a press is judged: with the banner set, a press that starts at y
		// 80 stays masked even if it is dragged above 100.
		if(isTouch == 0 && !isMaskedTouch){
			// 押し始め：広告の帯の中なら、離すまでゲームのタッチにしない
			if(y < marginBottom){
				isMaskedTouch = true;
			}else{
				trgTouch = true;
			}
		}
		if(isMaskedTouch){
			// A masked press leaves isTouch at 0 and the last touch position unchanged until
			// release.
			return;
		}
		isTouch = IS_TOUCH_DOWN;
		touchNowX = x;
		touchNowY = y;
	}

	// 広告バナーの帯を設定（1:バナー表示中、0:なし）
	public void setMaskMargin(int kind){
		if(kind == 1){
			marginBottom = HEIGHT_AD_BANNER;
		}else{
			marginBottom = 0;
		}
	}

	//====== 乱数 ======
	// 0～n-1
	public static int getRandom(int n){
		// Unity's integer Range excludes the upper bound, so n = 1 always gives 0.
		return UnityEngine.Random.Range(0, n);
	}

	// 乱数系列の初期化（負の値なら新しい種を作る）
	public void initRandomSeed(int seed){
		if(seed < 0){
			seed = UnityEngine.Random.Range(0, int.MaxValue);
		}
		// The seed is recorded before InitState, so passing the stored value back later restarts
		// the same random sequence.
		gw.randomSeed = seed;
		UnityEngine.Random.InitState(seed);
	}

	// 配列の先頭n個をシャッフル
	public static void shuffleInt(int[] list, int n){
		// This is a Fisher–Yates shuffle from the end: for n = 3, index 2 swaps with a random
		// index 0..2, then index 1 with 0..1. Entries from n on are untouched, and an n below 2
		// changes nothing.
		for(int i=n-1;i>0;i--){
			int k = getRandom(i+1);
			int tmp = list[k];
			list[k] = list[i];
			list[i] = tmp;
		}
	}

	// [n,2] の配列を [,1] の大きい順に並べる（left～right）
	public static void qsortRev(int[,] list, int left, int right){
		if(left >= right){
			return;
		}
		int pivot = list[(left+right)/2, 1];
		int i = left;
		int j = right;
		while(i <= j){
			while(list[i, 1] > pivot){
				i++;
			}
			while(list[j, 1] < pivot){
				j--;
			}
			if(i <= j){
				for(int c=0;c<2;c++){
					int tmp = list[i, c];
					list[i, c] = list[j, c];
					list[j, c] = tmp;
				}
				i++;
				j--;
			}
		}
		qsortRev(list, left, j);
		qsortRev(list, i, right);
	}

	//====== 補間（Penner：t 経過, b 開始値, c 変化量, d 全体） ======
	public static float easeInOutCubic(float t, float b, float c, float d){
		// d must be nonzero: t = 0 gives b, t = d/2 gives b + c/2, and t = d gives b + c.
		t /= d/2;
		if(t < 1){
			return c/2*t*t*t + b;
		}
		t -= 2;
		return c/2*(t*t*t + 2) + b;
	}

	public static float easeOutCubic(float t, float b, float c, float d){
		t = t/d - 1;
		return c*(t*t*t + 1) + b;
	}

	public static float linearTween(float t, float b, float c, float d){
		return c*t/d + b;
	}

	// 点を通る滑らかな曲線（Catmull-Rom、1区間n分割、始点と終点はそのまま）
	public static Vector3[] getSplineStream(Vector2[] points, int n){
		int num = points.Length;
		if(num < 2 || n < 1){
			Vector3[] copy = new Vector3[num];
			for(int i=0;i<num;i++){
				copy[i] = new Vector3(points[i].x, points[i].y, 0);
			}
			return copy;
		}
		Vector3[] ret = new Vector3[(num-1)*n + 1];
		int k = 0;
		for(int i=0;i<num-1;i++){
			Vector2 p0 = points[(i > 0) ? i-1 : 0];
			Vector2 p1 = points[i];
			Vector2 p2 = points[i+1];
			Vector2 p3 = points[(i+2 < num) ? i+2 : num-1];
			for(int j=0;j<n;j++){
				float t = (float)j/n;
				ret[k] = new Vector3(catmullRom(p0.x, p1.x, p2.x, p3.x, t), catmullRom(p0.y, p1.y, p2.y, p3.y, t), 0);
				k++;
			}
		}
		ret[k] = new Vector3(points[num-1].x, points[num-1].y, 0);
		return ret;
	}

	static float catmullRom(float p0, float p1, float p2, float p3, float t){
		// This gives p1 at t = 0 and p2 at t = 1; getSplineStream only passes t below 1.
		return 0.5f*(2*p1 + (p2-p0)*t + (2*p0 - 5*p1 + 4*p2 - p3)*t*t + (3*p1 - p0 - 3*p2 + p3)*t*t*t);
	}

	//====== スプライト ======
	// file の中の name のスプライト（無ければ null）
	public static Sprite GetSprite(string file, string name){
		// The cache key is lower-cased, so file names that differ only in case share one entry,
		// while the name match below is exact. A file that yields no sprites is cached too, and
		// every later lookup in it returns null.
		string key = file.ToLower();
		if(!cacheSprites.ContainsKey(key)){
			cacheSprites[key] = Resources.LoadAll<Sprite>(file);
		}
		foreach(Sprite sp in cacheSprites[key]){
			if(sp.name == name){
				return sp;
			}
		}
		return null;
	}

	//====== 時間計測（秒） ======
	public void startPlayTime(){
		playTime = 0;
		isPlayTime = true;
	}

	// 毎フレーム呼ぶ（isPause:true ならこのフレームは数えない）
	public void updatePlayTime(bool isPause){
		// Time counts only between startPlayTime and stopPlayTime, and getPlayTime keeps the last
		// total after stopping until the next start.
		if(isPlayTime && !isPause){
			playTime += Time.deltaTime;
		}
	}

	public float stopPlayTime(){
		isPlayTime = false;
		return playTime;
	}

	public float getPlayTime(){
		return playTime;
	}

	//====== 実績 ======
	// ゲームモードの実績ワークを作り、記録からフラグを読む
	public void initAchievementWork(GameFieldMB gf){
		// There is one work for each achievement listed for the current game mode, each starting
		// at flag 0 before the saved record sets the flags.
		WorkMB.AchieveListOne[] list = gw.achieveListGames[gw.gameMode];
		gf.achievementWork = new WorkMB.AchievementWork[list.Length];
		for(int i=0;i<list.Length;i++){
			gf.achievementWork[i] = new WorkMB.AchievementWork(list[i].index, list[i].option, 0);
		}
		gf.initFlagAchievementWork(gw.recordsGame[(int)gw.gameMode], gf.achievementWork);
	}

	// 新しく達成した実績の番号（無ければ -1）：フラグを立て、解禁し、記録して保存する
	public int checkAndSetAchievement(GameFieldMB gf){
		int index = gw.checkAchievementWork(gf.achievementWork, gw.recordsGame[(int)gw.gameMode], gf);
		if(index < 0){
			return -1;
		}
		WorkMB.AchievementWork work = gf.achievementWork[index];
		work.flag = 1;
		if(work.option >= 100){
			// option-100 のゲームを解禁
			gw.unlock[((WorkMB.GAME_MODE)(work.option - 100)).ToString()] = 1;
		}
		// The records are rebuilt and written to file before the index is returned.
		gw.setValueRecordsUnlock();
		gw.setValueRecordsGame((int)gw.gameMode, gf);
		saveGameStatus();
		return index;
	}

	// 達成した実績（と解禁したゲーム）を拡大表示
	public void setDispAchievement2(GameObject canvas, GameFieldMB gf, int index){
		WorkMB.AchievementWork work = gf.achievementWork[index];

		string msg = gw.getTextWith("txt_msg_yougotachieve", gw.getText(gw.achievementInfo[work.index].text));
		if(work.option >= 100){
			msg += "\n";
			msg += gw.getTextWith("txt_msg_gameisunlocked", gw.getText(gw.gameName[(WorkMB.GAME_MODE)(work.option - 100)]));
		}

		// The panel is placed at field height 480 and then parented to the canvas. Its text comes
		// from a child named TextMessage, and a prefab without that child throws.
		GameObject prefab = (GameObject)Resources.Load("Game/PanelGetItem");
		GameObject obj = Instantiate(prefab, new Vector3(0, 480, 0), Quaternion.identity) as GameObject;
		obj.transform.SetParent(canvas.transform);

		obj.GetComponent<PanelAchievementMB>().setSimpleZoomUp();
		((RectTransform)obj.transform).sizeDelta = new Vector2(580, 200-10);

		Text txt = obj.transform.FindChild("TextMessage").GetComponent<Text>();
		txt.text = msg;
	}

	//====== セーブ ======
	// 記録をセーブデータにまとめてファイルに書く（WorkMB.Start が読む形）
	public void saveGameStatus(){
		// Each record is first serialized to a JSON string and then the whole dictionary is
		// serialized again. The file is therefore JSON whose values are JSON strings, keyed
		// progress, unlock, item and each GAME_MODE name.
		gw.saveData["progress"] = MiniJSON.Json.Serialize(gw.recordsProgress);
		gw.saveData["unlock"] = MiniJSON.Json.Serialize(gw.recordsUnlock);
		gw.saveData["item"] = MiniJSON.Json.Serialize(gw.recordsItem);
		foreach(WorkMB.GAME_MODE mode in System.Enum.GetValues(typeof(WorkMB.GAME_MODE))){
			gw.saveData[mode.ToString()] = MiniJSON.Json.Serialize(gw.recordsGame[(int)mode]);
		}

		string serializedData = MiniJSON.Json.Serialize(gw.saveData);
		File.WriteAllText(gw.pathSaveDir + "/SaveData.txt", serializedData);
	}

	// 同じデータをオンライン（NCMB）に保存
	public void saveDataToNCMB(){
		// This sends saveData as saveGameStatus last filled it, plus userID.
		NCMB.NCMBObject obj = new NCMB.NCMBObject("SaveData");
		obj["userID"] = gw.userID;
		foreach(KeyValuePair<string, string> elem in gw.saveData){
			obj[elem.Key] = elem.Value;
		}
		obj.SaveAsync();
	}

	//====== フッターメニュー ======
	// 一手戻る、メニュー（やり直し）、アイテム
	public GameObject setMenuFooterCommon(Transform parent, Color colBase, Color colButton){
		return setMenuFooter(parent, colBase, colButton, true);
	}

	// ポーカー用（勝てる配りは無し）
	public GameObject setMenuFooterPoker(Transform parent, Color colBase, Color colButton){
		return setMenuFooter(parent, colBase, colButton, false);
	}

	/// <summary>
	/// The footer gets three buttons in this order: undo, the Menu popup and the Item popup. A
	/// false isWinDeal drops the same-deal retry and the winning-deal item.
	/// </summary>
	GameObject setMenuFooter(Transform parent, Color colBase, Color colButton, bool isWinDeal){
		GameObject prefab = (GameObject)Resources.Load("Game/PanelMenuFooter");
		GameObject go = Instantiate(prefab, new Vector3(0, 50, 0), Quaternion.identity) as GameObject;	// 場の一番下
		go.transform.SetParent(parent);

		PanelMenuFooterMB footer = go.GetComponent<PanelMenuFooterMB>();
		footer.setColor(colBase, colButton);

		// 一手戻る
		footer.addButtons(new ButtonInfo(gw.getText("txt_menu_undo"), null, VAL_BTN_YMOVER_UNDO, null));

		// メニュー
		List<ButtonInfo> menu = new List<ButtonInfo>();
		menu.Add(new ButtonInfo(gw.getText("txt_menu_restartgame"), null, VAL_BTN_GAME_RETRY, null));
		if(isWinDeal){	// ポーカーは毎回配り直すので同じ配りも無し
			menu.Add(new ButtonInfo(gw.getText("txt_menu_retrygame"), null, VAL_BTN_GAME_AGAIN, null));
		}
		menu.Add(new ButtonInfo(gw.getText("txt_msg_back2gamemode"), null, VAL_BTN_GAME_MODE, null));
		footer.addButtons(new ButtonInfo(gw.getText("txt_menu_menu"), null, (int)WorkMB.MENU_KIND.POPUP, menu));

		// アイテム（所持数つき）
		List<ButtonInfo> items = new List<ButtonInfo>();
		items.Add(new ButtonInfo(getTextItem("txt_item_undo", "undo"), null, VAL_BTN_ITEM_UNDOSET, null));
		items.Add(new ButtonInfo(getTextItem("txt_item_skeleton", "skeleton"), null, VAL_BTN_ITEM_SKELETONSET, null));
		if(isWinDeal){
			items.Add(new ButtonInfo(getTextItem("txt_item_windeal", "windeal"), null, VAL_BTN_ITEM_WINDEALSET, null));
		}
		footer.addButtons(new ButtonInfo(gw.getText("txt_menu_item"), null, (int)WorkMB.MENU_KIND.POPUP, items));

		return go;
	}

	string getTextItem(string keyText, string keyItem){
		return gw.getText(keyText) + " " + gw.getTextWith("txt_menu_itemcount", gw.item[keyItem].ToString());
	}

	//====== ポーズ画面（GUI.ModalWindow の中身） ======
	// はい：やめる（タイトルならアプリ終了、ゲームならギブアップ）、いいえ：戻る
	public void ModalWindowCallback(int windowID){
		string msg;
		if(GameObject.Find("GameField") != null){
			msg = gw.getText("txt_msg_giveupgame");
		}else{
			msg = gw.getText("txt_msg_quitapp");
		}
		GUI.Label(new Rect(20, 20, 360, 90), msg);

		if(GUI.Button(new Rect(30, 120, 160, 60), gw.getText("txt_menu_yes"))){
			gw.isQuitGame = true;
			gw.isPauseGame = false;
		}
		if(GUI.Button(new Rect(210, 120, 160, 60), gw.getText("txt_menu_no"))){
			gw.isPauseGame = false;
		}
	}

	//====== 背景 ======
	// エリアの城の画像を高さyに表示（前のものは消す）
	public void dispBgCastle(int area, int y){
		// Destroy is deferred to the end of the frame, so the old castle and the new one coexist
		// until then.
		if(objBgCastle != null){
			Destroy(objBgCastle);
		}
		objBgCastle = new GameObject("BgCastle");
		objBgCastle.transform.position = new Vector3(0, y, 0);
		objBgCastle.transform.SetParent(transform);
		SpriteRenderer sr = objBgCastle.AddComponent<SpriteRenderer>();
		// Area 3 uses the sprite bgCastle_3, and a missing name gives a null sprite.
		sr.sprite = GetSprite("Game/bgCastle", "bgCastle_" + area);
		sr.sortingOrder = -10;		// カードより奥
	}

	//====== ダメージの数字（飛び跳ねて消える） ======
	public static void makeDisappearNumbers(Vector3 pos, int value){
		GameObject prefab = (GameObject)Resources.Load("Numbers");
		GameObject go = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		NumbersMB num = go.GetComponent<NumbersMB>();
		num.setValue(value);
		num.setEffectDisappear(new Vector3(0, 6, 0), new Vector3(0, -0.25f, 0));
	}
}
