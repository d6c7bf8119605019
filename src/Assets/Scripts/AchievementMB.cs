/*
 * Shows one scrolling panel that lists either achievements or per-game statistics. Button B
 * switches between the two lists, and button A or the Android back key loads the "GameMode" scene.
 * Start finds the WorkMB on the "Work" object, which supplies every text, unlock flag, achievement
 * list and result shown here, and then builds the achievement list. Each build instantiates one
 * prefab row per entry under "PanelList", places each row a fixed pitch below the previous one,
 * and sizes the panel to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementMB : MonoBehaviour {

	public GUISkin myGUISkin;

	WorkMB gw;
	GameObject objPanel;
	/// <summary>
	/// Which list is showing: 0 for achievements, 1 for results. Only onClickButtonB changes it.
	/// </summary>
	int mode;

	void Start () {
		// Start expects scene objects named "Work" and "Manager" to exist. GameObject.Find returns
		// null when a name is absent.
		gw=GameObject.Find("Work").GetComponent<WorkMB>();
		mode=0;
		initPanelListAchievement();
		GameObject.Find("Manager").GetComponent<ManagerMB>().setMaskMargin((int)WorkMB.AREA_MARGIN.DEF);
	}

	void Update () {
		// On Android the Escape key code is the hardware back button.
		if(Application.platform==RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)){
			Application.LoadLevel("GameMode");
		}
	}

	void OnGUI(){

	}

	public void onClickButtonA(){
		Application.LoadLevel("GameMode");
	}
	public void onClickButtonB(){

		// Destroy takes effect at the end of the frame, so the old rows still exist while the new
		// ones are added. Layout is unaffected because every new row gets an explicit
		// localPosition.
		foreach(Transform tr in objPanel.transform) {
			Destroy(tr.gameObject);
		}

		if(mode==0){
			mode=1;
			initPanelListResult();
		}else{
			mode=0;
			initPanelListAchievement();
		}
	}

	void initPanelListAchievement(){

		objPanel = GameObject.Find("PanelList");

		GameObject prefab = Resources.Load("Game/PanelAchievementOne") as GameObject;
		GameObject go;

		Vector3 pos=new Vector3(0,0,0);
		Color color;

		string stig;
		int spos=0;
		// Loops over game modes in enum declaration order, then over that mode's achievement list.
		// A locked mode still gets one grey "locked" row per achievement, so the row count is the
		// same either way.
		foreach (WorkMB.GAME_MODE v in System.Enum.GetValues(typeof(WorkMB.GAME_MODE))) {

			WorkMB.AchieveListOne[] al=gw.achieveListGames[v];
			for(int n=0;n<al.Length;n++){
				// The unlock table is keyed by the mode's enum name.
				if(gw.unlock[v.ToString()]!=0){
					int result=gw.getStatusAchievement(v,al[n].index);
					stig=gw.getText(gw.gameName[v])+"\n";
					// A status of 0 means the achievement is not yet earned, and its cup is tinted
					// grey. Any other value gives a white cup.
					if(result==0){
						stig=stig+gw.getTextWith("txt_msg_whiteachieve",gw.getText(gw.achievementInfo[al[n].index].text));
						color=new Color(0.3f,0.3f,0.3f,1.0f);
					}else{
						stig=stig+gw.getTextWith("txt_msg_yougotachieve",gw.getText(gw.achievementInfo[al[n].index].text));
						// An option of 100 or more marks that this achievement unlocks another
						// game. Subtracting 100 gives that game's GAME_MODE value, so option 102
						// names mode 2.
						if(al[n].option>=100){
							stig=stig+"\n<color=red>"+gw.getTextWith("txt_msg_gameisunlocked",gw.getText(gw.gameName[(WorkMB.GAME_MODE)(al[n].option-100)]))+"</color>";
						}
						           
						color=new Color(1.0f,1.0f,1.0f,1.0f);
					}
				}else{
					stig=gw.getText("txt_msg_achieveislocked");;
					color=new Color(0.3f,0.3f,0.3f,1.0f);
				}
				go = Instantiate(prefab,Vector3.zero,transform.rotation) as GameObject;
				go.transform.SetParent(objPanel.transform);

				go.transform.FindChild("TextMessage").gameObject.GetComponent<Text>().text = stig;
				go.transform.FindChild("ImageCup").gameObject.GetComponent<Image>().color=color;
				go.transform.localPosition=pos;
				// Rows are 104 units apart. The panel is then sized to 104*spos-4, which drops the
				// trailing gap: 3 rows give a height of 308.
				pos.y=pos.y-104;
				spos++;
			}
		}

		((RectTransform)objPanel.transform).sizeDelta=new Vector2(640,104*spos-4);

		GameObject.Find("TextTop").gameObject.GetComponent<Text>().text = gw.getText("txt_mode_achievement");
		
		GameObject.Find("TextMessage").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_achievement");
		
		GameObject.Find("TextButtonA").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_back2gamemode");
		GameObject.Find("TextButtonB").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_go2results");
	}

	void initPanelListResult(){
		
		objPanel = GameObject.Find("PanelList");
		
		GameObject prefab = Resources.Load("Game/PanelResultOne") as GameObject;
		GameObject go;
		
		Vector3 pos=new Vector3(0,0,0);

		string stig;
		string snt;
		int spos=0;

		// Unlike the achievement list, this list has exactly one row per game mode, whether locked
		// or not.
		foreach (WorkMB.GAME_MODE v in System.Enum.GetValues(typeof(WorkMB.GAME_MODE))) {

			if(gw.unlock[v.ToString()]!=0){

				stig=gw.getText(gw.gameName[v])+"\n";
				snt="\n";
				// The switch has only a default branch, so every unlocked mode uses this layout.
				switch(v){
				default:
					stig+=gw.getText("txt_msg_playcount")+gw.getTextWith("txt_msg_colontimes",gw.getResultGame(v,"cntPlay").ToString())+"\n";
					stig+=gw.getText("txt_msg_wincount")+gw.getTextWith("txt_msg_colontimes",gw.getResultGame(v,"cntWin").ToString())+"\n";

					stig+="\n";

					float per=0.0f;
					// The play-count check avoids dividing by zero. For example, 3 wins in 8 plays
					// gives 37.5, formatted as "37.5".
					if(gw.getResultGame(v,"cntPlay")>0){
						per=100.0f*gw.getResultGame(v,"cntWin")/gw.getResultGame(v,"cntPlay");
					}
					stig+=gw.getText("txt_msg_winpercent")+gw.getTextWith("txt_msg_colonper",per.ToString("0.0"));
					snt+=gw.getText("txt_msg_winstreak")+gw.getTextWith("txt_msg_colontimes",gw.getResultGame(v,"winStreak").ToString())+"\n";
					snt+=gw.getText("txt_msg_beststreak")+gw.getTextWith("txt_msg_colontimes",gw.getResultGame(v,"maxStreak").ToString())+"\n";

					// A negative playTime is shown as zero. The value is split into h:mm:ss, so
					// 3725 seconds becomes 1:02:05.
					int pt=gw.getResultGame(v,"playTime");
					if(pt<0){
						pt=0;
					}
					int h1=pt/3600;
					int m1=(pt/60)%60;
					int s1=pt%60;
					snt+=gw.getText("txt_msg_cleartime")+" "+h1+":"+m1.ToString("00")+":"+s1.ToString("00")+"\n";

					pt=gw.getResultGame(v,"bestTime");
					if(pt<=0){
						pt=0;
					}
					h1=pt/3600;
					m1=(pt/60)%60;
					s1=pt%60;

					snt+=gw.getText("txt_msg_besttime")+" "+h1+":"+m1.ToString("00")+":"+s1.ToString("00");
					break;
				}
			}else{
				stig=gw.getText("txt_msg_willbeunlocked");
				snt="";
			}

			go = Instantiate(prefab,Vector3.zero,transform.rotation) as GameObject;
			go.transform.SetParent(objPanel.transform);
			
			go.transform.FindChild("TextResult").gameObject.GetComponent<Text>().text = stig;
			go.transform.FindChild("TextHighScore").gameObject.GetComponent<Text>().text = snt;

			// The sprite index cycles through 0, 13, 26 and 39, repeating every four rows.
			Sprite sprite=ManagerMB.GetSprite("card/card_13x4","card_13x4_"+(spos%4*13));
			go.transform.FindChild("ImageGame").gameObject.GetComponent<Image>().sprite=sprite;
			
			go.transform.localPosition=pos;
			// Result rows use a pitch of 204, so the panel height is 204*spos-4.
			pos.y=pos.y-204;
			spos++;
		}
		
		((RectTransform)objPanel.transform).sizeDelta=new Vector2(640,204*spos-4);
		
		GameObject.Find("TextTop").gameObject.GetComponent<Text>().text = gw.getText("txt_mode_achievement");
		
		GameObject.Find("TextMessage").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_achievement");
		
		GameObject.Find("TextButtonA").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_back2gamemode");
		GameObject.Find("TextButtonB").gameObject.GetComponent<Text>().text = gw.getText("txt_msg_go2achieve");
		
	}

}
