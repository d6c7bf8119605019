/*
 * Sets up the title scene: clears the pause and quit flags, spawns the title canvas, and picks the
 * mask margin depending on whether an AdMob manager exists. On Android the back key sets the pause
 * flag, which makes OnGUI draw a modal window, and the app quits once isQuitGame becomes true.
 */
using UnityEngine;
using NCMB;

public class TitleMB : MonoBehaviour {
	//ユニティインスペクター登録
	//GUI変数（ポーズウィンドウ）
	public GUISkin myGUISkin;
	public GUIStyle myModalStyle;

	//シーン上のゲームワークオブジェクト
	private WorkMB gw;
	private GameObject objCanvas = null;
		
	// Use this for initialization
	void Start () {
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		gw.isPauseGame = false;
		gw.isQuitGame = false;
			
		//タイトル上書きキャンバスオブジェクト
		GameObject prefabCanvas = (GameObject)Resources.Load("Title/CanvasTitle");
		objCanvas = Instantiate(prefabCanvas, Vector3.zero, transform.rotation)as GameObject;

		GameObject admobObj = GameObject.Find("AdMobManager");
		if(admobObj != null)
		{
			admobObj.GetComponent<AdMobManager>().show();
			// With an ad shown the margin is 1, otherwise the DEF margin.
			GameObject.Find("Manager").GetComponent<ManagerMB>().setMaskMargin(1);
		}else{
			GameObject.Find("Manager").GetComponent<ManagerMB>().setMaskMargin((int)WorkMB.AREA_MARGIN.DEF);
		}
	}
	
	// Update is called once per frame
	void Update () {
		//Android端末：戻るキー（エスケープキー）ウィンドウの表示
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			gw.isPauseGame = true;
	}
	
	//OnGUI
	void OnGUI(){
		GUI.skin = myGUISkin;
		CameraMB camera = GameObject.Find("Main Camera").GetComponent<CameraMB>();
		// Places the fixed Rect below in the camera's offset and scaled coordinates.
		GUI.matrix = Matrix4x4.TRS(camera.dispOffset, Quaternion.identity, camera.dispScale);
		ManagerMB manager = GameObject.Find("Manager").GetComponent<ManagerMB>();

		//モデルウィンドウ
		if(gw.isPauseGame)
			GUI.ModalWindow(0, new Rect(120,380,400,200), manager.ModalWindowCallback, string.Empty, myModalStyle);
		
		//終了判定
		if(gw.isQuitGame)
			Application.Quit();
	}
}
