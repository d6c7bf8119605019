/*
 * Runs an experience-gauge animation on the game-mode screen and then starts whichever solitaire
 * variant the player picks. Start finds the shared Work, Manager and Sound objects, builds one
 * canvas and chooses the world or boss animation from progress["area"]. Each frame, Update either
 * loads the chosen game scene or advances transDemoWorld or transDemoBoss. Both are state machines
 * keyed on demoStep0: they fill the gauge, move to the next area once maxExp is reached, save the
 * gw.progress dictionary and return to step 0 to rebuild their panels. The objPanel slots are
 * shared by both animations: 0 holds the map panel, 1 the boss panel and 2 the game-mode panel.
 */
using UnityEngine;
using UnityEngine.UI;		// Text

// 情報表示ゲームモード画面用クラス
public class GameModeMB : MonoBehaviour {
    // GUIスキン
    public GUISkin	myGUISkin;
	
	// 作業用クラス
	WorkMB gw;
	SoundMB sdm;
	ManagerMB gman;

	// 情報表示用変数
	GameObject objCanvas;
	/// <summary>
	/// Each slot is null until created; the init methods destroy and recreate every slot whenever
	/// an animation restarts at step 0.
	/// </summary>
	GameObject[] objPanel = new GameObject[3];
	GameObject objInfo;
	/// <summary>
	/// demoStep0 is the outer animation step, demoStep1 a sub-step used by the boss animation, and
	/// demoCnt a per-frame countdown.
	/// </summary>
	int demoStep0, demoStep1, demoCnt;
	int mode;
	/// <summary>
	/// maxExp is the full-gauge value for the current area and nowExp the value being drawn.
	/// restPts is points still to apply, targetExp is where the gauge stops this pass, and dPts is
	/// the gauge growth per frame.
	/// </summary>
	int maxExp;
	int nowExp;
	int restPts;
	int targetExp;
	int dPts;

	// Use this for initialization
	void Start () {
		gw = GameObject.Find( "Work" ).GetComponent<WorkMB>();
		gman = GameObject.Find( "Manager" ).GetComponent<ManagerMB>();
		sdm = GameObject.Find( "Sound" ).GetComponent<SoundMB>();
		
		// キャンバスだけ生成
		GameObject objCanvasSrc=(GameObject)Resources.Load( "CanvasNormal" );
		// All panels and messages are parented to this one canvas.
		objCanvas=GameObject.Instantiate( objCanvasSrc, Vector3.zero, transform.rotation ) as GameObject;
		
		// オジェクトはあとから生成する
		for ( int i=0; i<3; i++ ) {
			objPanel[i]=null;
		}
		
		// マージン設定
		gman.setMaskMargin( (int)WorkMB.AREA_MARGIN.DEF );
		
		// モード設定
		if ( gw.progress["area"]==3 ) {
			mode=1;	// ボスステージ中
		} else {
			mode=0;	// ワールドステージ中
		}
		
		// 戻り値を初期化
		gw.retValueButton=-1;
		
		// デモステップを初期化
		demoStep0=0;
		
		// AdMob表示
		GameObject admobManager=GameObject.Find( "AdMobManager" );
		if ( admobManager!=null ) {
			admobManager.GetComponent<AdMobManager>().show();
			// This overrides the default margin set above whenever the ad manager is present.
			gman.setMaskMargin( 1 );		// マージンを設定
		}
	}

