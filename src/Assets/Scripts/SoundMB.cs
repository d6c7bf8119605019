/*
 * Keeps one sound player alive across scene loads: the first instance sets a static flag and
 * survives, and later copies destroy themselves. Awake loads one BGM clip and nine SE clips from
 * Resources, and adds one BGM source and three SE sources to the object. playSE cycles through the
 * three SE sources so up to three effects can overlap, and playBGM and stopBGM drive the single
 * BGM source.
 */
using UnityEngine;

public class SoundMB : MonoBehaviour {
	//BGMの種類

	public enum BGM_KIND : int	
	{
		CLEAR =0,
	};

	//SEの種類
	public enum SE_KIND : int	
	{
		/// <summary>
		/// Each value indexes seClip directly, so this order must match the nine slots filled in
		/// Awake.
		/// </summary>
		DECIDE = 0,
		CANCEL,
		CARD_OPEN,
		CARD_OPEN2,
		CARD_MOVE,
		AREA_CLEAR,
		GET_ITEM,
		ACHIEVE,
		DAMAGE,
	};

	// bgmClip:BGMの音源, bgm:BGMの出力オブジェクト
	private AudioClip[] bgmClip;
	private AudioSource bgm;

	// seClip: SEの音源, se:SEの出力オブジェクト
	private AudioClip[] seClip;
	private AudioSource[] se;

	//SEの数
	private int se_suu;
	//SE用カウント
	private int se_index;

	//起動生成されているか
	//すでにある場合、再度Update起動させないため
	private static bool isCreated = false;

	void Awake() 
	{
		// The static flag outlives scene loads, so a copy in a reloaded scene is removed and the
		// first player keeps sounding.
		if(isCreated)
		{//生成されている場合
			Destroy(this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
		isCreated = true;

		/////BGM/////
		bgm= gameObject.AddComponent<AudioSource>();
		bgmClip = new AudioClip[1];	
		bgmClip[0] =  Resources.Load<AudioClip>("Sounds/Broken_Toy");
 
		/////SE/////
		se_index = 0;
		// Three SE sources, so a fourth playSE call reuses the first source and cuts it off.
		se_suu = 3;
		se = new AudioSource[se_suu];
		for(int i=0; i<se_suu; i++)
			se[i] = gameObject.AddComponent<AudioSource>();
	
		//SEの数
		seClip = new AudioClip[9];
		seClip[(int)SE_KIND.DECIDE] = Resources.Load<AudioClip>("Sounds/se_decision");
		seClip[(int)SE_KIND.CANCEL] = Resources.Load<AudioClip>("Sounds/se_cancel");
		seClip[(int)SE_KIND.CARD_OPEN] = 
			Resources.Load<AudioClip>("Sounds/se_card01");
		seClip[(int)SE_KIND.CARD_OPEN2] = 			
			Resources.Load<AudioClip>("Sounds/se_card03");
		seClip[(int)SE_KIND.CARD_MOVE] = 			
			Resources.Load<AudioClip>("Sounds/se_card02");
		seClip[(int)SE_KIND.AREA_CLEAR] = 			
			Resources.Load<AudioClip>("Sounds/se_areaclear");
		seClip[(int)SE_KIND.GET_ITEM] = 
			Resources.Load<AudioClip>("Sounds/se_getitem");
		seClip[(int)SE_KIND.ACHIEVE] = 
			Resources.Load<AudioClip>("Sounds/se_unlock");
		seClip[(int)SE_KIND.DAMAGE] = 
			Resources.Load<AudioClip>("Sounds/se_hit01");
	
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	//SEの再生
	public void playSE(SE_KIND kind)
	{
		//既存の再生を停止
		se[se_index].Stop();
		//再生するSEをSEに設定
		se[se_index].clip = seClip[(int)kind];
		//ボリュームを0.4、ループなし設定
		
		se[se_index].volume = 0.4f;
		se[se_index].loop = false;
		se[se_index].Play();	//再生
		
		//SEを再生するオブジェクト更新
		se_index ++;
		// Round robin: with se_index 2 the sound plays on se[2], the index becomes 3, reaches
		// se_suu and wraps to 0.
		if(se_index >= se_suu)
			se_index = 0;
	}

	//BGMの停止
	public void stopBGM()
	{
		bgm.Stop();
	}

	//BGMの再生
	public void playBGM(BGM_KIND kind, bool lp)
	{
		bgm.Stop();
		// The one loaded clip at index 0 is used for any kind passed.
		bgm.clip = bgmClip[0];
		bgm.volume = 0.5f;
		bgm.loop = lp;	
		bgm.Play();	
	}
}
