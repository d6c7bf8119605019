/*
 * Builds the game-mode selection screen. Start collects one ButtonInfo per game, adding submenu
 * entries for Klondike and Spider variants only when gw.unlock marks them. Poker is added only
 * when mode is 1 or Poker is unlocked. Start then creates a ButtonPopup for each entry at a fixed
 * position from posBtnMdl. Choosing a mode reaches the rest of the game through gw.retValueButton,
 * which Start resets. The achievement button hides the ad object if present and loads the
 * "Achievement" scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class PanelGameModeMB : MonoBehaviour
{
	WorkMB gw; // ワークデータ　アタッチしているオブジェクトから参照しやすいのでインスペクタで設定しない
	/// <summary>
	/// button and list are filled in step by addButtons; list holds each entry's children, which
	/// may be null.
	/// </summary>
	List<ManagerMB.ButtonInfo> button;
	List<List<ManagerMB.ButtonInfo>> list;
	/// <summary>
	/// Read in Start, so it must be set in the inspector or before Start runs.
	/// </summary>
	public int mode; // プレイモード(0:安全モード)
	
	void Awake()
	{
		// The lists and gw are set up in Awake, so addButtons works before Start.
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		button = new List<ManagerMB.ButtonInfo>();
		list = new List<List<ManagerMB.ButtonInfo>>();
	}
	
	public void addButtons(ManagerMB.ButtonInfo bdata) {
		button.Add(bdata);
		list.Add(bdata.children);
	}
	
	// Use this for initialization
	void Start()
	{
		transform.localPosition = new Vector3(0, 0, 0);
		
		ManagerMB.ButtonInfo myitem;
		List<ManagerMB.ButtonInfo> sublist;
		
		myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bPyramid2"), (int)WorkMB.GAME_MODE.PYRAMID, null);
		addButtons(myitem);
		// unlock is keyed by the mode enum's name; a value of 1 means unlocked.
		if(gw.unlock[WorkMB.GAME_MODE.KLONDIKE2.ToString()] == 1) {
			sublist = new List<ManagerMB.ButtonInfo>();
			sublist.Add(new ManagerMB.ButtonInfo(gw.getText("txt_menu_klondike1"), null, (int)WorkMB.GAME_MODE.KLONDIKE, null));
			sublist.Add(new ManagerMB.ButtonInfo(gw.getText("txt_menu_klondike2"), null, (int)WorkMB.GAME_MODE.KLONDIKE2, null));
			// 解禁されているとき
			myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bKlondike2"), (int)WorkMB.GAME_MODE.KLONDIKE, sublist);
		} else {
			// ロックされているとき
			myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bKlondike2"), (int)WorkMB.GAME_MODE.KLONDIKE, null);
		}
		addButtons(myitem);
		if(gw.unlock[WorkMB.GAME_MODE.SPIDER2.ToString()] == 1) {
			sublist = new List<ManagerMB.ButtonInfo>();
			sublist.Add(new ManagerMB.ButtonInfo(gw.getText("txt_menu_spider1"), null, (int)WorkMB.GAME_MODE.SPIDER1, null));
			sublist.Add(new ManagerMB.ButtonInfo(gw.getText("txt_menu_spider2"), null, (int)WorkMB.GAME_MODE.SPIDER2, null));
			// 解禁されているとき
			if(gw.unlock[WorkMB.GAME_MODE.SPIDER4.ToString()] == 1) {
				sublist.Add(new ManagerMB.ButtonInfo(gw.getText("txt_menu_spider4"), null, (int)WorkMB.GAME_MODE.SPIDER4, null));
			}
			// The parent button carries the first variant's mode value.
			myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bSpider2"), (int)WorkMB.GAME_MODE.SPIDER1, sublist);
		} else {
			// ロックされているとき
			myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bSpider2"), (int)WorkMB.GAME_MODE.SPIDER1, null);
		}
		addButtons(myitem);
		if(mode == 1 || gw.unlock[WorkMB.GAME_MODE.POKER.ToString()] == 1) {
			// 非安全モードかポーカー解禁されている
			myitem = new ManagerMB.ButtonInfo(string.Empty, gw.getImageName("bPoker2"), (int)WorkMB.GAME_MODE.POKER, null);
			addButtons(myitem);
		}
		
		// Indexed by the entry's position in button. Poker is always added last, so leaving it out
		// only leaves index 3 unused.
		Vector3[] posBtnMdl = new Vector3[]{
			new Vector3(-170,320,0), // ピラミッド
			new Vector3(  0,200,0), // クロンダイク
			new Vector3(170,320,0), // スパイダー
			new Vector3( -7,440,0), // ポーカー
			}; // モードボタンの位置
		
		// Clears any earlier choice so that only a click made on this screen is seen.
		gw.retValueButton = -1;
		
		// 縦ボタン
		GameObject goButtonPopup;
		goButtonPopup = Resources.Load("Button/ButtonPopup") as GameObject;
		Vector3 pos = new Vector3(-240, 0, 0);
		int cnt = 0;
		foreach(ManagerMB.ButtonInfo bdata in button) {
			GameObject go;
			go = Instantiate(goButtonPopup, Vector3.zero, transform.rotation) as GameObject;
			go.transform.SetParent(transform);
			ButtonPopupMB bcon = go.GetComponent<ButtonPopupMB>();
			// Entries with children become popup menus and the others plain buttons; cnt is passed
			// as each button's index.
			if(bdata.children != null) {
				bcon.setButtonPopupMenu(cnt, bdata, bdata.children);
			} else {
				bcon.setButtonNormal(cnt, bdata);
			}
			bcon.setColor(new Color(1f, 0.75f, 0.75f, 1f));
			go.transform.localPosition = posBtnMdl[cnt];
			cnt++;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// 実績へボタン
	public void onClickButtonAchievement() {
		// AdMobの管理をクラスから探す
		GameObject ob = GameObject.Find("AdMobManager");
		// When no AdMobManager object exists, the scene still loads.
		if(ob != null) {
			ob.GetComponent<AdMobManager>().hide();
		}
		Application.LoadLevel("Achievement");
	}
}