	// Update is called once per frame
	void Update () {
		// ボタンが押されたらゲーム開始
		if ( gw.retValueButton>=0 ) {
			// Any value that no case matches, including unknown ones, falls through to Pyramid.
			switch ( gw.retValueButton ) {
			case (int)WorkMB.GAME_MODE.KLONDIKE:	// クロンダイク１
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.KLONDIKE;
				Application.LoadLevel( "GameKlondike" );
				break;
			case (int)WorkMB.GAME_MODE.KLONDIKE2:	// クロンダイク３
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.KLONDIKE2;
				Application.LoadLevel( "GameKlondike" );
				break;
			case (int)WorkMB.GAME_MODE.SPIDER1:	// スパイダー１
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.SPIDER1;
				Application.LoadLevel( "GameSpider" );
				break;
			case (int)WorkMB.GAME_MODE.SPIDER2:	// スパイダー２
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.SPIDER2;
				Application.LoadLevel( "GameSpider" );
				break;
			case (int)WorkMB.GAME_MODE.SPIDER4:	// スパイダー４
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.SPIDER4;
				Application.LoadLevel( "GameSpider" );
				break;
			case (int)WorkMB.GAME_MODE.POKER:	// ポーカーソリティア
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.POKER;
				Application.LoadLevel( "GamePoker" );
				break;
			default:// ピラミッド
	        	gw.iGameMode=(int)WorkMB.GAME_MODE.PYRAMID;
				Application.LoadLevel( "GamePyramid" );
				break;
			}
			
			// 決定音
	       	sdm.playSE( SoundMB.SE_KIND.DECIDE );
	       	
			// AdMob非表示
			GameObject admobManager=GameObject.Find( "AdMobManager" );
			if ( admobManager!=null ) {
				admobManager.GetComponent<AdMobManager>().hide();
			}
		} else {
			// Until a choice arrives, one animation step runs per frame.
			switch ( mode ) {
			case 0:	// ワールドステージ制覇演出
				transDemoWorld();
				break;
			case 1:	// ボス撃破演出
				transDemoBoss();
				break;
			}
		}
	}
	
    void OnGUI () {
        GUI.skin=myGUISkin;		// コントロールなどのスキン変更
        
		// 画面拡縮に合わせてGUIを描画
		CameraMB mcam=GameObject.Find( "Main Camera" ).GetComponent<CameraMB>();
      	// Scales and offsets all GUI drawing to match the camera's display transform.
      	GUI.matrix=Matrix4x4.TRS( mcam.dispOffset, Quaternion.identity, mcam.dispScale );

        // Android用：戻るボタン押下でタイトルへ
        if ( Application.platform==RuntimePlatform.Android && Input.GetKey( KeyCode.Escape ) ) {
            Application.LoadLevel( "Title" );
        }
	}
	
