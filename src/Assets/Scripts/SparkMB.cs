/*
 * Moves a spark sprite in a straight line and fades it out, destroying it after 30 unpaused
 * updates. The spawner calls arrangeParameterSpark to set its direction and starting offset, and
 * Update steps it unless WorkMB reports a pause.
 */
using UnityEngine;

public class SparkMB : MonoBehaviour {
	//シーン上のゲームワークオブジェクト
	private WorkMB gw;
	//自身のスプライトレンダラー
	private SpriteRenderer spRenderer;
	
	//速度
	private Vector3 v;
	//加速度
	private Vector3 av;
	
	//カウント
	private int frameNow;	//現在
	private int frameEnd;	//終了時
	private int frameTime;	//1枚あたりの時間
	private int timeRest;	//残り時間

	//出現が重なることを防ぐため
	private int randNum;
	
	//初期化
	void Awake () {
		// Zeroed here rather than in Start, so Start cannot overwrite a direction set by
		// arrangeParameterSpark.
		v = Vector3.zero;
		av = Vector3.zero;
	}

	void Start () {
		gw = GameObject.Find("Work").GetComponent<WorkMB>();

		spRenderer = GetComponent<SpriteRenderer>();
		frameNow = 0;
		frameEnd = 0;
		frameTime = 30;
		timeRest = frameTime;

		//カウントダウン時に同時に出現しないように乱数を出現
		randNum = Mathf.FloorToInt(Random.value*10.0f);
	}
	
	//火の粉用パラメータ設定
	public void arrangeParameterSpark(float rad, float speed)
	{
		//+-22.5(=rad/4)度の誤差
		float decDeg = (Random.value - 0.5f)*Mathf.PI/4.0f;
		// Adding π reverses the heading, so the spark flies opposite to rad.
		rad = rad +decDeg +Mathf.PI;

		//方向
		v = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0.0f);

		//星座盤回転による火花用
		float mulSpeed = Random.value*speed;
		Vector3 pos = transform.position;;

		//速度
		pos += v*mulSpeed;
		
		transform.position = pos;
	}
	
	void Update () {
		if(!gw.isPauseGame) transSpark();
	}
	
	//移動（火の粉用）
	void transSpark()
	{
		Vector3 pos = transform.position;

		//加速
		v += av;

		//速度
		pos += v;

		transform.position = pos;
		
		//カウント
		timeRest--;
		// With frameEnd 0 and frameTime 30, the first reset takes frameNow to 1 and destroys the
		// spark.
		if(timeRest <= 0)
		{//0になったらカウントリセット
			//次の画像へ
			frameNow ++;
			
			//終了
			if(frameNow > frameEnd)
			{
				Destroy(this.gameObject);
				return;
			}
			
			timeRest = frameTime;
		}
		
		//不透明度設定
		float opacity = (float)timeRest/frameTime;

		//出現が重ならないように
		if(gw.gcount%10 == randNum)
			opacity = 1.0f;

		spRenderer.color = new Color(1.0f, 1.0f, 1.0f, opacity);
	}
}
