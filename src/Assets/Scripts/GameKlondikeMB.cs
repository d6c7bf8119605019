/*
 * Runs one Klondike solitaire table as a Unity component. Start wires up the shared manager
 * objects, the deck and the screen layout, and Update then drives TransGame on every frame unless
 * the game is paused. TransGame is a two-level state machine in gameStep0 and gameStep1. It deals
 * with an animation, waits for touches, applies moves, turns exposed cards, scores, handles undo
 * and menu buttons, and at the end sends cards to the finish piles and records results. Board data
 * lives in the shared GameFieldMB arrays; each move edits those arrays first and then retargets
 * card objects.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

/// <summary>
/// Holds only per-scene flow state. The card model itself belongs to the GameFieldMB found in
/// Start, so no method here may run before Start has filled gf.
/// </summary>
public class GameKlondikeMB : MonoBehaviour
{
	// GUIスタイル
	public GUISkin myGUISkin;
	public GUIStyle myModalStyle;

	// ゲーム管理用
	private WorkMB gw;						// ゲームワーク
	/// <summary>
	/// These manager references are found by object name in Start and used by nearly every method
	/// below.
	/// </summary>
	private SoundMB sdm;					// サウンド管理
	private ManagerMB gman;					// ゲーム管理
	private GameFieldMB gf;					// 場の状態

	// ゲーム実行用
	private GameObject objCanvas;
	private GameObject objPanel;
	private GameObject objFooter;
	/// <summary>
	/// Four UI texts for score, time, deck recycles left and undo count. initDisplayScore creates
	/// them, and setDisplayScore rewrites their strings every frame.
	/// </summary>
	private GameObject[] objText;

	/// <summary>
	/// Outer phase of TransGame: 0 sets up a deal, 1 animates the deal, 2 is play, 3 shows the
	/// cannot-deal notice and 4 runs the win sequence.
	/// </summary>
	private int gameStep0;
	/// <summary>
	/// Sub-step within the current gameStep0. Phase changes reset it to 0, except undo, which jumps
	/// straight to sub-step 3 of play.
	/// </summary>
	private int gameStep1;
	/// <summary>
	/// Touch state for transTouchCard_Klondike. 0 is idle; any other value is one of the
	/// ManagerMB.STATUS_TOUCH_* constants.
	/// </summary>
	private int statusTouch;
	/// <summary>
	/// Frame countdown used while the notice and win panels are shown, for example 105 frames
	/// before moving on.
	/// </summary>
	private int count;
	/// <summary>
	/// Score change gathered over one move: -1 per placement, +16 per turned card and +400 for a
	/// finished layout. It is handed to gf.addScore once the cards have settled.
	/// </summary>
	private int pts;

	/// <summary>
	/// demoStep0 is the phase of the deal animation, demoCount the table entry or column reached,
	/// and demoTimer the frames left before the next card is handled.
	/// </summary>
	private int demoStep0;
	private int demoCount;
	private int demoTimer;

	//------------------------------------------------------------------------
	// ゲーム命令用クラス
	private class ClistOne
	{
		/// <summary>
		/// One candidate drop spot found by getNearestPutPosition: column or pile x, landing row y,
		/// the FIELD_KIND of the target, and dist, the squared screen distance from the dragged
		/// card.
		/// </summary>
		public int x;
		public int y;
		public int toFieldKind;
		public int dist;

		public ClistOne( int x0, int y0, int kind )
		{
			x = x0;
			y = y0;
			toFieldKind = kind;
			// dist starts at 0; getNearestPutPosition writes the measured distance right after
			// construction.
			dist = 0;
		}
	}

	//------------------------------------------------------------------------
	// 初期化処理
	//  Use this for initialization
	void Start ()
	{
		// ゲーム管理スクリプト取得
		gman = GameObject.Find( "Manager" ).GetComponent<ManagerMB>();
		// Each of these scene objects must exist. GameObject.Find returns null for a missing name,
		// and the following GetComponent call would then throw.
		gw = GameObject.Find( "Work" ).GetComponent<WorkMB>();
		gf = GameObject.Find( "GameField" ).GetComponent<GameFieldMB>();
		sdm = GameObject.Find( "Sound" ).GetComponent<SoundMB>();

		// ゲームモード初期化対策
		if( gw.iGameMode < 0 ){
			// A negative stored mode falls back to KLONDIKE before the enum copy below is taken
			// from it.
			gw.iGameMode = (int)WorkMB.GAME_MODE.KLONDIKE;
		}
		// transDemo_MakingField_Klondike tests this enum copy, while the rest of the layout code
		// compares the int iGameMode.
		gw.gameMode = (WorkMB.GAME_MODE)gw.iGameMode;

		// 実績の初期化
		gman.initAchievementWork( gf );

		// ゲーム情報初期化
		gf.initGameInfo( gw );

		// ゲーム情報の編集
		gw.setValueRecordsGame( gw.iGameMode, gf );

		// ゲーム開始初期化
		gf.score = 0;
		// Score and damage are cleared here and again in step 0 of TransGame, which runs again on
		// every retry.
		gf.damage = 0;

		// ゲームステータス初期化
		gw.isGetHiScore = false;
		// Pause, quit, menu and game-running flags live on the shared work object, so the pause
		// window and footer can change them from outside this class.
		gw.isPauseGame = false;
		gw.isQuitGame = false;
		gw.isGameNow = false;
		gw.isMenuOpen = false;

		// キャンバス
		GameObject objCanvasBase = (GameObject )Resources.Load( "CanvasNormal" );
		// The footer, the score texts and every panel created later are parented to this canvas.
		objCanvas = Instantiate( objCanvasBase, Vector3.zero, transform.rotation ) as GameObject;

		// フッター
		gf.colorMenuBase   = new Color( 0.25390625f, 0.4609375f, 0.296875f, 1.0f );
		gf.colorMenuButton = new Color( 0.171875f, 0.6796875f, 0.15625f, 1.0f );
		// The footer colours are stored on gf so that the item branches of TransGame can rebuild
		// the footer with the same colours.
		objFooter = gman.setMenuFooterCommon( this.transform, gf.colorMenuBase, gf.colorMenuButton );
		objFooter.transform.SetParent( objCanvas.transform );
		// retValueButton carries the last button pressed on the footer or panels. TransGame reads
		// it and sets it back to VAL_BTN_NONE when it acts on it.
		gw.retValueButton = ManagerMB.VAL_BTN_NONE;
		
		// マスク
		gman.setMaskMargin( (int)WorkMB.AREA_MARGIN.DEF );
		
		// 山札を初期化
		if( gw.iGameMode != (int)WorkMB.GAME_MODE.KLONDIKE2 ){
			// KLONDIKE2 uses 104 cards, and initParameterPlayField_Klondike switches to 9 columns
			// and 8 finish piles to match. Deck creation comes before the layout call, which sizes
			// columns from gf.suuCards, and the layout values must be set before the card display
			// is built.
			gf.initCards1st( 52, 4, 0.634f );
		}else{
			gf.initCards1st( 104, 4, 0.55f );
		}

		// ランダム種の初期化
		gman.initRandomSeed( -1 );
		
		// 場の情報、カード情報を設定
		initParameterPlayField_Klondike();

		// 背景城の画像初期化
		gman.dispBgCastle( gw.progress["area"], 600 );

		// カードを表示
		initDisplayPlayField_Klondike();

		// スコアデータの表示
		initDisplayScore();

		// 実行時間計測スタート
		gman.startPlayTime();
		
		// 状態の初期化
		statusTouch = 0;
		// Starting at gameStep0 0 means the first unpaused Update builds the actual deal; Start
		// only prepares the scene.
		gameStep0 = 0;
		gameStep1 = 0;
		count = 0;
	}

	//------------------------------------------------------------------------
	// メインループ
	//  Update is called once per frame
	void Update()
	{
		// The clock and the score texts refresh every frame even while paused; only the game logic
		// in TransGame stops while isPauseGame is set.
		gman.updatePlayTime( false );
		setDisplayScore();

		if( !gw.isPauseGame ){
			TransGame();
		}
	}

	//------------------------------------------------------------------------
	// ポーズ画面の表示と終了処理
	void OnGUI()
	{
		// GUI drawing is offset and scaled by the camera's values, so the fixed 400x200 modal
		// rectangle follows the scaled screen.
		GUI.skin = myGUISkin;
		CameraMB cam = GameObject.Find( "Main Camera" ).GetComponent<CameraMB>();
		GUI.matrix = Matrix4x4.TRS( cam.dispOffset, Quaternion.identity, cam.dispScale );

		// On Android the Escape key, which Unity reports for the back button, sets the pause flag
		// that opens the modal window below.
		if( Application.platform == RuntimePlatform.Android ){
			if( Input.GetKey( KeyCode.Escape ) ){
				gw.isPauseGame = true;
			}
		}

		if( gw.isPauseGame ){
			GUI.ModalWindow( 0, new Rect( 120, 380, 400, 200 ), gman.ModalWindowCallback, string.Empty, myModalStyle );
		}

		// The flag is cleared first so the quit path runs once. Records go through
		// setValueRecordsWhenLose and are saved locally and online before the GameMode scene
		// loads.
		if( gw.isQuitGame ){
			gw.isQuitGame = false;
			gf.resetItemEffectAll();
			gf.setValueRecordsWhenLose( gw );
			gman.saveGameStatus();
			gman.saveDataToNCMB();
			gw.retValueButton = ManagerMB.VAL_BTN_NONE;
			Application.LoadLevel( "GameMode" );
			return;
		}
	}

	//------------------------------------------------------------------------
	// ゲーム画面
	void TransGame()
	{
		// メニュー表示中の対応
		if( objFooter.GetComponent<PanelMenuFooterMB>().isActiveMenu() ){
			
			// メニュー選択ケア
			switch( gw.retValueButton ){
			// Undo is taken only during play or the notice (gameStep0 2 or 3), and only when
			// unlimited undo is on or a counted undo remains. It spends one count and hands over
			// to sub-step 3 of play.
			case ManagerMB.VAL_BTN_YMOVER_UNDO:			// 一手戻る
				if( gf.flagUndo != 0 || gf.cntUndo > 0 ){
					if( gameStep0 >= 2 && gameStep0 <= 3 ){		// 勝利条件成立中は無効、
						if( gf.cntUndo > 0 ){
							gf.cntUndo --;
						}
						// Forcing gameStep0 to 2 also ends a running cannot-deal notice early.
						gameStep0 = 2;
						gameStep1 = 3;
					}
				}
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				break;
			// RETRY clears the seed and the item effects before restarting at step 0.
			case ManagerMB.VAL_BTN_GAME_RETRY:
				gw.randomSeed = -1;
				gf.resetItemEffectAll();
				gf.setValueRecordsWhenLose( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				gameStep0 = 0;
				gameStep1 = 0;
				break;
			// AGAIN leaves gw.randomSeed and the item effects as they are, so step 0 passes the
			// same seed value to initRandomSeed as the last deal did.
			case ManagerMB.VAL_BTN_GAME_AGAIN:
				gf.setValueRecordsWhenLose( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				gameStep0 = 0;
				gameStep1 = 0;
				break;
			// Leaving for mode select is recorded through setValueRecordsWhenLose and saved before
			// the scene changes.
			case ManagerMB.VAL_BTN_GAME_MODE:
				gf.resetItemEffectAll();
				gf.setValueRecordsWhenLose( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				Application.LoadLevel( "GameMode" );
				break;
			// The undo item is spent only if one is owned and unlimited undo is not already on.
			// flagUndo 1 lets undo ignore cntUndo and makes setDisplayScore show the unlimited
			// text.
			case ManagerMB.VAL_BTN_ITEM_UNDOSET:
				if( gw.item["undo"] <= 0 || gf.flagUndo == 1 ){
					break;
				}
				gw.item["undo"] --;
				gf.flagUndo = 1;
				gf.setValueRecords( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				// After an item is spent, the footer and all four score texts are destroyed and
				// rebuilt. The old texts must be destroyed here because initDisplayScore allocates
				// a fresh objText array and would otherwise leave them on the canvas.
				Destroy( objFooter );
				objFooter = gman.setMenuFooterCommon( this.transform, gf.colorMenuBase, gf.colorMenuButton );
				objFooter.transform.SetParent( objCanvas.transform );
				for( int i=0; i<objText.Length; i++ ){
					Destroy( objText[i] );
				}
				initDisplayScore();
				break;
			// The skeleton item takes effect on the current cards at once, and step 0 reapplies it
			// from flagSkeleton on every later deal.
			case ManagerMB.VAL_BTN_ITEM_SKELETONSET:
				if( gw.item["skeleton"] <= 0 || gf.flagSkeleton == 1 ){
					break;
				}
				gw.item["skeleton"] --;
				gf.flagSkeleton = 1;
				gf.setSkeletonCards( true );
				gf.setValueRecords( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				Destroy( objFooter );
				objFooter = gman.setMenuFooterCommon( this.transform, gf.colorMenuBase, gf.colorMenuButton );
				objFooter.transform.SetParent( objCanvas.transform );
				for( int i=0; i<objText.Length; i++ ){
					Destroy( objText[i] );
				}
				initDisplayScore();
				break;
			// Win deal sets flagWinDeal, clears the seed, saves, and restarts from step 0 so a new
			// deal is built.
			case ManagerMB.VAL_BTN_ITEM_WINDEALSET:
				if( gw.item["windeal"] <= 0){
					break;
				}
				gw.item["windeal"] --;
				gf.flagWinDeal = 1;
				Destroy( objFooter );
				objFooter = gman.setMenuFooterCommon( this.transform, gf.colorMenuBase, gf.colorMenuButton );
				objFooter.transform.SetParent( objCanvas.transform );
				for( int i=0; i<objText.Length; i++ ){
					Destroy( objText[i] );
				}
				initDisplayScore();
				gw.randomSeed = -1;
				gf.setValueRecords( gw );
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				gameStep0 = 0;
				gameStep1 = 0;
				break;
			default:
				break;
			}
		}
		
		// Each frame runs exactly one branch of the outer phase. A phase that waits simply breaks
		// and is entered again on the next frame.
		switch( gameStep0 ){
		// Step 0 builds a new deal. It clears history, seeds the random series from gw.randomSeed,
		// shuffles the deck, recreates every board array and resets the counters, then moves on to
		// the deal animation.
		case 0:													// 配置ならし開始
			gw.isButtonGameNow = false;
			gw.retValueButton = ManagerMB.VAL_BTN_NONE;
			objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu( true );
			gf.clearHistory();									// ヒストリテーブルクリア
			System.GC.Collect();
			gman.initRandomSeed( gw.randomSeed );				// 乱数系列の初期化
			gf.initPlayDeck_Common();							// 場の山札カードをシャッフル
			initWorkPlayField_Klondike();						// 場の状態を初期化
			
			// Each deal allows two recycles of the drawn pile. The undo count starts at 0 and can
			// grow to 5, gaining one per recorded move.
			gf.cntRetryDeck = 2;
			gf.cntUndo = 0;
			gf.cntUndoMax = 5;

			gf.score = 0;										// スコアの初期化
			gf.damage = 0;

			// The skeleton look is set for every deal from flagSkeleton, so it persists across
			// retries until item effects are reset.
			if( gf.flagSkeleton == 1 ){
				gf.setSkeletonCards( true );					// スケルトンカード
			}else{
				gf.setSkeletonCards( false );					// ノーマルカード
			}

			gman.startPlayTime();
			gw.isMenuOpen = false;
			statusTouch = 0;
			demoStep0 = 0;
			gameStep0 ++;
			gameStep1 = 0;
			break;
		// Waits until the deal animation reports completion. It then stores the dealt layout as
		// the first history entry, clears pts and stops the BGM.
		case 1:													// 配置ならし中
			bool ret = transDemo_MakingField_Klondike();				// はじめのならし配置
			if( !ret ){
				break;
			}
			gf.pushHistory();									// 初期配置をヒストリに保存
			pts = 0;
			sdm.stopBGM();
			gameStep0 ++;
			gameStep1 = 0;
			break;
		case 2:													// プレイ中
			switch( gameStep1 ){
			// Result 1 means a touch was released and cards may be moving. Result 2 means a deck
			// tap found nothing left to deal. isButtonGameNow is true only on frames where no
			// touch is being handled.
			case 0:												// カードに触れるの待ち
				gw.isButtonGameNow = false;
				int retTouch = transTouchCard_Klondike();			// カードへのタッチ
				switch( retTouch ){
				case 1:
					gameStep1 = 1;
					break;
				case 2:
					gameStep0 = 3;								// 山札が空の場合、やり直し不可
					gameStep1 = 0;
					break;
				default:
					gw.isButtonGameNow = true;
					break;
				}
				break;
			// Once all cards stop, the finished-layout check runs only if the deck and the drawn
			// pile are both empty. A positive result adds its 400 points to pts and jumps to the
			// win sequence.
			case 1:												// カードを動かし中
				if( gf.isMovingCards() ){
					break;
				}
				// 終了ステータスの調査と勝利条件成立時の処置
				if( gf.suuCardsDeck <= 0 && gf.suuCardsAppear <= 0 ){
					int suuFinish = checkCompleteLine_Klondike();
					if( suuFinish > 0 ){
						pts += suuFinish;
						gf.addScore( pts );
						gameStep0 = 4;
						gameStep1 = 0;
						break;
					}
				}
				gameStep1 = 2;
				break;
			// On NOT_WIN_YET, newly exposed cards are turned, their points are added and control
			// returns to waiting for touch. Whatever the result, pts is passed to addScore and
			// then zeroed.
			case 2:												// カードの移動処理
				// カードが移動しきったら、引っくり返して表示
				if( gf.isMovingCards() ){
					break;
				}
				// 終了ステータスの調査と勝利条件成立時の処置
				int retStatus = checkStatusGame_Klondike();
				switch( retStatus ){
				case (int)ManagerMB.CHK_STATUS.NOT_WIN_YET:
					pts += openCardsAfterMoving_Klondike();
					gameStep1 = 0;
					break;
				default:
					break;
				}
				gf.addScore( pts );
				pts = 0;
				break;
			// Undo needs at least two history entries; the dealt layout pushed in step 1 is one of
			// them. With fewer, control just returns to waiting.
			case 3:												// 一手戻る処理
				if( gf.suuHistory < 2 ){
					gameStep1 = 0;
					break;
				}
				popHistory_Klondike();
				sdm.playSE( SoundMB.SE_KIND.CANCEL );
				gameStep1 = 0;
				break;
			default:
				break;
			}
			break;
		// Reached when a deck tap reports result 2. It shows the cannot-deal panel, waits 105
		// frames and returns to play.
		case 3:													// カードが山札から捌けなくなったときの処置
			switch( gameStep1 ){
			case 0:
				// お知らせPNL表示
				GameObject objPnlBase = (GameObject)Resources.Load( "Game/PanelInfo" );
				GameObject objPnl = Instantiate( objPnlBase, Vector3.zero, transform.rotation ) as GameObject;
				objPnl.transform.SetParent( objCanvas.transform );
				PanelInfoMB pnl = objPnl.GetComponent<PanelInfoMB>();
				pnl.setTextInfo( gw.getText( "txt_msg_cannotdeal" ) );
				pnl.setPanelSize( 380.0f, 120.0f );
				pnl.setFromLowToLow();
				count = 105;
				gameStep1 ++;
				break;
			case 1:												// お知らせ中
				count --;
				if( count > 0 ){
					break;
				}
				gameStep0 = 2;
				gameStep1 = 0;
				break;
			default:
				break;
			}
			break;
		// The win sequence: automatic sending of cards, statistics, achievement display, records,
		// then waiting for a panel button.
		case 4:													// ゲームに勝利した場合の処置
			switch( gameStep1 ){
			// setCardsMove2finish_gameClear moves one card per call and returns true while it
			// still finds one. Bookkeeping therefore starts only after no card can be sent.
			case 0:
				// 自動送りの調査
				if( setCardsMove2finish_gameClear() ){
					break;
				}
				gameStep1 ++;
				break;
			// Waits for the last card to land before writing the play time, score and win counters
			// into gf.info.
			case 1:												// 終了条件成立、カード後始末
				if( gf.isMovingCards() ){
					break;
				}
				// ここからゲーム終了
				sdm.playBGM( SoundMB.BGM_KIND.CLEAR, false );
				gf.info["playTime"] = (int)gman.stopPlayTime();
				gf.info["score"] = gf.score;
				gf.info["lastResult"] = 1;
				gf.info["cntWin"] ++;
				gf.info["cntPlay"] ++;
				gf.info["winStreak"] ++;

				// ゲーム終了PNLを表示
				GameObject objPnlBase = (GameObject )Resources.Load( "Game/PanelGameClear" );
				objPanel = Instantiate( objPnlBase, Vector3.zero, transform.rotation ) as GameObject;
				objPanel.transform.SetParent( objCanvas.transform );
				// Hiding the footer menu stops the menu switch at the top of TransGame from
				// running. retValueButton is cleared so only presses on the clear panel count
				// afterwards.
				objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu( false );	// メニューパネルを非表示
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				count = 105;
				gameStep1 ++;
				break;
			// After 105 frames, achievements are checked. When one is returned it is shown for 180
			// frames and the check runs again, so records are saved only once the check returns a
			// negative value.
			case 2:
				count --;
				if( count > 0 ){
					break;
				}
				// 実績システム判定
				int retAchieve = gman.checkAndSetAchievement( gf );
				if( retAchieve >= 0 ){
					gman.setDispAchievement2( objCanvas, gf, retAchieve );
					sdm.playSE( SoundMB.SE_KIND.ACHIEVE );
					count = 180;
				}else{
					// ハイスコア判定
					if( gf.info["score"] > gf.info["highScore"] ){
						gf.info["highScore"] = gf.info["score"];
						gw.isGetHiScore = true;
					}
					// ベストタイム判定
					if( gf.info["bestTime"] == 0 || gf.info["playTime"] < gf.info["bestTime"] ){
						gf.info["bestTime"] = gf.info["playTime"];
					}
					// 最大連勝数判定
					if( gf.info["winStreak"] > gf.info["maxStreak"] ){
						gf.info["maxStreak"] = gf.info["winStreak"];
					}
					// The points from this game are added to the progress pool before the records
					// are saved.
					gw.progress["restPts"] += gf.score;	// プレイで得た点数を加算
					gf.resetItemEffectAll();			// アイテムリセット
					gf.setValueRecords( gw );			// ゲーム情報の保存
					gman.saveGameStatus();				// ゲーム状態を保存
					gman.saveDataToNCMB();				// データオンライン保存
					objPanel.GetComponent<PanelGameClearMB>().setVisibluButtonNormal();
					gameStep1 ++;
				}
				break;
			// Waits on the clear panel. GAME_MODE loads the mode scene; RETRY destroys the panel
			// and starts a fresh deal with a cleared seed.
			case 3:
				// モード選択ボタンが押された場合
				if( gw.retValueButton == ManagerMB.VAL_BTN_GAME_MODE ){
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					objPanel.transform.SetParent( null );
					Destroy( objPanel );
					Application.LoadLevel( "GameMode" );
				}
				// リトライボタンが押された場合
				else if( gw.retValueButton == ManagerMB.VAL_BTN_GAME_RETRY ){
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					objPanel.transform.SetParent( null );
					Destroy( objPanel );
					gw.randomSeed = -1;
					gameStep0 = 0;
					gameStep1 = 0;
				}
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}
		// gw.gcount goes up once per unpaused frame.
		gw.gcount ++;
	}

	//------------------------------------------------------------------------
	// 初期化関連

	//========================================================================
	// ゲーム情報の初期化 Klondike
	void initParameterPlayField_Klondike()
	{
		// Both layouts give the play field its width as cards plus gaps, and put its left edge at
		// half that width left of centre.
		if( gw.iGameMode != (int)WorkMB.GAME_MODE.KLONDIKE2 ){
			gf.playField_w = 7;					// 場の横幅
			// A column can hold as many rows as there are cards, so its height equals gf.suuCards.
			gf.playField_h = gf.suuCards;		// 場の縦幅
			gf.cardsFinish_w = 4;				// 終了カードの横幅
			gf.orgCard_w = 120.0f;				// カードの横幅オリジナル
			gf.orgCard_h = 170.0f;				// カードの高さオリジナル
			gf.dispCard_w = 76.0f;				// カード横幅固定サイズ
			gf.dispCard_h = 108.0f;				// カード高さ固定サイズ
			gf.dispCardGapX = 6.0f;				// カード間隔の横幅
			gf.dispCardGapY = 43.112f;			// カード間隔の高さ

			// Klondike: 76*7 + 6*6 = 568 wide, so dispTopX = -284. KLONDIKE2: 66*9 + 4*8 = 626
			// wide, so dispTopX = -313.
			gf.dispSize_w = gf.dispCard_w * gf.playField_w + gf.dispCardGapX * (gf.playField_w - 1);
			gf.dispSize_h = 648.0f;
			gf.dispTopX = -0.5f * gf.dispSize_w;
			gf.dispTopY = 890.0f;
		}else{
			gf.playField_w = 9;					// 場の横幅
			gf.playField_h = gf.suuCards;		// 場の縦幅
			gf.cardsFinish_w = 8;				// 終了カードの横幅
			gf.orgCard_w = 120.0f;				// カードの横幅オリジナル
			gf.orgCard_h = 170.0f;				// カードの高さオリジナル
			gf.dispCard_w = 66.0f;				// カード横幅固定サイズ
			gf.dispCard_h = 108.0f;				// カード高さ固定サイズ
			gf.dispCardGapX = 4.0f;				// カード間隔の横幅
			gf.dispCardGapY = 37.4f;			// カード間隔の高さ

			gf.dispSize_w = gf.dispCard_w * gf.playField_w + gf.dispCardGapX * (gf.playField_w - 1);
			gf.dispSize_h = 536.0f;
			gf.dispTopX = -0.5f * gf.dispSize_w;
			gf.dispTopY = 890.0f;
		}
	}
	
	//========================================================================
	// 配置ならしのための、場の状態を初期化と終了用カードを配置 Klondike
	void initWorkPlayField_Klondike()
	{
		// 場の状態を初期化
		gf.playField = new GameFieldMB.PlayCard[gf.playField_w, gf.playField_h];
		// Each slot starts as index -1 with side false, and the rest of the code treats an index
		// below 0 as empty. The pile counts suuCardsFinish, suuCardsAppear and suuTmpMove all
		// start at 0.
		gf.cardsFinish = new GameFieldMB.PlayCard[gf.cardsFinish_w, gf.suuCards];
		gf.suuCardsFinish = new int[gf.cardsFinish_w];
		gf.cardsAppear = new GameFieldMB.PlayCard[gf.suuCards];
		gf.tmpMove = new GameFieldMB.PlayCard[gf.suuCards];
		// プレイ場
		for( int x=0; x<gf.playField_w; x++ ){
			for( int y=0; y<gf.playField_h; y++ ){
				gf.playField[x,y] = new GameFieldMB.PlayCard();
				gf.playField[x,y].index = -1;
				gf.playField[x,y].side = false;
			}
		}
		// 終了カード場
		for( int x=0; x<gf.cardsFinish_w; x++ ){
			for( int y=0; y<gf.suuCards; y++ ){
				gf.cardsFinish[x,y] = new GameFieldMB.PlayCard();
				gf.cardsFinish[x,y].index = -1;
				gf.cardsFinish[x,y].side = false;
			}
			gf.suuCardsFinish[x] = 0;
		}
		// 出札場
		for( int x=0; x<gf.suuCards; x++ ){
			gf.cardsAppear[x] = new GameFieldMB.PlayCard();
			gf.cardsAppear[x].index = -1;
			gf.cardsAppear[x].side = false;
		}
		gf.suuCardsAppear = 0;
		// 一時動かし場
		for( int x=0; x<gf.suuCards; x++ ){
			gf.tmpMove[x] = new GameFieldMB.PlayCard();
			gf.tmpMove[x].index = -1;
			gf.tmpMove[x].side = false;
		}
		gf.suuTmpMove = 0;
		// 操作エリア場
		gf.suuAreaTouch = 3 + gf.cardsFinish_w;
		// Touch areas come in a fixed order: drawn pile, deck, each finish pile, and the whole
		// play field last. The touch search stops at the first area that grabs something, so the
		// small areas win over the large field area. Klondike gets 3 + 4 = 7 areas.
		gf.areaTouch = new GameFieldMB.AreaTouch[gf.suuAreaTouch];
		Vector3 pos = getPosOne_cardsDeck();					// 山札画像の位置
		Vector3 pos2 = getPosOne_cardsAppear( 0 );
		// Each small area is built from its spot's position and half the card width and height,
		// which is 38 and 54 in Klondike.
		gf.areaTouch[0]
			= new GameFieldMB.AreaTouch( (int)pos2.x, (int)pos2.y,				// 出札場エリア
				(int)gf.dispCard_w/2, (int)gf.dispCard_h/2, (int)ManagerMB.AREA_TOUCH.APPEAR );
		gf.areaTouch[1]
			= new GameFieldMB.AreaTouch( (int)pos.x, (int)pos.y,				// 山札場エリア
				(int)gf.dispCard_w/2, (int)gf.dispCard_h/2, (int)ManagerMB.AREA_TOUCH.DECK );
		for( int x=0; x<gf.cardsFinish_w; x++ ){
			pos2 = getPosOne_cardsFinish( x );
			gf.areaTouch[2+x]
				= new GameFieldMB.AreaTouch( (int)pos2.x, (int)pos2.y,			// 終了場エリア
					(int)gf.dispCard_w/2, (int)gf.dispCard_h/2, (int)ManagerMB.AREA_TOUCH.FINISH+x );
		}	
		// The play field area uses fixed screen values instead of the card layout values.
		gf.areaTouch[gf.suuAreaTouch-1]
			= new GameFieldMB.AreaTouch( 0, 480, 320, 480, (int)ManagerMB.AREA_TOUCH.PLAY_FIELD );				// プレイ場エリア
		
	}
	
	//========================================================================
	// 配置ならしのカード移動処理 Klondike
	bool transDemo_MakingField_Klondike()
	{
		bool ret = false;
		int x, y, index;
		int[] demoPos_x0;
		int[] demoPos_y0;
		int suuDemoPos;

		// Each pair of tables lists the dealing order row by row. Row y fills columns y up to the
		// last column, giving 7+6+...+1 = 28 cards for 7 columns and 9+8+...+1 = 45 for 9.
		if( gw.gameMode == WorkMB.GAME_MODE.KLONDIKE2 ){
			demoPos_x0 = new int[45]{ 0, 1, 2, 3, 4, 5, 6, 7, 8,
				                          1, 2, 3, 4, 5, 6, 7, 8,
				                             2, 3, 4, 5, 6, 7, 8,
				                                3, 4, 5, 6, 7, 8,
				                                   4, 5, 6, 7, 8,
				                                      5, 6, 7, 8,
				                                         6, 7, 8,
				                                            7, 8,
				                                               8 };
			demoPos_y0 = new int[45]{ 0, 0, 0, 0, 0, 0, 0, 0, 0,
				                          1, 1, 1, 1, 1, 1, 1, 1,
				                             2, 2, 2, 2, 2, 2, 2,
				                                3, 3, 3, 3, 3, 3,
				                                   4, 4, 4, 4, 4,
				                                      5, 5, 5, 5,
				                                         6, 6, 6,
				                                            7, 7,
				                                               8 };
			suuDemoPos = 45;
		}else{
			demoPos_x0 = new int[28]{ 0, 1, 2, 3, 4, 5, 6,
                                      1, 2, 3, 4, 5, 6,
                                         2, 3, 4, 5, 6,
                                            3, 4, 5, 6,
                                               4, 5, 6,
                                                  5, 6,
                                                     6 };
			demoPos_y0 = new int[28]{ 0, 0, 0, 0, 0, 0, 0,
                                      1, 1, 1, 1, 1, 1,
                                         2, 2, 2, 2, 2,
                                            3, 3, 3, 3,
                                               4, 4, 4,
                                                  5, 5,
                                                     6 };
			suuDemoPos = 28;
		}
		switch( demoStep0 ){
		// Step 0 stacks the deck at its spot and fills the deal slots from drawNextCard with side
		// true. Targets are then set with MOVESPEED.NONE, so no card starts moving until step 1.
		case 0:												// 山札を表示
			for( int i=0; i<gf.suuCardsDeck; i++ ){
				index = gf.cardsDeck[i].index;
				if( index < 0 ){
					continue;
				}
				gf.cards[index].transform.position = getPosOne_cardsDeck();
				gf.cards[index].setSortingOrder( 300 + i*2 );
				gf.cards[index].selected = ManagerMB.SELECT_STATUS.NORMAL;
				gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.DECK;
			}
			// 画面にカードを配置
			for( int i=0; i<suuDemoPos; i++ ){
				x = demoPos_x0[i];
				y = demoPos_y0[i];
				index = gf.drawNextCard();
				// If the deck runs out, the deal stops early and the remaining slots keep index
				// -1.
				if( index < 0 ){
					break;
				}
				gf.playField[x,y].index = index;
				gf.playField[x,y].side = true;
				gf.cards[index].fieldX = x;
				gf.cards[index].fieldY = y;
				gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
			}
			
			setPosTarget_playField( ManagerMB.MOVESPEED.NONE );
			demoStep0 ++;
			demoCount = 0;
			demoTimer = 0;
			break;
		// Step 1 starts one card every third frame, with the timer set to 2 and counted down to 0.
		// Each card gets a 10-frame move and a sound, in the order of the tables.
		case 1:												// カードを移動
			if( demoTimer > 0 ){
				demoTimer --;
				break;
			}
			if( demoCount >= suuDemoPos ){
				demoCount = 0;
				demoTimer = 0;
				demoStep0 ++;
				break;
			}
			x = demoPos_x0[demoCount];
			y = demoPos_y0[demoCount];
			index = gf.playField[x,y].index;
			gf.cards[index].setSide( gf.playField[x,y].side );
			gf.cards[index].setSortingOrder( 600 + y*2 );
			gf.cards[index].countMove = 10;
			sdm.playSE( SoundMB.SE_KIND.CARD_MOVE );
			demoCount ++;
			demoTimer = 2;
			break;
		// Step 2 visits one column every other frame and sets its lowest card to side false, the
		// state the game lets the player pick up. After the last column it returns true, which
		// moves TransGame into play.
		case 2:												// カードを開く
			if( demoTimer > 0 ){
				demoTimer --;
				break;
			}
			if( demoCount >= gf.playField_w ){
				ret = true;
				break;
			}
			x = demoCount;
			// The loop stops at playField_h-1 so that y+1 stays in range.
			for( y=0; y<gf.playField_h-1; y++ ){
				if( gf.playField[x,y].index >= 0 && gf.playField[x,y+1].index < 0 ){
					index = gf.playField[x,y].index;
					gf.playField[x,y].side = false;
					gf.cards[index].setSide( false );
					sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
					break;
				}
			}
			demoCount ++;
			demoTimer = 1;
			break;
		default:
			break;
		}
		return ret;
	}
	
	//------------------------------------------------------------------------
	// カードタッチ

	//========================================================================
	// タッチ あり得る手を探す Klondike
	int transTouchCard_Klondike()
	{
		// Returns 0 while nothing is finished, 1 when a touch is released after a move, a cancel
		// or a deck draw, and 2 when a deck tap could not deal.
		int index;
		int x, y;
		int ret = 0;
		int isTouch = gman.isTouch;
		// While a menu is open, touches are treated as no touch.
		if( gw.isMenuOpen ){
			isTouch = 0;
		}
		switch( statusTouch ){
		// On a new touch the areas are tested in their fixed order, and the first area that grabs
		// something decides the pick. tmpMove receives the grabbed cards with the touched card
		// first.
		case 0:
			if( isTouch == 0 ){
				break;
			}	
			statusTouch = ManagerMB.STATUS_TOUCH_DOWN;
			for( int i=0; i<gf.suuAreaTouch; i++ ){
				int retArea = gf.areaTouch[i].isHit( gman.touchNowX, gman.touchNowY, 1, 1 );
				if( retArea < 0 ){
					continue;
				}
				switch( retArea ){
				// In the play field the card is looked up around the touch point. The run from
				// that card to the column bottom is taken only if isAbleToMoveCards accepts it.
				case (int)ManagerMB.AREA_TOUCH.PLAY_FIELD:
					index = gf.getHitCardsFromPlayField2(
						-1,																// -1=最後のカード入力
						new Vector3( gman.touchNowX, gman.touchNowY, 1.0f ),
						(int)(gf.dispCard_w + gf.dispCardGapX)/2, (int)(gf.dispCard_h)/2 );
					if( index < 0 ){
						break;
					}
					// 動かせる最大数のカード取得チェック
					if( !isAbleToMoveCards( index ) ){
						break;
					}
					gf.tmpMove[0].index = index;
					gf.suuTmpMove = 1;
					x = gf.cards[index].fieldX;
					// Every card below the touched one is copied into tmpMove. A run such as 9, 8,
					// 7 is dragged as three cards.
					for( y=gf.cards[index].fieldY + 1; y<gf.playField_h; y++ ){
						int indexNext = gf.playField[x,y].index;
						if( indexNext < 0 ){
							break;
						}
						gf.tmpMove[gf.suuTmpMove].index = indexNext;
						gf.suuTmpMove ++;
					}
					// Touchステータスを変更する
					statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
					break;
				// If the deck is empty and either no recycles remain or the drawn pile is empty,
				// nothing can be dealt. The state waits for release and then reports 2.
				case (int)ManagerMB.AREA_TOUCH.DECK:
					if( gf.suuCardsDeck < 1 && ( gf.cntRetryDeck <= 0 || gf.suuCardsAppear < 1 ) ){
						statusTouch = ManagerMB.STATUS_TOUCH_RECYCL_DECK;
						break;
					}
					// History is saved before the deck changes so undo can restore it, and each
					// deck draw earns one undo up to cntUndoMax.
					gf.pushHistory();
					if( gf.cntUndo < gf.cntUndoMax ){
						gf.cntUndo ++;
					}
					index = gf.drawNextCard();
					// With the deck empty, the drawn pile is moved back into the deck from its top
					// down, so drawn A, B, C with C on top puts C in deck slot 0, then B, then A.
					// One card is then drawn again and one recycle is used up.
					if( index < 0 ){
						while( gf.suuCardsAppear > 0 ){
							index = gf.cardsAppear[gf.suuCardsAppear - 1].index;
							if( index < 0 ){
								break;
							}
							gf.cardsAppear[gf.suuCardsAppear - 1].index = -1;
							gf.cardsAppear[gf.suuCardsAppear - 1].side = false;
							gf.suuCardsAppear --;
							gf.cardsDeck[gf.suuCardsDeck].index = index;
							gf.cardsDeck[gf.suuCardsDeck].side = true;
							gf.suuCardsDeck ++;
						}
						resetPosCardsDeck_Klondike();
						index = gf.drawNextCard();
						if( index >= 0 ){
							setCard_move2appear( index );
							sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
						}
						gf.cntRetryDeck --;
						statusTouch = ManagerMB.STATUS_TOUCH_DECK_TOTOP;
					}else{
						setCard_move2appear( index );
						sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
						statusTouch = ManagerMB.STATUS_TOUCH_DECK_TOTOP;
					}
					break;
				// Only the top card of the drawn pile can be taken, and only while its side is
				// false.
				case (int)ManagerMB.AREA_TOUCH.APPEAR:
					if( gf.suuCardsAppear < 1 ){
						break;
					}
					index = gf.cardsAppear[gf.suuCardsAppear-1].index;
					if( index < 0 ){
						break;
					}
					// 山札はめくれているカードだけ
					if( gf.cards[index].side ){
						break;
					}
					gf.tmpMove[0].index = index;
					gf.suuTmpMove = 1;
					// Touchステータスを変更する
					statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
					break;
				// areaNum is the finish pile number, 0 to 7. Only the pile's top card with side
				// false can be taken back out.
				case (int)ManagerMB.AREA_TOUCH.FINISH+0:
				case (int)ManagerMB.AREA_TOUCH.FINISH+1:
				case (int)ManagerMB.AREA_TOUCH.FINISH+2:
				case (int)ManagerMB.AREA_TOUCH.FINISH+3:
				case (int)ManagerMB.AREA_TOUCH.FINISH+4:
				case (int)ManagerMB.AREA_TOUCH.FINISH+5:
				case (int)ManagerMB.AREA_TOUCH.FINISH+6:
				case (int)ManagerMB.AREA_TOUCH.FINISH+7:
					int areaNum = retArea - (int)ManagerMB.AREA_TOUCH.FINISH;// 終了場 0～7
					if( gf.suuCardsFinish[areaNum] < 1 ){
						break;
					}
					index = gf.cardsFinish[areaNum, gf.suuCardsFinish[areaNum]-1].index;
					if( index < 0 ){
						break;
					}
					// 終了場はめくれているカードだけ
					if( gf.cards[index].side ){
						break;
					}
					gf.tmpMove[0].index = index;
					gf.suuTmpMove = 1;
					// Touchステータスを変更する
					statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
					break;
				default:
					break;
				}
				// The search ends at the first area that leaves statusTouch non-zero.
				if( statusTouch != 0 ){
					break;
				}
			}
			break;
		// Runs every frame while cards are held and once more on release. All selection frames are
		// cleared first and redrawn for this frame.
		case ManagerMB.STATUS_TOUCH_PRESS:
			// 最上位カードを追加
			for( int i=0; i<gf.suuCards; i++ ){
				gf.cards[i].setStatusSelected( ManagerMB.SELECT_STATUS.NORMAL );
			}
			if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
				// The held cards follow the touch point, each one dispCardGapY lower than the one
				// before. They sort from SORTING.MOVECARD upward so they draw over the board.
				for( int i=0; i<gf.suuTmpMove; i++ ){
					float x0 = gman.touchNowX;
					float y0 = gman.touchNowY - gf.dispCardGapY * i;
					index = gf.tmpMove[i].index;
					gf.cards[index].transform.position = new Vector3( x0, y0, 1.0f );
					gf.cards[index].setSortingOrder( ManagerMB.SORTING.MOVECARD + i*2 );
					if( i == 0 ){
						// The first card's frame covers the whole held run: the gap times (n-1),
						// scaled back by 1/dispCard_scale, plus the unscaled card height. Three
						// cards in Klondike give 2*43.112/dispCard_scale + 170.
						float size_h = gf.dispCardGapY * (gf.suuTmpMove - 1) * (1.0f / gf.dispCard_scale) + gf.orgCard_h;
						gf.cards[index].selectSize_h = size_h;
						gf.cards[index].setStatusSelected( ManagerMB.SELECT_STATUS.FRAME_CARDS );
					}else{
						gf.cards[index].selectSize_h = gf.orgCard_h;
						gf.cards[index].setStatusSelected( ManagerMB.SELECT_STATUS.NORMAL );
					}
				}
			}
			// 一番近い置き場所を見つける
			int setKind = getNearestPutPosition( out x, out y );
			
			// 置くカードの移動量と置くエリアが離れ過ぎている場合の取消処理
			setKind = judgeCancelControl( setKind, ref x, ref y );
			
			// 置けない場合 移動はしない
			if( y < 0 || setKind < 0 ){
				// With no valid spot the cards stay under the finger while held. On release they
				// glide back to their source at SLOW speed and tmpMove is cleared.
				if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
					break;
				}
				switch( gf.cards[gf.tmpMove[0].index].fieldKind ){
				case (int)ManagerMB.FIELD_KIND.PLAY_FIELD:
					setPosTarget_playField( ManagerMB.MOVESPEED.SLOW );				// 場に戻す
					break;
				case (int)ManagerMB.FIELD_KIND.APPEAR:
					setPosTarget_cardsAppear( ManagerMB.MOVESPEED.SLOW );			// 山に戻す
					break;
				case (int)ManagerMB.FIELD_KIND.FINISH:
					setPosTarget_cardsFinish( gf.cards[gf.tmpMove[0].index].fieldX, ManagerMB.MOVESPEED.SLOW );
					break;
				case (int)ManagerMB.FIELD_KIND.DECK:
				default:
					break;
				}
				for( int i=0; i<gf.suuTmpMove; i++ ){
					gf.tmpMove[i].index = -1;
					gf.tmpMove[i].side = false;
				}
			}
			// 置ける場合 移動する
			else{
				// With a valid spot, holding only shows the target column's frame; the move is
				// committed on release.
				if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
					if( setKind == (int)ManagerMB.FIELD_KIND.PLAY_FIELD ){
						setDispSelectedFrame( x );								// 枠を表示
					}
					break;
				}
				// The board goes to history before it changes, the undo count grows up to its cap,
				// and each placement costs one point in pts.
				gf.pushHistory();										// ヒストリにセット
				if( gf.cntUndo < gf.cntUndoMax ){
					gf.cntUndo ++;
				}
				pts += -1;												// 移動するたびにスコアを減算
				for( int i=0; i<gf.suuTmpMove; i++ ){
					index = gf.tmpMove[i].index;
					// 移動前の場のデータを消去
					switch( gf.cards[gf.tmpMove[0].index].fieldKind ){
					case (int)ManagerMB.FIELD_KIND.PLAY_FIELD:
						gf.playField[gf.cards[index].fieldX,gf.cards[index].fieldY].index = -1;
						gf.playField[gf.cards[index].fieldX,gf.cards[index].fieldY].side = false;
						break;
					// Taking the last drawn card makes the next deck card drawn onto the empty
					// drawn pile at once.
					case (int)ManagerMB.FIELD_KIND.APPEAR:
						gf.cardsAppear[gf.suuCardsAppear-1].index = -1;
						gf.suuCardsAppear --;
						if( gf.suuCardsAppear < 1 ){
							int appearIndex = gf.drawNextCard();
							if( appearIndex >= 0 ){
								setCard_move2appear( appearIndex );
								sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
							}
						}
						break;
					case (int)ManagerMB.FIELD_KIND.FINISH:
						gf.cardsFinish[gf.cards[index].fieldX, gf.cards[index].fieldY].index = -1;
						gf.cardsFinish[gf.cards[index].fieldX, gf.cards[index].fieldY].side = false;
						gf.suuCardsFinish[gf.cards[index].fieldX] --;
						break;
					case (int)ManagerMB.FIELD_KIND.DECK:
					default:
						break;
					}
					// 移動後の場のデータをセット
					if( setKind == (int)ManagerMB.FIELD_KIND.FINISH ){
						gf.cardsFinish[x, y].index = index;
						gf.cardsFinish[x, y].side = false;
						gf.suuCardsFinish[x] ++;
					}else{
						gf.playField[x, y].index = index;
						gf.playField[x, y].side = false;
					}
					// カードデータの変更
					gf.cards[index].fieldX = x;
					gf.cards[index].fieldY = y;
					gf.cards[index].fieldKind = setKind;
					
					// Cards go into consecutive rows from the row found for the drop, so a run
					// keeps its order; for example a run dropped at row 4 fills rows 4, 5 and 6.
					y ++;
					if( i == 0 ){
						sdm.playSE( SoundMB.SE_KIND.CARD_MOVE );
					}
				}
				// 場全体の座標を再計算し、カウントをセット
				setPosTarget_playField( ManagerMB.MOVESPEED.NORMAL );							// 場の座標を更新
				// Every pile is retargeted, not only the two involved, so shifted cards and any
				// newly drawn card slide into place.
				for( int i=0; i<gf.cardsFinish_w; i++ ){
					setPosTarget_cardsFinish( i, ManagerMB.MOVESPEED.NORMAL );					// 終了場の座標を更新
				}
				setPosTarget_cardsAppear( ManagerMB.MOVESPEED.NORMAL );							// 出札場の座標を更新
				// 移動用の配列を削除
				for( int i=0; i<gf.suuTmpMove; i++ ){
					gf.tmpMove[i].index = -1;
					gf.tmpMove[i].side = false;
				}
			}
			// ret 1 is reached only on release; while the touch is held, the earlier breaks leave
			// the switch before this point.
			ret = 1;
			// 最上位カードを削除
			for( int i=0; i<gf.suuCards; i++ ){
				gf.cards[i].selectSize_h = gf.orgCard_h;
				gf.cards[i].setStatusSelected( ManagerMB.SELECT_STATUS.NORMAL );
			}
			statusTouch = 0;
			break;
		// After a deck tap the state waits for release before reporting 1.
		case ManagerMB.STATUS_TOUCH_DECK_TOTOP:
			if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
				break;
			}
			ret = 1;
			statusTouch = 0;
			break;
		case ManagerMB.STATUS_TOUCH_RECYCL_DECK:
			if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
				break;
			}
			ret = 2;
			statusTouch = 0;
			break;
		// Waits for release and reports nothing.
		case ManagerMB.STATUS_TOUCH_RETURN:
			if( isTouch == ManagerMB.IS_TOUCH_DOWN ){
				break;
			}
			statusTouch = 0;
			break;
		default:
			break;
		}
		return ret;
	}

	//========================================================================
	// 移動終了後にカードを開く Klondike
	int openCardsAfterMoving_Klondike()
	{
		int index;
		int addPts = 0;
		// For each column the lowest filled slot is found. If its side is true it is set to false
		// and 16 points are added, so a move that exposes one card nets -1 + 16 = 15.
		for( int x=0; x<gf.playField_w; x++ ){
			for( int y=0; y<gf.playField_h; y++ ){
				// The last row has no row below it to test, so it is checked on its own.
				if( y == gf.playField_h - 1 ){				// 最端まで行ってもカードがなければ
					if( gf.playField[x,y].index >= 0 ){		// 最下段の座標でカードチェック
						index = gf.playField[x,y].index;
						if( gf.playField[x,y].side ){		// 開いている場合
							gf.playField[x,y].side = false;	// 裏返す
							gf.cards[index].setSide( false );
							addPts += 16;
						}
					}
					break;
				}
				if( gf.playField[x,y].index >= 0 && gf.playField[x,y+1].index < 0 ){
					index = gf.playField[x,y].index;
					if( gf.playField[x,y].side ){			// 開いている場合
						gf.playField[x,y].side = false;		// 裏返す
						gf.cards[index].setSide( false );
						addPts += 16;
					}
					break;
				}
			}
		}
		return addPts;
	}
	
	//------------------------------------------------------------------------
	// カード操作補助

	//========================================================================
	// カードが移動できるかのチェック Klondike
	bool isAbleToMoveCards( int index )
	{
		// kind/2 groups two kinds into one colour class. Each card below the touched one must be
		// one lower and of the other class; for example 9, then 8 of the other class, then 7 of
		// the first class is movable, while two cards of one class stop it. A single card with
		// nothing below it always passes.
		int kind = gf.cards[index].kind/2;			// ダイヤ,ハートをハート、スペード,クラブをクラブ
		int number = gf.cards[index].number;
		bool ret = true;
		for( int i=gf.cards[index].fieldY+1; i<gf.playField_h; i++ ){
			int nextIndex = gf.playField[gf.cards[index].fieldX,i].index;
			if( nextIndex < 0 ){
				break;
			}
			number --;																// 次の数字
			if( gf.cards[nextIndex].number != number ){								// 次のカードが違った
				ret = false;
				break;
			}
			int nextKind = gf.cards[nextIndex].kind / 2;
			if( nextKind == kind ){													// 色が同じ
				ret = false;
				break;
			}
			kind = nextKind;
		}
		return ret;
	}
	
	//========================================================================
	// 動かしているカードを場に置けるかチェック Klondike
	int isAbleToPutCards( int index, int x0 )
	{
		// Returns the row where the card would land in column x0, or -1. A full column refuses; an
		// empty column accepts only number 12; otherwise the card above must be one higher and of
		// the other kind/2 class.
		int kind = gf.cards[index].kind;			// ダイヤ,ハートをハート、スペード,クラブをクラブ
		int number = gf.cards[index].number;
		if( x0 < 0 || x0 > gf.playField_w-1 ){
			return -1;
		}
		int y;
		int nextIndex;
		for( y=0; y<gf.playField_h; y++ ){
			nextIndex = gf.playField[x0,y].index;
			if( nextIndex < 0 ){
				break;
			}
		}
		if( y >= gf.playField_h ){
			return -1;
		}
		if( y == 0 ){
			if( number == 12 ){				// Kが空白に
				return y;
			}
			return -1;
		}
		nextIndex = gf.playField[x0,y-1].index;
		if( nextIndex < 0 ){
			return -1;
		}
		if( gf.cards[nextIndex].number != number + 1 ){
			return -1;
		}
		if( gf.cards[nextIndex].kind / 2 == kind / 2 ){
			return -1;
		}
		return y;
	}

	//========================================================================
	// １枚のカードを終了場に置けるかチェック
	int isAbleToPutFinish( int index, int x0 )
	{
		// Returns the next row of finish pile x0, or -1. An empty pile takes only number 0;
		// otherwise the card must match the top card's kind exactly and be one higher, so 0, 1, 2
		// of one kind build up in order.
		int kind = gf.cards[index].kind;			// 種
		int number = gf.cards[index].number;		// 数字
		if( x0 < 0 || x0 > gf.cardsFinish_w-1 ){		// 横幅を超えていたらエラー
			return -1;
		}
		// 今までおいてあるところの高さを取得
		int y;
		int nextIndex;
		for( y=0; y<gf.suuCards; y++ ){
			nextIndex = gf.cardsFinish[x0,y].index;
			if( nextIndex < 0 ){
				break;
			}
		}
		if( y >= gf.suuCards ){
			return -1;
		}
		if( y == 0 ){										// 空白に
			if( number == 0 ){								// 「A」であればOK
				return y;
			}
			return -1;
		}
		
		// 現在置いているカードの状態を把握
		nextIndex = gf.cardsFinish[x0,y-1].index;
		if( nextIndex < 0 ){
			return -1;
		}
		if( gf.cards[nextIndex].number != number - 1 ){	// 違っていたらエラー
			return -1;
		}
		if( gf.cards[nextIndex].kind != kind ){			// 違った種ならエラー
			return -1;
		}
		return y;
	}

	//========================================================================
	// ゲームの状態を見て、終了かどうか判定 Klondike
	int checkStatusGame_Klondike()
	{
		// Counts the cards still in the play field, the drawn pile and the deck arrays. Zero means
		// no card is left outside the finish piles, and WIN is returned. The deck loop reads
		// gf.suuCards entries of cardsDeck.
		int ix, iy;
		int suuCardsLeft = 0;
		for( ix=0; ix<gf.playField_w; ix++ ){
			for( iy=0; iy<gf.playField_h; iy++ ){
				if( gf.playField[ix,iy].index >= 0 ){
					suuCardsLeft ++;
				}
			}
		}
		for( iy=0; iy<gf.suuCards; iy++ ){
			if( gf.cardsAppear[iy].index >= 0 ){
				suuCardsLeft ++;
			}
		}
		for( iy=0; iy<gf.suuCards; iy++ ){
			if( gf.cardsDeck[iy].index >= 0 ){
				suuCardsLeft ++;
			}
		}
		// プレイ場にカードがなくなったら終了
		if( suuCardsLeft == 0 ){						// 終了条件にひっかかった場合
			return (int)ManagerMB.CHK_STATUS.WIN;	// 勝った
		}
		return (int)ManagerMB.CHK_STATUS.NOT_WIN_YET;
	}

	//------------------------------------------------------------------------
	// カードを場に配置

	//========================================================================
	// 移動カード場札を指定位置に置く関数 Klondike
	void setCard_move2field_Klondike( int x0, int index )
	{
		// Puts the card in the first empty row of column x0, checking rows 0 to playField_h-2, and
		// sets it to side false. It then retargets the whole field at SLOW speed. The card's old
		// slot is not cleared here.
		for( int i=0; i<gf.playField_h-1; i++ ){				// 一番下の札から
			if( gf.playField[x0,i].index >= 0 ){
				continue;
			}
			gf.playField[x0,i].index = index;
			gf.playField[x0,i].side = false;
			gf.cards[index].setSide( false );
			gf.cards[index].fieldX = x0;
			gf.cards[index].fieldY = i;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
			break;
		}
		// 出てくるカードを先表示
		setPosTarget_playField( ManagerMB.MOVESPEED.SLOW );				// 場の座標を更新
	}

	//========================================================================
	// 移動カードを終了場に置く関数 Klondike
	void setCard_move2finish_Klondike( int x0, int index )
	{
		// Clears the card's play-field slot and appends it to finish pile x0. fieldY comes from
		// the first empty row found, scanning up to playField_h-1, while the card is stored at
		// suuCardsFinish[x0]; the two agree while the pile has no gaps. The card then flies there
		// in 10 frames, sorted from 900 upward.
		int fromX = gf.cards[index].fieldX;
		int fromY = gf.cards[index].fieldY;
		// 移動元を空白にセット
		gf.playField[fromX,fromY].index = -1;
		gf.playField[fromX,fromY].side = false;
		// 移動先をセット
		for( int i=0; i<gf.playField_h-1; i++ ){					// 終了場から
			if( gf.cardsFinish[x0,i].index >= 0 ){
				continue;
			}
			gf.cards[index].setSide( false );
			gf.cards[index].fieldX = x0;
			gf.cards[index].fieldY = i;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;
			gf.cardsFinish[x0, gf.suuCardsFinish[x0]].index = index;
			gf.cardsFinish[x0, gf.suuCardsFinish[x0]].side = false;
			gf.suuCardsFinish[x0] ++;
			gf.cards[index].posTarget = getPosOne_cardsFinish( x0 );
			gf.cards[index].countMove = 10;
			gf.cards[index].setSortingOrder( 900 + i*2 );
			break;
		}
	}
	
	//========================================================================
	// 移動カード出札に置く関数
	void setCard_move2appear( int index )
	{
		// Fills the first empty drawn-pile slot, raises suuCardsAppear and marks the card APPEAR
		// with fieldX -1. It then retargets the whole drawn pile so the older cards shift into
		// their fanned spots.
		for( int i=0; i<gf.suuCards; i++ ){					// 一番下の札から
			if( gf.cardsAppear[i].index >= 0 ){
				continue;
			}
			gf.suuCardsAppear ++;
			gf.cardsAppear[i].index = index;
			gf.cardsAppear[i].side = false;
			gf.cards[index].setSide( false );
			gf.cards[index].fieldX = -1;
			gf.cards[index].fieldY = i;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.APPEAR;
			break;
		}
		setPosTarget_cardsAppear( ManagerMB.MOVESPEED.NORMAL );						// カードの座標を更新
	}
	
	//------------------------------------------------------------------------
	// 過去の状態に戻す

	//========================================================================
	// 一個前の状態をGameFieldから読んで配置する
	void popHistory_Klondike()
	{
		// popHistory_Common restores the shared arrays. The reset functions then rewrite each card
		// object's field coordinates and side from those arrays and place the cards at once,
		// without animation.
		int[] objPos = new int[4];											// 場所を記憶

		// 一歩元に戻して
		gf.popHistory_Common( objPos );

		// 情報を取得して、動かした駒を集めて表示する

		// プレイ場を元に戻す
		resetPosPlayField_Klondike();

		// 山札を元に戻す
		resetPosCardsDeck_Klondike();

		// 出札場を元に戻す
		resetPosCardsAppear_Klondike();

		// 終了場を元に戻す
		for( int i=0; i<gf.cardsFinish_w; i++ ){
			resetPosCardsFinish_Klondike( i );
		}	
	}

	//========================================================================
	// 山札場 元の状態に戻す Klondike
	void resetPosCardsDeck_Klondike()
	{
		// Deck cards are put straight onto the deck spot and sorted from 300 up. This keeps them
		// under the play field, which starts at 600, and under the drawn and finish piles, which
		// start at 900.
		int index;
		for( int i=0; i<gf.suuCardsDeck; i++ ){
			index = gf.cardsDeck[i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].transform.position = getPosOne_cardsDeck();
			gf.cards[index].setSortingOrder( 300 + i*2 );
			gf.cards[index].setSide( gf.cardsDeck[i].side );
		}
	}

	//========================================================================
	// 出札場 元の状態に戻す
	void resetPosCardsAppear_Klondike()
	{
		// Rebuilds the field data of the drawn cards from cardsAppear and then snaps them into
		// place.
		int index;
		for( int i=0; i<gf.suuCardsAppear; i++ ){
			index = gf.cardsAppear[i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].fieldX = -1;
			gf.cards[index].fieldY = i;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.APPEAR;
			gf.cards[index].setSide( gf.cardsAppear[i].side );
		}
		setPos_cardsAppear();
	}

	//------------------------------------------------------------------------
	// 出札場のカードを即座に配置
	void setPos_cardsAppear()
	{
		// Targets are set with MOVESPEED.NONE and then copied into the transforms, so the cards
		// jump instead of gliding.
		setPosTarget_cardsAppear( ManagerMB.MOVESPEED.NONE );						// 出札場の座標を更新
		int index;
		for( int i=0; i<gf.suuCardsAppear; i++ ){
			index = gf.cardsAppear[i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].transform.position = gf.cards[index].posTarget;
		}
	}

	//------------------------------------------------------------------------
	// 出札場のカードの移動先を設定
	void setPosTarget_cardsAppear( int movetime )
	{
		// Each drawn card gets its fanned spot from getPosOne_cardsAppear and a sort order of
		// 900+i*2, so later cards cover earlier ones.
		int index;
		for( int i=0; i<gf.suuCardsAppear; i++ ){
			index = gf.cardsAppear[i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].posTarget = getPosOne_cardsAppear( i );
			gf.cards[index].setSortingOrder( 900 + i*2 );
			gf.cards[index].countMove = movetime;
		}
	}

	//========================================================================
	// 終了場 元の状態に戻す
	void resetPosCardsFinish_Klondike( int x0 )
	{
		// Rebuilds the field data of pile x0 from cardsFinish and then snaps the pile into place.
		int index;
		// 指定している山を元に戻す
		for( int i=0; i<gf.suuCardsFinish[x0]; i++ ){
			index = gf.cardsFinish[x0,i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].fieldX = x0;
			gf.cards[index].fieldY = i;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;
			gf.cards[index].setSide( gf.cardsFinish[x0,i].side );
		}
		setPos_cardsFinish( x0 );
	}

	//------------------------------------------------------------------------
	// 終了場のカードを即座に配置
	void setPos_cardsFinish( int x0 )
	{
		// Same instant placement as setPos_cardsAppear, for one finish pile.
		setPosTarget_cardsFinish( x0, ManagerMB.MOVESPEED.NONE );
		int index;
		for( int i=0; i<gf.suuCardsFinish[x0]; i++ ){
			index = gf.cardsFinish[x0,i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].transform.position = gf.cards[index].posTarget;
		}
	}

	//------------------------------------------------------------------------
	// 終了場のカードの移動先を設定
	void setPosTarget_cardsFinish( int x0, int movetime )
	{
		// All cards of a pile share one spot. The sort order 900+i*2 keeps the newest card on top.
		int index;
		// 全部に対して再配置
		for( int i=0; i<gf.suuCardsFinish[x0]; i++ ){
			index = gf.cardsFinish[x0,i].index;
			if( index < 0 ){
				continue;
			}
			gf.cards[index].posTarget = getPosOne_cardsFinish( x0 );
			gf.cards[index].setSortingOrder( 900 + i*2 );
			gf.cards[index].countMove = movetime;
		}
	}

	//========================================================================
	// プレイ場 元の状態に戻す
	void resetPosPlayField_Klondike()
	{
		// Rebuilds the column, row, kind and side of every play-field card from playField, then
		// snaps the field into place.
		int index;
		// 指定している山を元に戻す
		for( int i=0; i<gf.playField_w; i++ ){
			for( int j=0; j<gf.playField_h; j++ ){
				index = gf.playField[i,j].index;
				if( index < 0 ){
					continue;
				}
			gf.cards[index].fieldX = i;
			gf.cards[index].fieldY = j;
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
			gf.cards[index].setSide( gf.playField[i,j].side );
			}
		}
		setPos_playField();
	}

	//------------------------------------------------------------------------
	// プレイ場のカードを即座に配置
	void setPos_playField()
	{
		// Instant placement for the whole play field, using the same targets as animated moves.
		setPosTarget_playField( ManagerMB.MOVESPEED.NONE );
		int index;
		for( int i=0; i<gf.playField_w; i++ ){
			for( int j=0; j<gf.playField_h; j++ ){
				index = gf.playField[i,j].index;
				if( index < 0 ){
					continue;
				}
				gf.cards[index].transform.position = gf.cards[index].posTarget;
			}
		}
	}

	//------------------------------------------------------------------------
	// プレイ場のカードの移動先を設定
	void setPosTarget_playField( int movetime )
	{
		// Each column is laid out from its top spot downward: side true cards step by hClose and
		// side false cards by hOpen, both from getOffsH_playField. The sort order 600+j*2 draws
		// lower rows over higher ones, and empty columns are skipped.
		int index;
		float hOpen = 0.0f;
		float hClose = 0.0f;
		// 全部に対して再配置
		for( int i=0; i<gf.playField_w; i++ ){
			// 表示するカード間隔を求める
			if( getOffsH_playField( i, out hOpen, out hClose ) <= 0 ){
				continue;
			}
			Vector3 post = getPosOne_playFieldTop( i );
			for( int j=0; j<gf.playField_h; j++ ){
				index = gf.playField[i,j].index;
				if( index < 0 ){
					break;
				}
				gf.cards[index].posTarget = post;
				gf.cards[index].setSortingOrder( 600 + j*2 );
				gf.cards[index].countMove = movetime;
				if( gf.cards[index].side ){
					post.y -= hClose;
				}else{
					post.y -= hOpen;
				}
			}
		}
	}

	//========================================================================
	// PlayField上のカードの場所を決める Klondike
	int getOffsH_playField( int x0, out float ret_hOpen, out float ret_hClose )
	{
		// Picks the vertical steps that make column x0 fit in dispSize_h and returns its card
		// count. ret_hOpen is the step after side false cards and ret_hClose the step after side
		// true ones. num_open counts side true cards and num_close side false ones.
		float orgOpen  = 20.0f;												// オリジナル表の時の間隔
		float orgClose = 8.0f;												// オリジナル裏の時の間隔
		float dispOpen  = gf.dispCardGapY;
		float dispClose = 0.0f;

		// プレイ場の高さをチェック
		int suu;
		int num_open = 0;
		int num_close = 0;
		int index;
		for( suu=0; suu<gf.playField_h; suu++ ){
			index = gf.playField[x0, suu].index;
			if( index < 0 ){
				break;
			}
			if( gf.cards[index].side ){
				num_open ++;
			}else{
				num_close ++;
			}
		}
		if( num_open + num_close <= 0 ){
			ret_hOpen = 0.0f;
			ret_hClose = 0.0f;
			return 0;
		}

		// ここから先は、オリジナル状態の値
		float suu_open, suu_close;
		// suu_open measures the side false stack and suu_close the side true stack. The mixed case
		// counts every side true step and all but one side false step.
		if( num_open == 0 ){													// 全部裏表
			suu_close = 0.0f;
			suu_open = gf.dispCardGapY * (num_close - 1);
		}else if( num_close == 0 ){												// 全部表表
			suu_close = orgOpen * (num_open - 1);
			suu_open = 0.0f;
		}else{																	// 部分的に裏表
			suu_close = orgOpen * num_open;
			suu_open = gf.dispCardGapY * (num_close - 1);
		}

		// 間隔が大き過ぎた場合の処置
		if( gf.dispCard_h + suu_open + suu_close < gf.dispSize_h ){
			// Klondike with 6 side true and 7 side false cards: 108 + 20*6 + 43.112*6 = 486.7 <
			// 648, so the steps are 43.112 and 20.
			dispOpen = gf.dispCardGapY;
			dispClose = orgOpen;
		}else{
			// Otherwise the side true steps shrink to 8. If the column still overflows, the side
			// false step is squeezed: 6 side true and 13 side false give 108 + 48 + 517.3 > 648,
			// so hOpen = (648-108-48)/12 = 41 and hClose = 8.
			if( num_open == 0 ){												// 全部裏表
				suu_close = 0.0f;
			}else if( num_close == 0 ){											// 全部表表
				suu_close = orgClose * (num_open - 1);
			}else{																// 部分的に裏表
				suu_close = orgClose * num_open;
			}
			if( gf.dispCard_h + suu_open + suu_close < gf.dispSize_h ){
				if( num_close == 0 ){											// 全部表表
					if( num_open > 1 ){
						dispOpen = 0.0f;
						dispClose = (gf.dispSize_h - gf.dispCard_h) / (num_open - 1);
					}else{
						dispOpen = 0.0f;
						dispClose = 0.0f;
					}
				}else if( num_open > 0 ){										// 部分的に裏表
					dispOpen = gf.dispCardGapY;
					dispClose = (gf.dispSize_h - gf.dispCard_h - suu_open) / num_open;
				}else{															// 全部裏表
					dispOpen = gf.dispCardGapY;
					dispClose = 0.0f;
				}
			}else{
				if( num_close > 0 ){
					dispOpen = (gf.dispSize_h - gf.dispCard_h - suu_close) / (num_close - 1);
					dispClose = orgClose;
				}else{
					dispOpen = 0.0f;
					dispClose = orgClose;
				}
			}
		}
		ret_hClose = dispClose;
		ret_hOpen = dispOpen;
		return ( num_open + num_close );
	}

	//========================================================================
	// Playfieldにあるカードの画面上の場所を求める
	Vector3 getPosOne_playField( int x0, int y0 )
	{
		// Adds the same steps as setPosTarget_playField over rows 0 to y0-1, so it returns where
		// row y0 of column x0 is drawn. judgeCancelControl uses it for a card's home spot.
		float dispOpen = 0.0f;
		float dispClose = 0.0f;
		Vector3 ret = getPosOne_playFieldTop( x0 );
		// 表示するカード間隔を求める
		if( getOffsH_playField( x0, out dispOpen, out dispClose ) <= 0 ){
			return ret;
		}
		// y座標は画面に指定数置いた分ずらして計算
		for( int i=0; i<y0; i++ ){
			int index = gf.playField[x0,i].index;
			if( index < 0 ){
				break;
			}
			if( gf.cards[index].side ){
				ret.y -= dispClose;
			}else{
				ret.y -= dispOpen;
			}
		}
		return ret;
	}

	//========================================================================
	// Playfieldの1番上にあるカードの画面上の場所を求める Klondike
	Vector3 getPosOne_playFieldTop( int x0 )
	{
		// Column centres are one card plus one gap apart. In Klondike column 0 is at -284+38 =
		// -246 and column 6 at 246, both at y = 890-54 = 836.
		float w = gf.dispCard_w + gf.dispCardGapX;
		float x = gf.dispTopX + gf.dispCard_w * 0.5f + x0 * w;
		float y = gf.dispTopY - gf.dispCard_h * 0.5f;
		return new Vector3( x, y, 1.0f );
	}

	//========================================================================
	// 山札画像エリアの場所を求める
	Vector3 getPosOne_cardsDeck()
	{
		// The deck sits at the last column's x and y = 100+54 = 154; in Klondike that is x = 246.
		float x = gf.dispTopX + gf.dispCard_w * 0.5f + (gf.playField_w - 1.0f) * (gf.dispCard_w + gf.dispCardGapX);
		float y = 100.0f + gf.dispCard_h * 0.5f;
		return new Vector3( x, y, 1.0f );
	}

	//========================================================================
	// 出札画像エリアの場所を求める
	Vector3 getPosOne_cardsAppear( int index )
	{
		// drawIndex 0 is the top card, and deeper cards fan out 12 units left and 12 up. Every
		// card from the third down shares drawIndex 2. In Klondike the top card is at
		// -246+4.5*82+12 = 135, y 154, and drawIndex 2 is at x 111, y 178.
		int drawIndex = gf.suuCardsAppear - 1 - index;	// 出札場上にあるカードの表示位置を返す
		if( drawIndex > 2 ){							// ３枚以上は表示しない
			drawIndex = 2;
		}
		float x = gf.dispTopX + gf.dispCard_w * 0.5f + (gf.playField_w - 2.5f) * (gf.dispCard_w + gf.dispCardGapX) - drawIndex * 12.0f + 12.0f;
		float y = 100.0f + gf.dispCard_h * 0.5f + drawIndex * 12.0f; 
		return new Vector3( x, y, 1.0f );
	}
	
	//========================================================================
	// Finish画像エリアの場所を求める
	Vector3 getPosOne_cardsFinish( int x0 )
	{
		float w = gf.dispCard_w + gf.dispCardGapX;
		// Piles sit in rows of four from the left, placed at column x0%4 and row x0/4, with rows
		// dispCard_h+4 = 112 apart. Pile 5 of KLONDIKE2 lands at x = -313+33+70 = -210, y =
		// 154+112 = 266.
		float x = gf.dispTopX + gf.dispCard_w * 0.5f + (x0 % 4) * w;
		float y = 100.0f + gf.dispCard_h * 0.5f + (x0 / 4) * (gf.dispCard_h + 4.0f); 
		return new Vector3( x, y, 1.0f );
	}

	//------------------------------------------------------------------------
	// ゲーム画像処理補助

	//========================================================================
	// プレイエリア全体の初期表示 Klondike
	void initDisplayPlayField_Klondike()
	{
		// Places static empty-slot images under the deck, each finish pile and each column top,
		// all scaled by dispCard_scale. They are not stored in any field.
		GameObject emptyBase = (GameObject)Resources.Load( "Card/CardEmpty" );
		GameObject empty;
		Vector3 pos1;

		// 山カードの下にそっと置いとく空カード
		pos1 = getPosOne_cardsDeck();
		empty = Instantiate( emptyBase, pos1, transform.rotation ) as GameObject;
		empty.transform.localScale = new Vector3( gf.dispCard_scale, gf.dispCard_scale, 1.0f );

		// 終了カードの指定場所に
		emptyBase = (GameObject)Resources.Load( "Card/CardEmptyA" );
		for( int i=0; i<gf.cardsFinish_w; i++ ){
			pos1 = getPosOne_cardsFinish( i );
			empty = Instantiate( emptyBase, pos1, transform.rotation ) as GameObject;
			empty.transform.localScale = new Vector3( gf.dispCard_scale, gf.dispCard_scale, 1.0f );
		}
		
		// プレイ場の指定場所に
		emptyBase = (GameObject)Resources.Load( "Card/CardEmptyK" );
		for( int x=0; x<gf.playField_w; x++ ){
			pos1 = getPosOne_playFieldTop( x );
			empty = Instantiate( emptyBase, pos1, transform.rotation ) as GameObject;
			empty.transform.localScale = new Vector3( gf.dispCard_scale, gf.dispCard_scale, 1.0f );
		}
	}

	//========================================================================
	// 得点の配置
	void initDisplayScore()
	{
		// Builds the four text objects on the canvas into a new objText array. Any previous texts
		// must be destroyed by the caller first, as the item branches of TransGame do.
		objText = new GameObject[4];
		// 得点を表示
		GameObject plBase = (GameObject )Resources.Load( "TextSimple" );
		objText[0] = Instantiate( plBase, new Vector3( 120.0f, 910, 0.0f), transform.rotation ) as GameObject;
		objText[0].transform.SetParent( objCanvas.transform );
		Text textPts = objText[0].GetComponent<Text>();
		textPts.alignment = TextAnchor.LowerLeft;
		textPts.text = "SCORE " + gf.score;
		
		// 実行時間を表示
		objText[1] = Instantiate( plBase, new Vector3( -290.0f, 910, 0.0f), transform.rotation ) as GameObject;
		objText[1].transform.SetParent( objCanvas.transform );
		textPts = objText[1].GetComponent<Text>();
		textPts.alignment = TextAnchor.LowerLeft;
		textPts.text = "TIME 0:00:00";
		
		// 山札が回収できる回数を表示
		objText[2] = Instantiate( plBase, new Vector3( 90.0f, 50, 0.0f), transform.rotation ) as GameObject;
		objText[2].transform.SetParent( objCanvas.transform );
		textPts = objText[2].GetComponent<Text>();
		textPts.alignment = TextAnchor.LowerRight;
		textPts.text = string.Empty;
		
		// 残りの回数を表示
		objText[3] = Instantiate( plBase, new Vector3( 70.0f, 0, 0.0f), transform.rotation ) as GameObject;
		objText[3].transform.SetParent( objCanvas.transform );
		textPts = objText[3].GetComponent<Text>();
		textPts.fontSize = 20;
		textPts.alignment = TextAnchor.LowerLeft;
		textPts.text = string.Empty;
		textPts.color = new Color( 0.9f, 0.9f, 0.9f, 0.5f );
	}
	
	//========================================================================
	// 得点の表示
	void setDisplayScore()
	{
		// 得点表示
		Text uiText = objText[0].GetComponent<Text>();
		uiText.text = "SCORE " + gf.score;
		
		// 実行時間表示
		uiText = objText[1].GetComponent<Text>();
		uiText.alignment = TextAnchor.LowerLeft;
		int playtime = (int)gman.getPlayTime();
		// Play time in seconds is split into hours, minutes and seconds, so 3725 becomes 1:02:05.
		int hh = playtime / 3600;
		int mm = playtime / 60 % 60;
		int ss = playtime % 60;
		uiText.text = "TIME " + hh.ToString() + ":" + mm.ToString("00") + ":" + ss.ToString("00");
		
		// 残りの回数
		uiText = objText[2].GetComponent<Text>();
		uiText.text = gw.getTextWith( "txt_msg_restdeal", gf.cntRetryDeck.ToString() );
		
		// Undo回数
		uiText = objText[3].GetComponent<Text>();
		// With flagUndo set, the unlimited text is shown. Otherwise the count is shown, marked
		// (MAX) once it reaches cntUndoMax.
		if( gf.flagUndo != 0 ){
			uiText.text = gw.getText( "txt_msg_undounlimited" );
		}else{
			uiText.text = gw.getTextWith( "txt_msg_countundo", gf.cntUndo.ToString() );
			if( gf.cntUndo == gf.cntUndoMax ){
				uiText.text += "(MAX)";
			}
		}
	}
	
	//========================================================================
	// 選択したカード列の表示Frame Klondike
	void setDispSelectedFrame( int x0 )
	{
		// Marks where a dragged run would join column x0. It climbs up from the bottom card while
		// each card above is one higher, of the other kind/2 class and side false, then frames the
		// top of that run. Empty and full columns get no frame.
		int index;
		float dispOpen = 0.0f;
		float dispClose = 0.0f;

		int number;
		int kind;
		int cntCards;
		
		// Frameを表示する場を取る
		int suu = getOffsH_playField( x0, out dispOpen, out dispClose );
		if( suu <= 0 ){
			return;
		}
		if( suu >= gf.playField_h ){
			return;						// 高さがMAXだったら枠を表示しない
		}
		suu --;							// suuは配列の個数なので、-1する
		
		index = gf.playField[x0,suu].index;
		number = gf.cards[index].number;
		kind = gf.cards[index].kind;
		cntCards = 1;
		for( suu --; suu>=0; suu-- ){
			index = gf.playField[x0,suu].index;
			if( gf.cards[index].number != number + 1 ||
				gf.cards[index].kind / 2 == kind / 2 ||
				gf.cards[index].side ){
				break;
			}
			number ++;
			kind = gf.cards[index].kind;
			cntCards ++;
		}
		suu ++;
		index = gf.playField[x0,suu].index;
		// The frame height is dispOpen*(cnt-1)/dispCard_scale + orgCard_h, the same form as the
		// frame on a dragged run.
		float sizeHOne = dispOpen * (cntCards - 1) * (1.0f / gf.dispCard_scale) + gf.orgCard_h;
		gf.cards[index].selectSize_h = sizeHOne;
		gf.cards[index].setStatusSelected( ManagerMB.SELECT_STATUS.SELF_SIDE );
	}
	
	//========================================================================
	// カード移動の後始末関連 Klondike
	// ===================================================================================
	// 次に置ける場所を一つに絞る
	int getNearestPutPosition( out int outX, out int outY )
	{
		// Collects each legal spot for the first held card: the columns isAbleToPutCards accepts,
		// plus finish piles only when a single card is held. For columns, distance is measured to
		// the card the run would land on, or to the column top if the column is empty; for piles,
		// to the pile spot.
		ClistOne[] list = new ClistOne[gf.suuCards];
		int[,] tbl = new int[gf.suuCards, 2];
		for( int i=0; i<gf.suuCards; i++ ){
			tbl[i,0] = -1;
			tbl[i,1] = -1;
		}
		int index = gf.tmpMove[0].index;
		Vector3 pos1 = gf.cards[index].transform.position;
		Vector3 pos2;
		int suuTbl = 0;
		int putY;
		// Playfield
		for( int i=0; i<gf.playField_w; i++ ){
			putY = isAbleToPutCards( index, i );
			if( putY < 0 ){
				continue;
			}
			list[suuTbl] = new ClistOne( i, putY, (int)ManagerMB.FIELD_KIND.PLAY_FIELD );
			if( putY > 0 ){
				pos2 = gf.cards[gf.playField[i,putY-1].index].transform.position;
			}else{
				pos2 = getPosOne_playFieldTop( i );
			}
			list[suuTbl].dist = (int)((pos2.x-pos1.x)*(pos2.x-pos1.x) + (pos2.y-pos1.y)*(pos2.y-pos1.y) );
			tbl[suuTbl,0] = suuTbl;
			tbl[suuTbl,1] = list[suuTbl].dist;
			suuTbl ++;
		}
		// CardsFinish
		for( int i=0; i<gf.cardsFinish_w && gf.suuTmpMove == 1; i++ ){
			putY = isAbleToPutFinish( index, i );
			if( putY < 0 ){
				continue;
			}
			list[suuTbl] = new ClistOne( i, putY, (int)ManagerMB.FIELD_KIND.FINISH );
			pos2 = getPosOne_cardsFinish( i );
			list[suuTbl].dist = (int)((pos2.x-pos1.x)*(pos2.x-pos1.x) + (pos2.y-pos1.y)*(pos2.y-pos1.y) );
			tbl[suuTbl,0] = suuTbl;
			tbl[suuTbl,1] = list[suuTbl].dist;
			suuTbl ++;
		}
		// With no candidate it returns -1 and sets outY to -1, which the caller treats as no move.
		if( suuTbl == 0 ){
			outX = 0;
			outY = -1;
			return -1;
		}
		// tbl pairs each candidate's list index with its distance for ManagerMB.qsortRev, and the
		// row left last after that sort picks the result. A single candidate is used without
		// sorting.
		if( suuTbl > 1 ){
			ManagerMB.qsortRev( tbl, 0, suuTbl-1 );
		}
		outX = list[tbl[suuTbl-1,0]].x;
		outY = list[tbl[suuTbl-1,0]].y;
		return list[tbl[suuTbl-1,0]].toFieldKind;	// 置く場所のkindを返す
	}

	//========================================================================
	// 元の場所にうごかした方が近い場合の処置
	int judgeCancelControl( int toKind, ref int outX, ref int outY )
	{
		// Decides whether a release should send the cards home instead of to the chosen spot. A
		// card less than half a card width (38 in Klondike) from home keeps the chosen spot.
		// Otherwise the spot is kept only if it is nearer than home; if not, -1 and an outY of -1
		// cancel the move.
		int index;
		if( outY < 0 || toKind < 0 ){
			return toKind;
		}
		index = gf.tmpMove[0].index;
		if( index < 0 ){
			return toKind;
		}
		// All three points start at the card's position. For a DECK or unmatched kind, distMove is
		// therefore 0 and the chosen spot is kept.
		Vector3 ptBase = gf.cards[index].transform.position;	// 今のカードの位置
		Vector3 ptNow = gf.cards[index].transform.position;		// 次の置き場所
		Vector3 ptMove = gf.cards[index].transform.position;	// 元の置き場所
		switch( gf.cards[gf.tmpMove[0].index].fieldKind ){
		case (int)ManagerMB.FIELD_KIND.PLAY_FIELD:
			ptMove = getPosOne_playField( gf.cards[gf.tmpMove[0].index].fieldX, gf.cards[gf.tmpMove[0].index].fieldY );
			break;
		case (int)ManagerMB.FIELD_KIND.APPEAR:
			ptMove = getPosOne_cardsAppear( gf.suuCardsAppear - 1 );
			break;
		case (int)ManagerMB.FIELD_KIND.FINISH:
			ptMove = getPosOne_cardsFinish( gf.cards[gf.tmpMove[0].index].fieldX );
			break;
		case (int)ManagerMB.FIELD_KIND.DECK:
		default:
			break;
		}
		float distMove = Mathf.Sqrt( (ptMove.x-ptBase.x)*(ptMove.x-ptBase.x) + (ptMove.y-ptBase.y)*(ptMove.y-ptBase.y) );
		// 少ししか移動していない場合は、そのまま置き場所を返す
		if( distMove < gf.dispCard_w/2.0f ){
			return toKind;
		}
		// 置き場所が、移動部よりも元の場所に近い場合は取り消す
		switch( toKind ){
		case (int)ManagerMB.FIELD_KIND.PLAY_FIELD:
			if( outY > 0 ){
				ptNow = gf.cards[gf.playField[outX,outY-1].index].transform.position;
			}else{
				ptNow = getPosOne_playFieldTop( outX );
			}
			break;
		case (int)ManagerMB.FIELD_KIND.FINISH:
			ptNow = getPosOne_cardsFinish( outX );
			break;
		default:
			break;
		}
		float distNow = Mathf.Sqrt( (ptNow.x-ptBase.x)*(ptNow.x-ptBase.x) + (ptNow.y-ptBase.y)*(ptNow.y-ptBase.y) );
		if( distNow < distMove ){
			return toKind;
		}
		// ここまで来ていたら、元の場所が一番近いので、移動しない
		outX = 0;
		outY = -1;
		return -1;
	}
	
	//========================================================================
	// 終了判定 Klondike
	// プレイフィールドのカードが、あるルート順になっていれば得点を返す
	int checkCompleteLine_Klondike()
	{
		// Returns 400 when every non-empty column starts with number 12 in row 0 and steps down by
		// one, with the kind/2 class changing at every card. Any break gives 0, and empty columns
		// pass. For example 12, then 11 of the other class, then 10 of the first class passes,
		// while 12 followed by 10 fails.
		int i, j;
		int[] cards = new int[gf.suuCards];
		for(i=0; i<gf.suuCards; i++ ){
			cards[i] = -1;
		}
		int cntCards = 0;
		int ret = 400;				// 全て揃った時の加算得点をセット
		for( int x=0; x<gf.playField_w; x++ ){
			// このスタックが終了しているか
			int saveKind = -1;
			int nextNumber = 12;			// 一番下がＫ
			for( int y=0; y<gf.playField_h; y++ ){
				int index = gf.playField[x, y].index;
				if( index < 0 ){
					continue;
				}
				if( y == 0 ){
					if( gf.cards[index].number == 12 ){
						// オッケ
						saveKind = gf.cards[index].kind;
						nextNumber = 11;
						cards[cntCards] = index;
						cntCards ++;
					}else{
						ret = 0;	// front is not k
						break;
					}
				}else{
					// 数チェック
					if( gf.cards[index].number != nextNumber ){
						ret = 0;	// # is not next number
						break;
					}
					if( gf.cards[index].kind / 2 == saveKind / 2 ){
						ret = 0;	// # is same color
						break;
					}
					saveKind = gf.cards[index].kind;
					nextNumber --;
					cards[cntCards] = index;
					cntCards ++;
				}
			}
			if( ret == 0 ){
				break;
			}
		}
		return ret;
	}
	
	//========================================================================
	// ゲームが終了しそうなら、カードを終了状態に 時間かけてちまちま
	bool setCardsMove2finish_gameClear()
	{
		// Scans each column for its bottom card, the row that is last or has an empty row below
		// it. The first such card that fits a finish pile is sent and true is returned, so only
		// one card moves per call. A fit is number 0 onto an empty pile, or the same kind and one
		// higher than the pile's top.
		for( int x=0; x<gf.playField_w; x++ ){
			for( int y=0; y<gf.playField_h; y++ ){
				// 下段でなければ、飛ばす
				if( y < gf.playField_h - 1 && gf.playField[x,y+1].index >= 0 ){
					continue;
				}
				// 行き先が見つかったら、移動予約する
				int index = gf.playField[x,y].index;
				// Reaching an empty slot here means the column holds no cards, so the scan goes on
				// to the next column.
				if( index < 0 ){
					break;
				}
				for( int i=0; i<gf.cardsFinish_w; i++ ){
					// An empty pile is handled before the top-card lookup, because
					// suuCardsFinish-1 would be -1 there; it only takes number 0.
					if( gf.suuCardsFinish[i] <= 0 ){
						if( gf.cards[index].number == 0 ){
							setCard_move2finish_Klondike( i, index );
							return true;
						}else{
							continue;
						}
					}
					int kind = gf.cards[gf.cardsFinish[i, gf.suuCardsFinish[i]-1].index].kind;
					int number = gf.cards[gf.cardsFinish[i, gf.suuCardsFinish[i]-1].index].number;
					if( gf.cards[index].kind == kind && gf.cards[index].number == number+1 ){
						setCard_move2finish_Klondike( i, index );
						return true;
					}
				}
			}
		}
		return false;
	}
}