	// ワールドステージ制覇演出
	void transDemoWorld() {
		switch ( demoStep0 ) {
		case 0:
			initDemoWorld();	// 初期化処理
			gman.dispBgCastle( gw.progress["area"], 720 );			// 背景画像
			objInfo=null;
			
			maxExp=gw.progress["maxExp"];
			nowExp=gw.progress["nowExp"];
			restPts=gw.progress["restPts"];
			// If restPts has not grown past the last value already shown, there is nothing to
			// animate, so the gauge stays still in step 2.
			if ( gw.progress["restPts"]<=gw.progress["restPtsOld"] ) {
				demoStep0=2;	// 着地からスキップ
			} else {
				// Example: maxExp 300, nowExp 250, restPts 100 gives 350 ≥ 300, so targetExp
				// becomes 300 and 50 points carry over. With restPts 30, targetExp is 280 and
				// nothing carries over.
				if ( nowExp+restPts<maxExp ) {
					// エリア制覇まで行かないとき
					targetExp=nowExp+restPts;
					restPts=0;
				} else {
					// エリア制覇まで行ったとき
					targetExp=maxExp;
					restPts-=(maxExp-nowExp);
				}
				// Integer division: maxExp 300 gives 1 point per frame, so gaining 50 points takes
				// 50 frames.
				dPts=maxExp/180;
				demoStep0=1;
			}
			break;
		case 1:
			// ゲージを伸ばす
			nowExp+=dPts;
			// A touch jumps the gauge straight to the target.
			if ( nowExp<targetExp && !gman.trgTouch ) break;
			nowExp=targetExp;
			if ( targetExp<maxExp ) {
				// エリア制覇まで行っていないとき
				gw.progress["restPtsOld"]=restPts;
				gw.progress["restPts"]=restPts;
				gw.progress["nowExp"]=nowExp;
				
				// パフォーマンス計測用記録
				gw.setValueRecordsProgress();
				
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				demoStep0=2;
			} else {
				// エリア制覇まで行ったとき
				{	// 情報パネル表示
					GameObject objPanelSrc=(GameObject)Resources.Load( "Game/PanelInfo" );
					objInfo=GameObject.Instantiate( objPanelSrc, new Vector3(0,630,0), transform.rotation ) as GameObject;
					objInfo.transform.SetParent( objCanvas.transform );
					PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
					panelInfo.setTextInfo( gw.getText( "txt_msg_areaclear" ) );
					panelInfo.setSimpleZoomUp();
				}
				sdm.playSE( SoundMB.SE_KIND.AREA_CLEAR );
				// The area-clear message stays for 105 frames unless the player taps.
				demoCnt=105;
				demoStep0=3;
			}
			break;
		// Idle step: the gauge stays drawn while the screen waits for a game choice.
		case 2:
			break;
		case 3:
			demoCnt--;
			if ( demoCnt>0 ) {
				// A tap before the countdown ends snaps the message to its final state and
				// advances at once.
				if ( !gman.trgTouch ) break;
				// 表示スキップ
				if ( objInfo!=null ) {
					PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
					panelInfo.shortcutSimpleZoomUp();
				}
				demoCnt=0;
			}
			
			// 次エリア
			int area=gw.progress["area"];
			area=area+1;
			// Areas run from 0 to 3; moving past 3 wraps to area 0 of the next world.
			if ( area>=4 ) {
				area=0;
				gw.progress["world"]++;
			}
			gw.progress["area"]=area;
			gw.progress["statusDemo"]=0;	// エリア到達デモ未実施
			
			// 対象経験値を取得
			gw.progress["maxExp"]=getMaxExp( gw.progress["world"], gw.progress["area"] );
			
			// 次へ対応
			gw.progress["restPtsOld"]=0;
			// Leftover points carry into the new area. Because restPtsOld is 0, they are animated
			// there, for example the 50 from the earlier example.
			gw.progress["restPts"]=restPts;
			gw.progress["nowExp"]=0;
		
			// パフォーマンス計測用記録
			gw.setValueRecordsProgress();
			
			gman.saveGameStatus();
			gman.saveDataToNCMB();

			// Reaching area 3 switches the next rebuild to the boss animation.
			if ( area==3 ) {
				mode=1;
			}
			
			// Slot 2 is left for the init method, which destroys all three slots before step 0
			// builds new panels.
			Destroy( objPanel[0] );
			Destroy( objPanel[1] );
			
			objPanel[0]=null;
			objPanel[1]=null;
			
			demoStep0=0;
			break;
		}
		// Runs every frame after the step logic, so the map gauge always shows the current nowExp.
		if ( objPanel[0]!=null ) {
			// ゲージの伸び率をセットする
			PanelDemoMapMB pdm=objPanel[0].GetComponent<PanelDemoMapMB>();
			pdm.dispMapProgress( nowExp, maxExp );
			objPanel[0].SetActive( true );
		}
	}

