//
// 数字を表示
using UnityEngine;
using System;

/// <summary>
/// Draws a number as a row of digit sprites taken from WorkMB. Setters only mark a change, and the
/// sprites are rebuilt in the next unpaused Update.
/// </summary>
public class NumbersMB : MonoBehaviour {

	// 表示するアイテムの数字
	int number;
	int digits = 1; // 数字の位の数
	int size = 32; // 数字の文字サイズ
	/// <summary>
	/// Horizontal step between digits: 50 for size 64, otherwise 24.
	/// </summary>
	float numberW = 24f;
	int sortingOrder = 999;
	bool isChanged;
	// エフェクトモードで使うもの
	Vector3 v, av; // 飛び跳ねて消えるモードで使用
	Color color; // 色
	/// <summary>
	/// With frameNow and frameEnd both 0, the effect lasts one period of frameTime frames and then
	/// destroys the object.
	/// </summary>
	int frameNow, frameEnd, frameTime, timeRest; // カットインアウトの基礎データ
	bool isEffect; // 表示モードだけかエフェクトモードか
	int mode; // 通常（初期状態）:0, エフェクトモード:1
	WorkMB gw; // ワークデータ　アタッチしているオブジェクトから参照しやすいのでインスペクタで設定しない

	// 数値の変更
	public void setValue(int value) {
		if(value != number) {
			number = value;
			// The digit count is the length of the decimal text, so 120 gives 3.
			digits = number.ToString().Length; // 数字の位の数
			isChanged = true;
		}
	}
	// サイズの変更
	public void setSizeMode(int size, int mode) {
		if(size != this.size || mode != this.mode) {
			this.size = size;
			// Only size 64 gets the wide spacing and the 64 sprites. Any other size uses 24 and
			// the 32 sprites.
			if(this.size == 64) {
				numberW = 50f;
			} else {
				numberW = 24f;
			}
			this.mode = mode;

			isChanged = true;
		}
	}
	// 色
	public void setColor(float R, float G, float B) {
		if(color.r != R || color.g != G || color.b != B) {
			color = new Color(R, G, B, 1);
			isChanged = true;
		}
	}
	// レンダラーの奥行
	public void setSortingOrder(int order) {
		sortingOrder = order;
		isChanged = true;
	}
	// エフェクトで速度を設定：飛び跳ねて消える
	public void setEffectDisappear(Vector3 v0, Vector3 av0) {
		v = v0;
		av = av0;
		frameNow = 0;
		frameEnd = 0;
		frameTime = 60;
		timeRest = frameTime;
		isEffect = true;
		setSizeMode(32, 1);
	}

	// 数字表示用のアイテムをサイズと設定位置に合わせて配置する
	void setInstanceNumber() {
		UnityEngine.Object item = Resources.Load("Number");
		int numberTmp = number;
		Vector3 position = transform.position;
		// Negative values are drawn with zero digits.
		if(numberTmp < 0) numberTmp = 0;
		for(int i=0; i<digits; i++) {
			int a = numberTmp % 10;
			GameObject go;
			go = Instantiate(item, position, Quaternion.identity) as GameObject;
			go.transform.parent = transform;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			if(size == 64) {
				sr.sprite = gw.spNum64[a];
			} else {
				sr.sprite = gw.spNum32[a];
			}
			sr.sortingOrder = sortingOrder;
			sr.color = color;
			numberTmp /= 10;
			position.x = position.x-numberW;
		}
	}
	
	// 数字表示用のアイテムをクリアしてサイズと設定位置に合わせて配置する
	void replaceInstanceNumber() {
		// クリア
		foreach(Transform child in transform) {
			GameObject.Destroy(child.gameObject);
		}
		// 配置
		setInstanceNumber();	
	}

	void Awake()
	{
		v = Vector3.zero;
		av = Vector3.zero;
		color = new Color(1, 1, 1, 1);
	}

	// Use this for initialization
	void Start()
	{
		// gw must be found before the first build, because the digit sprites come from it.
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		setInstanceNumber();
	}
	
	// Update is called once per frame
	void Update() {

		if (gw.isPauseGame) return;

		// 数値が変更されているときは作り直し
		if(isChanged) {
			replaceInstanceNumber();
			isChanged = false;
		}
		// エフェクトモードのとき
		if(isEffect) {
			Vector3 p = transform.position;
			v += av;
			p += v;
			transform.position = p;
			timeRest--;
			if(timeRest <= 0) {
				frameNow++;
				if(frameNow > frameEnd) {
					Destroy(gameObject);
					return;
				}
				timeRest = frameTime;
			}
			// alpha is twice the remaining fraction, capped at 1. The digits stay opaque for the
			// first half, then fade: 15 of 60 frames left gives 0.5.
			float alpha = 2*((float)timeRest/frameTime);
			if(alpha > 1) alpha = 1;
			foreach(Transform child in transform) {
				SpriteRenderer sr = child.gameObject.GetComponent<SpriteRenderer>();
				sr.color = new Color(color.r, color.g, color.b, alpha);
			}
		}
	}
}
