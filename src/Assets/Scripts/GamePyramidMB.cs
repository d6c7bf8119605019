/*
 * Runs one Pyramid solitaire session. Start looks up the shared WorkMB, ManagerMB, GameFieldMB and
 * SoundMB objects, resets their per-game flags and builds the canvas, footer menu and text labels;
 * Update then advances TransGame on every frame that is not paused. TransGame is a two-level state
 * machine on gameStep0 and gameStep1 that deals, animates the deal, reads touches, waits for cards
 * to stop moving, scores, and shows either the cannot-deal message or the clear sequence. Card
 * state lives in GameFieldMB arrays: the playField triangle, cardsDeck, the cardsAppear waste
 * stack and the cardsFinish pile. Each move is preceded by pushHistory so undo can restore it.
 * Footer buttons arrive through gw.retValueButton and are handled at the start of TransGame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GamePyramidMB : MonoBehaviour {

	public GUISkin myGUISkin ;
	public GUIStyle myModalStyle;
	
	/// <summary>
	/// Scene components found by object name in Start; every later method assumes these four
	/// lookups succeeded.
	/// </summary>
	private WorkMB gw;
	private SoundMB sdm;
	private ManagerMB gman;
	private GameFieldMB gf;
	
	/// <summary>
	/// Canvas that parents the footer menu, the score labels and the info and clear panels.
	/// </summary>
	private GameObject objCanvas;
	private GameObject objPanel;
	private GameObject objFooter;
	/// <summary>
	/// Five labels built by initDisplayScore: 0 score, 1 play time, 2 remaining recycles, 3 cards
	/// left in the deck, 4 undo status. setDisplayScore rewrites all of them every frame, so the
	/// array must exist before the first Update.
	/// </summary>
	private GameObject[] objText;
	
	/// <summary>
	/// Outer game state: 0 sets up a deal, 1 runs the deal animation, 2 is play, 3 is the
	/// cannot-deal message, 4 is game clear. gameStep1 is the sub-step inside the current outer
	/// state and is set back to 0 whenever gameStep0 changes.
	/// </summary>
	private int gameStep0;
	private int gameStep1;
	/// <summary>
	/// Touch sub-state of transTouchCard_Pyramid; 0 means waiting for a new touch, and the other
	/// values are ManagerMB.STATUS_TOUCH_* constants.
	/// </summary>
	private int statusTouch;

	/// <summary>
	/// Frame countdown for the lose message and the clear sequence; it only decreases while
	/// unpaused, because TransGame is skipped during a pause.
	/// </summary>
	private int count;
	/// <summary>
	/// Points earned by the current move. transTouchCard_Pyramid adds to it, and TransGame adds the
	/// points for newly opened cards, passes the total to gf.addScore and clears it once the cards
	/// stop moving.
	/// </summary>
	private int pts;
	
	/// <summary>
	/// Sub-step, dealt-card counter and frame delay of the dealing animation in
	/// transDemo_MakingField_Pyramid.
	/// </summary>
	private int demoStep0;
	private int demoCount;
	private int demoTimer;

	// Use this for initialization
	void Start () {
		GameObject obj;

		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		gman = GameObject.Find("Manager").GetComponent<ManagerMB>();
		gf = GameObject.Find("GameField").GetComponent<GameFieldMB>();
		sdm = GameObject.Find("Sound").GetComponent<SoundMB>();

		// A negative iGameMode falls back to Pyramid before it is converted and used to load the
		// records for that mode.
		if (gw.iGameMode < 0) {
			gw.iGameMode = (int)WorkMB.GAME_MODE.PYRAMID;
		}
		gw.gameMode = (WorkMB.GAME_MODE)gw.iGameMode;
		gman.initAchievementWork(gf);
		gf.initGameInfo(gw);
		gw.setValueRecordsGame(gw.iGameMode, gf);
		
		gf.score = 0;
		gf.damage = 0;
		gw.isGetHiScore = false;
		gw.isPauseGame = false;
		gw.isQuitGame = false;
		gw.isGameNow = false;
		gw.isMenuOpen = false;
		
		// The canvas must exist before the footer and the text labels, which are parented to it.
		obj = (GameObject)Resources.Load("CanvasNormal");
		objCanvas = (GameObject)Instantiate(obj, Vector3.zero, transform.rotation);

		gf.colorMenuBase = new Color(65.0f/256.0f, 118.0f/256.0f, 76.0f/256.0f, 1.0f);
		gf.colorMenuButton = new Color(44.0f/256.0f, 174.0f/256.0f, 40.0f/256.0f, 1.0f);
		// The footer is created here and rebuilt after any item use; its PanelMenuFooterMB decides
		// whether TransGame reads buttons at all.
		objFooter = gman.setMenuFooterCommon(this.transform, gf.colorMenuBase, gf.colorMenuButton);
		objFooter.transform.SetParent(objCanvas.transform);

		// Clears any button value left from the previous scene so TransGame does not act on it in
		// the first frame.
		gw.retValueButton = ManagerMB.VAL_BTN_NONE;
		gman.setMaskMargin((int)WorkMB.AREA_MARGIN.DEF);
		
		// The same 0.634 factor scales the empty-deck marker in initDisplayPlayField_Pyramid.
		gf.initCards1st(52, 4, 0.634f);
		gman.initRandomSeed(-1);
		// Layout sizes must be set before the deck marker and the touch areas compute positions
		// from them.
		initParameterPlayField_Pyramid();
		gman.dispBgCastle(gw.progress["area"], 800);
		initDisplayPlayField_Pyramid();
		initDisplayScore();
		gman.startPlayTime();

		// The actual deal happens in TransGame state 0 on the first frame, not here.
		statusTouch   = 0;
		gameStep0 = 0;
		gameStep1 = 0;
		count = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Play time and labels are refreshed even while paused; only the game logic stops.
		gman.updatePlayTime(false);
		setDisplayScore();
		
		if (gw.isPauseGame == false) {
			TransGame();
		}
	}

	void OnGUI() {
		GUI.skin = myGUISkin;
		// Scales and offsets the immediate-mode GUI with the camera values so the modal window
		// matches the scaled screen.
		CameraMB objCamMB = GameObject.Find("Main Camera").GetComponent<CameraMB>();
		GUI.matrix = Matrix4x4.TRS (objCamMB.dispOffset, Quaternion.identity, objCamMB.dispScale );
		
		// The Android back key pauses the game, which opens the modal window below and stops
		// TransGame.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Escape) == true) {
				gw.isPauseGame = true;
			}
		}

		if (gw.isPauseGame == true) {
			GUI.ModalWindow(0, new Rect(120, 380, 400, 200), gman.ModalWindowCallback, string.Empty, myModalStyle);
		}
		
		// Quitting from the pause window counts as a loss: records are updated and saved before
		// the GameMode scene loads. The flag is cleared first so this runs only once.
		if (gw.isQuitGame == true) {
			gw.isQuitGame = false;
			gf.resetItemEffectAll();
			gf.setValueRecordsWhenLose(gw);
			gman.saveGameStatus();
			gman.saveDataToNCMB();
			
			gw.retValueButton = ManagerMB.VAL_BTN_NONE;
			Application.LoadLevel("GameMode");
			return;
		}
	}

	/// <summary>
	/// Runs one frame of game logic. Footer buttons are handled first, so a Retry or New Game reset
	/// of gameStep0 takes effect in the switch below in the same frame; then the current state runs
	/// and gw.gcount is incremented.
	/// </summary>
	private void TransGame() {
		int res;
		bool ret;

		// Buttons are read only while the footer menu is active; state 4 disables the menu, so its
		// buttons are ignored during the clear sequence.
		if (objFooter.GetComponent<PanelMenuFooterMB>().isActiveMenu()) {
			switch(gw.retValueButton) {
			case ManagerMB.VAL_BTN_YMOVER_UNDO:		//Undo
				// Undo is allowed when unlimited undo is on or at least one counted undo is
				// stored, and only in the play or lose-message states. It jumps to play sub-step
				// 3, which pops history.
				if(gf.flagUndo != 0 || gf.cntUndo > 0) {
					if(gameStep0 >= 2 && gameStep0 <= 3) {
						if(gf.cntUndo > 0) {
							gf.cntUndo -= 1;
						}
						gameStep0 = 2;
						gameStep1 = 3;
					}
				}
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				break;
			// Retry and New Game both record the current game as a loss and restart at state 0.
			// Retry also sets gw.randomSeed to -1 before state 0 passes it to initRandomSeed,
			// while New Game passes the existing seed unchanged.
			case ManagerMB.VAL_BTN_GAME_RETRY:		//Retry
				gw.randomSeed = -1;
				gf.resetItemEffectAll();
				gf.setValueRecordsWhenLose(gw);
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				gameStep0 = 0;
				gameStep1 = 0;
				break;
			case ManagerMB.VAL_BTN_GAME_AGAIN:		//New Game
				gf.setValueRecordsWhenLose(gw);
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				gameStep0 = 0;
				gameStep1 = 0;
				break;

			case ManagerMB.VAL_BTN_GAME_MODE:		//Quit
				gf.resetItemEffectAll();
				gf.setValueRecordsWhenLose(gw);
				gman.saveGameStatus();
				gman.saveDataToNCMB();
				
				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				Application.LoadLevel("GameMode");
				break;

			// Item buttons consume one item from gw.item, set the matching flag and save. They
			// then rebuild the footer and all five labels by destroying and recreating them.
			case ManagerMB.VAL_BTN_ITEM_UNDOSET:		//Use Item Undo
				// No undo item is consumed while unlimited undo is already on.
				if(gw.item["undo"] > 0 && gf.flagUndo != 1) {
					gw.item["undo"] = gw.item["undo"] - 1;
					gf.flagUndo = 1;
					gf.setValueRecords(gw);
					gman.saveGameStatus();
					gman.saveDataToNCMB();
					
					Destroy(objFooter);
					objFooter = gman.setMenuFooterCommon(this.transform, gf.colorMenuBase, gf.colorMenuButton);
					objFooter.transform.SetParent(objCanvas.transform);
					for(int i=0; i<objText.Length; i++) {
						Destroy(objText[i]);
					}
					initDisplayScore();
				}
				break;
			case ManagerMB.VAL_BTN_ITEM_SKELETONSET:		//Use Item Skeleton
				if(gw.item["skeleton"] > 0 && gf.flagSkeleton != 1) {
					gw.item["skeleton"] = gw.item["skeleton"] - 1;
					gf.flagSkeleton = 1;
					gf.setSkeletonCards(true);
					gf.setValueRecords(gw);
					gman.saveGameStatus();
					gman.saveDataToNCMB();
					
					Destroy(objFooter);
					objFooter = gman.setMenuFooterCommon(this.transform, gf.colorMenuBase, gf.colorMenuButton);
					objFooter.transform.SetParent(objCanvas.transform);
					for(int i=0; i<objText.Length; i++) {
						Destroy(objText[i]);
					}
					initDisplayScore();
				}
				break;
			// WinDeal also restarts the game: state 0 sees flagWinDeal and builds the deck with
			// initPlayDeckWinDeal_Pyramid instead of initPlayDeck_Common.
			case ManagerMB.VAL_BTN_ITEM_WINDEALSET:	//Use Item WinDeal
				if(gw.item["windeal"] > 0) {
					gw.item["windeal"] = gw.item["windeal"] - 1;
					gf.flagWinDeal = 1;
					gf.setValueRecords(gw);
					
					Destroy(objFooter);
					objFooter = gman.setMenuFooterCommon(this.transform, gf.colorMenuBase, gf.colorMenuButton);
					objFooter.transform.SetParent(objCanvas.transform);
					for(int i=0; i<objText.Length; i++) {
						Destroy(objText[i]);
					}
					initDisplayScore();
					
					gw.randomSeed = -1;
					gman.saveGameStatus();
					gman.saveDataToNCMB();
					
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					gameStep0 = 0;
					gameStep1 = 0;
				}
				break;
			}
		}

		switch(gameStep0) {
		
		case 0:		//init Game
			// State 0 re-enables the footer menu, which state 4 turns off, before resetting
			// everything for a new deal.
			gw.isButtonGameNow = false;
			gw.retValueButton = ManagerMB.VAL_BTN_NONE;
			objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(true);
			// Old snapshots are cleared here; the first snapshot of the new game is pushed only
			// after the deal animation ends.
			gf.clearHistory();
			System.GC.Collect();
			
			gman.initRandomSeed(gw.randomSeed);
			if (gf.flagWinDeal == 0) {
				gf.initPlayDeck_Common();
			}
			else {
				initPlayDeckWinDeal_Pyramid();
			}

			initWorkPlayField_Pyramid();
			// Two recycles of the waste back into the deck are allowed. Undo starts with 0 stored
			// steps and a cap of 5.
			gf.cntRetryDeck = 2;
			gf.cntUndo = 0;
			gf.cntUndoMax = 5;
			gf.score = 0;
			gf.damage = 0;
			gman.startPlayTime();
			statusTouch   = 0;
			demoStep0 = 0;
			gameStep0 = 1;
			gameStep1 = 0;
			break;
		case 1:		//transDemo_MakeingField
			// The deal animation returns true once all bottom-row cards are face up, and that
			// layout becomes the first history snapshot.
			ret = transDemo_MakingField_Pyramid();
			if (ret == true) {
				gf.pushHistory();
				pts = 0;
	
				sdm.stopBGM();
				gameStep0 = 2;
				gameStep1 = 0;
			}
			break;
		case 2:		//Touch Action
			// Play sub-steps: 0 reads touches, 1 and 2 wait for cards to stop moving, 3 performs
			// an undo.
			switch(gameStep1) {
			case 0:		//touch waiting
				gw.isButtonGameNow = false;
				
				res = transTouchCard_Pyramid();
				// 1 means a card was released and is moving, 2 means the empty deck was touched
				// with no recycles left, and 0 keeps the menu buttons usable.
				switch (res) {
				case 1:		//now card moving
					gameStep1 = 2;
					break;
				case 2:
					gameStep0 = 3;
					gameStep1 = 0;
					break;
				default:
					gw.isButtonGameNow = true;
					break;
				}
				break;
			case 1:		//wait moving
				if(gf.isMovingCards() == true) {
					break;
				}
				gameStep1 = 2;
				break;
			case 2:		//wait moving
				// The win check runs before any cards are opened. Example: a pair removal (+3)
				// that exposes two face-down cards (+3 each) adds 9 in one step, while clearing
				// the last pyramid card adds 100 instead of opening points.
				if(gf.isMovingCards() == true) {
					break;
				}
				
				res = checkStatusGame_Pyramid();
				switch(res) {

				case (int)ManagerMB.CHK_STATUS.NOT_WIN_YET:		//next touch action
					pts += openCardsAfterMoving_Pyramid();
					gameStep1 = 0;
					break;
				case (int)ManagerMB.CHK_STATUS.WIN:		//finish game
					pts += 100;
					gameStep0 = 4;	//game clear
					gameStep1 = 0;
					break;
				}
				
				gf.addScore(pts);
				pts = 0;
				break;
			case 3:		//undo
				// Popping needs at least two snapshots: one is pushed when the deal ends and one
				// before each move.
				if( gf.suuHistory >= 2 ) {
					popHistory_Pyramid();
					sdm.playSE(SoundMB.SE_KIND.CANCEL);
					gameStep1 = 0;
				} else {
					gameStep1 = 0;
				}
				break;
			}
			break;
		case 3:		//cannot deal, you lost...
			// State 3 shows the cannot-deal panel for 105 frames and then returns to play, where
			// undo is still accepted.
			switch(gameStep1) {
			case 0:
				GameObject obj1 = (GameObject)Resources.Load("Game/PanelInfo");
				GameObject objPanel1 = (GameObject)Instantiate(obj1, Vector3.zero, transform.rotation);
				objPanel1.transform.SetParent(objCanvas.transform);
				PanelInfoMB objPanelMB = objPanel1.GetComponent<PanelInfoMB>();
				objPanelMB.setTextInfo(gw.getText("txt_msg_cannotdeal"));
				objPanelMB.setPanelSize(380, 120);
				objPanelMB.setFromLowToLow();
				count = 105;
				gameStep1 = 1;
				break;
			case 1:
				count -= 1;
				if(count <= 0) {
					gameStep0 = 2;
					gameStep1 = 0;
				}
				break;
			}
			break;
		case 4:		//you win!
			// State 4 records the win and shows the clear panel. After 105 frames it shows one
			// achievement at a time, each for 180 frames, until checkAndSetAchievement returns a
			// negative value.
			switch(gameStep1) {
			case 0:
				sdm.playBGM(SoundMB.BGM_KIND.CLEAR, false);
				// playTime is stored in gf.info so the best-time comparison further down can read
				// it.
				gf.info["playTime"] = (int)gman.stopPlayTime();
				gf.info["score"] = gf.score;
				gf.info["lastResult"] = 1;
				gf.info["cntWin"] = gf.info["cntWin"] + 1;
				gf.info["cntPlay"] = gf.info["cntPlay"] + 1;
				gf.info["winStreak"] = gf.info["winStreak"] + 1;
				GameObject obj = (GameObject)Resources.Load("Game/PanelGameClear");
				objPanel = (GameObject)Instantiate(obj, Vector3.zero, transform.rotation);
				objPanel.transform.SetParent(objCanvas.transform);
				objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(false);

				gw.retValueButton = ManagerMB.VAL_BTN_NONE;
				count = 105;
				gameStep1 = 1;
				break;
			case 1:
				count -= 1;
				if(count <= 0) {
					res = gman.checkAndSetAchievement(gf);
					if(res >= 0) {
						gman.setDispAchievement2(objCanvas, gf, res);
						sdm.playSE(SoundMB.SE_KIND.ACHIEVE);
						count = 180;
					} else {
						if(gf.info["score"] > gf.info["highScore"]) {
							gf.info["highScore"] = gf.info["score"];
							gw.isGetHiScore = true;
						}
						// A bestTime of 0 is treated as no time recorded yet, so the first win
						// always sets it.
						if(gf.info["bestTime"] == 0 || gf.info["playTime"] < gf.info["bestTime"]) {
							gf.info["bestTime"] = gf.info["playTime"];
						}
						if(gf.info["winStreak"] > gf.info["maxStreak"]) {
							gf.info["maxStreak"] = gf.info["winStreak"];
						}
						// This game's score is added to the persistent restPts total before
						// records are saved.
						gw.progress["restPts"] = gw.progress["restPts"] + gf.score;
						
						gf.resetItemEffectAll();
						gf.setValueRecords(gw);
						gman.saveGameStatus();
						gman.saveDataToNCMB();

						objPanel.GetComponent<PanelGameClearMB>().setVisibluButtonNormal();
						gameStep1 = 2;
					}
				}
				break;
			case 2:
				// Only the Mode and Retry buttons leave the clear screen; Retry starts a fresh
				// deal with gw.randomSeed set to -1.
				if(gw.retValueButton == ManagerMB.VAL_BTN_GAME_MODE) {
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					objPanel.transform.SetParent(null);
					Destroy(objPanel);
					Application.LoadLevel("GameMode");
				}
				else if(gw.retValueButton == ManagerMB.VAL_BTN_GAME_RETRY) {
					gw.retValueButton = ManagerMB.VAL_BTN_NONE;
					objPanel.transform.SetParent(null);
					Destroy(objPanel);
					
					gw.randomSeed = -1;
					gameStep0 = 0;
					gameStep1 = 0;
				}
				break;
			}
			break;
		}
		gw.gcount++;
	}

	/// <summary>
	/// Board geometry is a 7x7 grid of which only cells with x ≤ y are used, giving a 28-card
	/// triangle. dispSize_w = 76*7 + 6*6 = 568, and dispSize_h = 108 + 52*6 = 420 because rows
	/// overlap vertically.
	/// </summary>
	private void initParameterPlayField_Pyramid() {
		gf.playField_w = 7;
		gf.playField_h = 7;
		gf.cardsFinish_w = 2;
		gf.orgCard_w = 120;
		gf.orgCard_h = 170;
		gf.dispCard_w = 76;
		gf.dispCard_h = 108;
		gf.dispCardGapX = 6;
		gf.dispCardGapY = 52;
		gf.dispSize_w = gf.dispCard_w * gf.playField_w + gf.dispCardGapX * (gf.playField_w - 1);
		gf.dispSize_h = gf.dispCard_h + gf.dispCardGapY * (gf.playField_h - 1);
		gf.dispTopX = 0;
		gf.dispTopY = 780;
	}
	
	/// <summary>
	/// Called in state 0 for every deal. It allocates fresh field, finish, waste and drag arrays,
	/// marks every entry empty with index -1, and builds the three touch areas.
	/// </summary>
	private void initWorkPlayField_Pyramid() {
		gf.playField = new GameFieldMB.PlayCard[gf.playField_w, gf.playField_h];
		gf.cardsFinish = new GameFieldMB.PlayCard[gf.cardsFinish_w, gf.suuCards];
		gf.suuCardsFinish = new int[gf.cardsFinish_w];
		gf.cardsAppear = new GameFieldMB.PlayCard[gf.suuCards];
		gf.tmpMove = new GameFieldMB.PlayCard[gf.suuCards];
		
		for (int y=0; y<gf.playField_h; y++) {
			for (int x=0; x<gf.playField_w; x++) {
				gf.playField[x, y] = new GameFieldMB.PlayCard();
				gf.playField[x, y].index = -1;
				gf.playField[x, y].side = false;
			}
		}
		
		for (int w=0; w<gf.cardsFinish_w; w++) {
			for (int i=0; i<gf.suuCards; i++) {
				gf.cardsFinish[w, i] = new GameFieldMB.PlayCard();
				gf.cardsFinish[w, i].index = -1;
				gf.cardsFinish[w, i].side = false;
			}
			gf.suuCardsFinish[w] = 0;
		}
		
		for (int i=0; i<gf.suuCards; i++) {
			gf.cardsAppear[i] = new GameFieldMB.PlayCard();
			gf.cardsAppear[i].index = -1;
			gf.cardsAppear[i].side = false;
		}
		gf.suuCardsAppear = 0;
		
		for (int i=0; i<gf.suuCards; i++) {
			gf.tmpMove[i] = new GameFieldMB.PlayCard();
			gf.tmpMove[i].index = -1;
			gf.tmpMove[i].side = false;
		}
		gf.suuTmpMove = 0;
		
		gf.suuAreaTouch = 3;
		gf.areaTouch = new GameFieldMB.AreaTouch[gf.suuAreaTouch];
		// suuCardsAppear is 0 here, so getPosOne_cardsAppear(0) gets res = -1 and returns (24,
		// 232), next to the top waste position (12, 244).
		Vector3 pos0 = getPosOne_cardsAppear(0);
		Vector3 pos1 = getPosOne_cardsDeck(0);
		gf.areaTouch[0] = new GameFieldMB.AreaTouch((int)pos0.x, (int)pos0.y, (int)gf.dispCard_w / 2, (int)gf.dispCard_h / 2, (int)ManagerMB.AREA_TOUCH.APPEAR);
		gf.areaTouch[1] = new GameFieldMB.AreaTouch((int)pos1.x, (int)pos1.y, (int)gf.dispCard_w / 2, (int)gf.dispCard_h / 2, (int)ManagerMB.AREA_TOUCH.DECK);
		// Areas are tested in this array order by transTouchCard_Pyramid.
		gf.areaTouch[2] = new GameFieldMB.AreaTouch(0, 480, 320, 480, (int)ManagerMB.AREA_TOUCH.PLAY_FIELD);
	}

	/*
	 * ルール
	 * 山札の代わりに繰り戻し枚数:2回を必ず残す 
	 * カードの裏面の描画はGame/CardEmptyで制御 
	 */
	private bool transDemo_MakingField_Pyramid() {
		// Called once per frame until it returns true. Step 0 stacks every deck card at the deck
		// spot. Step 1 moves one card every 6 frames to the next pyramid cell with side true, then
		// moves one more card to the waste. Step 2 turns side false on the seven bottom-row cards,
		// one every 3 frames.
		bool ret = false;
		int x, y, index;

		switch (demoStep0) {
		case 0:
			// Deckの初期位置セット
			for(int i = 0; i < gf.suuCardsDeck; ++i) {
				index = gf.cardsDeck[i].index;
				if(index >= 0) {
					gf.cards[index].transform.position = getPosOne_cardsDeck(i);
					gf.cards[index].setSortingOrder(300 + i*2);
					gf.cards[index].selected = ManagerMB.SELECT_STATUS.NORMAL;
					gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.DECK;
				}
			}
			demoStep0 = 1;
			demoCount = 0;
			demoTimer = 0;
			break;
		case 1:
			// The tables list pyramid cells row by row: entry n gives row tbl_y[n] and column
			// tbl_x[n], so n = 4 is row 2, column 1.
			int[] tbl_y = new int[]{0,1,1,2,2,2,3,3,3,3,4,4,4,4,4,5,5,5,5,5,5,6,6,6,6,6,6,6,7,7,7,7,7,7,7,7};
			int[] tbl_x = new int[]{0,0,1,0,1,2,0,1,2,3,0,1,2,3,4,0,1,2,3,4,5,0,1,2,3,4,5,6,0,1,2,3,4,5,6,7};
			if (demoTimer > 0) {
				demoTimer -= 1;
			}
			else{
				if (demoCount < 7 * 4) {		//ピラミッド開始
					y = tbl_y[demoCount];
					x = tbl_x[demoCount];
					index = gf.drawNextCard();
					gf.playField[x, y].index = index;
					gf.playField[x, y].side = true;
					gf.cards[index].setSide(true);
					gf.cards[index].fieldX = x;
					gf.cards[index].fieldY = y;
					gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
					gf.cards[index].selected = ManagerMB.SELECT_STATUS.NORMAL;
					gf.cards[index].posTarget = getPosOne_playField(x, y);
					// Lower rows get higher sorting orders (600 + 2y), so each row is drawn over
					// the row above, which it overlaps.
					gf.cards[index].setSortingOrder(600 + y*2);
					gf.cards[index].countMove = 15;
					sdm.playSE(SoundMB.SE_KIND.CARD_MOVE);
					demoCount += 1;
					demoTimer = 5;
				}
				else {
					//山札から1枚きりだしてAppear
					index = gf.drawNextCard();
					// If the deck is already empty, nothing goes to the waste.
					if(index >= 0) {
						setCard_move2appear(index);
					}
					demoCount = 0;
					demoTimer = 0;
					demoStep0 = 2;
				}
			}
			break;
		case 2:	//ピラミッド最下段のカードを表にする
			if (demoTimer > 0) {
				demoTimer -= 1;
			}
			else{
				if (demoCount < 7) {
					// Row 6 is the bottom row; all seven of its cells are filled after the 28
					// dealt cards.
					index = gf.playField[demoCount, 6].index;
					gf.playField[demoCount, 6].side = false;
					gf.cards[index].setSide(false);
					sdm.playSE(SoundMB.SE_KIND.CARD_OPEN);
					
					demoCount += 1;
					demoTimer = 2;
				}
				else {
					ret = true;
				}
			}
			break;
		}
		
		return ret;
	}

	/// <summary>
	/// Called each frame in play. Returns 1 when a touch was released and cards are animating, 2
	/// when the empty deck was touched with no recycles left, and 0 otherwise. A press picks the
	/// top waste card or a hit pyramid card into tmpMove[0] and drags it. On release a King is
	/// removed alone, a card over a partner whose number adds to 11 is removed with it, and any
	/// other card slides back.
	/// </summary>
	private int transTouchCard_Pyramid() {
		int retAction, touchNow, index;
		int i, res, numTouchs;
		int[,] resCards;
		
		retAction = 0;
		touchNow = gman.isTouch;
		// An open menu blocks touches by treating them as no touch.
		if (gw.isMenuOpen == true) {
			touchNow = 0;
		}
		switch(statusTouch) {
		case 0:		//touch waiting
			if(touchNow == 0) {
				break;
			}
			statusTouch = ManagerMB.STATUS_TOUCH_DOWN;	//disable touch
			
			for (i = 0; i < gf.suuAreaTouch; i++) {
				res = gf.areaTouch[i].isHit(gman.touchNowX, gman.touchNowY, 1, 1);
				if (res < 0) {
					continue;
				}
				
				switch (res) {
				// The first card returned by getHitCardsFromPlayField becomes the dragged card; if
				// there is no hit, nothing is picked up.
				case (int)ManagerMB.AREA_TOUCH.PLAY_FIELD:
					resCards = new int[gf.suuCards, 2];
					numTouchs = gf.getHitCardsFromPlayField(-1, 
						new Vector3(gman.touchNowX, gman.touchNowY, 1.0f),
						(int)gf.dispCard_w / 2, (int) gf.dispCard_h / 2,
						resCards);
					if(numTouchs > 0) {
						index = resCards[0, 0];
						gf.tmpMove[0].index = index;
						gf.suuTmpMove = 1;
						statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
					}
					break;
				case (int)ManagerMB.AREA_TOUCH.APPEAR:
					// Only the top waste card can be picked, and only while it is face up (side
					// false).
					if(gf.suuCardsAppear <= 0) {
						break;
					}
					index = gf.cardsAppear[gf.suuCardsAppear-1].index;
					if(index < 0) {
						break;
					}
					if(gf.cards[index].side == true) {
						break;
					}
					gf.tmpMove[0].index = index;
					gf.suuTmpMove = 1;
					statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
					break;
				case (int)ManagerMB.AREA_TOUCH.DECK:
					// The game is lost only when the deck and all recycles are used up, and the
					// loss is reported on release.
					if(gf.suuCardsDeck <= 0 && gf.cntRetryDeck <= 0) {
						statusTouch = ManagerMB.STATUS_TOUCH_RECYCL_DECK;
					}
					else {
						// Dealing from the deck counts as a move: the state is snapshotted first
						// and the undo counter rises by one, capped at cntUndoMax.
						gf.pushHistory();
						if(gf.cntUndo < gf.cntUndoMax) {
							gf.cntUndo += 1;
						}
						index = gf.drawNextCard();
						// When no card can be drawn, waste cards are moved back into the deck
						// array one by one, starting with the top waste card and each set to side
						// true. Then one card is dealt and one recycle is used.
						if(index < 0) {
							while(gf.suuCardsAppear > 0) {
								index = gf.cardsAppear[gf.suuCardsAppear-1].index;
								if(index < 0) {
									break;
								}
								gf.cardsAppear[gf.suuCardsAppear-1].index = -1;
								gf.cardsAppear[gf.suuCardsAppear-1].side = false;
								gf.suuCardsAppear -= 1;
								gf.cardsDeck[gf.suuCardsDeck].index = index;
								gf.cardsDeck[gf.suuCardsDeck].side = true;
								gf.suuCardsDeck += 1;
							}
							resetPosCardsDeck_Pyramid();
							
							index = gf.drawNextCard();
							if(index >= 0) {
								setCard_move2appear(index);
								sdm.playSE(SoundMB.SE_KIND.CARD_OPEN);
							}
							gf.cntRetryDeck -= 1;
							statusTouch = ManagerMB.STATUS_TOUCH_DECK_TOTOP;
						}
						else {
							setCard_move2appear(index);
							sdm.playSE(SoundMB.SE_KIND.CARD_OPEN);
							statusTouch = ManagerMB.STATUS_TOUCH_DECK_TOTOP;
						}
					}
					break;
				}
				
				if(statusTouch != 0) {
					break;
				}
			}
			break;
		// While the touch is held, all highlights are reset and the dragged card follows the touch
		// each frame; the release frame decides the move.
		case ManagerMB.STATUS_TOUCH_PRESS:		//select 1 card
			for(i=0; i<gf.suuCards; i++) {
				gf.cards[i].selectSize_h = gf.orgCard_h;
				gf.cards[i].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
			}
			
			if(touchNow == ManagerMB.IS_TOUCH_DOWN) {
				index = gf.tmpMove[0].index;
				gf.cards[index].transform.position = new Vector3(gman.touchNowX, gman.touchNowY, 1);
				gf.cards[index].setSortingOrder(ManagerMB.SORTING.MOVECARD);
				gf.cards[index].selectSize_h = gf.orgCard_h;
				gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.FRAME_CARDS);
			}
			
			index = gf.tmpMove[0].index;
			// Number 12 is removed on its own for 3 points.
			if (gf.cards[index].number == 12) {	//only King
				if (touchNow == ManagerMB.IS_TOUCH_DOWN) {
					break;
				}
				else {
					gf.pushHistory();
					if(gf.cntUndo < gf.cntUndoMax) {
						gf.cntUndo += 1;
					}
					
					setCard_move2finish(index);
					
					setPosTarget_cardsAppear(ManagerMB.MOVESPEED.NORMAL);
					
					pts += 3;

					sdm.playSE(SoundMB.SE_KIND.CARD_MOVE);
					
					retAction = 1;
				}
			}
			else {
				// getPairTotal13 looks for a card under the dragged card's current position; with
				// the King at 12, numbers summing to 11 mean ranks summing to 13.
				i = getPairTotal13(index);
				if(i < 0) {
					if (touchNow == ManagerMB.IS_TOUCH_DOWN) {
						break;
					}
					else {
						switch (gf.cards[index].fieldKind) {
						case (int)ManagerMB.FIELD_KIND.PLAY_FIELD:
							setPosTarget_playField(ManagerMB.MOVESPEED.SLOW);
							break;
						case (int)ManagerMB.FIELD_KIND.APPEAR:
							setPosTarget_cardsAppear(ManagerMB.MOVESPEED.SLOW);
							break;
						case (int)ManagerMB.FIELD_KIND.FINISH:	//すでにクリア済みのカードは動かさない
							break;
						case (int)ManagerMB.FIELD_KIND.DECK:	//山札のカードはすでにタッチ判定ではねています
							break;
						}
						
						retAction = 1;
					}
				}
				else {
					// While the touch is still held over a valid partner, the partner is
					// highlighted.
					if (touchNow == ManagerMB.IS_TOUCH_DOWN) {
						gf.cards[i].selectSize_h = gf.orgCard_h;
						gf.cards[i].setStatusSelected(ManagerMB.SELECT_STATUS.SELF_SIDE);
						break;
					}
					else {
						gf.pushHistory();
						if(gf.cntUndo < gf.cntUndoMax) {
							gf.cntUndo += 1;
						}
						
						// The dragged card moves first; if it came from the waste and the waste
						// empties, setCard_move2finish deals a new waste card.
						setCard_move2finish(index);
						setCard_move2finish(i);
						setPosTarget_cardsAppear(ManagerMB.MOVESPEED.NORMAL);
						
						pts += 3;
						
						sdm.playSE(SoundMB.SE_KIND.CARD_MOVE);
						
						retAction = 1;
					}
				}
			}

			// Every release path ends back in the waiting state.
			statusTouch = 0;
			break;
		case ManagerMB.STATUS_TOUCH_DECK_TOTOP:		//card moving
			// The deal already happened on the press, so this only waits for release and does not
			// deal again while the touch is held.
			if(touchNow == ManagerMB.IS_TOUCH_DOWN) {
				break;
			}
			
			retAction = 1;
			statusTouch = 0;
			break;
		case ManagerMB.STATUS_TOUCH_RECYCL_DECK:		//you lost...
			if(touchNow == ManagerMB.IS_TOUCH_DOWN) {
				break;
			}

			retAction = 2;
			statusTouch = 0;
			break;
		case ManagerMB.STATUS_TOUCH_RETURN:		//wait release
			if(touchNow == ManagerMB.IS_TOUCH_DOWN) {
				break;
			}
			statusTouch = 0;
			break;
		}
		
		return retAction;
	}
	
	/// <summary>
	/// Returns the index of a card overlapping index0 whose number adds to 11 with it, or -1. The
	/// waste is searched before the pyramid, and only the first hit of each search is compared. The
	/// extents are a full card, 38 + 38 by 54 + 54.
	/// </summary>
	private int getPairTotal13(int index0) {
		int[,] resCards = new int[gf.suuCards, 2];
		int ret, index1;
		
		ret = gf.getHitCardsFromAppear(index0, gf.cards[index0].transform.position,
			(int)gf.dispCard_w / 2 + (int)gf.dispCard_w / 2,
			(int)gf.dispCard_h / 2 + (int)gf.dispCard_h  /2,
			resCards);
		if(ret > 0) {
			index1 = resCards[0, 0];
			if(gf.cards[index0].number + gf.cards[index1].number == 11) {
				return index1;
			}
		}
		
		ret = gf.getHitCardsFromPlayField(index0, gf.cards[index0].transform.position,
			(int)gf.dispCard_w / 2 + (int)gf.dispCard_w / 2,
			(int)gf.dispCard_h / 2 + (int)gf.dispCard_h  /2,
			resCards);
		if(ret > 0) {
			index1 = resCards[0, 0];
			if(gf.cards[index0].number + gf.cards[index1].number == 11) {
				return index1;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Win when no triangle cell holds a card; cards left in the deck or waste do not matter.
	/// </summary>
	private int checkStatusGame_Pyramid() {
		int x, y;
		int suu = 0;
		
		for (y=0; y<gf.playField_h; y++) {
			for (x=0; x<y+1; x++) {
				if (gf.playField[x, y].index >= 0) {
					suu += 1;
				}
			}
		}
		if(suu == 0) {
			return (int)ManagerMB.CHK_STATUS.WIN;
		}
		
		return (int)ManagerMB.CHK_STATUS.NOT_WIN_YET;
	}

	/// <summary>
	/// Turns face up every card whose two covering cells (x, y+1) and (x+1, y+1) are empty, and
	/// scores 3 for each card that was still face down. Row 6 is not scanned because nothing covers
	/// it. For example, (1,4) opens once (1,5) and (2,5) are gone.
	/// </summary>
	private int openCardsAfterMoving_Pyramid() {
		int x, y, index;
		int pts = 0;
		//ピラミッドのトップから探索し、左下と右下が無い場所のInexを特定し
		//isSideがTrueならFlaseにする
		for (y=0; y<gf.playField_h-1; y++) {
			for (x=0; x<y+1; x++) {
				if (gf.playField[x, y].index >= 0 && gf.playField[x, y + 1].index < 0 && gf.playField[x + 1, y + 1].index < 0) {
					index = gf.playField[x, y].index;
					if(gf.playField[x, y].side == true) {
						gf.playField[x, y].side = false;
						pts += 3;
					}
					gf.cards[index].setSide(false);
				}
			}
		}
		return pts;
	}

	private void setCard_move2finish(int index) {
		int i;
		
		//後処理
		if(gf.cards[index].fieldKind == (int)ManagerMB.FIELD_KIND.APPEAR) {		//Appear
			// For a waste card only the top waste slot is cleared.
			gf.cardsAppear[gf.suuCardsAppear-1].index = -1;
			gf.suuCardsAppear -= 1;
			// When the last waste card goes, the next deck card is dealt to the waste
			// automatically.
			if(gf.suuCardsAppear < 1) {
				i = gf.drawNextCard();
				if(i >= 0) {
					setCard_move2appear(i);
				}
			}
		}
		else {	//FieldKind==0(Field)
			// A pyramid card clears the cell recorded in its fieldX and fieldY.
			gf.playField[gf.cards[index].fieldX, gf.cards[index].fieldY].index = -1;
		}
		
		// Only pile 0 is used here. All removed cards stack at one spot, with newer ones drawn
		// higher (900 + 2n).
		gf.suuCardsFinish[0] += 1;
		gf.cardsFinish[0, gf.suuCardsFinish[0]-1].index = index;
		gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;
		gf.cards[index].posTarget = getPosOne_cardsFinish();
		gf.cards[index].setSortingOrder(900+gf.suuCardsFinish[0]*2);
		gf.cards[index].countMove = 10;
	}

	/// <summary>
	/// Puts a card face up into the first empty waste slot and records that slot in fieldY with
	/// fieldX -1. It then retargets the whole waste so older cards shift into the fanned positions.
	/// </summary>
	private void setCard_move2appear(int index) {
		for (int i=0; i<gf.suuCards; i++) {
			if (gf.cardsAppear[i].index < 0) {
				gf.suuCardsAppear += 1;
				gf.cardsAppear[i].index = index;
				gf.cardsAppear[i].side = false;
				gf.cards[index].setSide(false);
				gf.cards[index].fieldX = -1;
				gf.cards[index].fieldY = i;
				gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.APPEAR;
				break;
			}
		}
		setPosTarget_cardsAppear(ManagerMB.MOVESPEED.NORMAL);
	}

	/// <summary>
	/// Restores the last snapshot through popHistory_Common, then places every card at once to
	/// match the restored arrays.
	/// </summary>
	private void popHistory_Pyramid() {
		int[] par = new int[4];
		
		gf.popHistory_Common(par);

		resetPosPlayField_Pyramid();
		resetPosCardsDeck_Pyramid();
		resetPosCardsAppear_Pyramid();
		resetPosCardsFinish_Pyramid(0);
	}
	
	/// <summary>
	/// Places deck cards at the single deck spot at once, with later entries drawn higher, and
	/// reapplies each card's side from the array.
	/// </summary>
	private void resetPosCardsDeck_Pyramid() {
		int i, index;
		
		for(i=0; i<gf.suuCardsDeck; i++) {
			index = gf.cardsDeck[i].index;
			if(index >= 0) {
				gf.cards[index].transform.position = getPosOne_cardsDeck(i);
				gf.cards[index].setSortingOrder(300+i*2);
				gf.cards[index].setSide(gf.cardsDeck[i].side);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds each waste card's field data from its slot before the waste is placed.
	/// </summary>
	private void resetPosCardsAppear_Pyramid() {
		int i, index;
				
		for(i=0; i<gf.suuCardsAppear; i++) {
			index = gf.cardsAppear[i].index;
			if(index >= 0) {
				gf.cards[index].fieldX = -1;
				gf.cards[index].fieldY = i;
				gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.APPEAR;
				gf.cards[index].setSide(gf.cardsAppear[i].side);
			}
		}
		setPos_cardsAppear();
	}
	
	/// <summary>
	/// Computes targets with MOVESPEED.NONE and copies them straight into the positions.
	/// </summary>
	private void setPos_cardsAppear() {
		int i, index;

		setPosTarget_cardsAppear(ManagerMB.MOVESPEED.NONE);
		
		for(i=0; i<gf.suuCardsAppear; i++) {
			index = gf.cardsAppear[i].index;
			if(index >= 0) {
				gf.cards[index].transform.position = gf.cards[index].posTarget;
			}
		}
	}
	
	private void setPosTarget_cardsAppear(int movetime) {
		int i, index;
		
		for(i=0; i<gf.suuCardsAppear; i++) {
			index = gf.cardsAppear[i].index;
			if(index >= 0) {
				gf.cards[index].posTarget = getPosOne_cardsAppear(i);
				gf.cards[index].setSortingOrder(900+i*2);
				gf.cards[index].countMove = movetime;
			}
		}
	}
	
	private void resetPosCardsFinish_Pyramid(int w) {
		int i, index;
		
		for(i=0; i<gf.suuCardsFinish[w]; i++) {
			index = gf.cardsFinish[w, i].index;
			if(index >= 0) {
				gf.cards[index].transform.position = getPosOne_cardsFinish();
				gf.cards[index].setSortingOrder(900+i*2);
				gf.cards[index].setSide(gf.cardsFinish[w, i].side);
			}
		}
	}
	
	/// <summary>
	/// Only cells with x ≤ y are scanned here, while setPos_playField walks the whole grid; cells
	/// outside the triangle keep index -1, so both reach the same cards.
	/// </summary>
	private void resetPosPlayField_Pyramid() {
		int x, y, index;

		for(y=0; y<gf.playField_h; y++) {
			for(x=0; x<y+1; x++) {
				index = gf.playField[x, y].index;
				if(index >= 0) {
					gf.cards[index].fieldX = x;
					gf.cards[index].fieldY = y;
					gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
					gf.cards[index].setSide(gf.playField[x, y].side);
				}
			}
		}
		setPos_playField();
	}
	
	private void setPos_playField() {
		int x, y, index;
		
		setPosTarget_playField(ManagerMB.MOVESPEED.NONE);
		
		for(x=0; x<gf.playField_w; x++) {
			for(y=0; y<gf.playField_h; y++) {
				index = gf.playField[x, y].index;
				if(index >= 0) {
					gf.cards[index].transform.position = gf.cards[index].posTarget;
				}
			}
		}
	}
	
	private void setPosTarget_playField(int movetime) {
		int x, y, index;
		
		for(x=0; x<gf.playField_w; x++) {
			for(y=0; y<gf.playField_h; y++) {
				index = gf.playField[x, y].index;
				if(index >= 0) {
					gf.cards[index].posTarget = getPosOne_playField(x, y);
					gf.cards[index].setSortingOrder(600+y*2);
					gf.cards[index].countMove = movetime;
				}
			}
		}
	}
	
	/// <summary>
	/// Centres the triangle on x = 0. Each column step is 82 (76 + 6), and each row shifts left by
	/// half that, so (0,6) gives x = -246 and (6,6) gives 246. y = 780 - 54 - 52*y0, which puts row
	/// 0 at 726 and row 6 at 414.
	/// </summary>
	private Vector3 getPosOne_playField(int x0, int y0) {
		float x = x0 * (gf.dispCard_w + gf.dispCardGapX) - y0 * 0.5f * (gf.dispCard_w + gf.dispCardGapX);
		float y = gf.dispTopY - 0.5f * gf.dispCard_h - y0 * gf.dispCardGapY;

		return new Vector3(x, y, 1.0f);
	}

	/// <summary>
	/// All finished cards share one spot: x = 82 - 246 = -164, y = 780 + 54 = 834.
	/// </summary>
	private Vector3 getPosOne_cardsFinish() {
		float x = 1.0f * (gf.dispCard_w + gf.dispCardGapX) - 6.0f * (gf.dispCard_w + gf.dispCardGapX) * 0.5f;
		float y = gf.dispTopY + 0.5f * gf.dispCard_h;

		return new Vector3(x, y, 1.0f);
	}

	/// <summary>
	/// res is how far the slot is below the top of the waste, clamped to 2, so there are three
	/// fanned positions: the top card at (12, 244), the next at (0, 256), and all older ones at
	/// (-12, 268).
	/// </summary>
	private Vector3 getPosOne_cardsAppear(int index) {
		int res = gf.suuCardsAppear - 1 - index;
		if(res > 2) {
			res = 2;
		}
		float x = 3.0f * (gf.dispCard_w + gf.dispCardGapX) - 6.0f * (gf.dispCard_w + gf.dispCardGapX) * 0.5f - res * 12 + 12;
		float y = 256.0f + res * 12 - 12;
		
		return new Vector3(x, y, 1.0f);
	}

	/// <summary>
	/// Every deck card shares one spot, (164, 154); the index argument does not change it.
	/// </summary>
	private Vector3 getPosOne_cardsDeck(int index) {
		float x = 5.0f * (gf.dispCard_w + gf.dispCardGapX) - 6.0f * (gf.dispCard_w + gf.dispCardGapX) * 0.5f;
		float y = 100 + gf.dispCard_h * 0.5f;
		
		return new Vector3(x, y, 1.0f);
	}

	/// <summary>
	/// Puts an empty-card marker at the deck spot, so the spot stays marked when no deck cards are
	/// there.
	/// </summary>
	private void initDisplayPlayField_Pyramid() {
		GameObject obj;

		Vector3 pos = getPosOne_cardsDeck(0);
		obj = (GameObject)Resources.Load("Card/CardEmpty");
		GameObject obj0 = (GameObject)Instantiate(obj, pos, transform.rotation);
		obj0.transform.localScale = new Vector3(0.634f, 0.634f, 1.0f);
	}
	
	private void initDisplayScore() {
		GameObject obj;
		
		objText = new GameObject[5];
		obj = (GameObject)Resources.Load("TextSimple");
		objText[0] = (GameObject)Instantiate(obj, new Vector3(120, 910, 0), transform.rotation);
		objText[0].transform.SetParent(objCanvas.transform);
		Text dispText = objText[0].GetComponent<Text>();
		dispText.alignment = TextAnchor.LowerLeft;
		dispText.text = "SCORE:" + gf.score;

		objText[1] = (GameObject)Instantiate(obj, new Vector3(-290, 910, 0), transform.rotation);
		objText[1].transform.SetParent(objCanvas.transform);
		dispText = objText[1].GetComponent<Text>();
		dispText.alignment = TextAnchor.LowerLeft;
		dispText.text = "TIME 0:00:00";
	
		objText[2] = (GameObject)Instantiate(obj, new Vector3(65, 50, 0), transform.rotation);
		objText[2].transform.SetParent(objCanvas.transform);
		dispText = objText[2].GetComponent<Text>();
		dispText.alignment = TextAnchor.LowerRight;
		dispText.text = string.Empty;

		objText[3] = (GameObject)Instantiate(obj, new Vector3(65, 92, 0), transform.rotation);
		objText[3].transform.SetParent(objCanvas.transform);
		dispText = objText[3].GetComponent<Text>();
		dispText.alignment = TextAnchor.LowerRight;
		dispText.text = string.Empty;
		
		objText[4] = (GameObject)Instantiate(obj, new Vector3(70, 0, 0), transform.rotation);
		objText[4].transform.SetParent(objCanvas.transform);
		dispText = objText[4].GetComponent<Text>();
		dispText.fontSize = 20;
		dispText.alignment = TextAnchor.LowerLeft;
		dispText.text = string.Empty;
		dispText.color = new Color (0.9f, 0.9f, 0.9f, 0.5f);
	}

	/// <summary>
	/// For example, 3725 seconds shows as TIME 1:02:05.
	/// </summary>
	private void setDisplayScore() {
		Text dispText = objText[0].GetComponent<Text>();
		dispText.text = "SCORE:" + gf.score;
		
		dispText = objText[1].GetComponent<Text>();
		dispText.alignment = TextAnchor.LowerLeft;
		int playTime = (int)gman.getPlayTime();
		int playTimeHour = playTime / 3600;
		int playTimeMin  = (playTime % 3600) / 60;
		int playTimeSec = playTime % 60;
		dispText.text = "TIME " + playTimeHour.ToString() + ":" + playTimeMin.ToString("00") + ":" + playTimeSec.ToString("00");
		
		dispText = objText[2].GetComponent<Text>();
		dispText.text = gw.getTextWith("txt_msg_restdeal", gf.cntRetryDeck.ToString());
		
		dispText = objText[3].GetComponent<Text>();
		dispText.text = "x" + gf.suuCardsDeck;
		
		dispText = objText[4].GetComponent<Text>();
		if(gf.flagUndo != 0) {
			dispText.text = gw.getText("txt_msg_undounlimited");
		}
		else {
			dispText.text = gw.getTextWith("txt_msg_countundo", gf.cntUndo.ToString());
			// (MAX) is shown once the stored undo count reaches the cap.
			if(gf.cntUndo == gf.cntUndoMax) {
				dispText.text += "(MAX)";
			}
		}
	}

	/// <summary>
	/// Builds the WinDeal deck. The shuffled 52 cards are taken in pairs whose numbers sum to 11,
	/// with a King going alone. setCard2work_winDeal places each card in the 28-cell tmpField
	/// triangle or the 24-slot tmpDeck, placing a card only after the cells it covers are filled
	/// and never directly over its partner. The result goes into gf.cardsDeck with the 24 deck
	/// cards first and the 28 pyramid cards after them.
	/// </summary>
	private void initPlayDeckWinDeal_Pyramid() {
		int x, y, i, j, j2, num;
		int index0, index1;

		//作業用の52枚
		GameFieldMB.PlayCard[] tmpDrop = new GameFieldMB.PlayCard[52];
		//7x7=49の作業用ピラミッドサイザー
		int[,] tmpField = new int[7, 7];
		//山札4組(4x7=28)＋24枚（52-28)=52
		int[] tmpDeck = new int[24];

		for (i=0; i<52; i++) {
			tmpDrop[i] = new GameFieldMB.PlayCard();
			tmpDrop[i].index = i;
		}

		for (y=0; y<7; y++) {
			for (x=0; x<7; x++) {
				tmpField[x, y] = -1;
			}
		}
		
		for (i=0; i<24; i++) {
			tmpDeck[i] = -1;
		}

		//以下、カードセットのプレイフィールドと山札に充填
		gf.shufflePlayCards(tmpDrop, 52);
		int rest = 52;
		while (rest > 0) {
			// Each pass takes the last card of tmpDrop, removes it and any partner, then compacts
			// the remaining entries to the front so tmpDrop[rest-1] is again the next card.
			index0 = tmpDrop[rest - 1].index;
			tmpDrop[rest - 1].index = -1;
			rest -= 1;
			
			num = gf.cards[index0].number;
			index1 = -1;
			if (num != 12) {
				//合計13になる相方を探す
				for (j=rest-1; j>=0; j--) {
					// The partner is searched from the end; if none is left, the card is placed
					// alone.
					if (num + gf.cards[tmpDrop[j].index].number == 11) {
						index1 = tmpDrop[j].index;
						tmpDrop[j].index = -1;
						rest -= 1;
						break;
					}
				}
				
				//空きを詰める
				j2 = 0;
				for (j=0; j<rest+1; j++) {
					if (tmpDrop[j].index < 0) {
						continue;
					}
					if (j != j2) {
						tmpDrop[j2].index = tmpDrop[j].index;
						tmpDrop[j].index = -1;
					}
					j2 += 1;
				}
			}
			// The first card is placed with pair -2, which matches no index and gives no deck
			// option; its partner is placed with pair index0.
			setCard2work_winDeal(index0, -2, tmpField, tmpDeck);
			if (index1 >= 0) {
				setCard2work_winDeal(index1, index0, tmpField, tmpDeck);
			}
		}
		
		gf.cardsDeck = new GameFieldMB.PlayCard[gf.suuCards];
		// The 24 deck cards fill entries 0..23 in tmpDeck order with side true.
		for (i=0; i<24; i++) {
			index0 = tmpDeck[i];
			gf.cardsDeck[i] = new GameFieldMB.PlayCard();
			gf.cardsDeck[i].index = index0;
			gf.cardsDeck[i].side = true;
			gf.cards[index0].setSide(true);
			gf.cards[index0].fieldKind = (int)ManagerMB.FIELD_KIND.DECK;
			gf.cards[index0].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
		}

		//Set Field Cards. But "tmpField->tmpDeck".
		int yy = 0;
		int xx = 7;
		// Walks the triangle from (6,6) leftwards and upwards to (0,0), so cardsDeck[24] holds
		// (6,6) and cardsDeck[51] holds (0,0), the reverse of the order the deal animation fills
		// cells in.
		for (int pi=0; pi<28; pi++) {	//開始時ピラミッドに決定したカードの数をfor文の終点にすること
			yy -= 1;
			if( yy < 0) {
				xx -= 1;
				yy = xx;
			}
			int index = tmpField[yy, xx];
			gf.cardsDeck[pi + 24] = new GameFieldMB.PlayCard();
			gf.cardsDeck[pi + 24].index = index;
			gf.cardsDeck[pi + 24].side = true;
			gf.cards[index].setSide(true);
			gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.DECK;
			gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
		}
		
		// All 52 cards are in the deck before the deal animation starts.
		gf.suuCardsDeck = gf.suuCards;
		
	}
	
	/// <summary>
	/// Chooses where one WinDeal card goes. The local x holds the row from tbl_y and y holds the
	/// column from tbl_x, and tmpField is indexed [column, row]. Any empty cell whose covered cells
	/// are filled and are not the partner becomes a candidate, and one candidate is picked at
	/// random; 28 stands for the deck.
	/// </summary>
	private void setCard2work_winDeal(int index0, int pair, int[,] tmpField, int[] tmpDeck) {
		int[] tbl_y = new int[]{0,1,1,2,2,2,3,3,3,3,4,4,4,4,4,5,5,5,5,5,5,6,6,6,6,6,6,6};
		int[] tbl_x = new int[]{0,0,1,0,1,2,0,1,2,3,0,1,2,3,4,0,1,2,3,4,5,0,1,2,3,4,5,6};
		//7x7=49枚+Deck集合体=1枚　の部分をワークにしている
		//deckにはprepairペアから1枚だけ通過出来るように保障する(0<=index<6)
		int i, index, y, x;
		int suu = 0;
		
		// i ends at the first empty deck slot, which equals the number of deck cards placed
		// because slots fill front to back.
		for(i=0; i<tmpDeck.Length; i++) {
			if(tmpDeck[i] < 0) {
				break;
			}
		}
		List<int> tmpCanSetField = new List<int>();
		// Scans from the bottom-right cell to the top; suu counts the filled cells seen.
		for(index=27; index>=0; index--) {
			y = tbl_x[index];
			x = tbl_y[index];
			if (tmpField[y, x] >= 0) {
				suu++;
				continue;		//すでに値がある場合はスキップ
			}
			// Row 0 covers nothing and is a candidate whenever it is empty.
			if(x > 0) {		//1段目以外は座標AとBは下の段の2つの座標になる
				if(y > 0) {
					//B
					if(y < x) {	//つぎの段の枠が増える
						// An interior cell covers (col, row-1) and (col-1, row-1), and both must
						// already hold cards.
						if(tmpField[y, x-1] < 0 || tmpField[y-1, x-1] < 0) {	//値が収まっていない
							continue;
						}
						//pairと一致していたらセットとっては不適当
						if(tmpField[y, x-1] == pair || tmpField[y-1, x-1] == pair) {
							// A card may not directly cover its partner, because the partner could
							// then never be uncovered while this card is still there.
							continue;
						}
					}
					//A
					else {
						// The rightmost cell of a row (column = row) covers only (col-1, row-1).
						if(tmpField[y-1, x-1] < 0) {
							continue;
						}
						if(tmpField[y-1, x-1] == pair) {
							continue;
						}
					}
				}
				//C
				else {
					// Column 0 covers only (0, row-1).
					if(tmpField[y, x-1] < 0) {
						continue;
					}
					if(tmpField[y, x-1] == pair) {
						continue;
					}
				}
			}
			//A/B/Cの判断実態は次
			tmpCanSetField.Add(index);
		}
	
		// Only the second card of a pair may go to the deck, and only while a slot is free and the
		// inequality holds. Example: with suu = 10 and i = 4, (50 - 10 - 4) / 2 = 18 ≤ 24 - 4 =
		// 20, so the deck is offered.
		if(pair >= 0) {
			if(i < tmpDeck.Length) {
				if ((50 - suu - i) / 2 <= tmpDeck.Length - i) {		//i:カードを置く予定の残り枚数
					tmpCanSetField.Add(28);		//28は山札を意味している
				}
			}
		}
		
		if (tmpCanSetField.Count > 0) {
			// One candidate is chosen with ManagerMB.getRandom.
			int num = ManagerMB.getRandom(tmpCanSetField.Count);
			index = tmpCanSetField[num];
			if(index == 28) {
				tmpDeck[i] = index0;
			}
			else {
				tmpField[tbl_x[index], tbl_y[index]] = index0;
			}
		}
		else {
			// With no legal cell, the card goes to the first free deck slot.
			for(i=0; i<tmpDeck.Length; i++) {
				if(tmpDeck[i] < 0) {
					tmpDeck[i] = index0;
					break;
				}
			}
		}
	}
}
