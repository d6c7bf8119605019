/*
 * Runs one Spider solitaire table in a Unity scene. Start builds the shared GameFieldMB layout and
 * UI, and each Update drives TransGame, a per-frame state machine keyed by gameStep0 and
 * gameStep1. The game moves from a reset, through an animated 44-card deal, into play, an optional
 * 'cannot deal' notice, and a clear sequence that records results. During play
 * transTouchCard_Spider runs its own statusTouch machine for dragging runs and dealing, and each
 * move then passes through checkCompleteLine_Spider, checkStatusGame_Spider and
 * openCardsAfterMoving_Spider. Cards live in gf.playField[column,row]; index -1 marks an empty
 * cell and side true a face-down card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

// ====================================
// クラス定義
//
// ゲーム制御
// ====================================
public class GameSpiderMB : MonoBehaviour
{
    // -----------------------------------
    // クラス定義
    // -----------------------------------
    class ClistOne {
        /// <summary>
        /// Candidate drop target built by getNearestPutPosition. It holds the column x, the first
        /// free row y, the field kind to move into, and dist, the squared distance from the dragged
        /// card truncated to int.
        /// </summary>
        public int x;
        public int y;
        public int toFieldKind;
        public int dist;
        /*--------------------------------------------------------------*/
        public ClistOne( int x0, int y0, int kind ) {
            x = x0;
            y = y0;
            toFieldKind = kind;
            dist = 0;
        }
    }

    // -----------------------------------
    // publicパラメーター
    // -----------------------------------
    public GUISkin myGUISkin;
    /// <summary>
    /// Style passed to GUI.ModalWindow for the pause dialog drawn in OnGUI.
    /// </summary>
    public GUIStyle myModalStyle;

    // -----------------------------------
    // privateパラメーター
    // -----------------------------------
    private WorkMB gw;
    /// <summary>
    /// Scene components fetched in Start. Every later method assumes Start has already run and set
    /// them.
    /// </summary>
    private SoundMB sdm;
    private ManagerMB gman;
    private GameFieldMB gf;

    /// <summary>
    /// objCanvas parents the footer, the score labels and the panels. objText holds the four labels
    /// that setDisplayScore rewrites every frame, so initDisplayScore must rebuild it whenever its
    /// objects are destroyed.
    /// </summary>
    private GameObject       objCanvas;
    private GameObject       objPanel;
    private GameObject       objFooter;
    private GameObject[]     objText;

    /// <summary>
    /// gameStep0 is the main phase in TransGame (0 reset, 1 deal animation, 2 play, 3 'cannot deal'
    /// notice, 4 cleared) and gameStep1 is the sub-step within it. Both are reset together whenever
    /// the phase changes.
    /// </summary>
    private int gameStep0;
    private int gameStep1;

    /// <summary>
    /// statusTouch is the phase of transTouchCard_Spider's input machine, with 0 meaning idle.
    /// count is a frame countdown used by phases 3 and 4. pts gathers a move's score delta (−1 per
    /// committed drag plus run and card-opening bonuses) until play sub-step 2 passes it to
    /// gf.addScore.
    /// </summary>
    private int statusTouch;
    private int count;
    private int pts;
    
    /// <summary>
    /// State of the opening deal animation in transDemo_MakingField_Spider: its step, a card or
    /// column counter, and the frames left to wait.
    /// </summary>
    private int demoStep0;
    private int demoCount;
    private int demoTimer;

    // ------------------------------------------------------------
    //  Use this for initialization
    // ------------------------------------------------------------
    void Start() {
        // Components are looked up once by object name. The scene must contain objects named
        // Manager, Work, GameField and Sound.
        gman = GameObject.Find("Manager").GetComponent<ManagerMB>();
        gw   = GameObject.Find("Work").GetComponent<WorkMB>();
        gf   = GameObject.Find("GameField").GetComponent<GameFieldMB>();
        sdm  = GameObject.Find("Sound").GetComponent<SoundMB>();
        
        // gameModeの初期化
        if (gw.iGameMode < 0)
        {
            // A negative stored mode means no mode was chosen, so four-suit Spider is used.
            gw.iGameMode = (int)WorkMB.GAME_MODE.SPIDER4;
        }
        gw.gameMode = (WorkMB.GAME_MODE)gw.iGameMode;

        gman.initAchievementWork(gf);   // gameModeの初期化後に行う
        gf.initGameInfo(gw);            // gameModeの初期化後に行う
        gw.setValueRecordsGame(gw.iGameMode, gf); // gameModeの初期化後に行う

        // Per-session flags start cleared, so the pause dialog, the quit handling and the
        // high-score marker all begin off.
        gf.score  = 0;
        gf.damage = 0;
        gw.isGetHiScore = false;
        gw.isPauseGame = false;
        gw.isQuitGame = false;
        gw.isGameNow = false;
        gw.isMenuOpen = false;

        // GameFieldMB Inspectorの値を設定する
        GameObject oprefabCanvas = (GameObject)Resources.Load("CanvasNormal");
        // All UI created later (footer, score labels, panels) is parented under this canvas
        // instance.
        objCanvas = Instantiate(oprefabCanvas, Vector3.zero, transform.rotation) as GameObject;

        // フッターメニューの設定
        gf.colorMenuBase = new Color(65.0f / 256.0f, 118.0f / 256.0f, 76.0f / 256.0f, 1.0f);
        gf.colorMenuButton = new Color(44.0f / 256.0f, 174.0f / 256.0f, 38.0f / 256.0f, 1.0f);
        objFooter = gman.setMenuFooterCommon(transform, gf.colorMenuBase, gf.colorMenuButton);
        objFooter.transform.SetParent(objCanvas.transform);
        
        // No footer button counts as pressed at start, so TransGame's button switch does nothing
        // on the first frame.
        gw.retValueButton = ManagerMB.VAL_BTN_NONE;
        
        // マスクの設定
        gman.setMaskMargin((int)WorkMB.AREA_MARGIN.DEF);
        
        // カード１枚読込み
        switch(gw.iGameMode) {
          // initCards1st always gets 104 cards. Its second argument follows the mode: 1 for
          // SPIDER1, 2 for SPIDER2, and 4 for SPIDER4 and any other mode value.
          case (int)WorkMB.GAME_MODE.SPIDER1:
            gf.initCards1st( 104, 1, 0.5f );
            break;
          case (int)WorkMB.GAME_MODE.SPIDER2:
            gf.initCards1st( 104, 2, 0.5f );
            break;
          default:
            gf.initCards1st( 104, 4, 0.5f );
            break;
        }
        
        // 乱数の初期化
        gman.initRandomSeed(-1);
        
        // プレイフィールドをセットする
        initParameterPlayField_Spider();
        gman.dispBgCastle(gw.progress["area"], 600);
        // Places the empty-slot markers for the stock and the ten columns. This call must come
        // after initParameterPlayField_Spider, whose sizes it reads.
        initDisplayPlayField_Spider();
        
        // スコア表示の設定
        initDisplayScore();
        
        // ゲーム時間カウンターの開始
        gman.startPlayTime();

        // With gameStep0 = 0, the first TransGame call deals a fresh game.
        statusTouch = 0;
        gameStep0 = 0;
        gameStep1 = 0;
        count = 0;
    }
    
    // ------------------------------------------------------------
    //  Update is called once per frame
    // ------------------------------------------------------------
    void Update() {
        
        // The time and score labels refresh every frame, even while paused. Only the game state
        // machine stops during a pause.
        gman.updatePlayTime( false );
        setDisplayScore();
        
        if (gw.isPauseGame == false)
        {
            TransGame();
        }
    }
    
    // ------------------------------------------------------------
    //  OnGUI
    // ------------------------------------------------------------
    void OnGUI() {
        GUI.skin = myGUISkin;
        
        // GUI drawing goes through the main camera's offset and scale, so the fixed rectangles
        // below line up with the scaled view. The camera is looked up by name on every GUI pass.
        CameraMB cam = GameObject.Find("Main Camera").GetComponent<CameraMB>();
        GUI.matrix = Matrix4x4.TRS( cam.dispOffset, Quaternion.identity, cam.dispScale );
        
        // 端末の戻るボタン
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            // On Android the device back key only raises the pause flag, and the modal window then
            // takes over.
            gw.isPauseGame = true;
        }

        // 一時停止中のモーダルウィンドウ処理
        if (gw.isPauseGame == true)
        {
            // IMGUI windows must be issued on every GUI pass to stay visible, so the modal is
            // requested each time while isPauseGame is true.
            GUI.ModalWindow(0, new Rect(120.0f, 380.0f, 400.0f, 200.0f), gman.ModalWindowCallback, String.Empty, myModalStyle);
        }

        // ギブアップ確定後の処理
        if (gw.isQuitGame == true)
        {
            // The flag is cleared first so the give-up handling runs once. The game is recorded as
            // a loss and saved before the GameMode scene loads.
            gw.isQuitGame = false;
            gf.resetItemEffectAll();
            gf.setValueRecordsWhenLose(gw); //失敗の処理を反映させておく
            gman.saveGameStatus();
            gman.saveDataToNCMB();

            gw.retValueButton = ManagerMB.VAL_BTN_NONE;
            Application.LoadLevel("GameMode");
        }

    }
        
    // ------------------------------------------------------------
    //  ゲームの状態遷移
    // ------------------------------------------------------------
    private void TransGame()
    {
        // Advances the game by one frame. Footer buttons are handled first and the phase switch
        // runs after them, so a button that resets gameStep0 takes effect in this same call.
        int ret;
        bool bRet;
        int i;

        // ----------
        // フッターメニューの設定
        // ----------
        if (objFooter.GetComponent<PanelMenuFooterMB>().isActiveMenu())
        {
            // Footer buttons are handled only while the footer reports isActiveMenu(). Phase 4
            // calls setActiveMenu(false) and reads the clear panel's buttons itself.
            switch (gw.retValueButton)
            {
                case ManagerMB.VAL_BTN_YMOVER_UNDO: // 元に戻すボタンが押された
                    // Undo needs the unlimited-undo item (flagUndo) or a positive cntUndo, and it
                    // acts only in phases 2 and 3. Each press lowers cntUndo by one.
                    if (gf.flagUndo != 0 || gf.cntUndo > 0)
                    {
                        if (gameStep0 >= 2 && gameStep0 <= 3)
                        {
                            if (gf.cntUndo > 0)
                            {
                                gf.cntUndo--;
                            }
                            // Play sub-step 3 pops one history entry on the next phase switch.
                            // From phase 3, this jump also ends the 'cannot deal' notice early.
                            gameStep0 = 2;
                            gameStep1 = 3;
                        }
                    }
                    gw.retValueButton = ManagerMB.VAL_BTN_NONE;
                    break;

                case ManagerMB.VAL_BTN_GAME_RETRY: // 最初からやりなおすが押された
                    // The abandoned game is recorded as a loss and saved. Phase 0 then passes
                    // randomSeed −1 to initRandomSeed for the restarted game.
                    gw.randomSeed = -1;
                    gf.resetItemEffectAll();
                    gf.setValueRecordsWhenLose(gw); //失敗の処理を反映させておく
                    gman.saveGameStatus();
                    gman.saveDataToNCMB();

                    gw.retValueButton = ManagerMB.VAL_BTN_NONE;
                    gameStep0 = 0;
                    gameStep1 = 0;
                    break;

                case ManagerMB.VAL_BTN_GAME_AGAIN: // 隠しボタン
                    // Restarts like retry and records the current game as a loss. Unlike retry, it
                    // keeps gw.randomSeed and the active item effects.
                    gameStep0 = 0;
                    gameStep1 = 0;
                    gf.setValueRecordsWhenLose(gw); 
                    gman.saveGameStatus();
                    gman.saveDataToNCMB();

                    gw.retValueButton = ManagerMB.VAL_BTN_NONE;
                    break;

                case ManagerMB.VAL_BTN_GAME_MODE: // やめるボタンが押された
                    // Leaving mid-game counts as a loss, and the records are saved before the
                    // GameMode scene loads.
                    gf.resetItemEffectAll();
                    gf.setValueRecordsWhenLose(gw); //失敗の処理を反映させておく
                    gman.saveGameStatus();
                    gman.saveDataToNCMB();

                    gw.retValueButton = ManagerMB.VAL_BTN_NONE;
                    Application.LoadLevel("GameMode");
                    break;

                case ManagerMB.VAL_BTN_ITEM_UNDOSET: // 元に戻すボタンが押された
                    // Uses up one undo item unless none are owned or unlimited undo is already on.
                    // After flagUndo = 1, neither the undo button check nor the undo label depends
                    // on cntUndo.
                    if (gw.item["undo"] <= 0 || gf.flagUndo == 1)
                    {
                        break;
                    }
                    gw.item["undo"]--;
                    gf.flagUndo = 1;
                    gf.setValueRecords(gw);
                    gman.saveGameStatus();
                    gman.saveDataToNCMB();

                    // The footer and score labels are rebuilt to show the new item state. objText
                    // is recreated right after its objects are destroyed because setDisplayScore
                    // reads it every frame.
                    Destroy(objFooter);
                    objFooter = gman.setMenuFooterCommon( transform, gf.colorMenuBase, gf.colorMenuButton );
                    objFooter.transform.SetParent( objCanvas.transform );
                    for (i = 0; i < objText.Length; i++) { Destroy(objText[i]); }
                    initDisplayScore();
                    break;

                case ManagerMB.VAL_BTN_ITEM_SKELETONSET: // やり直しボタンが押された
                    // Uses up one skeleton item unless none remain or the effect is already on,
                    // then calls gf.setSkeletonCards(true) before saving.
                    if (gw.item["skeleton"] <= 0 || gf.flagSkeleton == 1)
                    {
                        break;
                    }
                    gw.item["skeleton"]--;
                    gf.flagSkeleton = 1;
                    gf.setSkeletonCards(true);
                    gf.setValueRecords(gw);
                    gman.saveGameStatus();
                    gman.saveDataToNCMB();

                    // Same footer and label rebuild as for the undo item.
                    Destroy(objFooter);
                    objFooter = gman.setMenuFooterCommon( transform, gf.colorMenuBase, gf.colorMenuButton );
                    objFooter.transform.SetParent( objCanvas.transform );
                    for (i = 0; i < objText.Length; i++) { Destroy(objText[i]); }
                    initDisplayScore();
                    break;

                case ManagerMB.VAL_BTN_ITEM_WINDEALSET: // 配りなおしボタンが押された
                    // Uses up one win-deal item, sets flagWinDeal, and restarts from phase 0 with
                    // randomSeed −1 without recording a loss.
                    if (gw.item["windeal"] <= 0)
                    {
                        break;
                    }
                    gw.item["windeal"]--;
                    gf.flagWinDeal = 1;
                    gf.setValueRecords(gw);

                    Destroy(objFooter);
                    objFooter = gman.setMenuFooterCommon( transform, gf.colorMenuBase, gf.colorMenuButton );
                    objFooter.transform.SetParent( objCanvas.transform );
                    for (i = 0; i < objText.Length; i++) { Destroy(objText[i]); }
                    initDisplayScore();

                    gw.randomSeed = -1;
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

        
        // ----------
        // メインルーチン
        // ----------
        switch (gameStep0)
        {
            // 初期化
            case 0:
                // Phase 0 resets the table. The footer becomes usable, undo history is cleared,
                // and the deck is rebuilt using the seed in gw.randomSeed.
                gw.isButtonGameNow = false;
                gw.retValueButton = ManagerMB.VAL_BTN_NONE;
                objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(true);
                
                gf.clearHistory();
                GC.Collect();

                // 乱数の初期化
                gman.initRandomSeed(gw.randomSeed);

                // プレイカードの設定
                if (gf.flagWinDeal == 0)
                {
                    gf.initPlayDeck_Common();
                }
                else
                {
                    gf.initPlayDeck_Common();
                }
                
                // The grid arrays are reallocated before the counters are set. With 104 cards, the
                // 44 dealt leave 60 in the stock, which is six deals of ten. cntUndo counts the
                // undoable steps stored, up to cntUndoMax.
                initWorkPlayField_Spider();
                gf.cntRetryDeck = 6; // 配り直し回数
                gf.cntUndo = 0;      // 元に戻す回数
                gf.cntUndoMax = 5;   // 元に戻すＭＡＸ回数
                gf.score = 0;
                gf.damage = 0;
                
                // ゲーム時間カウンターの開始
                gman.startPlayTime();

                statusTouch = 0;
                demoStep0 = 0;
                // The next frame starts the deal animation at its first step.
                gameStep0 = 1;
                gameStep1 = 0;
                break;

            // デモ：プレイフィールドの作成
            case 1:
                // The deal animation repeats each frame until it reports completion. The finished
                // layout is then pushed as the first history entry; undo sub-step 3 needs at least
                // two entries, so this one alone restores nothing.
                bRet = transDemo_MakingField_Spider();
                
                if (bRet == true)
                {
                    gf.pushHistory();

                    // pts starts at zero for play, and the BGM stops once the cards are laid out.
                    pts = 0;
                    sdm.stopBGM();
                    gameStep0 = 2;
                    gameStep1 = 0;
                }
                break;

            // プレイ中
            case 2:
                switch(gameStep1)
                {
                    // Sub-step 0 polls input. Result 1 means a drag or deal ended on release,
                    // whether or not cards moved. Result 2 means the empty stock was touched. Any
                    // other result leaves play idle and sets gw.isButtonGameNow.
                    case 0:
                        // カードをタッチする
                        gw.isButtonGameNow = false;
                        ret = transTouchCard_Spider();
                        switch (ret)
                        {
                            case 1: // プレイ可能なフィールドを検出し、移動をした
                                gameStep1 = 1;
                                break;
                            case 2: // 山札が尽きたので、山札の再配布をする
                                gameStep0 = 3;
                                gameStep1 = 0;
                                break;
                            default:
                                gw.isButtonGameNow = true;
                                break;
                        }
                        break;
                    case 1:
                        // Sub-steps 1 and 2 each wait for card animations to finish. Completed
                        // runs are therefore checked after cards land, and face-down cards turn
                        // over only after completed runs have left their columns.
                        if (gf.isMovingCards() == true)
                        {
                            break;
                        }
                        pts += checkCompleteLine_Spider();
                        gameStep1 = 2;
                        break;
                    case 2:
                        if (gf.isMovingCards() == true)
                        {
                            break;
                        }
                        // A win ends play; otherwise each newly exposed face-down bottom card
                        // flips for 5 points. pts goes to addScore in a single call and is
                        // cleared. For example, a move (−1) that completes a four-suit run (+200)
                        // and exposes one card (+5) adds 204.
                        ret = checkStatusGame_Spider();
                        switch (ret)
                        {
                            case (int)ManagerMB.CHK_STATUS.NOT_WIN_YET: // 継続中
                                pts += openCardsAfterMoving_Spider();
                                gameStep1 = 0;
                                break;
                            case (int)ManagerMB.CHK_STATUS.WIN: // ゲーム終了
                                gameStep0 = 4;
                                gameStep1 = 0;
                                break;
                            default:
                                break;
                        }
                        gf.addScore( pts );
                        pts = 0;
                        break;
                        
                    // 戻るボタン
                    case 3:
                        // Undo pops only when at least two history entries exist. The pop restores
                        // the grids and snaps every card to its place at once.
                        if (gf.suuHistory < 2)
                        {
                            gameStep1 = 0;
                        }
                        else
                        {
                            popHistory_Spider();
                            sdm.playSE( SoundMB.SE_KIND.CANCEL );
                            gameStep1 = 0;
                        }
                        break;
                }
                break;
            
            case 3:
                switch(gameStep1)
                {
                    case 0:
                        // Phase 3 shows the 'cannot deal' panel and waits 105 frames before
                        // returning to play input.
                        GameObject opanelInfo = (GameObject)Resources.Load("Game/PanelInfo");
                        GameObject oinfo      = Instantiate( opanelInfo, Vector3.zero, transform.rotation ) as GameObject;
                        oinfo.transform.SetParent( objCanvas.transform );
                        PanelInfoMB oPanel   = oinfo.GetComponent<PanelInfoMB>();
                        oPanel.setTextInfo( gw.getText("txt_msg_cannotdeal") );
                        oPanel.setPanelSize( 380.0f, 120.0f );
                        oPanel.setFromLowToLow();

                        count = 105;
                        gameStep1 = 1;
                        break;
                    case 1:
                        count--;
                        if (count == 0)
                        {
                            gameStep0 = 2;
                            gameStep1 = 0;
                        }
                        break;
                }
                break;

            // ゲームクリア
            case 4:
                switch(gameStep1)
                {
                    case 0:
                        // Runs once on entering phase 4. It starts the music, stores the final
                        // time and score, updates the win counters, shows the clear panel, and
                        // turns the footer menu off.
                        sdm.playBGM( SoundMB.BGM_KIND.CLEAR, false );
                        gf.info["playTime"] = (int)gman.stopPlayTime();
                        gf.info["score"] = gf.score;
                        gf.info["lastResult"] = 1;
                        gf.info["cntWin"]++;
                        gf.info["cntPlay"]++;
                        gf.info["winStreak"]++;

                        GameObject oprefabPanelCommon = (GameObject)Resources.Load("Game/PanelGameClear");
                        objPanel = Instantiate(oprefabPanelCommon, Vector3.zero, transform.rotation) as GameObject;
                        objPanel.transform.SetParent( objCanvas.transform );
                        objFooter.GetComponent<PanelMenuFooterMB>().setActiveMenu(false);
                        gw.retValueButton = ManagerMB.VAL_BTN_NONE;

                        // 105 frames pass before achievements and records are processed.
                        count = 100 + 5;
                        gameStep1 = 1;
                        break;
                    case 1:
                        count--;
                        if (count == 0)
                        {
                            //------ Achievement達成
                            ret = gman.checkAndSetAchievement( gf );
                            // Each new achievement is shown for 180 frames, after which count
                            // reaches 0 again and the check repeats. Records are saved only once
                            // checkAndSetAchievement returns a negative value.
                            if (ret >= 0)
                            {
                                gman.setDispAchievement2( objCanvas, gf, ret );
                                sdm.playSE( SoundMB.SE_KIND.ACHIEVE );
                                count = 60 * 3;
                                break;
                            }
                            
                            // レコードの更新
                            if (gf.info["score"] > gf.info["highScore"]) {
                                gf.info["highScore"] = gf.info["score"];
                                gw.isGetHiScore = true;
                            }
                            // A bestTime of 0 means no time is stored yet, so the first win always
                            // sets it.
                            if (gf.info["bestTime"] == 0 || gf.info["playTime"] < gf.info["bestTime"]) {
                                gf.info["bestTime"] = gf.info["playTime"];
                            }
                            if (gf.info["winStreak"] > gf.info["maxStreak"]) {
                                gf.info["maxStreak"] = gf.info["winStreak"];
                            }
                            // The game's score is also added to the persistent restPts progress
                            // value before item effects are cleared and everything is saved.
                            gw.progress["restPts"] += gf.score;
                            gf.resetItemEffectAll();
                            gf.setValueRecords(gw);
                            gman.saveGameStatus();
                            gman.saveDataToNCMB();

                            // ボタンの有効化
                            objPanel.GetComponent<PanelGameClearMB>().setVisibluButtonNormal();

                            gameStep1 = 2;
                        }
                        break;
                    case 2:
                        // Sub-step 2 waits for a clear-panel button. GameMode leaves the scene;
                        // retry removes the panel and restarts from phase 0 with randomSeed −1.
                        if (gw.retValueButton == ManagerMB.VAL_BTN_GAME_MODE) {
                            gw.retValueButton = ManagerMB.VAL_BTN_NONE;

                            objPanel.transform.SetParent( null );
                            Destroy( objPanel );
                            Application.LoadLevel("GameMode");
                        }
                        else if (gw.retValueButton == ManagerMB.VAL_BTN_GAME_RETRY) {
                            gw.retValueButton = ManagerMB.VAL_BTN_NONE;

                            objPanel.transform.SetParent( null );
                            Destroy( objPanel );
                            gw.randomSeed = -1;
                            gameStep0 = 0;
                            gameStep1 = 0;
                        }
                        else {
                            // Nothing
                        }
                        break;
                }
                break;
        }
        // gcount counts TransGame calls, so it does not advance while the game is paused.
        gw.gcount++;
    }
    
    // ------------------------------------------------------------
    //  プレイフィールド：データ設定
    // ------------------------------------------------------------
    private void initParameterPlayField_Spider()
    {
        // Draw表示に関する基本データ
        gf.playField_w = 10;
        // Each of the ten columns has one row per card in the deck, and eight finish piles hold
        // completed runs.
        gf.playField_h = gf.suuCards; //104;
        
        gf.cardsFinish_w = 8;
        
        gf.orgCard_w = 120.0f;
        gf.orgCard_h = 170.0f;
        // Cards are drawn at half their 120×170 source size, which is 60×85.
        gf.dispCard_w = gf.orgCard_w / 2f; // 60.0f
        gf.dispCard_h = gf.orgCard_h / 2f; // 85.0f
        
        gf.dispCardGapX = 3.0f;
        gf.dispCardGapY = 35.0f;
        
        // 描画領域（カードの）
        gf.dispSize_w = gf.dispCard_w * gf.playField_w + gf.dispCardGapX * (gf.playField_w - 1);
        // With 60-wide cards and 3-unit gaps, the ten columns span 627 units and are centred by
        // dispTopX = −313.5. dispSize_h (680) is the height that getOffsH_playField fits each
        // column into, measured down from dispTopY 890.
        gf.dispSize_h = 680.0f;
        gf.dispTopX = -0.5f * gf.dispSize_w;
        gf.dispTopY = 890.0f;
    }

    // ------------------------------------------------------------
    //  プレイフィールド：ワーク作成
    // ------------------------------------------------------------
    private void initWorkPlayField_Spider()
    {
        // ワークの作成
        gf.playField = new GameFieldMB.PlayCard[gf.playField_w, gf.playField_h];
        // Working arrays: eight finish piles, each sized for the whole deck, the appear list, and
        // tmpMove, the drag buffer whose live length is suuTmpMove.
        gf.cardsFinish = new GameFieldMB.PlayCard[gf.cardsFinish_w, gf.suuCards];
        gf.suuCardsFinish = new int[gf.cardsFinish_w];
        gf.cardsAppear = new GameFieldMB.PlayCard[gf.suuCards];
        gf.tmpMove = new GameFieldMB.PlayCard[gf.suuCards];
        
        // ワークの初期化
        for (int y = 0; y < gf.playField_w; y++)
        {
            // The outer counter runs over columns and the inner over rows, despite their names.
            // Every cell starts as index −1 (empty) with side false.
            for (int x = 0; x < gf.playField_h; x++)
            {
                gf.playField[y, x] = new GameFieldMB.PlayCard();
                gf.playField[y, x].index = -1;
                gf.playField[y, x].side = false;
            }
        }
        for (int y = 0; y < gf.cardsFinish_w; y++) {
            for (int x = 0; x < gf.suuCards; x++) {
                gf.cardsFinish[y, x] = new GameFieldMB.PlayCard();
                gf.cardsFinish[y, x].index = -1;
                gf.cardsFinish[y, x].side = false;
            }
            gf.suuCardsFinish[y] = 0;
        }
        for (int x = 0; x < gf.suuCards; x++)
        {
            gf.cardsAppear[x] = new GameFieldMB.PlayCard();
            gf.cardsAppear[x].index = -1;
            gf.cardsAppear[x].side = false;
        }
        gf.suuCardsAppear = 0;
        
        for (int x = 0; x < gf.suuCards; x++)
        {
            gf.tmpMove[x] = new GameFieldMB.PlayCard();
            gf.tmpMove[x].index = -1;
            gf.tmpMove[x].side = false;
        }
        gf.suuTmpMove = 0;
        
        // タッチエリアの作成
        gf.suuAreaTouch = 2;
        // Two touch areas are created. Area 0 is centred on the stock slot and sized from half a
        // displayed card (30 by 42 after truncation); area 1 is a fixed field area. Their last
        // constructor arguments, 1 for the stock and 0 for the field, match the cases
        // transTouchCard_Spider handles on a hit.
        gf.areaTouch = new GameFieldMB.AreaTouch[gf.suuAreaTouch];

        // 山札
        Vector3 offs = getPosOne_cardsDeck();
        gf.areaTouch[0] = new GameFieldMB.AreaTouch(
            (int)offs.x,
            (int)offs.y,
            (int)(gf.dispCard_w * 0.5f),
            (int)(gf.dispCard_h * 0.5f),
            1 );
        // フィールド
        gf.areaTouch[1] = new GameFieldMB.AreaTouch(0, 480, 320, 480, 0);
    }

    // ------------------------------------------------------------
    //  プレイフィールド：デモ
    // ------------------------------------------------------------
    private bool transDemo_MakingField_Spider()
    {
        // Deal animation, called once per frame until it returns true. Step 0 puts every stock
        // card on the stock slot and lays 44 cards into the grid face-down at row z/10 and column
        // z%10, so columns 0–3 get five cards and columns 4–9 get four. Step 1 launches one card
        // every three frames. Step 2 turns the bottom card of each column face-up, one column
        // every two frames.
        bool bRet = false;
        int i, x, index;
        
        switch (demoStep0)
        {
            case 0:
                for (i = 0; i < gf.suuCardsDeck; i++)
                {
                    index = gf.cardsDeck[i].index;
                    if (index < 0)
                    {
                        continue;
                    }
                    gf.cards[index].transform.position = getPosOne_cardsDeck();
                    // Stock cards stack by sorting order 300 + 2i, so later cards draw above
                    // earlier ones.
                    gf.cards[index].setSortingOrder( 300 + i*2 );
                    gf.cards[index].selected = ManagerMB.SELECT_STATUS.NORMAL;
                }
                for (int z = 0; z < 44; z++)
                {
                    i    = z / gf.playField_w;
                    x    = z % gf.playField_w;
                    index = gf.drawNextCard();
                    if (index < 0)
                    {
                        break;
                    }
                    
                    // The grid marks each card face-down (side true). The card object receives
                    // that side in step 1, when it is launched.
                    gf.playField[x, i].index = index;
                    gf.playField[x, i].side = true;
                    gf.cards[index].fieldX    = x;
                    gf.cards[index].fieldY    = i;
                    gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
                }
                // Targets are set here with MOVESPEED.NONE, and step 1 then gives each card
                // countMove 10 in turn.
                setPosTarget_playField( ManagerMB.MOVESPEED.NONE );
                
                demoStep0 = 1;
                demoCount = 0;
                demoTimer = 0;
                break;
                
            case 1:
                // demoTimer 2 means two waiting frames, so a card is launched every third call;
                // the 44 cards take 132 frames.
                if (demoTimer > 0) {
                    demoTimer--;
                    break;
                }
                
                if (demoCount < 44) {
                    i    = demoCount / gf.playField_w;
                    x    = demoCount % gf.playField_w;
                    index = gf.playField[x, i].index;
                    gf.cards[index].setSide( gf.playField[x, i].side );
                    // Sorting order 600 + 2×row matches setPosTarget_playField, so lower rows draw
                    // over higher ones.
                    gf.cards[index].setSortingOrder( 600 + i*2 );
                    gf.cards[index].countMove = 10;

                    sdm.playSE( SoundMB.SE_KIND.CARD_MOVE );
                    demoCount++;
                    demoTimer = 2;
                }
                else {
                    demoCount = 0;
                    demoTimer = 0;
                    demoStep0 = 2;
                }
                break;
                
            case 2:
                if (demoTimer > 0) {
                    demoTimer--;
                    break;
                }
                
                // In each column, the last filled cell before an empty one is turned face-up.
                // demoTimer 1 spaces the columns two frames apart.
                if (demoCount < gf.playField_w) {
                    x    = demoCount;
                    for (i = 0; i < gf.playField_h-1; i++)
                    {
                        if (gf.playField[x, i].index >= 0 && gf.playField[x, i+1].index < 0)
                        {
                            index = gf.playField[x, i].index;
                            gf.playField[x, i].side = false;
                            gf.cards[index].setSide(false);
                            sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
                            break;
                        }
                    }
                    demoCount++;
                    demoTimer = 1;
                }
                else {
                    bRet = true;
                }
                break;
        }
        return(bRet);
    }
    
    // ------------------------------------------------------------
    //  タッチスクリーン入力処理
    // ------------------------------------------------------------
    private int transTouchCard_Spider() 
    {
        // Touch state machine, run once per frame during play. It returns 0 while idle or holding,
        // 1 when a drag or a stock deal ends with the touch released, and 2 when the empty stock
        // was touched and released. statusTouch keeps the phase between frames, and tmpMove
        // carries the dragged run from press to release.
        int index, ret;
        int[,] hitCards;
        int areaIndex, hitNum;
        int x0, y0;
        int toKind;
        int isTouch, end, y, w, n;
        float touchX, touchY, defSelH;

        end = 0;
        
        // メニューが開いているとき
        isTouch = gman.isTouch;
        // While a menu is open, input is treated as no touch.
        if (gw.isMenuOpen)
        {
            isTouch = 0;
        }

        switch (statusTouch)
        {
            case 0:　// 入力待ち
                if (isTouch != 0)
                {
                    statusTouch = ManagerMB.STATUS_TOUCH_DOWN;
                    
                    // Areas are tested in order, stock first. The loop stops after the first hit
                    // once statusTouch is no longer 0.
                    for (areaIndex = 0; areaIndex < gf.suuAreaTouch; areaIndex++)
                    {
                        hitNum = gf.areaTouch[areaIndex].isHit(gman.touchNowX, gman.touchNowY, 1, 1);
                        if (hitNum >= 0)
                        {
                            switch(hitNum)
                            {
                                case 0: // FlippingDeckカードを押した
                                    hitCards = new int[gf.suuCards, 2];
                                    // Field press: finds the cards under the touch, using half a
                                    // column pitch (31) and half a card height (42) as tolerances,
                                    // and takes hitCards[0,0]. The press is ignored unless the run
                                    // from that card to the column bottom is a same-kind
                                    // descending sequence.
                                    ret = gf.getHitCardsFromPlayField( -1,
                                        new Vector3(gman.touchNowX, gman.touchNowY, 1),
                                        (int)(gf.dispCard_w + gf.dispCardGapX) / 2,
                                        (int)gf.dispCard_h / 2,
                                        hitCards );
                                    if (ret < 1) { break; }

                                    index = hitCards[0,0];
                                    if ( isAbleToMoveCards( index ) == false) {
                                        break;
                                    }
                                    // tmpMove receives the touched card and every card below it in
                                    // the column, in row order, so suuTmpMove ends as the run
                                    // length.
                                    gf.tmpMove[0].index = index;
                                    gf.suuTmpMove = 1;
                                    for (y = gf.cards[index].fieldY + 1; y < gf.playField_h; y++)
                                    {
                                        n = gf.playField[gf.cards[index].fieldX, y].index;
                                        if (n < 0) { // 空白
                                            break;
                                        }
                                        gf.tmpMove[gf.suuTmpMove].index = n;
                                        gf.suuTmpMove++;
                                    }
                                    statusTouch = ManagerMB.STATUS_TOUCH_PRESS;
                                    break;
                                    
                                case 1:
                                    // Touching an empty stock only arms the 'cannot deal' result,
                                    // which is reported on release.
                                    if (gf.suuCardsDeck < 1) { // 山札がなくなった
                                        statusTouch = ManagerMB.STATUS_TOUCH_RECYCL_DECK;
                                    }
                                    else {
                                        // A deal is one undoable step: the history is saved first
                                        // and cntUndo rises, capped at cntUndoMax.
                                        gf.pushHistory();
                                        if (gf.cntUndo < gf.cntUndoMax)
                                        {
                                            gf.cntUndo++;
                                        }
                                        // 配布：山札からカードを10枚ずつ引く
                                        for (x0 = 0; x0 < gf.playField_w; x0++) {
                                            // One card goes face-up onto each column in turn,
                                            // stopping early if the stock runs out.
                                            index = gf.drawNextCard();
                                            if (index < 0) {
                                                break;
                                            }
                                            setCard_move2field_Spider( x0, index );
                                            // Deals left is the stock size divided by 10, rounded
                                            // up: 50 cards give 5, and 53 would give 6.
                                            gf.cntRetryDeck = gf.suuCardsDeck / gf.playField_w;
                                            if (gf.suuCardsDeck % gf.playField_w > 0)
                                            {
                                                gf.cntRetryDeck++;
                                            }
                                            
                                            if (x0 == 0) {
                                                sdm.playSE( SoundMB.SE_KIND.CARD_MOVE );
                                            }
                                        }
                                        statusTouch = ManagerMB.STATUS_TOUCH_DECK_TOTOP;
                                    }
                                    break;
                            }
                            
                            if (statusTouch != 0) {
                                break;
                            }
                        }
                    }
                }
                break;
            
            case ManagerMB.STATUS_TOUCH_PRESS:
                // 選択カードセット
                for (y = 0; y < gf.suuCards; y++)
                {
                    // Selection highlights are cleared on every frame of a press and then
                    // re-applied to the dragged run below.
                    gf.cards[y].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
                }
                
                if (isTouch == ManagerMB.IS_TOUCH_DOWN) {
                    // While held, the run follows the touch. Each card sits dispCardGapY (35)
                    // below the one above and is drawn over the table at SORTING.MOVECARD + 2w.
                    for (w = 0; w < gf.suuTmpMove; w++)
                    {
                        touchX = gman.touchNowX;
                        touchY = gman.touchNowY - gf.dispCardGapY * w;

                        index = gf.tmpMove[w].index;
                        gf.cards[index].transform.position = new Vector3( touchX, touchY, 1 );
                        gf.cards[index].setSortingOrder( ManagerMB.SORTING.MOVECARD + w*2 );
                        if (w == 0) {
                            // 下のカードを隠す
                            defSelH = gf.dispCardGapY * (gf.suuTmpMove - 1) * 2.0f + gf.orgCard_h;
                            // The top card's selection height covers the run, doubling the display
                            // gap to the 170-unit source scale. For example, 3 cards give 35×2×2 +
                            // 170 = 310.
                            gf.cards[index].selectSize_h = defSelH;
                            gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.FRAME_CARDS);
                        }
                        else {
                            gf.cards[index].selectSize_h = gf.orgCard_h;
                            gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
                        }
                    }
                }
                
                // タッチ中のカードの移動先を探索
                toKind = getNearestPutPosition( out x0, out y0 );
                // The drop target is recomputed each frame from the card's current position, and
                // judgeCancelControl may then turn it into a cancel.
                toKind = judgeCancelControl( toKind, ref x0, ref y0 );
                if (y0 < 0 || toKind < 0) // 移動先が見つからなかったもしくはキャンセル
                {
                    // With no target while still held, dragging continues. On release, the whole
                    // field is laid out again slowly, which returns the run to its column, and the
                    // buffer is emptied.
                    if (isTouch == ManagerMB.IS_TOUCH_DOWN) { break; }
                    
                    // 移動先がなかったので、もとに戻す
                    setPosTarget_playField( ManagerMB.MOVESPEED.SLOW );
                    for (w = 0; w < gf.suuTmpMove; w++)
                    {
                        gf.tmpMove[w].index = -1;
                        gf.tmpMove[w].side = false;
                    }
                }
                else {
                    // 移動先がみつかった場合は、Focus表示をして、タッチが外れたら確定
                    if (isTouch == ManagerMB.IS_TOUCH_DOWN) {
                        // While held, a frame marks the run at the bottom of the target column;
                        // releasing commits the move.
                        if (toKind == (int)ManagerMB.FIELD_KIND.PLAY_FIELD) { // 空いている列に置いた場合は枠表示なし
                            setDispSelectedFrame( x0 );
                        }
                        break;
                    }
                    
                    // 確定：Undo用に前状態を保存
                    gf.pushHistory();
                    // Commit: the pre-move state is saved for undo, and the move costs 1 point.
                    if (gf.cntUndo < gf.cntUndoMax)
                    {
                        gf.cntUndo++;
                    }
                    pts += -1;

                    // ・情報の更新
                    for (w = 0; w < gf.suuTmpMove; w++)
                    {
                        // Each card leaves its old cell and fills the target column from row y0
                        // downward, face-up. The old cell is cleared before the new one is
                        // written.
                        index = gf.tmpMove[w].index;
                        gf.playField[gf.cards[index].fieldX, gf.cards[index].fieldY].index = -1;
                        gf.playField[gf.cards[index].fieldX, gf.cards[index].fieldY].side = false;
                        gf.playField[x0, y0].index = index;
                        gf.playField[x0, y0].side = false;
                        gf.cards[index].fieldX = x0;
                        gf.cards[index].fieldY = y0;
                        gf.cards[index].fieldKind = toKind;
                        y0++;
                        if (w == 0)
                        {
                            sdm.playSE( SoundMB.SE_KIND.CARD_OPEN );
                        }
                    }
                    
                    // ・位置の更新
                    setPosTarget_playField( ManagerMB.MOVESPEED.NORMAL );

                    // ・一時情報クリア
                    for (w = 0; w < gf.suuTmpMove; w++)
                    {
                        gf.tmpMove[w].index = -1;
                        gf.tmpMove[w].side = false;
                    }
                }
                // This is reached only once isTouch is no longer IS_TOUCH_DOWN. end = 1 then hands
                // control to the post-move checks, even when the run snapped back.
                end = 1;
                
                // 選択カードリセット
                for (index = 0; index < gf.suuCards; index++)
                {
                    gf.cards[index].selectSize_h = gf.orgCard_h;
                    gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
                }
                statusTouch = 0;
                break;
                
            // After a deal, the machine waits for release before reporting 1, so one tap deals
            // once.
            case ManagerMB.STATUS_TOUCH_DECK_TOTOP:
                // 戻った状態でタッチ終了したかどうか
                if (isTouch == ManagerMB.IS_TOUCH_DOWN)
                {
                    break;
                }
                end = 1;
                statusTouch = 0;
                break;
            // A touch on the empty stock reports 2 on release, which sends TransGame to the
            // 'cannot deal' notice.
            case ManagerMB.STATUS_TOUCH_RECYCL_DECK:
                // オーバーしたメッセージ表示完了したかどうか
                if (isTouch == ManagerMB.IS_TOUCH_DOWN)
                {
                    break;
                }
                end = 2;
                statusTouch = 0;
                break;
            // Waits for release and returns to idle, reporting 0.
            case ManagerMB.STATUS_TOUCH_RETURN:
                // タッチ終了したかどうか
                if (isTouch == ManagerMB.IS_TOUCH_DOWN)
                {
                    break;
                }
                statusTouch = 0;
                break;
                
        }
        return(end);
    }

    // ------------------------------------------------------------
    //  ゲームクリア条件チェック
    // ------------------------------------------------------------
    private int checkCompleteLine_Spider()
    {
        // Scans each column from the top for a face-up King (number 12) followed by Queen down to
        // Ace (11 to 0) of the same kind, collecting the 13 indices in card[]. A new face-up King
        // restarts the collection. A full run moves to a finish pile and scores 10 in SPIDER1, 80
        // in SPIDER2 or 200 in SPIDER4.
        int pts = 0;
        int[] card = new int[13];
        int index, i, lastKind, lastNum, cnt, x, eX;

        for (x = 0; x < (gf.playField_w); x++) {
            for (i = 0; i < 13; i++) { card[i] = -1; }
            lastKind = -1;
            lastNum = 12;
            cnt = 0;
            
            for (int y = 0; y < gf.playField_h; y++)
            {
                index = gf.playField[x, y].index;
                if (index < 0)
                {
                    break;
                }
                
                if (gf.cards[index].number == 12 && !gf.playField[x, y].side) {
                    lastKind = gf.cards[index].kind;
                    lastNum = 11;
                    for (i = 1; i < 13; i++) { card[i] = -1; }
                    card[0] = index;
                    cnt = 1;
                    continue;
                }

                // A card out of sequence resets the expectation to number 12 with kind −1. After
                // that, collection restarts only through the King branch above.
                if (gf.cards[index].number != lastNum || gf.cards[index].kind != lastKind) {
                    lastNum = 12;
                    lastKind = -1;
                    continue;
                }
                card[cnt] = index;
                cnt++;

                if (lastNum == 0) {
                    // The chosen pile is the highest-numbered one whose first slot is empty,
                    // searching 7 down to 1 and falling back to 0. Pile 7 is drawn leftmost, so
                    // piles fill from the left.
                    for (eX = (gf.cardsFinish_w - 1); eX > 0; eX--) {
                        if (gf.cardsFinish[eX, 0].index < 0) { break; }
                    }
                    for (i = 0; i < 13; i++) {
                        index = card[i];
                        if (index >= 0) {
                            // The King moves first and the Ace last. Each keeps sorting order 900
                            // + 2×its old row, so the Ace ends on top of the pile.
                            setCard_move2finish_Spider( eX, index );
                            if (i == 0)
                            {
                                sdm.playSE( SoundMB.SE_KIND.CARD_MOVE );
                            }
                        }
                    }
                    switch(gw.iGameMode)
                    {
                        case (int)WorkMB.GAME_MODE.SPIDER1: // ワンスート
                            pts += (10 * 1);
                            break;
                        case (int)WorkMB.GAME_MODE.SPIDER2: // ツースート
                            pts += (10 * 2) * 4;
                            break;
                        case (int)WorkMB.GAME_MODE.SPIDER4: // フォースート
                            pts += (10 * 4) * 5;
                            break;
                    }
                    continue;
                }
                
                lastNum--;
            }
        }
        return(pts);
    }

    // ------------------------------------------------------------
    //  カードのオープン判定
    // ------------------------------------------------------------
    private int openCardsAfterMoving_Spider()
    {
        // Turns the bottom card of every column face-up if it is face-down, for 5 points each. The
        // bottom is the last filled cell before an empty one, or the final row when the column is
        // full.
        int index;
        int pts = 0;

        for (int x = 0; x < gf.playField_w; x++)
        {
            for (int y = 0; y < gf.playField_h; y++)
            {
                // フィールドの、一番下のカードだった場合
                if (y == gf.playField_h - 1) // 103
                {
                    if (gf.playField[x, y].index >= 0)
                    {
                        index = gf.playField[x, y].index;
                        if (gf.playField[x, y].side == true)
                        {
                            gf.playField[x, y].side = false;
                            gf.cards[index].setSide(false);
                            pts += 5;
                        }
                    }
                    break;
                }
                
                if (gf.playField[x, y].index >= 0 && gf.playField[x, y+1].index < 0)
                {
                    index = gf.playField[x, y].index;
                    if (gf.playField[x, y].side == true)
                    {
                        gf.playField[x, y].side = false;
                        gf.cards[index].setSide(false);
                        pts += 5;
                    }
                    break;
                }
            }
        }
        return(pts);
    }

    // ------------------------------------------------------------
    //  カードが移動可能かどうか
    // ------------------------------------------------------------
    private bool isAbleToMoveCards(int index)
    {
        // A run can be picked up only if every card below the touched one is exactly one lower and
        // of the same kind. For example, 9, 8, 7 of one kind passes, while a 9 followed by an 8 of
        // another kind fails. A card with nothing below it always passes.
        int number, kind;
        bool ret;

        number = gf.cards[index].number;
        kind = gf.cards[index].kind;

        ret = true;
        for (int y = gf.cards[index].fieldY+1; y < gf.playField_h; y++)
        {
            int nextIndex = gf.playField[gf.cards[index].fieldX, y].index;

            if (nextIndex < 0) { // 空白
                break;
            }

            number--;
            if (gf.cards[nextIndex].number != number) {
                ret = false;
                break;
            }
            if (gf.cards[nextIndex].kind != kind) {
                ret = false;
                break;
            }
        }
        return(ret);
    }

    // ------------------------------------------------------------
    //  カードが置けるエリアか判定する
    // ------------------------------------------------------------
    // 戻り値: 置ける場所があるかどうか
    // ------------------------------------------------------------
    private int isAbleToPutCards(int index, int x0)
    {
        // Returns the first empty row of column x0 if the dragged top card may go there, and −1
        // otherwise. An empty column accepts any card at row 0. Otherwise the card above the free
        // row must be exactly one higher, and kinds are not compared. A full or out-of-range
        // column gives −1. The source column never qualifies, since its bottom card is the end of
        // the dragged run.
        int y0;
        int fromNum;
        int ret;
        int y0Index;

        fromNum  = gf.cards[index].number;

        ret = -1;
        // 置けるカードがあるかどうか
        if (x0 < 0 || x0 > gf.playField_w - 1) {
            return ret;
        }
        for (y0 = 0; y0 < gf.playField_h; y0++)
        {
            y0Index = gf.playField[x0, y0].index;
            if (y0Index < 0) {
                break;
            }
        }
        if (y0 >= gf.playField_h) {
            return ret;
        }

        if (y0 == 0)
        {
            return(y0);
        }
        y0Index = gf.playField[x0, y0 - 1].index;
        if (y0Index < 0) {
            return ret;
        }
        
        if (gf.cards[y0Index].number != fromNum+1) {
            return ret;
        }
        
        return(y0);
    }

    // ------------------------------------------------------------
    //  カードが完成したか、ゲームオーバーしたかをチェック
    // ------------------------------------------------------------
    private int checkStatusGame_Spider()
    {
        // The game is won only when no card remains anywhere on the grid. Every other state counts
        // as not won yet.
        int ret = (int)ManagerMB.CHK_STATUS.NOT_WIN_YET;
        int cnt = 0;

        for (int x = 0; x < gf.playField_w; x++) {
        for (int y = 0; y < gf.playField_h; y++) {
            if (gf.playField[x, y].index >= 0) {
                cnt++;
            }
        }} 
        if (cnt == 0) {
            ret = (int)ManagerMB.CHK_STATUS.WIN;
        }
        
        return(ret);
    }

    // ------------------------------------------------------------
    //  プレイフィールドにカードを移動させる
    // ------------------------------------------------------------
    private void setCard_move2field_Spider(int x0, int index)
    {
        // 空いているフィールドを探す
        for (int y = 0; y < gf.playField_h - 1; y++)
        {
            // Puts the card face-up in the first empty row of the column, checking rows up to
            // playField_h − 2 only, then lays out the whole field slowly. During a deal, this
            // layout runs once per card.
            if (gf.playField[x0, y].index >= 0) {
                continue;
            }
            gf.playField[x0, y].index = index;
            gf.playField[x0, y].side = false;
            
            gf.cards[index].setSide(false);
            gf.cards[index].fieldX = x0;
            gf.cards[index].fieldY = y;
            gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
            break;
        }
        setPosTarget_playField( ManagerMB.MOVESPEED.SLOW );
    }

    // ------------------------------------------------------------
    //  カードを最終位置へ移動させる
    // ------------------------------------------------------------
    private void setCard_move2finish_Spider(int p0, int index)
    {
        // Removes the card from its grid cell and appends it face-up to finish pile p0, with
        // fieldY −1 marking it as off the grid. It flies to the pile over 10 frames and is drawn
        // at 900 + 2×its former row.
        int x0, y0;
        
        x0 = gf.cards[index].fieldX;
        y0 = gf.cards[index].fieldY;

        // ・場所の削除
        gf.playField[x0, y0].index = -1;
        gf.playField[x0, y0].side = false;
        gf.cards[index].setSide(false);
        // ・場所の追加
        gf.cards[index].fieldX = p0;
        gf.cards[index].fieldY = -1;
        gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.FINISH;
        gf.cardsFinish[p0,gf.suuCardsFinish[p0]].index = index;
        gf.cardsFinish[p0,gf.suuCardsFinish[p0]].side = false;
        gf.suuCardsFinish[p0]++;
        gf.cards[index].posTarget = getPosOne_cardsFinish(p0);
        gf.cards[index].countMove = 10;
        gf.cards[index].setSortingOrder(900+y0*2);
    }

    // ------------------------------------------------------------
    //  １つ戻す
    // ------------------------------------------------------------
    private void popHistory_Spider()
    {
        // Restores the previous snapshot through gf.popHistory_Common, then snaps every card to
        // the place and face its restored grid, stock or finish slot gives it, without animation.
        // orderUndo is not read here.
        int[] orderUndo = new int[4];

        gf.popHistory_Common( orderUndo );
        
        resetPosPlayField_Spider();
        resetPosCardsDeck_Spider();
        for (int i = 0; i < gf.cardsFinish_w; i++)
        {
            resetPosCardsFinish_Spider(i);
        }
    }
    
    // ------------------------------------------------------------
    //  リセット処理：山札
    // ------------------------------------------------------------
    private void resetPosCardsDeck_Spider()
    {
        // Stock cards go back to the stock slot with sorting 300 + 2n and the side stored in the
        // stock list.
        for (int n = 0; n < gf.suuCardsDeck; n++)
        {
            int index = gf.cardsDeck[n].index;
            if (index >= 0)
            {
                gf.cards[index].transform.position = getPosOne_cardsDeck();
                gf.cards[index].setSortingOrder( 300 + n*2 );
                gf.cards[index].setSide( gf.cardsDeck[n].side );
            }
        }
    }

    // ------------------------------------------------------------
    //  リセット処理：仕上げスタック
    // ------------------------------------------------------------
    private void resetPosCardsFinish_Spider(int w)
    {
        // All cards in finish pile w share the pile position, stacked by 900 + 2n with their
        // stored sides.
        for (int n = 0; n < gf.suuCardsFinish[w]; n++)
        {
            int index = gf.cardsFinish[w,n].index;
            if (index >= 0)
            {
                gf.cards[index].transform.position = getPosOne_cardsFinish(w);
                gf.cards[index].setSortingOrder( 900 + n*2 );
                gf.cards[index].setSide( gf.cardsFinish[w,n].side );
            }
        }
    }

    // ------------------------------------------------------------
    //  フィールドの座標位置を再計算して設定する：初期化
    // ------------------------------------------------------------
    private void resetPosPlayField_Spider()
    {
        // Rebuilds each card object's fieldX, fieldY, field kind and side from the restored grid,
        // because the objects still hold their pre-undo values. setPos_playField then places them.
        for (int x = 0; x < gf.playField_w; x++) {
        for (int y = 0; y < gf.playField_h; y++) {
            int index = gf.playField[x, y].index;
            if (index >= 0)
            {
                gf.cards[index].fieldX = x;
                gf.cards[index].fieldY = y;
                gf.cards[index].fieldKind = (int)ManagerMB.FIELD_KIND.PLAY_FIELD;
                gf.cards[index].setSide( gf.playField[x, y].side );
            }
        }}
        
        setPos_playField();
    }
    
    // ------------------------------------------------------------
    //  プレイフィールドの座標位置を再計算して設定する
    // ------------------------------------------------------------
    private void setPos_playField()
    {
        // Computes the targets with no movement time, then moves each card straight to its target
        // so the layout appears at once.
        setPosTarget_playField( ManagerMB.MOVESPEED.NONE );
        for (int x = 0; x < gf.playField_w; x++) {
        for (int y = 0; y < gf.playField_h; y++) {
            int index = gf.playField[x, y].index;
            if (index >= 0)
            {
                gf.cards[index].transform.position = gf.cards[index].posTarget;
            }
        }}
    }
    
    // ------------------------------------------------------------
    //  プレイフィールドの座標位置を再計算して設定する
    // ------------------------------------------------------------
    private void setPosTarget_playField(int movetime)
    {
        // Lays out each non-empty column from its top slot. Each card takes the current position;
        // the next card then goes lower by the face-down gap if this card is face-down, or by the
        // face-up gap otherwise, both from getOffsH_playField. Every card gets sorting 600 + 2×row
        // and countMove = movetime.
        float hOpened, hClosed;
        int setNum;
        
        // ---------
        // playFieldの再計算を行う
        // ---------
        for (int x = 0; x < gf.playField_w; x++)
        {
            hOpened = 0.0f;
            hClosed = 0.0f;
            setNum = getOffsH_playField( x, out hOpened, out hClosed );
            if (setNum <= 0) { continue; }
            
            Vector3 pos;
            int index;
            pos = getPosOne_playFieldTop( x );
            for (int y = 0; y < gf.playField_h; y++)
            {
                index = gf.playField[x, y].index;
                if (index < 0) {
                    break;
                }
                gf.cards[index].posTarget = pos;
                gf.cards[index].setSortingOrder( 600 + y*2 );
                gf.cards[index].countMove = movetime;
                if (gf.cards[index].side == true)
                {
                    pos.y = pos.y - hClosed;
                }
                else {
                    pos.y = pos.y - hOpened;
                }
            }
        }
    }
    
    // ------------------------------------------------------------
    //  プレイフィールドのカードの座標の間隔を計算する
    // ------------------------------------------------------------
    // 戻り値：フィールドのカードの枚数
    // ------------------------------------------------------------
    private int getOffsH_playField(int x0, out float ret_hOpen, out float ret_hClose)
    {
        // Chooses vertical gaps that fit column x0 into dispSize_h (680) and returns its card
        // count. While the column fits, face-up cards use 35 and face-down cards 20. Otherwise
        // face-down shrinks to 8 and any spare height goes back to face-down cards, or face-up
        // cards are squeezed instead. Example: 10 face-down and 14 face-up need 85 + 200 + 455 =
        // 740; with a gap of 8 it is 620, so face-down gets (680 − 85 − 455) / 10 = 14.
        float defv1 = 20.0f;
        float defv2 = 8.0f;
        
        float gapOpen, gapClose;
        int index;
        int cntOpen, cntClose;

        float inHeight, hOpen, hClose;
        
        float hOpenClose;
        
        // 枚数のカウント
        gapOpen  = gf.dispCardGapY;
        gapClose = 0.0f;
        cntOpen  = 0;
        cntClose = 0;
        for (int y0 = 0; y0 < gf.playField_h; y0++)
        {
            index = gf.playField[x0, y0].index;
            if (index < 0)
            {
                break;
            }
            
            // A card object whose side is true counts as face-down.
            if (gf.cards[index].side == true) {
                cntClose++;
            }
            else {
                cntOpen++;
            }
        }
        
        // 計算
        if (cntOpen + cntClose <= 0) {
            ret_hOpen  = 0.0f;
            ret_hClose = 0.0f;
            return(0);
        }
        
        // Height counts one gap per card except the last. When face-up cards follow, every
        // face-down card adds a gap.
        if (cntClose == 0)
        {
            hClose = 0.0f;
            hOpen = gapOpen * (cntOpen - 1);
        }
        else if (cntOpen == 0) {
            hClose = defv1 * (cntClose - 1);
            hOpen = 0.0f;
        }
        else {
            hClose = defv1 * cntClose;
            hOpen = gapOpen * (cntOpen - 1);
        }
        
        inHeight = gf.dispCard_h + hOpen + hClose;
        if (inHeight < gf.dispSize_h)
        {
            hOpenClose = gapOpen;
            gapClose = defv1;
        }
        else {
            if (cntClose == 0)
            {
                hClose = 0.0f;
            }
            else if (cntOpen == 0) {
                hClose = defv2 * (cntClose - 1);
            }
            else {
                hClose = defv2 * cntClose;
            }
            inHeight = gf.dispCard_h + hOpen + hClose;
            if (inHeight < gf.dispSize_h)
            {
                if (cntOpen == 0)
                {
                    if (cntClose > 1)
                    {
                        // With only face-down cards, they are spread over the full height.
                        hOpenClose = 0.0f;
                        gapClose = (gf.dispSize_h - gf.dispCard_h) / (cntClose - 1);
                    }
                    else {
                        hOpenClose = 0.0f;
                        gapClose = 0.0f;
                    }
                }
                else if (cntClose > 0) {
                    hOpenClose = gapOpen;
                    gapClose = (gf.dispSize_h - gf.dispCard_h - hOpen) / cntClose;
                }
                else {
                    hOpenClose = gapOpen;
                    gapClose = 0.0f;
                }
            }
            else if (cntOpen > 0)
            {
                // Still too tall, so the face-up cards share what is left. Example: 4 face-down
                // and 20 face-up give (680 − 85 − 32) / 19 ≈ 29.6 per face-up card.
                hOpenClose = (gf.dispSize_h - gf.dispCard_h - hClose) / (cntOpen - 1);
                gapClose  = defv2;
            }
            else {
                hOpenClose = 0.0f;
                gapClose = defv2;
            }
        }
        ret_hClose = gapClose;
        ret_hOpen = hOpenClose;

        return(cntOpen + cntClose);
    }
    
    // ------------------------------------------------------------
    //  フィールドの座標位置を再計算して設定する：単体指定
    // ------------------------------------------------------------
    private Vector3 getPosOne_playField(int x0, int y0)
    {
        // Position that a card at row y0 of column x0 takes: it starts at the column top and steps
        // down once per filled row above, using the same gaps as setPosTarget_playField. An empty
        // column returns the top slot.
        float offs_h0;
        float offs_h1;
        Vector3 offs;
        int index;
        
        // playField offs.
        offs_h0 = 0.0f;
        offs_h1 = 0.0f;
        offs = getPosOne_playFieldTop( x0 );
        
        // h-offs value
        if (getOffsH_playField( x0, out offs_h0, out offs_h1) <= 0)
        {
            return(offs);
        }

        for (int y = 0; y < y0; y++)
        {
            index = gf.playField[x0, y].index;
            if (index < 0)
            {
                break;
            }
            if (gf.cards[index].side == true)
            {
                offs.y = offs.y - offs_h1;
            }
            else {
                offs.y = offs.y - offs_h0;
            }
        }
        return(offs);
    }

    // ------------------------------------------------------------
    //  プレイフィールドの座標位置を再計算して設定する：単体指定
    // ------------------------------------------------------------
    private Vector3 getPosOne_playFieldTop(int x0)
    {
        float offs_w, offs_h;
        // Centre of the first card slot in column x0. With the default sizes, x = −313.5 + 30 +
        // 63·x0 (column 0 at −283.5, column 9 at 283.5) and y = 890 − 42.5 = 847.5.
        offs_w = gf.dispTopX + 0.5f * gf.dispCard_w + (x0) * (gf.dispCard_w + gf.dispCardGapX);
        offs_h = gf.dispTopY - 0.5f * gf.dispCard_h;

        return(new Vector3(offs_w, offs_h, 1));
    }
    
    // ------------------------------------------------------------
    //  山札の座標位置を再計算して設定する
    // ------------------------------------------------------------
    private Vector3 getPosOne_cardsDeck()
    {
        float offs_w, offs_h;
        // The stock slot sits under column 8 (x = 220.5), at y = 100 + 42.5.
        offs_w = gf.dispTopX + gf.dispCard_w * 0.5f + (gf.playField_w-2) * (gf.dispCard_w + gf.dispCardGapX);
        offs_h = 100 + gf.dispCard_h * 0.5f;
        
        return(new Vector3(offs_w, offs_h, 1));
    }
    
    // ------------------------------------------------------------
    //  仕上げスタックの置き場オフセット座標位置を再計算して設定する
    // ------------------------------------------------------------
    private Vector3 getPosOne_cardsFinish(int x0)
    {
        float offs_w, offs_h;
        // Finish pile x0 sits under column 7 − x0, so pile 7 is leftmost and pile 0 is next to the
        // stock.
        offs_w = gf.dispTopX + gf.dispCard_w * 0.5f + (gf.cardsFinish_w - 1 - x0) * (gf.dispCard_w + gf.dispCardGapX);
        offs_h = 100 + gf.dispCard_h * 0.5f;
        
        return(new Vector3(offs_w, offs_h, 1));
    }

    // ------------------------------------------------------------
    //  フィールドの初期表示を行う
    // ------------------------------------------------------------
    private void initDisplayPlayField_Spider()
    {
        // ---------
        // 空きマスの表示
        // ---------
        Vector3 offs;
        // Places empty-slot markers at the stock and at the top of each column; they are neither
        // parented nor kept.
        GameObject opanel = (GameObject)Resources.Load("Card/CardEmpty");
        GameObject ocard;
        
        // FlippingDeck
        offs = getPosOne_cardsDeck();
        ocard = Instantiate(opanel, offs, transform.rotation) as GameObject;

        // PlayField
        for (int x0 = 0; x0 < gf.playField_w; x0++)
        {
            offs = getPosOne_playFieldTop( x0 );
            ocard = Instantiate(opanel, offs, transform.rotation) as GameObject;
        }
    }

    // ------------------------------------------------------------
    //  スコアの初期表示を行う
    // ------------------------------------------------------------
    private void initDisplayScore()
    {
        // Creates the four labels that setDisplayScore updates: score, time, deals left and undo
        // count. Each call allocates a new objText array, so the old label objects must be
        // destroyed first, as the item buttons do.
        objText = new GameObject[4];
        GameObject oPrefabText = (GameObject)Resources.Load("TextSimple");
        
        // 獲得スコア
        objText[0] = Instantiate(oPrefabText, new Vector3(120.0f, 910.0f, 0.0f), transform.rotation) as GameObject;
        objText[0].transform.SetParent( objCanvas.transform );
        Text objTextUI = objText[0].GetComponent<Text>();
        objTextUI.alignment = TextAnchor.LowerLeft;
        objTextUI.text = "SCORE " + gf.score;

        // プレイタイム
        objText[1] = Instantiate(oPrefabText, new Vector3(-290.0f, 910.0f, 0.0f), transform.rotation) as GameObject;
        objText[1].transform.SetParent( objCanvas.transform );
        objTextUI = objText[1].GetComponent<Text>();
        objTextUI.alignment = TextAnchor.LowerLeft;
        objTextUI.text = "TIME " + "0:00:00";

        // やり直し記録
        objText[2] = Instantiate(oPrefabText, new Vector3(80.0f, 50.0f, 0.0f), transform.rotation) as GameObject;
        objText[2].transform.SetParent( objCanvas.transform );
        objTextUI = objText[2].GetComponent<Text>();
        objTextUI.alignment = TextAnchor.LowerRight;
        objTextUI.text = String.Empty;

        // 戻す記録
        objText[3] = Instantiate(oPrefabText, new Vector3(70.0f, 0.0f, 0.0f), transform.rotation) as GameObject;
        objText[3].transform.SetParent( objCanvas.transform );
        objTextUI = objText[3].GetComponent<Text>();
        objTextUI.fontSize = 20;
        objTextUI.alignment = TextAnchor.LowerLeft;
        objTextUI.text = String.Empty;
        objTextUI.color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
    }
    
    // ------------------------------------------------------------
    //  スコアの表示を更新する
    // ------------------------------------------------------------
    private void setDisplayScore()
    {
        // ・スコア表示
        Text objUI  = objText[0].GetComponent<Text>();
        objUI.text = "SCORE " + gf.score;

        // ・プレイタイム
        objUI  = objText[1].GetComponent<Text>();
        objUI.alignment = TextAnchor.LowerLeft;
        int playtime = (int)gman.getPlayTime();
        // Time is shown as h:mm:ss from whole seconds, so 3725 s gives 1:02:05. Hours are not
        // capped.
        int playtime_Hour   = playtime / 3600;
        int playtime_Minute = playtime / 60 % 60;
        int playtime_Second = playtime % 60;
        objUI.text = "TIME " + playtime_Hour.ToString() + ":" + playtime_Minute.ToString("00") + ":" + playtime_Second.ToString("00");

        // ・やり直し回数の表示UI
        objUI = objText[2].GetComponent<Text>();
        objUI.text = gw.getTextWith( "txt_msg_restdealtimes", gf.cntRetryDeck.ToString() );

        // ・戻す回数の表示UI
        objUI = objText[3].GetComponent<Text>();
        // With unlimited undo, that message replaces the count. Otherwise the count is shown, with
        // (MAX) appended once cntUndo equals cntUndoMax.
        if (gf.flagUndo != 0)
        {
            objUI.text = gw.getText( "txt_msg_undounlimited" );
        }
        else {
            objUI.text = gw.getTextWith( "txt_msg_countundo", gf.cntUndo.ToString() );
            if (gf.cntUndo == gf.cntUndoMax)
            {
                objUI.text = objUI.text + "(MAX)";
            }
        }
    }
    
    // ------------------------------------------------------------
    //  選択したフィールドを表示する
    // ------------------------------------------------------------
    private void setDispSelectedFrame(int x0)
    {
        // Highlights the face-up, same-kind run at the bottom of column x0. It walks up from the
        // bottom card while each card above is one higher, of the same kind and face-up, counting
        // cntCards. It then frames the top card of that run with a height covering it; for
        // example, 2 cards give 35×1×2 + 170 = 240 with the default face-up gap. Full or empty
        // columns get no frame.
        int y0;
        float offs_h0;
        float offs_h1;
        
        int index;
        int cntCards, number, kind;
        
        float defSelH;
        int maxIdx;
        
        // playFieldの再計算を行う
        offs_h0   = 0.0f;
        offs_h1   = 0.0f;
        maxIdx    = getOffsH_playField( x0, out offs_h0, out offs_h1 );
        if (maxIdx <= 0) { return; }
        
        if (maxIdx < gf.playField_h)
        {
            maxIdx--;
            index = gf.playField[x0, maxIdx].index;
            number = gf.cards[index].number;
            kind = gf.cards[index].kind;
            
            cntCards = 1;
            for (y0 = maxIdx - 1; y0 >= 0; y0--)
            {
                index = gf.playField[x0, y0].index;
                if (gf.cards[index].number != number + 1 || gf.cards[index].kind != kind || gf.cards[index].side == true)
                {
                    break;
                }
                number++;
                kind = gf.cards[index].kind;
                cntCards++;
            }
            y0++;
            index = gf.playField[x0, y0].index;
            // 下のカードを隠す
            defSelH = offs_h0 * (cntCards - 1) * 2.0f + gf.orgCard_h;
            gf.cards[index].selectSize_h = defSelH;
            gf.cards[index].setStatusSelected(ManagerMB.SELECT_STATUS.SELF_SIDE);
        }
    }

    // ------------------------------------------------------------
    //  次の置けるエリアを探索
    // ------------------------------------------------------------
    // 戻り値：ToKind
    // ------------------------------------------------------------
    private int getNearestPutPosition(out int outX, out int outY)
    {
        // Collects every column where the dragged top card may go. Each is scored by the squared
        // distance, truncated to int, from the card's current position to the card it would sit
        // under, or to the column top when the column is empty. array holds [list slot, distance]
        // pairs; with several candidates ManagerMB.qsortRev reorders them, and the pair left in
        // the last row is returned. With none, outY = −1 and −1 are returned.
        int x, y;
        
        ClistOne[] list = new ClistOne[gf.suuCards];
        int[,] array = new int[gf.suuCards, 2];
        
        for (x = 0; x < gf.suuCards; x++) {
            array[x, 0] = -1;
            array[x, 1] = -1;
        }

        int index = gf.tmpMove[0].index;
        Vector3 pos = gf.cards[index].transform.position;

        Vector3 pos2;
        int n = 0;
        for (x = 0; x < gf.playField_w; x++) {
            y = isAbleToPutCards( index, x );
            if (y >= 0) {
                list[n] = new ClistOne(x, y, (int)ManagerMB.FIELD_KIND.PLAY_FIELD);
                if (y > 0) {
                    pos2 = gf.cards[gf.playField[x, y-1].index].transform.position;
                } else {
                    pos2 = getPosOne_playFieldTop(x);
                }
                list[n].dist = (int)((pos2.x - pos.x)*(pos2.x-pos.x) + (pos2.y - pos.y)*(pos2.y - pos.y));
                array[n,0] = n;
                array[n,1] = list[n].dist;
                n++;
            }
        }
        if (n == 0) {
            outX = 0;
            outY = -1;
            return(-1);
        }
        if (n > 1) {
            ManagerMB.qsortRev(array, 0, n-1); // 距離が短い順にソート
        }
        
        outX = list[array[n-1,0]].x;
        outY = list[array[n-1,0]].y;
        return(list[array[n-1,0]].toFieldKind);
    }

    // ------------------------------------------------------------
    //  キャンセル判定
    // ------------------------------------------------------------
    // 戻り値：ToKind
    // ------------------------------------------------------------
    private int judgeCancelControl(int toKind, ref int outX, ref int outY)
    {
        // Turns a found target into a cancel when the run seems to be heading home. d0 is the
        // distance from the held card to its own slot, and d1 is the distance to the target's
        // attach point. The target stands within half a card width (30) of the own slot, or when
        // it is nearer than the slot. Otherwise outY = −1 and −1 send the run back.
        if (outY < 0 || toKind < 0) {
            return(toKind);
        }

        int index = gf.tmpMove[0].index;
        if (index < 0) { 
            return(toKind);
        }
        
        Vector3 posHeld = gf.cards[index].transform.position;
        Vector3 posTo = gf.cards[index].transform.position;
        Vector3 posFrom = gf.cards[index].transform.position;
        
        // やめた場所のPos
        posFrom = getPosOne_playField( gf.cards[index].fieldX, gf.cards[index].fieldY );
        float d0 = Mathf.Sqrt((posFrom.x - posHeld.x)*(posFrom.x-posHeld.x) + (posFrom.y - posHeld.y)*(posFrom.y - posHeld.y));
        if (d0 < gf.dispCard_w/2) {
            // やめる場所が近すぎる
            return(toKind);
        }
        
        // 移動先の距離を算出
        if (outY > 0) {
            posTo = gf.cards[gf.playField[outX, outY-1].index].transform.position;
        } else {
            posTo = getPosOne_playFieldTop(outX);
        }
        float d1 = Mathf.Sqrt((posTo.x - posHeld.x)*(posTo.x-posHeld.x) + (posTo.y - posHeld.y)*(posTo.y - posHeld.y));
        
        // 移動距離先とやめる先を比較して、
        if (d1 < d0) {
            return(toKind);
        }
        outX = 0;
        outY = -1;
        return(-1);
    }
}