	// ワールドステージ制覇演出用パネルを作る
	void initDemoWorld() {
		int i;
	
		for ( i=0; i<3; i++ ) {
			Destroy( objPanel[i] );
			objPanel[i]=null;
		}
		GameObject objPanel0=(GameObject)Resources.Load( "Game/PanelDemoMap" );
		objPanel[0]=GameObject.Instantiate( objPanel0, new Vector3(0,440,0), transform.rotation ) as GameObject;
		objPanel[0].transform.SetParent( objCanvas.transform );
		objPanel[0].SetActive( true );
		
		GameObject objPanel2=(GameObject)Resources.Load( "Game/PanelGameMode" );
		objPanel[2]=GameObject.Instantiate( objPanel2, new Vector3(0,0,0), transform.rotation ) as GameObject;
		objPanel[2].transform.SetParent( objCanvas.transform );
		PanelGameModeMB pg_map=objPanel[2].GetComponent<PanelGameModeMB>();
		pg_map.mode=mode;
		
		// statusDemo 0 marks the first visit to this area: the gauge restarts at 0, maxExp is
		// looked up, and the visit is recorded and saved.
		if ( gw.progress["statusDemo"]==0 ) {
			// エリア到達デモ
			gw.progress["statusDemo"]=1;	// エリア到達デモ済み
			
			// 前回ポイントと対象経験値を取得
			gw.progress["restPtsOld"]=0;
			gw.progress["nowExp"]=0;
			gw.progress["maxExp"]=getMaxExp( gw.progress["world"], gw.progress["area"] );
			
			// パフォーマンス計測用記録
			gw.setValueRecordsProgress();
			
			gman.saveGameStatus();
		}
	}

