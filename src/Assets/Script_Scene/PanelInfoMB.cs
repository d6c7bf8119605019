/*
 * Shows a message panel that removes itself after a timed animation. A caller sets text, colour
 * and size, then picks one animation. setSimpleDisappear waits, setSimpleZoomUp grows and holds,
 * and setFromUpToUp or setFromLowToLow slide in, hold and slide back out. Update dispatches on
 * mode and freezes every timer while gw.isPauseGame is set. If no animation is picked, mode 0 with
 * timeRest 0 destroys the panel on its first unpaused frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelInfoMB : MonoBehaviour
{
	WorkMB gw; // ワークデータ　アタッチしているオブジェクトから参照しやすいのでインスペクタで設定しない
	int mode; // 消失:0, ズームアップ:1, 上から:2, 下から:3

	Vector3 pos0, pos1; // 移動モード用
	/// <summary>
	/// status is the phase within the chosen animation; timeRest counts the frames left in that
	/// phase.
	/// </summary>
	int frameTime, timeRest, status; // カットインアウトの基礎データ
	
	void Awake()
	{
		pos0 = Vector3.zero;
		pos1 = Vector3.zero;
	}

	// Use this for initialization
	void Start()
	{
		// Update reads gw, so Start must find the "Work" object first.
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(gw.isPauseGame) return;

		switch(mode) {
		case 0: // 消失
			transCutinDisappear();
			break;
		case 1: // ズームアップ＋消失
			transCutinZoomUp();
			break;
		case 2: // カットイン＋消失
		case 3: // カットイン＋消失
			transCutinFromUpToUp();
			break;
		} 
	}

	// メッセージのテキストを設定する
	public void setTextInfo(string text) {
		// 表示テキストの設定
		var objText = transform.FindChild("TextInfo").gameObject.GetComponent<Text>();
		objText.text = text;
	}

	// 色を設定する
	public void setPanelColor(Color col0) {
		gameObject.GetComponent<Image>().color = col0;
	}
	
	// サイズを設定する
	public void setPanelSize(float width, float height) {
		// Assumes the panel's transform is a RectTransform; width and height replace sizeDelta.
		RectTransform rt = transform as RectTransform;
		Vector2 v = rt.sizeDelta;
		v.x = width; v.y = height;
		rt.sizeDelta = v;
	}

	// シンプルの消失モード
	public void setSimpleDisappear(int time) {
		mode = 0;
		// time is in frames; 1 or less destroys the panel on the next unpaused Update.
		timeRest = time;
		status = 0;
	}
	void transCutinDisappear() {
		if(--timeRest <= 0) {
			// 消失
			Destroy(gameObject);
		}
	}

	// シンプルの拡大モード
	public void setSimpleZoomUp() {
		mode = 1;
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		frameTime = 45;
		timeRest = frameTime;
		status = 0;
	}
	/// <summary>
	/// Skips ahead on request, only in zoom mode. During the zoom it jumps to full size and holds
	/// 30 frames; during the hold it destroys the panel on the next update.
	/// </summary>
	public void shortcutSimpleZoomUp() {
		if(mode != 1) return;
		transform.localScale = new Vector3(1, 1, 1);
		if(status == 0) {
			timeRest = 30;
			status = 1;
		} else {
			timeRest = 1;
		}
	}
	/// <summary>
	/// The zoom uses 45 frames from scale 0.5 to 1, then a 60-frame hold, then destruction.
	/// </summary>
	void transCutinZoomUp() {
		switch(status) {
		case 0: // カットイン
			if(--timeRest <= 0) {
				transform.localScale = new Vector3(1, 1, 1);
				timeRest = 60;
				status = 1;
			} else {
				float size = ManagerMB.easeInOutCubic((float)(frameTime-timeRest)/frameTime, 0.5f, 0.5f, 1f);
				transform.localScale = new Vector3(size, size, 1);
			}
			break;
		case 1: // 停止
			timeRest--;
			if(timeRest > 0) break;
			// 消失
			Destroy(gameObject);
			break;
		default:
			break;
		}
	}

	// カットインフロムザトゥザモード
	public void setFromUpToUp() {
		mode = 2;
		// Uses world position, unlike the local positions used by the other panels.
		transform.position = new Vector3(0, 1040, 0);
		pos0 = transform.position;
		pos1 = new Vector3(0, 512, 0);
		frameTime = 45;
		timeRest = frameTime;
		status = 0;
	}
	public void setFromLowToLow() {
		mode = 3;
		transform.position = new Vector3(0, -80, 0);
		pos0 = transform.position;
		pos1 = new Vector3(0, 448, 0);
		frameTime = 45;
		timeRest = frameTime;
		status = 0;
	}
	/// <summary>
	/// Both slide modes share three phases: a 45-frame eased slide to pos1, a 60-frame hold, then a
	/// 30-frame linear move back. Mode 2 returns toward y 1040 and mode 3 toward y -80, then the
	/// panel is destroyed.
	/// </summary>
	void transCutinFromUpToUp() {
		switch(status) {
		case 0: // カットイン
			if(--timeRest <= 0) {
				timeRest = 60;
				status = 1;
			} else {
				float y = ManagerMB.easeOutCubic((float)(frameTime-timeRest)/frameTime, pos0.y, (pos1.y-pos0.y), 1f);
				transform.position = new Vector3(pos0.x, y, 1);
			}
			break;
		case 1: // 停止
			timeRest--;
			if(timeRest > 0) break;
			// 次の行き先を用意
			if (mode == 2) {
				// The exit starts from wherever the slide-in stopped.
				pos0 = transform.position;
				pos1 = new Vector3(0, 1040, 0);
			} else {
				pos0 = transform.position;
				pos1 = new Vector3(0, -80, 0);
			}
			frameTime = 30;
			timeRest = frameTime;
			status = 2;
			break;
		case 2:
			// 来た方向へ移動して画面外へ
			timeRest--;
			if(timeRest <= 0) {
				// 消失
				Destroy(gameObject);
				return;
			} else {
				float y = ManagerMB.linearTween((float)(frameTime-timeRest)/frameTime, pos0.y, (pos1.y-pos0.y), 1f);
				transform.position = new Vector3(pos0.x, y, 1);
			}
			break;
		default:
			break;
		}
	}
}
