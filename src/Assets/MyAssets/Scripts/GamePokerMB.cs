/*
 * Runs a draw-poker battle in a Unity scene. Each frame, Update calls TransGame, which advances a
 * nested state machine: gameStep0 picks the phase, gameStep1 and gameStep2 pick the step inside
 * it, and demoStep0 with demoCount and demoTimer drives the frame-by-frame animations. A stage
 * deals five cards into row 0 of a 5x2 grid. Tapping a column swaps that column's card into the
 * raised row 1 to hold it. Tapping the deck discards row 0 and refills the empty raised slots, up
 * to two times. Tapping the showdown pile scores row 0 as a poker hand. The board lives in the
 * shared GameFieldMB (gf) and the persistent progress in WorkMB (gw). These helpers only change
 * grid data and set each card's posTarget and countMove. A won hand's points become damage and
 * score, and once nowExp plus score reaches maxExp the result phase saves and returns to the mode
 * scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Canvas, footer, texts, hold marks and bar lines are created once in Start and reused by every
/// stage, while the board arrays in gf are allocated again at each stage start.
/// </summary>
public class GamePokerMB : MonoBehaviour
{
	//===============================================
	///	展開処理　データサンプル
	//===============================================
	class PokerHands{
		/// <summary>
		/// Label shown on the info panel when this hand is the result.
		/// </summary>
		public string 	textName;
		/// <summary>
		/// Points for the hand; TransGame copies them into gf.damage and adds them to gf.score.
		/// </summary>
		public int		pts;
		
		public PokerHands(string name,int pts){
			textName = name;
			this.pts = pts;
		}
	}
	/// <summary>
	/// Filled in Awake, so it exists before Start and Update run; each value that checkPokerHands
	/// can return has an entry here, so the lookups in TransGame find their key.
	/// </summary>
	Dictionary<WorkMB.POKER_HANDS,PokerHands> dataPokerHands;	//ポーカー手札データ


	//===============================================
	///	フィールドオブジェクト
	//===============================================
	//------------------------------------------
	//	基幹
	//------------------------------------------
	private WorkMB	gw;	//ワーク
	private SoundMB sdm;	//サウンド管理
	private ManagerMB	gman;	//ゲームマネージャ
	private GameFieldMB gf;	//ゲームフィールド

	/// <summary>
	/// Parent for the footer, the info panels, the score texts and the clear panel.
	/// </summary>
	private GameObject 	objCanvas;
	private GameObject	objPanel;
	/// <summary>
	/// Destroyed and created again when an item is used, so code must always reach the footer
	/// through this field rather than through a kept reference.
	/// </summary>
	private GameObject	objFooter;
	
	//------------------------------------------
	/// テキスト
	//------------------------------------------
	private GameObject[]    objText;

	//------------------------------------------
	/// ホールドマーク
	//------------------------------------------
	private GameObject[]	objHold = new GameObject[5];

	//------------------------------------------
	///	ボス
	//------------------------------------------
	GameObject	objBoss;

	//===============================================
	///	フィールド変数
	//===============================================
	//------------------------------------------
	///	ゲーム展開用
	//------------------------------------------
	private int	gameStep0 = 0;	//ゲーム　メイン
	/// <summary>
	/// gameStep0 selects the phase: 0 sets up a battle, 1 runs the stage loop and 3 shows results;
	/// no other value is ever assigned. gameStep1 is the step inside the phase.
	/// </summary>
	private int	gameStep1 = 0;	//ゲーム　ゲーム本体
	/// <summary>
	/// Used only in stage-loop step 2: 0 waits for input, 1 waits for a column move, 2 runs the
	/// redraw animation, 3 evaluates the hand, and 4 performs an undo.
	/// </summary>
	private int	gameStep2 = 0;	//ゲーム　ゲーム本体詳細
	/// <summary>
	/// Touch state kept across frames by transTouchCard_Poker. It is 0 when idle; the values 1 to 3
	/// mean an action already happened on press and the code is waiting for the release.
	/// </summary>
	int	statusTouch;
	//------------------------------------------
	///	クリア時
	//------------------------------------------
	private int	count;

	//===============================================
	///	ゲームデモ用変数
	//===============================================
	//------------------------------------------
	///	ゲームデモ用
	//------------------------------------------
	private int	demoStep0 = 0;	//フローステップ０
	/// <summary>
	/// Shared by every animation sequence. Each sequence resets these at its start, so only one
	/// sequence may run at a time.
	/// </summary>
	private int	demoCount = 0;	//カウンタ
	private int	demoTimer = 0;	//タイマー　微調整用
	
	//===============================================
	///	外部リソース
	//===============================================
	public GUISkin	myGUISkin;		//GUIスキン
	public GUIStyle	myModalStyle;	//モーダルウィンドウスタイル

	//===============================================
	///	テーブルワーク
	//===============================================
	LineChainMB	line0;
	/// <summary>
	/// line0 is the gray full-length base of the experience bar and line1 its red fill; both are
	/// built in initBarHP and the fill is changed only through drawBarHP.
	/// </summary>
	LineChainMB	line1;
	
	//===============================================
	///	Awake
	//===============================================
	void Awake(){
		// Points rise with the rarity of the hand. The ONE_PAIR label reads as a qualifying pair
		// because checkPokerHands returns ONE_PAIR only for pairs of the ranks it accepts.
		dataPokerHands = new Dictionary<WorkMB.POKER_HANDS,PokerHands>(){
			{WorkMB.POKER_HANDS.NON,				new PokerHands("YOU LOSE...",0)},
			{WorkMB.POKER_HANDS.ONE_PAIR,			new PokerHands("JACKS OR BETTER!",50)},
			{WorkMB.POKER_HANDS.TWO_PAIR,			new PokerHands("TWO PAIR!",100)},
			{WorkMB.POKER_HANDS.THREE_OF_A_KIND,	new PokerHands("THREE OF A KIND!!",300)},
			{WorkMB.POKER_HANDS.STRAIGHT,			new PokerHands("STRAIGHT!!",400)},
			{WorkMB.POKER_HANDS.FLUSH,				new PokerHands("FLUSH!!",600)},
			{WorkMB.POKER_HANDS.FULLHOUSE,			new PokerHands("FULLHOUSE!!",900)},
			{WorkMB.POKER_HANDS.FOUR_OF_A_KIND,		new PokerHands("FOUR OF A KIND!!",2500)},
			{WorkMB.POKER_HANDS.STRAIGHT_FLUSH,		new PokerHands("STRAIGHT FLUSH!!",5000)},
			{WorkMB.POKER_HANDS.ROYAL_FLUSH,		new PokerHands("ROYAL FLUSH!!!",10000)}
		};
	}
	
	//===============================================
	///	初期化
	//===============================================
	void Start () {
		//------------------------------------------
		//	クラスの取得
		//------------------------------------------
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		gman = GameObject.Find("Manager").GetComponent<ManagerMB>();
		gf = GameObject.Find("GameField").GetComponent<GameFieldMB>();
		sdm = GameObject.Find("Sound").GetComponent<SoundMB>();
		//-------------------------------------------
		///　基幹部分の初期化
		//-------------------------------------------
		if(gw.iGameMode < 0){
			// A negative mode means no mode was chosen, so poker is the default; the int is then
			// mirrored into the enum field.
			gw.iGameMode = (int)WorkMB.GAME_MODE.POKER;
		}
		gw.gameMode = (WorkMB.GAME_MODE)gw.iGameMode;
		gman.initAchievementWork(gf);
		gf.initGameInfo(gw);
		gw.setValueRecordsGame(gw.iGameMode,gf);
		//
		gf.score = 0;
		// Score and damage start at zero here, and again at the start of every battle in phase 0.
		gf.damage = 0;

		gw.isGetHiScore = false;
		gw.isPauseGame = false;
		gw.isQuitGame = false;
		gw.isGameNow = false;
		gw.isMenuOpen = false;

		//-------------------------------------------
		///　キャンバス等の基本設定
		//-------------------------------------------
		GameObject prefab = (GameObject)Resources.Load ("CanvasNormal");
		// Placed at the origin; UI objects created later are parented to it so that they share its
		// layout.
		objCanvas = Instantiate (prefab, Vector3.zero, transform.rotation) as GameObject;
		//
		gf.colorMenuBase = new Color(128f/256f,96f/256f,96f/256f,1f);
		// Channels are divided by 256 to get the 0 to 1 range, so 128/256 gives 0.5. The colors
		// are stored on gf so the item handlers can rebuild the footer with the same look.
		gf.colorMenuButton = new Color(180f/256f,80f/256f,80f/256f,1f);
		objFooter = gman.setMenuFooterPoker(transform,gf.colorMenuBase,gf.colorMenuButton);
		objFooter.transform.SetParent(objCanvas.transform);
		// Clears the button result so the first TransGame call sees no pending press.
		gw.retValueButton = ManagerMB.VAL_BTN_NONE;
		//
		gman.setMaskMargin((int)WorkMB.AREA_MARGIN.DEF);
		//-------------------------------------------
		///　フィールドの基本設定
		//-------------------------------------------
		gf.initCards1st(52,4,0.8f);
		// Card objects and the random seed come first. initParameterPlayField_Poker then sets the
		// layout sizes that initDisplayPlayField_Poker reads through the getPosOne_ helpers, so
		// this order must be kept.
		gman.initRandomSeed(-1);
		initParameterPlayField_Poker();
		gman.dispBgCastle(gw.progress["area"],800);
		initDisplayPlayField_Poker();
		//
		initDisplayScore();
		// These create objText and line1, which setDisplayScore and drawBarHP use on every frame.
		initBarHP();
		objBoss = GameObject.Find("spBoss");
		//------------------------------------------
		///　タイマースタート
		//------------------------------------------
		gman.startPlayTime();
		//------------------------------------------
		///	その他初期化
		//------------------------------------------
		statusTouch = 0;
		// The state machine starts at battle setup on the first frame.
		gameStep0 = 0;	//ゲーム　メイン
		gameStep1 = 0;	//ゲーム　ゲーム本体
		count = 0;
		
	}
	//===============================================
	///	毎フレーム更新
	//===============================================
	void Update () {
		//------------------------------------------
		/// タイマー表示
		//------------------------------------------
		gman.updatePlayTime(false);		//タイマー更新
		// These run every frame, even while paused; only TransGame is skipped during a pause,
		// which also stops gw.gcount from counting.
		setDisplayScore();				//スコア表示
		//------------------------------------------
		/// ゲーム本体処理
		//------------------------------------------
		if(gw.isPauseGame == false){
			TransGame();
		}
	}
	//===============================================
	///	GUI表示
	//===============================================
	void OnGUI(){
		//------------------------------------------
		//	キャンバスの大きさ調整
		//------------------------------------------
		GUI.skin = myGUISkin;
		// The camera is looked up by name on every OnGUI call. Its offset and scale map the fixed
		// GUI coordinates, such as the pause window rectangle, onto the screen.
		CameraMB cam = GameObject.Find("Main Camera").GetComponent<CameraMB>();
		GUI.matrix = Matrix4x4.TRS(cam.dispOffset,Quaternion.identity,cam.dispScale);	
		//------------------------------------------
		///	Android の場合で  ESCキーでポーズ画面へ
		//------------------------------------------
		if( (Application.platform == RuntimePlatform.Android) && Input.GetKey(KeyCode.Escape) )  {
			// On Android, Escape only raises the pause flag; the modal window drawn below handles
			// the rest.
			gw.isPauseGame = true;
		}
		//------------------------------------------
		///	ゲームポーズ処理
		//------------------------------------------
		if(gw.isPauseGame == true){
			// The window's contents and buttons come from gman.ModalWindowCallback.
			GUI.ModalWindow(0,new Rect(120,380,400,200),gman.ModalWindowCallback,string.Empty,myModalStyle);	//ゲームポーズ処理
		}
		//------------------------------------------
		///	ゲームやめる時の処理
		//------------------------------------------
		if(gw.isQuitGame == true){
			// The flag is cleared first so this block runs once. The run is then recorded as a
			// loss and saved before the mode scene is loaded.
			gw.isQuitGame = false;
			gf.resetItemEffectAll();
			gf.setValueRecordsWhenLose(gw);
			gman.saveGameStatus();			
			gman.saveDataToNCMB();			
			gw.retValueButton = ManagerMB.VAL_BTN_NONE;
			//
			Application.LoadLevel("GameMode");
		}
	}
	//===============================================
	///	ゲーム本体
	//===============================================
	void TransGame(){
		// These locals are shared by the branches that spawn info panels.
		GameObject prefab;
		GameObject obj;
		PanelInfoMB	panel;
		//--------------------------------------
		///	メニューのボタン選択
		//--------------------------------------
		if(objFooter.GetComponent<PanelMenuFooterMB>().isActiveMenu() == true){
			// Button results are read only while the footer menu is active, and the result phase
			// deactivates it. Every case except the two item cases clears retValueButton so that
			// the press acts once.
			switch(gw.retValueButton){
				case ManagerMB.VAL_BTN_YMOVER_UNDO:		//ゲームに戻る
					// Undo is accepted only in the stage loop while waiting for input or for a
					// column move (gameStep2 0 or 1). It then jumps to step 4, which restores
					// history.
					if( (gameStep0 == 1)&&(gameStep1 == 2)&&(gameStep2 >= 0)&&(gameStep2 <= 1) ){
						gameStep0 = 1;
						gameStep1 = 2;
						gameStep2 = 4;
					}
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				break;
				case ManagerMB.VAL_BTN_GAME_RETRY:		//ゲームやり直し
					// Retry also clears the random seed and the item effects before recording a
					// loss, saving and returning to phase 0, which zeroes the score. The AGAIN
					// case below does the same but keeps the seed and the item effects.
					gw.randomSeed = -1;
					gf.resetItemEffectAll();
					gf.setValueRecordsWhenLose(gw);
					gman.saveGameStatus();			
					gman.saveDataToNCMB();			
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					gameStep0 = 0;
					gameStep1 = 0;
				break;
				case ManagerMB.VAL_BTN_GAME_AGAIN:		//ゲームを中止
					gf.setValueRecordsWhenLose(gw);
					gman.saveGameStatus();			
					gman.saveDataToNCMB();			
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					gameStep0 = 0;
					gameStep1 = 0;
				break;
				case ManagerMB.VAL_BTN_GAME_MODE:		//モードセレクトに戻る
					// Leaving for mode select records a loss and saves, like the OnGUI quit path.
					gf.resetItemEffectAll();
					gf.setValueRecordsWhenLose(gw);
					gman.saveGameStatus();			
					gman.saveDataToNCMB();			
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					Application.LoadLevel("GameMode");
				break;
				
				
				//----------------------------------
				/// アイテムのUNDO処理
				//----------------------------------
				case ManagerMB.VAL_BTN_ITEM_UNDOSET:
					// An item is spent only if one is owned and its effect flag is not already 1,
					// so repeated presses cannot use up more than one.
					if(gw.item["undo"] > 0 && gf.flagUndo != 1){
						gw.item["undo"]--;
						gf.flagUndo = 1;
						gf.setValueRecords(gw);
						gman.saveGameStatus();			
						gman.saveDataToNCMB();			
						Destroy(objFooter);
						// The footer is rebuilt with the same colors and parent after the item is
						// used.
						objFooter = gman.setMenuFooterPoker(transform,gf.colorMenuBase,gf.colorMenuButton);
						objFooter.transform.SetParent(objCanvas.transform);
					}
				break;
				case ManagerMB.VAL_BTN_ITEM_SKELETONSET:
					// Unlike undo, the skeleton item also applies its effect to the field right
					// away through setSkeletonCards(true) before saving.
					if(gw.item["skeleton"] > 0 && gf.flagSkeleton != 1){
						gw.item["skeleton"]--;
						gf.flagSkeleton = 1;
						gf.setSkeletonCards(true);
						gf.setValueRecords(gw);
						gman.saveGameStatus();			
						gman.saveDataToNCMB();			
						Destroy(objFooter);
						objFooter = gman.setMenuFooterPoker(transform,gf.colorMenuBase,gf.colorMenuButton);
						objFooter.transform.SetParent(objCanvas.transform);
					}
				break;
			}
		}
		//--------------------------------------
		///　メインループ
		//--------------------------------------
		switch(gameStep0){
			//---------------------------------
			// 初期化
			//---------------------------------
			case 0:
				// Phase 0 runs step 0 once per battle, and on the next frame step 1 stops the BGM
				// and hands over to the stage loop.
				switch(gameStep1){
					case 0:
						//-------------------------------------
						//　初期情報
						//-------------------------------------
						gw.isButtonGameNow = false;
						// The battle starts with the menu enabled, no pending button, a zero
						// score, a redrawn bar and a restarted play timer.
						gw.retValueButton = ManagerMB.VAL_BTN_NONE;
						objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(true);
						gf.score = 0;
						gf.damage = 0;
						//----------------------------------
						///	Bar
						//----------------------------------
						drawBarHP(gw.progress["nowExp"] + gf.score,gw.progress["maxExp"]);
						//-------------------------------------
						//　時間カウントスタート
						//-------------------------------------
						gman.startPlayTime();
						//-------------------------------------
						//　テキスト表示
						//-------------------------------------
						prefab = (GameObject)Resources.Load ("Game/PanelInfo");
						// The "BATTLE START!" panel sits at y 580, above the card rows.
						obj = Instantiate (prefab, new Vector3(0,580,0), transform.rotation) as GameObject;
						obj.transform.SetParent(objCanvas.transform);
						panel = obj.GetComponent<PanelInfoMB>();
						panel.setTextInfo("BATTLE START!");
						panel.setSimpleZoomUp();
						//
						statusTouch = 0;
						gameStep1 = 1;
						demoStep0 = 0;
					break;
					case 1:
						//-------------------------------------
						//	BGM停止
						//-------------------------------------
						sdm.stopBGM();
						//-------------------------------------
						//	次のステップ
						//-------------------------------------
						gameStep0 = 1;
						// Entering the stage loop at step 0 deals a new hand.
						gameStep1 = 0;
					break;
				}
			break;
			//---------------------------------
			///	ステージループ処理
			//---------------------------------
			case 1:
				// Stage-loop steps: 0 builds a new deck, 1 animates the deal, 2 is play, 3
				// animates a loss and 4 animates a win.
				switch(gameStep1){
					//----------------------------------------------------
					//	画面のレイアウト変更（オーバーランも合わせて）
					//----------------------------------------------------
					case 0:
						//------------------------
						//	ゴミを消して初期化
						//------------------------
						gf.clearHistory();
						// History is cleared and a collection is forced before the board arrays
						// are allocated again.
						GC.Collect();
						//-------------------------------
						//　山札等作成（ランダム要素）
						//-------------------------------
						gman.initRandomSeed(-1);
						// A new random seed is set before the deck is rebuilt, so each stage deals
						// a different hand.
						gf.initPlayDeck_Common();
						//------------------------
						//	ワークの初期化
						//------------------------
						initWorkPlayField_Poker();
						//
						gf.cntRetryDeck = 2;
						//-------------------------------
						///	敵キャラクター初期化
						//-------------------------------
						objBoss.GetComponent<SpriteRenderer>().sprite = ManagerMB.GetSprite("Game/pngBossA1","pngBossA1");
						//
						statusTouch = 0;
						// Moves on to the deal animation with its counters reset; the redraw
						// allowance was just set to 2.
						gameStep1++;
						gameStep2 = 0;
						demoStep0 = 0;
											
						break;
					case 1:
						//-------------------------------
						//	盤面をデモで展開
						//-------------------------------
						bool isDone = transDemo_MakingField_Poker();
						// The deal animation returns false until all five cards are dealt and
						// flipped, so this step repeats on later frames.
						if(isDone == false){
							break;
						}
						//--------------------
						//	履歴更新
						//--------------------
						gf.pushHistory();
						// The dealt position becomes a history entry, and all five hold marks
						// become visible.
						setVisibleHoldMark(-1,true);
						//
						gameStep1 = 2;
						gameStep2 = 0;
					break;
					case 2:
						switch(gameStep2){
							case 0:		//カード移動可能状態
								gw.isButtonGameNow = false;
								//------------------------
								///	タッチカード処理
								//------------------------
								int retTouchCard = transTouchCard_Poker();
								// Codes from transTouchCard_Poker: 0 means nothing happened, 1 a
								// column swap, 2 a redraw and 3 a showdown. For a showdown, raised
								// cards are dropped into row 0 first because checkPokerHands reads
								// only row 0.
								switch(retTouchCard){
									case 1:	//ノーマルのカード移動
										gameStep2 = 1;
										break;
									case 2:	//カードレトライ
										gameStep2 = 2;
										demoStep0 = 0;
										break;
									case 3:	//カードデモ
										resetHoldPlayField_Poker();
										setPosTarget_playField(ManagerMB.MOVESPEED.SLOW);
										gameStep2 = 3;
										demoStep0 = 0;
									break;
								}
								//
								gw.isButtonGameNow = true;
							break;
							case 1:		//通常のカード移動
								// Returns to input only after every card has stopped moving.
								if(gf.isMovingCards() == true){
									break;
								}
								gameStep2 = 0;
							break;
							case 2:		//カードレトライ処理
								// The redraw animation returns 0 until it has finished.
								retTouchCard = transDemoCard_Poker();
								if(retTouchCard == 0){
									break;	
								}
								//カード損耗チェック
								if(gf.cntRetryDeck > 0){	//まだレトライ増える
									// While redraws remain, play continues with hold marks shown.
									// At zero the hand is evaluated at once: starting from 2, the
									// second redraw leads straight to evaluation.
									setVisibleHoldMark(-1,true);
									gameStep2 = 0;
								} else {				//最終チェック
									gameStep2 = 3;
									demoStep0 = 0;
								}
							break;
							case 3:		//攻撃演出とクリアかどうかの処理
								//-------------------------
								///	演出終了待ち
								//-------------------------
								if(gf.isMovingCards() == true){
									// The hand is judged only after the cards have stopped moving.
									break;
								}
								//-------------------------
								///	カードの手札
								//-------------------------
								WorkMB.POKER_HANDS handsRet = checkPokerHands();
								// A losing hand shows its label on a panel with an alpha-0
								// background at y 300 and goes to the loss animation.
								if(handsRet == WorkMB.POKER_HANDS.NON){	//負け！再チャレンジ
									prefab = (GameObject)Resources.Load ("Game/PanelInfo");
									obj = Instantiate (prefab, new Vector3(0,300,0), transform.rotation) as GameObject;
									obj.transform.SetParent(objCanvas.transform);
									panel = obj.GetComponent<PanelInfoMB>();
									panel.setTextInfo(dataPokerHands[handsRet].textName);
									panel.setPanelColor(new Color(1f,1f,1f,0.0f));
									panel.setSimpleDisappear(90);
									//
									gameStep1 = 3;
									gameStep2 = 0;
									demoStep0 = 0;

									break;
								}
								//
								prefab = (GameObject)Resources.Load ("Game/PanelInfo");
								obj = Instantiate (prefab, new Vector3(0,580,0), transform.rotation) as GameObject;
								obj.transform.SetParent(objCanvas.transform);
								panel = obj.GetComponent<PanelInfoMB>();
								panel.setTextInfo(dataPokerHands[handsRet].textName);
								panel.setSimpleDisappear(120);
								//
								gf.damage = dataPokerHands[handsRet].pts;
								// Score builds up across stages of one battle and is reset only in
								// phase 0: two pair (100) followed by a flush (600) gives 700.
								gf.score += gf.damage;
								//
								switch(handsRet){
									// Only these three hands advance a progress counter.
									case WorkMB.POKER_HANDS.THREE_OF_A_KIND:
										gw.progress["get3cards"] += 1;
										break;
									case WorkMB.POKER_HANDS.STRAIGHT_FLUSH:
										gw.progress["getSFlush"] += 1;
										break;
									case WorkMB.POKER_HANDS.ROYAL_FLUSH:
										gw.progress["getRFlush"] += 1;
										break;
								}
								//
								gameStep1 = 4;
								gameStep2 = 0;
								demoStep0 = 0;
							break;
							
							case 4:
								// Undo needs at least two history entries; with fewer, it returns
								// to input and leaves the board unchanged.
								if(gf.suuHistory < 2){
									gameStep2 = 0;
									break;
								}
								// After the pop, raised cards are lowered in the data and every
								// card is snapped to its place without animation.
								popHistory_Poker();
								
								resetHoldPlayField_Poker();
								resetPosPlayField_Poker();
								gameStep2 = 0;
								break;
						}
					break;
					//------------------------
					///　負け処理
					//------------------------
					case 3:
						// Loss: the row 0 cards go to the finish pile, then a new stage starts
						// once they stop; the score is kept.
						switch(demoStep0){
							case 0:
								for(int p0=0;p0<gf.playField_w;p0++){
									setCard_move2finish(gf.playField[p0,0].index);
								}
								demoStep0 = 1;
							break;
							case 1:
								if(gf.isMovingCards() == true){
									break;
								}
								//次のステップへ
								gameStep0 = 1;
								gameStep1 = 0;
								gameStep2 = 0;
							break;
						}
					break;
					//------------------------
					///　勝利処理
					//------------------------
					case 4:
						switch(demoStep0){
							case 0:
								// Win: each row 0 card flies to the attack point at (0,600).
								for(int p0=0;p0<gf.playField_w;p0++){
									setCard_move2attack(gf.playField[p0,0].index);
								}
								demoStep0 = 1;
							break;
							case 1:
								if(gf.isMovingCards() == true){
									break;
								}
								// Once the cards arrive, the boss sprite changes, the damage
								// number appears, a sound plays and the bar is redrawn with the
								// new score.
								objBoss.GetComponent<SpriteRenderer>().sprite = ManagerMB.GetSprite("Game/pngBossA2","pngBossA2");
								ManagerMB.makeDisappearNumbers(new Vector3(0,700,0),gf.damage);
								sdm.playSE(SoundMB.SE_KIND.DAMAGE);
								
								drawBarHP(gw.progress["nowExp"] + gf.score,gw.progress["maxExp"]);
								demoStep0 = 2;
								demoCount = 30;
							break;
							case 2:
								// 揺らす
								demoCount--;
								// The boss shakes for 29 frames, because the count of 30 is
								// decremented before the test.
								if(demoCount > 0){
									// Random.value*3-1.5 lies in -1.5 to 1.5 and rounds mostly to
									// -1, 0 or 1, so each offset is mostly -15, 0 or 15 units.
									float	dx = 15 * Mathf.RoundToInt(UnityEngine.Random.value * 3f - 1.5f); 
									float	dy = 15 * Mathf.RoundToInt(UnityEngine.Random.value * 3f - 1.5f); 
									objBoss.transform.position = new Vector3(0f + dx,550+dy,0);
									break;
								}
								//
								resetHoldPlayField_Poker();
								// The layout is restored and the boss goes back to (0,550).
								resetPosPlayField_Poker();
								resetPosCardsFinish_Poker(0);
								resetPosCardsDeck_Poker();
								objBoss.transform.position = new Vector3(0f,550,0);
								demoStep0 = 3;
								// A count of 1 makes step 3 act on the next frame.
								demoCount = 1;
							break;
							
							case 3:
								demoCount--;
								if(demoCount > 0){
									break;
								}
								// Each achievement found shows a 180-frame preview, after which
								// the check runs again; only when none remain does the experience
								// test decide what comes next.
								int retAchieve = gman.checkAndSetAchievement(gf);
								if(retAchieve >= 0){	//プレビュー実行
									gman.setDispAchievement2(objCanvas,gf,retAchieve);
									sdm.playSE(SoundMB.SE_KIND.ACHIEVE);
									demoCount = 180;
								} else {
									// With nowExp 400 and maxExp 1000, a score of 500 gives 900
									// and another stage is played, while a score of 600 gives 1000
									// and leads to the result phase.
									if(gw.progress["nowExp"] + gf.score < gw.progress["maxExp"]){
										gameStep0 = 1;
										gameStep1 = 0;
										gameStep2 = 0;
									} else {
										gameStep0 = 3;
										gameStep1 = 0;
										gameStep2 = 0;
									}
								}
							break;
						}
					break;
				}
			break;
			//---------------------------------
			///	リザルト処理
			//---------------------------------
			case 3:
				// The result phase stores the run, waits, saves, then waits for the next button.
				switch(gameStep1){
					//------------------------
					///　リザルト処理
					//------------------------
					case 0:
						sdm.playBGM(SoundMB.BGM_KIND.CLEAR,false);
						//-------------------------------------
						//　時間カウント停止
						//-------------------------------------
						gf.info["playTime"] = (int)gman.stopPlayTime();
						//----------------------
						//　スコアを設定
						//----------------------
						gf.info["score"] = gf.score;
						gf.info["lastResult"] = 1;
						gf.info["cntWin"]++;
						gf.info["cntPlay"]++;
						gf.info["winStreak"]++;
						//----------------------
						//　クリア処理
						//----------------------
						prefab = (GameObject)Resources.Load ("Game/PanelGameClear");
						objPanel = Instantiate (prefab, Vector3.zero, transform.rotation) as GameObject;
						objPanel.transform.SetParent(objCanvas.transform);
						//----------------------
						//　メニュー消しておく
						//----------------------
						objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(false);
						//
						gw.retValueButton = ManagerMB.VAL_BTN_NONE;
						// Saving and the next button wait 105 frames after the clear panel
						// appears.
						count = 105;
						gameStep1++;
					break;

					case 1:
						count--;
						if(count > 0){
							break;
						}
						// The battle score is credited to restPts only here, after a win.
						gw.progress["restPts"] += gf.score;
						gf.resetItemEffectAll();
						gf.setValueRecords(gw);
						gman.saveGameStatus();
						gman.saveDataToNCMB();
						
						objPanel.GetComponent<PanelGameClearMB>().setVisibluButtonOnlyNext();
						gameStep1++;
					break;
					case 2:
						// Only GAME_MODE leaves; any other value is ignored and the step is
						// repeated.
						if(gw.retValueButton == ManagerMB.VAL_BTN_GAME_MODE){
							gw.retValueButton = ManagerMB.VAL_BTN_NONE;	//押した後の処理
							objPanel.transform.SetParent(null);
							Destroy(objPanel);
							Application.LoadLevel("GameMode");
						} else {
						}
					break;
				}
			break;
		}
		//
		gw.gcount++;	//フレームカウンタのイン
	}	
	
	//*** POKERのセットアップ ***
	void initParameterPlayField_Poker(){
		// Layout for five columns and two rows. The org sizes differ from the displayed card size
		// of 96x136.
		gf.playField_w = 5;
		gf.playField_h = 2;
		gf.cardsFinish_w = 2;
		gf.orgCard_w = 120;
		gf.orgCard_h = 170;
		gf.dispCard_w = 96;
		gf.dispCard_h = 136;
		gf.dispCardGapX = 12;
		gf.dispCardGapY = 50;
		//
		gf.dispSize_w = gf.dispCard_w * gf.playField_w + gf.dispCardGapX * (gf.playField_w - 1);
		// Example: the width is 96*5+12*4 = 528 and the height is 136+50*1 = 186; dispTopX = -264
		// centers the rows horizontally.
		gf.dispSize_h = gf.dispCard_h             + gf.dispCardGapY * (gf.playField_h - 1);
		//
		gf.dispTopX = -1.0f * gf.dispSize_w / 2;
		gf.dispTopY = 480;
	}

	/// <summary>
	/// Allocates every board array from the layout and from gf.suuCards and marks each slot with
	/// index -1 for empty; anything that referenced the previous arrays is dropped.
	/// </summary>
	void initWorkPlayField_Poker(){
		//-------------------------------
		///　ワークを確保する
		//-------------------------------
		gf.playField = new GameFieldMB.PlayCard[gf.playField_w,gf.playField_h];
		// Each finish pile can hold as many entries as there are cards.
		gf.cardsFinish = new GameFieldMB.PlayCard[gf.cardsFinish_w,gf.suuCards];
		gf.suuCardsFinish = new int[gf.cardsFinish_w];
		gf.cardsAppear = new GameFieldMB.PlayCard[gf.suuCards];
		gf.tmpMove = new GameFieldMB.PlayCard[gf.suuCards];
		//
		for(int y0=0;y0<gf.playField_h;y0++){
			for(int x0=0;x0<gf.playField_w;x0++){
				gf.playField[x0,y0] = new GameFieldMB.PlayCard();
				gf.playField[x0,y0].index = -1;
				gf.playField[x0,y0].side = false;
			}
		}
		for(int w=0;w<gf.cardsFinish_w;w++){
			for(int p=0;p<gf.suuCards;p++){
				gf.cardsFinish[w,p] = new GameFieldMB.PlayCard();
				gf.cardsFinish[w,p].index = -1;
				gf.cardsFinish[w,p].side = false;
			}
			gf.suuCardsFinish[w] = 0;
		}
		for(int d=0;d<gf.suuCards;d++){
			gf.cardsAppear[d] = new GameFieldMB.PlayCard();
			gf.cardsAppear[d].index = -1;
			gf.cardsAppear[d].side = false;
		}
		gf.suuCardsAppear = 0;
		for(int p0=0;p0<gf.suuCards;p0++){
			gf.tmpMove[p0] = new GameFieldMB.PlayCard();
			gf.tmpMove[p0].index = -1;
			gf.tmpMove[p0].side = false;
		}
		gf.suuTmpMove = 0;
		
		//-------------------------------
		///　ワークの初期化
		//-------------------------------
		gf.suuAreaTouch = 5 + 2;
		// There are seven touch areas: 0 to 4 are the columns, 5 is the deck (redraw) and 6 is the
		// showdown pile.
		gf.areaTouch = new GameFieldMB.AreaTouch[gf.suuAreaTouch];
		//
		for(int p0=0;p0<5;p0++){
			Vector3 work = getPosOne_playField(p0,0);
			// The last argument is the area number that transTouchCard_Poker's switch expects back
			// from isHit. Columns use their row 0 centers and half the card size.
			gf.areaTouch[p0] = new GameFieldMB.AreaTouch((int)work.x,(int)work.y,(int)(gf.dispCard_w/2),(int)(gf.dispCard_h/2),p0);
		}
		Vector3 work0;
		//
		work0 = getPosOne_cardsDeck();
		// The deck area is at (162,168), the position where the CardDraw icon is placed.
		gf.areaTouch[5] = new GameFieldMB.AreaTouch((int)work0.x,(int)work0.y,(int)(gf.dispCard_w/2),(int)(gf.dispCard_h/2),5);
		//
		work0 = new Vector3(0,100 + gf.dispCard_h * 0.5f,1);
		// The showdown area is at (0,168), the position where the CardShowdown icon is placed.
		gf.areaTouch[6] = new GameFieldMB.AreaTouch((int)work0.x,(int)work0.y,(int)(gf.dispCard_w/2),(int)(gf.dispCard_h/2),6);
	}
	
	//*** デモ展開開始 ***
	bool transDemo_MakingField_Poker(){
		//
		bool ret = false;
		
		// Called once per frame with demoStep0 as the step; it returns true only on the frame when
		// the last flip has been issued.
		switch(demoStep0){
			case 0:	//山札をデモ処理のために設定
				// Deck cards are stacked at the deck position with order 300+2*p0, so later cards
				// draw on top.
				for(int p0=0;p0<gf.suuCardsDeck;p0++){
					int index = gf.cardsDeck[p0].index;
					if(index >= 0){
						gf.cards[index].transform.position = getPosOne_cardsDeck();
						gf.cards[index].setSortingOrder(300 + p0*2);
						gf.cards[index].selected = ManagerMB.SELECT_STATUS.NORMAL;
						gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.DECK;	//山札に設定
					}
				}
				demoStep0 = 1;
				demoCount = 0;
				demoTimer = 0;
			break;
			case 1:	//山札から移動
				int w;
				int p;
				// arr_h supplies the row (always 0) and arr_w the column, so below, w holds the
				// row and p holds the column.
				int[] arr_h = new int[]{0,0,0,0,0};
				int[] arr_w = new int[]{0,1,2,3,4};
				if(demoTimer > 0){
					demoTimer--;
					break;
				}
				// One card is dealt per 6 frames, made of the deal frame and 5 waiting frames,
				// into columns 0 to 4 in turn.
				if(demoCount < 5){
					//移動処理
					w = arr_h[demoCount];
					p = arr_w[demoCount];
					int pnext = gf.drawNextCard();
					gf.playField[p,w].index = pnext;
					gf.playField[p,w].side = true;
					gf.cards[pnext].setSide(true);
					gf.cards[pnext].fieldX = p;
					gf.cards[pnext].fieldY = w;
					gf.cards[pnext].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;	//フィールド
					gf.cards[pnext].selected = ManagerMB.SELECT_STATUS.NORMAL;
					gf.cards[pnext].posTarget = getPosOne_playField(p,w);
					gf.cards[pnext].setSortingOrder(600 + w*2);
					// The card glides to its slot over 15 move frames.
					gf.cards[pnext].countMove = 15;
					sdm.playSE(SoundMB.SE_KIND.CARD_OPEN);
					//数値を進める
					demoCount++;
					demoTimer = 5;
				} else {
					demoCount = 0;
					demoTimer = 0;
					demoStep0 = 2;	//リセットに移る
				}
			break;
			case 2:	//カードをスライドしてリセット状態になる
				if(demoTimer > 0){
					demoTimer--;
					break;
				}
				//回転開始
				if(demoCount < 5){
					// Each column's side flag is turned off one column every 3 frames, and the
					// sequence reports done on the frame after the fifth column.
					p = gf.playField[demoCount,0].index;
					gf.playField[demoCount,0].side = false;
					gf.cards[p].setSide(false);
					//
					demoCount++;
					demoTimer = 2;
				} else {
					ret = true;	//処理終了
				}
			break;
		}
		return ret;
	}


	//*** タッチカードの処理 ***
	int transTouchCard_Poker(){
		int x0;
		int retTouch = 0;
		//
		int isTouch = gman.isTouch;
		// Touches are ignored while the menu is open.
		if(gw.isMenuOpen == true){
			isTouch = 0;
		}
		// An action is carried out on press and reported to the caller only after release, so the
		// caller reacts once per tap.
		switch(statusTouch){
			case 0:
				if(isTouch == 0){
					break;
				}
				statusTouch = ManagerMB.STATUS_TOUCH_DOWN;
				//カード移動のエリアをチェック
				for(int pp=0;pp<gf.suuAreaTouch;pp++){
					// The loop stops at the first area hit, because every matching case changes
					// statusTouch.
					int w = gf.areaTouch[pp].isHit(gman.touchNowX,gman.touchNowY,1,1);
					if(w >= 0){
						switch(w){
							case 0:	//フィールド
							case 1:	//フィールド
							case 2:	//フィールド
							case 3:	//フィールド
							case 4:	//フィールド
								// The column's two slots swap: with card 17 in row 0 and -1 in row
								// 1, a tap raises 17 into row 1 and leaves row 0 empty, and a
								// second tap lowers it again.
								int pos0 = gf.playField[w,0].index;
								int pos1 = gf.playField[w,1].index;
								bool side0 = gf.playField[w,0].side;
								bool side1 = gf.playField[w,1].side;
								
								gf.playField[w,1].index = pos0;
								gf.playField[w,1].side = side0;
								if(pos0 >= 0){
									gf.cards[pos0].fieldX = w;
									gf.cards[pos0].fieldY = 1;
									gf.cards[pos0].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;	//フィールド
								}
								//
								gf.playField[w,0].index = pos1;
								gf.playField[w,0].side = side1;
								if(pos1 >= 0){
									gf.cards[pos1].fieldX = w;
									gf.cards[pos1].fieldY = 0;
									gf.cards[pos1].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;	//フィールド
								}
								setPosTarget_playField(ManagerMB.MOVESPEED.SLOW);
								sdm.playSE(SoundMB.SE_KIND.CARD_MOVE);
								//次の処理
								statusTouch = 1;
							break;
							case 5:
								// With no redraws left, the tap still reports code 2 but nothing
								// moves.
								if(gf.cntRetryDeck <= 0){	//レトライできる回数を越えていたら無効
									statusTouch = 2;
								} else {
									// History is pushed before any change, so undo brings back the
									// position as it was before the redraw.
									gf.pushHistory();	//履歴更新
									//------------------------
									///　移動アニメ
									//------------------------
									for(x0=0;x0<gf.playField_w;x0++){
										// Cards left in row 0 (the ones not held) go to the finish
										// pile.
										if(gf.playField[x0,0].index >= 0){
											setCard_move2finish(gf.playField[x0,0].index);
										}
									}
									//------------------------------------
									///	入れ替える
									//------------------------------------
									bool	flag = false;
									for(x0=0;x0<gf.playField_w;x0++){
										// Only columns with an empty raised slot draw a card, so
										// held cards stay. A negative draw result leaves the slot
										// empty, and the sound plays only once per redraw.
										if(gf.playField[x0,1].index < 0){
											int pnext = gf.drawNextCard();
											if(pnext >= 0){
												setCard_move2field(pnext,x0,1);
												if(flag == false){
													sdm.playSE(SoundMB.SE_KIND.CARD_OPEN);
													flag = true;
												}
											}
										}
									}
									//
									gf.cntRetryDeck--;
									// Hold marks stay hidden until the redraw animation finishes.
									setVisibleHoldMark(-1,false);
									//
									statusTouch = 2;
								}
							break;
							case 6:
								// Showdown hides the hold marks and reports code 3 on release.
								setVisibleHoldMark(-1,false);
								statusTouch = 3;
							break;
						}
						if(statusTouch != 0){
							break;
						}
					}
				}
			break;
			
			//----------------------
			///	カード移動処理
			//----------------------
			case 1:
				// Waits for the release before reporting the column move.
				if(isTouch == ManagerMB.IS_TOUCH_DOWN){
					break;
				}
				retTouch = 1;
				statusTouch = 0;
			break;
			
			//-----------------------
			///	カードレトライ処理
			//-----------------------
			case 2:
				if(isTouch == ManagerMB.IS_TOUCH_DOWN){
					break;
				}
				retTouch = 2;
				statusTouch = 0;
			break;
			
			//------------------------
			///	カードオートデモ展開
			//------------------------
			case 3:
				if(isTouch == ManagerMB.IS_TOUCH_DOWN){
					break;
				}
				retTouch = 3;
				statusTouch = 0;
			break;
			//
			case ManagerMB.STATUS_TOUCH_RETURN:
				if(isTouch == ManagerMB.IS_TOUCH_DOWN){
					break;
				}
				statusTouch = 0;
			break;
		}
		//
		return retTouch;
	}

	//*** カードを再配置処理　***
	int transDemoCard_Poker(){
		int retTouch = 0;
		//
		switch(demoStep0){
			// After a redraw, every raised card is lowered into row 0 and the cards then slide to
			// their slots.
			case 0:
				for(int x0=0;x0<gf.playField_w;x0++){
					int p = gf.playField[x0,1].index;
					bool s = gf.playField[x0,1].side;
					//
					if(p >= 0){
						gf.playField[x0,1].index = -1;
						gf.playField[x0,1].side = false;
						gf.playField[x0,0].index = p;
						gf.playField[x0,0].side = s;
						gf.cards[p].fieldX = x0;
						gf.cards[p].fieldY = 0;
						gf.cards[p].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;	//フィールド
					}
				}
				setPosTarget_playField(ManagerMB.MOVESPEED.SLOW);
				//
				demoCount = 0;
				demoTimer = 0;
				demoStep0 = 1;
				break;
			case 1:	//カードをスライドしてリセット状態になる
				if(demoTimer > 0){
					demoTimer--;
					break;
				}
				//回転開始
				if(demoCount < 5){
					// Column by column, every 3 frames, the side flag is turned off, as in the
					// deal animation.
					int p = gf.playField[demoCount,0].index;
					gf.playField[demoCount,0].side = false;
					gf.cards[p].setSide(false);
					//
					demoCount++;
					demoTimer = 2;
				} else {
					demoStep0 = 2;
				}
			break;
			// Waits for movement to end, then pauses 15 frames. From then on it returns 1 on every
			// call until the caller leaves step 2; the caller resets demoStep0 to 0 before using
			// it again.
			case 2:
				if(gf.isMovingCards() == true){
					break;
				}
				demoStep0 = 3;
				demoTimer = 15;
			break;
			case 3:
				if(demoTimer > 0){
					demoTimer--;
				} else {
					retTouch = 1;
				}
			break;
		}
		return retTouch;
	}

	//*** ポーカー判定のチェック ***
	WorkMB.POKER_HANDS checkPokerHands(){
		// holdArr rows hold a card index and its rank; holdNum rows hold a rank group and its
		// count.
		int[,] holdArr = new int[5,2];	//index,number
		int[,] holdNum = new int[5,2];	//number,cnt
		int p1,p0;
		int flagFlush = 0;
		WorkMB.POKER_HANDS	ret;
		
		//->ワークに保存して数値の大きい順に並べ直す
		for(p0=0;p0<5;p0++){
			holdArr[p0,0] = gf.playField[p0,0].index;
			holdArr[p0,1] = gf.cards[gf.playField[p0,0].index].number;
		}
		// The grouping and straight checks below rely on qsortRev leaving the rows ordered by
		// rank, highest first, so that equal ranks are next to each other.
		ManagerMB.qsortRev(holdArr,0,5-1);	//降順に並べ直し
		
		//->数値を統計
		for(p0=0;p0<5;p0++){
			holdNum[p0,0] = 0;
			holdNum[p0,1] = 0;
		}
		// p1 ends as the number of distinct ranks minus 1. Example: ranks 9,9,5,5,2 give the
		// groups (9,2),(5,2),(2,1) and p1 = 2.
		p1 = 0;
		int number = gf.cards[holdArr[0,0]].number;	//最初の数字
		for(p0=0;p0<5;p0++){
			if(gf.cards[holdArr[p0,0]].number != number){
				p1++;
			}
			number = gf.cards[holdArr[p0,0]].number;
			holdNum[p1,0] = number;
			holdNum[p1,1]++;
		}
		//->フラッシュチェック
		int kind = gf.cards[holdArr[0,0]].kind;
		// It is a flush only if the loop reaches p0 == 5, meaning every card shares the first
		// card's kind.
		for(p0=1;p0<5;p0++){
			if(gf.cards[holdArr[p0,0]].kind != kind){
				break;
			}
		}
		if(p0 == 5){
			flagFlush = 1;
		}
		//->ストレートチェック
		//--->ロイヤル
		int[] arr = new int[]{12,11,10,9,0};
		// The royal pattern is the sorted ranks 12,11,10,9,0 exactly; rank 0 comes last in
		// descending order.
		for(p0=0;p0<5;p0++){
			if(gf.cards[holdArr[p0,0]].number != arr[p0]){
				break;
			}
		}
		if(p0 == 5){
			if(flagFlush == 1){
				ret = WorkMB.POKER_HANDS.ROYAL_FLUSH;
			} else {
				ret = WorkMB.POKER_HANDS.STRAIGHT;
			}
			return ret;
		}
		//--->ストレート
		number = gf.cards[holdArr[0,0]].number;	//降順に並んでいる
		// A straight needs each following rank to be one lower: 8,7,6,5,4 passes, while 8,7,6,5,3
		// stops at p0 = 4.
		for(p0=1;p0<5;p0++){
			if(gf.cards[holdArr[p0,0]].number != (number - 1)){
				break;
			}
			number = number - 1;
		}
		if(p0 == 5){
			if(flagFlush == 1){
				ret = WorkMB.POKER_HANDS.STRAIGHT_FLUSH;
			} else {
				ret = WorkMB.POKER_HANDS.STRAIGHT;
			}
			return ret;
		}
		//--->フラッシュ
		if(flagFlush == 1){
			// A flush is tested after both straight checks, so straight flushes outrank it, and
			// before the rank groups.
			ret = WorkMB.POKER_HANDS.FLUSH;
			return ret;
		}
		//--->標準チェック
		if(p1 >= 4){	//全て異なる数字の状態
			// p1 of 4 means five distinct ranks with no straight or flush, which is a loss.
			ret = WorkMB.POKER_HANDS.NON;
			return ret;
		}
		//--->フォーカード or フルハウス
		if(p1 <= 1){	//２枚の数字がある状態
			// Two rank groups can only be 4+1 (four of a kind) or 3+2 (full house).
			if( (holdNum[0,1] == 4) || (holdNum[1,1] == 4) ){
				ret = WorkMB.POKER_HANDS.FOUR_OF_A_KIND;
			} else {
				ret = WorkMB.POKER_HANDS.FULLHOUSE;
			}
			return ret;
		}
		//--->スリーカード or ツーペア
		if(p1 == 2){	//3枚の数字がある状態
			// Three rank groups are either 3+1+1 (three of a kind) or 2+2+1 (two pair).
			if( (holdNum[0,1] == 3) || (holdNum[1,1] == 3) || (holdNum[2,1] == 3) ){
				ret = WorkMB.POKER_HANDS.THREE_OF_A_KIND;
			} else {
				ret = WorkMB.POKER_HANDS.TWO_PAIR;
			}
			return ret;
		}
		//--->ワンペア
		for(p0=0;p0<5;p0++){
			// What remains is one pair, and it scores only if its rank is 10 or higher or is 0: a
			// pair of rank 4 returns NON.
			if(holdNum[p0,1] == 2){
				if( (holdNum[p0,0] >= 10) || (holdNum[p0,0] == 0)){
					ret = WorkMB.POKER_HANDS.ONE_PAIR;
					return ret;
				}
			}
		}
		//--->
		ret = WorkMB.POKER_HANDS.NON;
		return ret;
	}

	//*** カードの移動指示	（完成した場所へ）***
	void setCard_move2finish(int index){
		//	前エリアから移動元用のデータを削除する
		gf.playField[gf.cards[index].fieldX,gf.cards[index].fieldY].index = -1;
		
		//
		gf.suuCardsFinish[0]++;
		// The count is incremented first, so count-1 is the new slot: the first discard goes to
		// slot 0 with order 902. The card's fieldX and fieldY must still name its grid slot,
		// because that slot is cleared above.
		gf.cardsFinish[0,gf.suuCardsFinish[0]-1].index = index;	//追加されたデータの場所割り当てなので-1する
		gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;	//	空き山札エリアに設定する
		gf.cards[index].posTarget = getPosOne_cardsFinish();
		gf.cards[index].setSortingOrder(900 + gf.suuCardsFinish[0]*2);
		gf.cards[index].countMove = 10;
	}
	
	//*** カードの移動指示	（フィールドに戻す）***
	void setCard_move2field(int index,int x0,int y0){
		//
		gf.playField[x0,y0].index = index;
		// Used by the redraw. The order is set in the 300 range until setPosTarget_playField moves
		// it to the 600 range.
		gf.playField[x0,y0].side = true;
		//
		gf.cards[index].fieldX = x0;
		gf.cards[index].fieldY = y0;
		gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
		gf.cards[index].setSide(true);
		gf.cards[index].posTarget = getPosOne_playField(x0,y0);
		gf.cards[index].setSortingOrder(300 + y0*2);
		gf.cards[index].countMove = 10;
	}

	//*** カードの移動指示	（攻撃演出に移る）***
	void setCard_move2attack(int index){
		//	前エリアから移動元用のデータを削除する
		gf.playField[gf.cards[index].fieldX,gf.cards[index].fieldY].index = -1;
		
		//
		gf.suuCardsFinish[0]++;
		// Same bookkeeping as setCard_move2finish, but the card flies to the attack point instead
		// of the finish pile.
		gf.cardsFinish[0,gf.suuCardsFinish[0]-1].index = index;	//追加されたデータの場所割り当てなので-1する
		gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;	//	完成エリアに設定する
		gf.cards[index].posTarget = getPosOne_cardsAttack();
		gf.cards[index].setSortingOrder(900 + gf.suuCardsFinish[0]*2);
		gf.cards[index].countMove = 10;
	}
	
	//*** 履歴に登録されている情報を展開する	***
	void popHistory_Poker(){
		// popHistory_Common restores the board arrays from history, and every card is then snapped
		// to its restored place without animation.
		int[] added = new int[4];
		gf.popHistory_Common(added);
		//
		resetPosPlayField_Poker();
		resetPosCardsDeck_Poker();
		resetPosCardsFinish_Poker(0);
	}



	//----------------------
	///	カード座標リセット
	//----------------------
	//***	損耗カードの座標情報をセットしなおす	***
	void resetPosCardsDeck_Poker(){
		// Deck cards are snapped to the deck position, with their side flags taken from their deck
		// slots.
		for(int p1=0;p1<gf.suuCardsDeck;p1++){
			int p0 = gf.cardsDeck[p1].index;
			if(p0 >= 0){
				gf.cards[p0].transform.position = getPosOne_cardsDeck();
				gf.cards[p0].setSortingOrder(300 + p1*2);
				gf.cards[p0].setSide(gf.cardsDeck[p1].side);
			}
		}
	}
	
	//***	完成カードの座標情報をセットしなおす	***
	void resetPosCardsFinish_Poker(int w){
		// Finished cards are stacked at one point and ordered by their pile position.
		for(int p1=0;p1<gf.suuCardsFinish[w];p1++){
			int p0 = gf.cardsFinish[w,p1].index;
			if(p0 >= 0){
				gf.cards[p0].transform.position = getPosOne_cardsFinish();
				gf.cards[p0].setSortingOrder(900 + p1*2);
				gf.cards[p0].setSide(gf.cardsFinish[w,p1].side);
			}
		}
	}
	
	//***	プレイフィールド上の情報を整理する	***
	void resetHoldPlayField_Poker(){
		// Changes only data: the raised cards move to row 0 with fieldY updated, but no target is
		// set. Callers follow with setPosTarget_playField or resetPosPlayField_Poker.
		for(int p0=0;p0<gf.playField_w;p0++){
			int p = gf.playField[p0,1].index;
			bool s = gf.playField[p0,1].side;
			//
			if(p >= 0){
				gf.playField[p0,1].index = -1;
				gf.playField[p0,1].side = false;
				gf.playField[p0,0].index = p;
				gf.playField[p0,0].side = s;
				gf.cards[p].fieldY = 0;
			}
		}
	}

	//***	プレイフィールドの座標を再度セットする	***
	void resetPosPlayField_Poker(){
		// Each grid card gets its field coordinates, kind and side set again from the grid, and is
		// then snapped into place.
		for(int p1=0;p1<gf.playField_h;p1++){
			for(int p0=0;p0<gf.playField_w;p0++){
				int p = gf.playField[p0,p1].index;
				if(p >= 0){
					gf.cards[p].fieldX = p0;
					gf.cards[p].fieldY = p1;
					gf.cards[p].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
					gf.cards[p].setSide(gf.playField[p0,p1].side);
				}
			}
		}
		setPos_playField();
	}
	
	//----------------------
	///	プレイフィールド
	//----------------------
	//***	カードの位置設定  ***
	void setPos_playField(){
		//	配置計算
		setPosTarget_playField(ManagerMB.MOVESPEED.NONE);
		//	位置字引用
		for(int p0=0;p0<gf.playField_w;p0++){
			// Targets are computed with MOVESPEED.NONE and then copied straight into the
			// transforms, so the cards jump instead of gliding.
			for(int p1=0;p1<gf.playField_h;p1++){
				int p = gf.playField[p0,p1].index;
				if(p >= 0){
					gf.cards[p].transform.position = gf.cards[p].posTarget;
				}
			}
		}
	}
	
	//***	プレイフィールドの広がった時のカードの位置設定  ***
	void setPosTarget_playField(int movetime){
		for(int p0=0;p0<gf.playField_w;p0++){
			for(int p1=0;p1<gf.playField_h;p1++){
				int p = gf.playField[p0,p1].index;
				if(p >= 0){
					gf.cards[p].posTarget = getPosOne_playField(p0,p1);
					// Row 1 uses order 602 against 600 for row 0, so a raised card draws over the
					// one below it.
					gf.cards[p].setSortingOrder(600 + p1*2);
					gf.cards[p].countMove = movetime;
				}
			}
		}
	}
	
	//***	プレイフィールドの個別位置情報を返す  ***
	Vector3 getPosOne_playField(int x0,int y0){
		float	gapXX = gf.dispCard_w + gf.dispCardGapX;
		float	xx = gf.dispTopX + 0.5f*gf.dispCard_w + x0*gapXX;
		// Example: column 0, row 0 gives x = -264+48 = -216 and y = 480-68 = 412; row 1 adds 50,
		// giving y = 462.
		float	yy = gf.dispTopY - 0.5f*gf.dispCard_h + y0*gf.dispCardGapY;
		return new Vector3(xx,yy,1);
	}
	
	//***	完成山札場所座表取得処理  ***
	Vector3 getPosOne_cardsFinish(){
		float	gapXX = gf.dispCard_w + gf.dispCardGapX;
		// With the Poker layout this is (-162,168), left of the showdown icon.
		float xx = gf.dispTopX + gf.dispCard_w / 2 + 0.5f*gapXX;
		float yy = 100 + gf.dispCard_h*0.5f;
		return new Vector3(xx,yy,1);
	}
	
	//***	山札場所座表取得処理 処理  ***
	Vector3 getPosOne_cardsDeck(){
		float	gapXX = gf.dispCard_w + gf.dispCardGapX;
		// With the Poker layout this is (162,168), the same point as touch area 5.
		float xx = gf.dispTopX + gf.dispCard_w / 2 + 3.5f*gapXX;
		float yy = 100 + gf.dispCard_h*0.5f;
		return new Vector3(xx,yy,1);
	}
	
	//*** 	攻撃場所座表取得処理 ***
	Vector3 getPosOne_cardsAttack(){
		float	xx = 0;
		float	yy = 600;
		return new Vector3(xx,yy,1);
	}

	//===============================================
	///	表示初期化
	//===============================================
	void initDisplayPlayField_Poker(){
		GameObject prefab;
		GameObject obj;
		Vector3 pos;
		
		//-------------------------
		///	エリアアイコン
		//-------------------------
		pos = new Vector3(0,100 + gf.dispCard_h*0.5f,1);
		// The pile icons are placed once, in world space, without being parented to the canvas.
		prefab = (GameObject)Resources.Load ("Card/CardShowdown");	//出来上がった札置き場
		obj = Instantiate (prefab, pos, transform.rotation) as GameObject;
		obj.transform.localScale = new Vector3(gf.dispCard_scale,gf.dispCard_scale,1);
		//
		pos = getPosOne_cardsDeck();
		prefab = (GameObject)Resources.Load ("Card/CardDraw");		//カード山札
		obj = Instantiate (prefab, pos, transform.rotation) as GameObject;
		obj.transform.localScale = new Vector3(gf.dispCard_scale,gf.dispCard_scale,1);
		
		//-------------------------
		///	ホールドカード
		//-------------------------
		prefab = (GameObject)Resources.Load ("Card/CardHold");		//Holdカード
		for(int p0=0;p0<5;p0++){
			pos = getPosOne_playField(p0,0);
			// Hold marks sit at the row 0 positions and stay hidden until setVisibleHoldMark turns
			// them on.
			objHold[p0] = Instantiate (prefab, pos, transform.rotation) as GameObject;
			objHold[p0].transform.localScale = new Vector3(gf.dispCard_scale,gf.dispCard_scale,1);
			objHold[p0].GetComponent<Renderer>().enabled = false;
		}
	}
	void setVisibleHoldMark(int p0,bool flag){
		// An index outside 0 to 4, such as the -1 used by callers, applies the flag to all five
		// marks.
		if(p0 < 0 || p0 > 4){
			for(p0=0;p0<5;p0++){
				objHold[p0].GetComponent<Renderer>().enabled = flag;
			}
		} else {
			objHold[p0].GetComponent<Renderer>().enabled = flag;
		}
	}

	//-----------------------------------------------
	///	テキスト表示
	//-----------------------------------------------
	void initDisplayScore(){
		//-------------------------
		///	スコア
		//-------------------------
		objText = new GameObject[2];
		// The first text shows the score at the top; the second shows the redraws left and is
		// filled each frame by setDisplayScore.
		GameObject prefabText = (GameObject)Resources.Load ("TextSimple");	//テキスト
		objText[0] = Instantiate (prefabText, new Vector3(120,910,0), transform.rotation) as GameObject;
		objText[0].transform.SetParent(objCanvas.transform);
		Text tex = objText[0].GetComponent<Text>();
		tex.alignment = TextAnchor.LowerLeft;
		tex.text = "SCORE:" + gf.score;
		//------------------------
		///	山札の数
		//------------------------
		objText[1] = Instantiate (prefabText, new Vector3(20,50,0), transform.rotation) as GameObject;
		objText[1].transform.SetParent(objCanvas.transform);
		tex = objText[1].GetComponent<Text>();
		tex.alignment = TextAnchor.LowerRight;
		tex.text = string.Empty;
	}
	void setDisplayScore(){
		//----------------------
		///	スコア
		//----------------------
		Text tex = objText[0].GetComponent<Text>();
		tex.text = "SCORE:" + gf.score;
		//----------------------
		///	残り山札
		//----------------------
		tex = objText[1].GetComponent<Text>();
		// The count of redraws left is inserted into the localized message "txt_msg_restpoker".
		tex.text = gw.getTextWith("txt_msg_restpoker",gf.cntRetryDeck.ToString());
	}

	//-----------------------------------------------
	///	Bar表示
	//-----------------------------------------------
	void initBarHP(){
		//----------------------
		///	BaseLine
		//----------------------
		Vector3[] arr = new Vector3[2];
		// Both lines share these endpoints, from x -250 to 250 at y 900, so the red fill covers
		// the gray base from its left end.
		arr[0] = new Vector3(-250, 900,0);
		arr[1] = new Vector3( 250, 900,0);
		GameObject prefabLine = (GameObject)Resources.Load ("LineChain");
		GameObject obj = Instantiate (prefabLine, Vector3.zero, transform.rotation) as GameObject;
		line0 = obj.GetComponent<LineChainMB>();
		line0.setLineChain(arr,10,998);
		line0.setColor(new Color(0.25f,0.25f,0.25f,1f),new Color(0.25f,0.25f,0.25f,1f));
		line0.setDrawPercent(1f);
		//----------------------
		///	Target
		//----------------------
		obj = Instantiate (prefabLine, Vector3.zero, transform.rotation) as GameObject;
		line1 = obj.GetComponent<LineChainMB>();
		line1.setLineChain(arr,10,999);
		line1.setColor(new Color(1,0,0,1f),new Color(1,0,0,1f));
		// The fill starts empty and takes its fraction later through drawBarHP.
		line1.setDrawPercent(0.0f);
	}
	void drawBarHP(int value,int max){
		// Example: nowExp 300 plus score 200 over maxExp 1000 gives 0.5. Float division means a
		// max of 0 gives an infinite or NaN fraction rather than an exception.
		float per = ((float)value/(float)max);
		line1.setDrawPercent(per);
	}
}