	// ボス撃破演出
	void transDemoBoss() {
		switch ( demoStep0 ) {
		case 0:
			initDemoBoss();	// 初期化処理
			gman.dispBgCastle( gw.progress["area"], 720 );			// 背景画像
			objInfo=null;

			maxExp=gw.progress["maxExp"];
			nowExp=gw.progress["nowExp"];
			
			// A nonzero statusDemo means the boss intro was already shown, so the two characters
			// are placed at their final positions and the intro is skipped.
			if ( gw.progress["statusDemo"]!=0 ) {
				// エリア制覇デモ済み→一気に撃破へ
				PanelDemoBossMB pdb2=objPanel[1].GetComponent<PanelDemoBossMB>();
				pdb2.objChara[0].transform.localPosition=new Vector3( -100, 110, 0 );
				pdb2.objChara[1].transform.localPosition=new Vector3( 100, 110, 0 );
				demoStep0=2;	// 解放をスキップ
			} else {
				// 初回デモ開始
				demoCnt=50;
				demoStep0=1;
				demoStep1=0;
			}
			break;
		case 1:
			if ( demoStep1==0 ) {
				demoCnt--;
				if ( demoCnt>0 ) {
					// キャラクタを近づける
					PanelDemoBossMB pdb2=objPanel[1].GetComponent<PanelDemoBossMB>();
					Vector3 pos=pdb2.objChara[0].transform.localPosition;
					pos.x+=2;
					pdb2.objChara[0].transform.localPosition=pos;
					pos=pdb2.objChara[1].transform.localPosition;
					pos.x-=2;
					pdb2.objChara[1].transform.localPosition=pos;
				} else {
					{	// 情報パネル表示
						GameObject objPanelSrc=(GameObject)Resources.Load( "Game/PanelInfo" );
						objInfo=GameObject.Instantiate( objPanelSrc, new Vector3(0,630,0), transform.rotation ) as GameObject;
						objInfo.transform.SetParent( objCanvas.transform );
						PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
						panelInfo.setTextInfo( gw.getText( "txt_msg_bossappear" ) );
						panelInfo.setSimpleZoomUp();
					}
					demoCnt=105;
					demoStep1=1;
				}
			} else {
				demoCnt--;
				if ( demoCnt>0 ) {
					// A tap while the message is showing skips its animation.
					if ( !gman.trgTouch ) break;
					// 表示スキップ
					PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
					panelInfo.shortcutSimpleZoomUp();
					demoCnt=0;
				}
				
				// 攻撃開始
				gw.progress["statusDemo"]=1;	// エリア制覇デモ済み
				gw.setValueRecordsProgress();
				
				gman.saveGameStatus();
	
				// 演出２セット
				demoStep0=2;
			}
			break;
		case 2:
			// エリア制覇演出
			maxExp=gw.progress["maxExp"];
			nowExp=gw.progress["nowExp"];
			restPts=gw.progress["restPts"];
			// Steps 2 to 4 repeat the world gauge logic: 4 is the idle step and 5 is the clear
			// sequence.
			if ( gw.progress["restPts"]<=gw.progress["restPtsOld"] ) {
				demoStep0=4;	// 着地からスキップ
			} else {
				if ( nowExp+restPts<maxExp ) {
					// エリア制覇まで行かないとき
					targetExp=nowExp+restPts;
					restPts=0;
				} else {
					// エリア制覇まで行ったとき
					targetExp=maxExp;
					restPts-=(maxExp-nowExp);
				}
				dPts=maxExp/180;
				demoStep0=3;
			}
			break;
		case 3:
			// ゲージを伸ばす
			nowExp+=dPts;
			if ( nowExp<targetExp && !gman.trgTouch ) break;
			nowExp=targetExp;
			if ( targetExp<maxExp ) {
				// エリア制覇まで行っていないとき
				gw.progress["restPtsOld"]=restPts;
				gw.progress["restPts"]=restPts;
				gw.progress["nowExp"]=nowExp;
				
				// パフォーマンス計測用記録
				gw.setValueRecordsProgress();
				
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				
				demoStep0=4;
				break;
			} else {
				// エリア制覇まで行ったとき
				{	// 情報パネル表示
					GameObject objPanelSrc=(GameObject)Resources.Load( "Game/PanelInfo" );
					objInfo=GameObject.Instantiate( objPanelSrc, new Vector3(0,630,0), transform.rotation ) as GameObject;
					objInfo.transform.SetParent( objCanvas.transform );
					PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
					panelInfo.setTextInfo( gw.getText( "txt_msg_bossclear" ) );
					panelInfo.setSimpleZoomUp();
				}
				demoCnt=105;
				// Step 5 first shows the clear message (sub-step 0), then the item reward and a
				// wait (sub-step 1).
				demoStep0=5;
				demoStep1=0;
			}
			break;
		case 4:
			break;
		case 5:
			switch ( demoStep1 ) {
			case 0:
				demoCnt--;
				if ( demoCnt>0 ) {
					if ( !gman.trgTouch ) break;
					if ( objInfo!=null ) {
						PanelInfoMB panelInfo=objInfo.GetComponent<PanelInfoMB>();
						panelInfo.shortcutSimpleZoomUp();
					}
					demoCnt=0;
				}
				
				// 次エリア
				{
					int area=gw.progress["area"];
					area=area+1;
					if ( area>=4 ) {
						area=0;
						gw.progress["world"]++;
					}
					gw.progress["area"]=area;
					gw.progress["statusDemo"]=0;	// エリア到達デモ未実施
					
					// 対象経験値を取得
					gw.progress["maxExp"]=getMaxExp( gw.progress["world"], gw.progress["area"] );
					
					// 次へ対応
					gw.progress["restPtsOld"]=0;
					gw.progress["restPts"]=restPts;
					gw.progress["nowExp"]=0;
				}
				
				// アイテム獲得
				int item_kind=0,item_suu=0;
				string msg="";
				// Results below 400 give an undo item; all other results give a skeleton item.
				if ( ManagerMB.getRandom( 1000 )<400 ) {
					item_kind=1;	// アンドゥ
				}
				if ( item_kind==1 ) {
					gw.item["undo"]++;
					item_suu=gw.item["undo"];
					msg=gw.getText( "txt_item_undo" );
				} else {
					gw.item["skeleton"]++;
					item_suu=gw.item["skeleton"];
					msg=gw.getText( "txt_item_skeleton" );
				}
				// The panel shows the item's name together with the new count held.
				dispGetItem( objCanvas, msg, item_suu );					// 情報パネル表示
				sdm.playSE( SoundMB.SE_KIND.GET_ITEM );
				
				// パフォーマンス計測用記録
				gw.setValueRecordsProgress();
				gw.setValueRecordsItem();
				
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				
				// The reward panel stays for 210 frames before the screen rebuilds; taps do not
				// shorten this wait.
				demoCnt=150+60;
				demoStep1=1;
				break;
			case 1:
				demoCnt--;
				if ( demoCnt>0 ) break;
				
				// クリア向け調整
				if ( gw.progress["area"]==3 ) {
					mode=1;	// ボスステージ中
				} else {
					mode=0;	// ワールドステージ中
				}
				
				Destroy( objPanel[0] );
				Destroy( objPanel[1] );
				
				objPanel[0]=null;
				objPanel[1]=null;
				
				demoStep0=0;
				break;
			}
			break;
		}
		// Pushes the boss gauge value to the boss panel every frame, as the world animation does
		// for the map panel.
		if ( objPanel[1]!=null ) {
			// ゲージの伸び率をセットする
			PanelDemoBossMB pdb=objPanel[1].GetComponent<PanelDemoBossMB>();
			pdb.dispMapProgress( nowExp, maxExp );
			objPanel[1].SetActive( true );
		}
	}
	
