/*
 * Shows the game-clear result panel. On Start it fills its labels from WorkMB texts and the
 * GameFieldMB info counts and hides all three buttons. It then slides the panel down from y 1040
 * to 512 over 45 frames in Update. Poker shows only the win count and blanks the play and streak
 * rows. Buttons appear only when a caller invokes one of the setVisiblu methods. Their click
 * handlers just write a value into the shared WorkMB retValueButton for whatever reads it.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelGameClearMB : MonoBehaviour
{
	WorkMB gw; // ワークデータ　アタッチしているオブジェクトから参照しやすいのでインスペクタで設定しない
	GameFieldMB gf;
	/// <summary>
	/// status 0 is the slide-in and status 1 the hold; timeRest counts frames down within each.
	/// </summary>
	int frameTime, timeRest, status; // カットインアウトの基礎データ
	int mode; // 基本モード：0のみ

	Vector3 pos0, pos1; // 基本モード用の位置変化用

	// Use this for initialization
	void Start()
	{
		// Both lookups are by object name, so objects named "Work" and "GameField" must exist when
		// this panel starts.
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		gf = GameObject.Find("GameField").GetComponent<GameFieldMB>();
		
		// タイトルテキストを再設定（連続する場合にはゲームオーバー、ゲームクリアで表示が違うものを使うため）
		var text = transform.FindChild("TextTop").gameObject.GetComponent<Text>();
		text.text = gw.getText("txt_msg_gameclear");
		if(gw.gameMode != WorkMB.GAME_MODE.POKER) {
			// 全体の連プレ数を表示
			text = transform.FindChild("TextCntPlay").gameObject.GetComponent<Text>();
			text.text = gw.getText("txt_msg_gameplaycount");
			text = transform.FindChild("ValueCntPlay").gameObject.GetComponent<Text>();
			// The counts come from the GameFieldMB info entries "cntPlay", "cntWin" and
			// "winStreak", formatted through the "txt_msg_times" text.
			text.text = gw.getTextWith("txt_msg_times", gf.info["cntPlay"].ToString());
			// 今回プレイしたゲームの種類のプレイ数とクリア数を表示
			text = transform.FindChild("TextCntWin").gameObject.GetComponent<Text>();
			text.text = gw.getText("txt_msg_gamewincount");
			text = transform.FindChild("ValueCntWin").gameObject.GetComponent<Text>();
			text.text = gw.getTextWith("txt_msg_times", gf.info["cntWin"].ToString());
			// 今回プレイしたゲームの開始から負けない連勝数を表示
			text = transform.FindChild("TextCntWinStreak").gameObject.GetComponent<Text>();
			text.text = gw.getText("txt_msg_winstreak");
			text = transform.FindChild("ValueCntWinStreak").gameObject.GetComponent<Text>();
			text.text = gw.getTextWith("txt_msg_times", gf.info["winStreak"].ToString());
		} else {
			// ポーカーの場合
			text = transform.FindChild("TextCntPlay").gameObject.GetComponent<Text>();
			// The Poker rows are emptied rather than deactivated, so the other labels keep their
			// places.
			text.text = string.Empty;
			text = transform.FindChild("ValueCntPlay").gameObject.GetComponent<Text>();
			text.text = string.Empty;
			// 今回プレイしたゲームのクリア数を表示
			text = transform.FindChild("TextCntWin").gameObject.GetComponent<Text>();
			text.text = gw.getText("txt_msg_gamewincount");
			text = transform.FindChild("ValueCntWin").gameObject.GetComponent<Text>();
			text.text = gw.getTextWith("txt_msg_times", gf.info["cntWin"].ToString());
			// 連勝数は表示しない
			text = transform.FindChild("TextCntWinStreak").gameObject.GetComponent<Text>();
			text.text = string.Empty;
			text = transform.FindChild("ValueCntWinStreak").gameObject.GetComponent<Text>();
			text.text = string.Empty;
		}

		initCutinUpdown();
		// The panel arrives with no buttons; showing them is left to later calls.
		setInvisibluButton();
	}
	
	// Update is called once per frame
	void Update()
	{
		transCutinUpdown();
	}

	public void onClickButtonReturn() {
		// Click handlers do nothing else; the value written decides what the reader of
		// retValueButton does next.
		gw.retValueButton = ManagerMB.VAL_BTN_GAME_MODE;
	}
	public void onClickButtonRestart() {
		gw.retValueButton = ManagerMB.VAL_BTN_GAME_RETRY;
	}
	/// <summary>
	/// Hides all three buttons, which is the state the panel starts in.
	/// </summary>
	public void setInvisibluButton() {
		// ボタン類を非表示にする
		transform.FindChild("ButtonReturn").gameObject.SetActive(false);
		transform.FindChild("ButtonRestart").gameObject.SetActive(false);
		transform.FindChild("ButtonNext").gameObject.SetActive(false);
		
	}
	/// <summary>
	/// Shows Return and Restart, hides Next, and sets the two button labels from WorkMB texts.
	/// </summary>
	public void setVisibluButtonNormal() {
		// 戻るボタンと再開ボタンを表示する
		transform.FindChild("ButtonReturn").gameObject.SetActive(true);
		transform.FindChild("ButtonRestart").gameObject.SetActive(true);
		transform.FindChild("ButtonNext").gameObject.SetActive(false);
		
		// ボタンのテキスト
		var text = transform.FindChild("ButtonReturn/Text").gameObject.GetComponent<Text>();
		text.text = gw.getText("txt_msg_back2gamemode");
		text = transform.FindChild("ButtonRestart/Text").gameObject.GetComponent<Text>();
		text.text = gw.getText("txt_menu_restartgame");
	}

	/// <summary>
	/// Shows only Next and sets its label from WorkMB text.
	/// </summary>
	public void setVisibluButtonOnlyNext() {
		// 次へボタンだけを表示する
		transform.FindChild("ButtonReturn").gameObject.SetActive(false);
		transform.FindChild("ButtonRestart").gameObject.SetActive(false);
		transform.FindChild("ButtonNext").gameObject.SetActive(true);
		
		// ボタンのテキスト
		var text = transform.FindChild("ButtonNext/Text").gameObject.GetComponent<Text>();
		text.text = gw.getText("txt_menu_go2next");
	}
	
	// 上から収まるモード
	void initCutinUpdown() {
		// Starts above at y 1040; pos1 is the resting height of 512.
		transform.localPosition = new Vector3(0, 1040, 0);
		pos0 = transform.localPosition;
		pos1 = new Vector3(0, 512, 0);
		frameTime = 45;
		timeRest = frameTime;
	}
	void transCutinUpdown() {
		switch(status) {
		case 0: // 上から収まる
			// timeRest is decremented before the test, so positions are set for fractions 1/45 to
			// 44/45. The frame that reaches 0 switches to hold without moving, so the last
			// position set is the 44/45 step.
			if(--timeRest <= 0) {
				timeRest = 60;
				status = 1;
			} else {
				// Passed the elapsed fraction, the start y and the distance to travel. The z value
				// is set to 1.
				float y = ManagerMB.easeOutCubic((float)(frameTime-timeRest)/frameTime, pos0.y, (pos1.y-pos0.y), 1f);
				transform.localPosition = new Vector3(pos0.x, y, 1);
			}
			break;
		case 1: // 停止
			// The hold only counts down; nothing changes on screen.
			timeRest--;
			if(timeRest > 0) break;
			break;
		default:
			break;
		}
	}

	// 拡大モード
	void initCutinZoomup() {
		// An alternative entrance that scales from 0.5 to full size over 45 frames at y 480.
		transform.localPosition = new Vector3(0, 480, 0);
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		frameTime = 45;
		timeRest = frameTime;
	}
	void transCutinZoomup() {
		switch(status) {
		case 0: // カットイン
			if(--timeRest <= 0) {
				transform.localScale = new Vector3(1, 1, 1);
				timeRest = 60;
				status = 1;
			} else {
				// The scale starts at 0.5 and gains up to 0.5 more, reaching 1 when the countdown
				// ends.
				float size = ManagerMB.easeInOutCubic((float)(frameTime-timeRest)/frameTime, 0.5f, 0.5f, 1f);
				transform.localScale = new Vector3(size, size, 1);
			}
			break;
		case 1: // 停止
			timeRest--;
			if(timeRest > 0) break;
			break;
		default:
			break;
		}
	}
}
