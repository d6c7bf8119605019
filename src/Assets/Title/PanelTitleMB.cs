/*
 * Title panel: recentres itself, hides TextTitle3 unless the language is Japanese, and on start
 * plays the decide SE and loads the GameMode scene.
 */
using UnityEngine;

public class PanelTitleMB : MonoBehaviour {
	// Use this for initialization
	void Start () {
		this.transform.localPosition = new Vector3(0, 0, 0);
		if(GameObject.Find("Work").GetComponent<WorkMB>().gameLanguage != WorkMB.GAME_LANGUAGE.Japanese)
			GameObject.Find("TextTitle3").SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void onClickButtonStart()
	{
		SoundMB sound = GameObject.Find("Sound").GetComponent<SoundMB>();
		sound.playSE(SoundMB.SE_KIND.DECIDE);
		
		Application.LoadLevel("GameMode");
	}
}