	// ボス撃破演出用パネルを作る
	void initDemoBoss() {
		int i;

		for ( i=0; i<3; i++ ) {
			Destroy( objPanel[i] );
			objPanel[i]=null;
		}
		GameObject objPanel1=(GameObject)Resources.Load( "Game/PanelDemoBoss" );
		objPanel[1]=GameObject.Instantiate( objPanel1, new Vector3(0,440,0), transform.rotation ) as GameObject;
		objPanel[1].transform.SetParent( objCanvas.transform );
		objPanel[1].SetActive( true );
		
		GameObject objPanel2=(GameObject)Resources.Load( "Game/PanelGameMode" );
		objPanel[2]=GameObject.Instantiate( objPanel2, new Vector3(0,0,0), transform.rotation ) as GameObject;
		objPanel[2].transform.SetParent( objCanvas.transform );
		PanelGameModeMB pg_map=objPanel[2].GetComponent<PanelGameModeMB>();
		pg_map.mode=mode;
		
		// Unlike initDemoWorld, this neither sets statusDemo nor saves; step 1 does both after the
		// boss message.
		if ( gw.progress["statusDemo"]==0 ) {
			// エリア到達デモ
			gw.progress["restPtsOld"]=0;
			gw.progress["nowExp"]=0;
			gw.progress["maxExp"]=getMaxExp( gw.progress["world"], gw.progress["area"] );
		}
	}

	// 対象経験値を取得
	int getMaxExp( int world, int area ) {
		// One row per world and one column per area, with the boss area in the last column.
		int[] maxExp={
			300,400,500,800,
			500,600,700,1000,
			700,800,1000,1500	
		};
		// Worlds past 2 reuse the last row: world 5, area 3 gives index 2*4+3 = 11, which is 1500.
		if ( world>2 ) world=2;
		if ( area>3 ) area=3;
		return maxExp[world*4+area];
	}

	// 所持数を確認して表示
	void dispGetItem( GameObject parent, string text1, int suu ) {
		// 表示位置を指定
		Vector3 pos=new Vector3( 0, 480, 0 );
	
		// サイズ調整
		Vector2 size=new Vector2( 580, 200-10 );
		
		// テキスト構成
		string msg=gw.getTextWith( "txt_msg_getitem", text1 );
		// The message has two lines: the item gained, then how many are now held.
		msg+="\n";
		msg+=gw.getTextWith( "txt_msg_countholditem", suu.ToString() );
		
		GameObject objPanelSrc=(GameObject)Resources.Load( "Game/PanelGetItem" );
		GameObject obj=GameObject.Instantiate( objPanelSrc, pos, transform.rotation ) as GameObject;
		obj.transform.SetParent( parent.transform );
		
		// The get-item prefab is driven through its PanelAchievementMB component for the zoom-in
		// animation.
		PanelAchievementMB item=obj.GetComponent<PanelAchievementMB>();
		item.setSimpleZoomUp();								// 簡易表示にアニメーションさせる
		((RectTransform)obj.transform).sizeDelta=size;		// パーツのサイズを変更
		
		Text txt1=obj.transform.FindChild( "TextMessage" ).GetComponent<Text>();
		txt1.text=msg;
	}

}
