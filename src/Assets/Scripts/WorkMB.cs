/*
 * Holds app-wide state that persists across scenes: language, unlock, item and progress counters,
 * per-game records, achievement tables and localized text. Awake keeps a single instance and
 * builds the fixed tables. Start loads or creates a JSON save file whose top-level values are
 * themselves JSON strings, then unpacks them into string record dictionaries. It merges those into
 * the integer dictionaries and writes them back as strings. Later calls copy game results into
 * recordsGame, test achievement conditions against a GameFieldMB and the progress counters, and
 * look up localized strings by key and language column.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class WorkMB : MonoBehaviour {

    //データ関係
    public string userID = string.Empty;
    /// <summary>
    /// Set in Start to a SaveData folder under Application.persistentDataPath; the save file lives
    /// inside it.
    /// </summary>
    public string pathSaveDir = string.Empty;
    public string appID = string.Empty;
    public string appVersion = string.Empty;
    /// <summary>
    /// Not read or set in this class; -1 is only its initial value.
    /// </summary>
    public int iGameMode = -1;                          // 選択ゲームモード

    public GAME_MODE gameMode;
    public Dictionary<GAME_MODE, string> gameName = new Dictionary<GAME_MODE, string>();

    //実績リスト
    public enum ACHIEVE_INDEX
    {
        /// <summary>
        /// Its name, as given by ToString, is also the key under which setValueRecordsGame stores
        /// the achievement flag and getStatusAchievement reads it.
        /// </summary>
        WIN_1ST,
        WIN_STREAK2,
        WIN_STREAK3,
        GET_THREE_OF_A_KIND,
        GET_STRAIGHT_FLUSH,
        GET_ROYAL_FLUSH
    }

    //指定条件
    public enum ACHIEVE_KIND
    {
        /// <summary>
        /// PLAYING has ordinal 0, so checkAchievementOne returns 0 when a PLAYING condition is met;
        /// callers must test for a negative result, not for a nonzero one.
        /// </summary>
        PLAYING,
        WINNING,
        WIN_STREAK,
        CLEAR_TIME,
        HIGHSCORE,
        GET_HANDS
    }

    //条件情報
    public class AchieveDataOne
    {
        /// <summary>
        /// kind picks which counter checkAchievementOne tests; value is the threshold, or a
        /// POKER_HANDS ordinal for GET_HANDS; text is a textLocalize key.
        /// </summary>
        private ACHIEVE_KIND _kind;
        private int _value;
        private string _text;

        public AchieveDataOne(ACHIEVE_KIND kind, int value, string text)
        {
            _kind = kind;
            _value = value;
            _text = text;
        }

        public ACHIEVE_KIND kind
        {
            get { return _kind; }
        }

        public int value
        {
            get { return _value; }
        }

        public string text
        {
            get { return _text; }
        }
    }

    //リスト情報
    public class AchieveListOne
    {
	    /// <summary>
	    /// Option numbers in achieveListGames are stored as given and are not interpreted in this
	    /// class.
	    /// </summary>
	    public ACHIEVE_INDEX index;						// 条件
	    public int option;								// 備考

	    public AchieveListOne(ACHIEVE_INDEX index, int option)
	    {
		    this.index = index;
		    this.option = option;
	    }
    }
    public int randomSeed = -1;
    /// <summary>
    /// Filled in Awake with one entry per ACHIEVE_INDEX; checkAchievementOne indexes it directly,
    /// so every index it is asked about must have an entry here.
    /// </summary>
    public Dictionary<ACHIEVE_INDEX, AchieveDataOne> achievementInfo;
    /// <summary>
    /// Filled in Awake with the achievements offered by each game mode, in display order.
    /// </summary>
    public Dictionary<GAME_MODE, AchieveListOne[]> achieveListGames;

    public class AchievementWork
    {
        public ACHIEVE_INDEX index;
        public int option;
        /// <summary>
        /// checkAchievementWork treats 0 as not yet earned and skips any other value.
        /// </summary>
        public int flag;

        public AchievementWork(ACHIEVE_INDEX index, int option, int flag)
        {
            this.index = index;
            this.option = option;
            this.flag = flag;
        }
    }

    public int gcount;

    //--メニュー種類
    public enum MENU_KIND
    {
        NON,
        POPUP,
        CANCEL,
        OK,
        UNDO,
        RESTART,
        RETRY,
        EXIT,
        ITEM1,
        ITEM2,
        ITEM3
    }

    //--余白種類
    public enum AREA_MARGIN
    {
        DEF
    }

    public GAME_LANGUAGE gameLanguage;
    public int iGameLanguage;
    public string strGameLanguage;

    public enum GAME_LANGUAGE
    {
        Japanese,
        English
    }

    public bool isButtonGameNow;
    public bool isGetHiScore;
    public bool isMenuOpen;
    public bool isPauseGame;
    public bool isQuitGame;
    public bool isGameNow;

    public int retValueButton;
    public Sprite[] spNum32;
    public Sprite[] spNum64;


    //データ関係
    public Dictionary<string, int> progress = new Dictionary<string, int>();                                                // 準備　
    public Dictionary<string, int> unlock = new Dictionary<string, int>();                                                  // アンロック
    public Dictionary<string, int> item = new Dictionary<string, int>();                                                    // アイテム
    public Dictionary<string, string> saveData = new Dictionary<string, string>();                                          // セーブデータ
    public Dictionary<string, string> recordsProgress = new Dictionary<string, string>();                                   // 共通データ
    public Dictionary<string, string> recordsUnlock = new Dictionary<string, string>();
    public Dictionary<string, string> recordsItem = new Dictionary<string, string>();
    /// <summary>
    /// Sized by the number of GAME_MODE names, seven, and indexed by (int)mode, which relies on the
    /// modes being numbered 0 upward without gaps. The slots stay null until Awake fills them.
    /// </summary>
    public Dictionary<string, string>[] recordsGame = new Dictionary<string, string>[Enum.GetNames(typeof(GAME_MODE)).Length];

    /// <summary>
    /// Static, so it stays true for the rest of the run after the first instance claims it.
    /// </summary>
    private static bool isCreated;

    //ゲーム
    public enum GAME_MODE
    {
        PYRAMID,
        KLONDIKE,
        KLONDIKE2,
        SPIDER1,
        SPIDER2,
        SPIDER4,
        POKER,
    }

    /// <summary>
    /// A second WorkMB, for example from reloading the scene that holds it, sees isCreated set and
    /// destroys its own GameObject before building anything. The surviving instance is marked
    /// DontDestroyOnLoad so its state outlives scene changes.
    /// </summary>
    void Awake()
    {
        if (isCreated) {
            Destroy(gameObject);
            return;
        }
        else {
            DontDestroyOnLoad(gameObject);
            isCreated = true;
        }

        //配列生成
        spNum32 = new Sprite[10];
        // Both arrays hold the digit sprites 0 to 9 at two sizes, so spNum32[7] is the sprite
        // named num32_7.
        spNum64 = new Sprite[10];
        for (int i = 0; i < 10; ++i) {
            spNum32[i] = ManagerMB.GetSprite("Game/num32", "num32_" + i);
            spNum64[i] = ManagerMB.GetSprite("Game/num64", "num64_" + i);
        }

        // Must run before Start, which writes into these dictionaries; Unity calls Awake before
        // Start.
        foreach (GAME_MODE mode in Enum.GetValues(typeof(GAME_MODE))) {
            recordsGame[(int)mode] = new Dictionary<string, string>();
        }

        //言語
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            // Any system language other than Japanese falls back to English.
            gameLanguage = GAME_LANGUAGE.Japanese;
            strGameLanguage = "ja";
        }
        else {
            gameLanguage = GAME_LANGUAGE.English;
            strGameLanguage = "en";
        }
        // Used as a column index into each textLocalize value list: Japanese 0 is the first column
        // after the key, English 1 the second.
        iGameLanguage = (int)gameLanguage;

        //ゲーム名
        gameName = new Dictionary<GAME_MODE, string>
        {
            { GAME_MODE.PYRAMID, "txt_game_pyramid1" },
            { GAME_MODE.KLONDIKE, "txt_game_klondike1" },
            { GAME_MODE.KLONDIKE2, "txt_game_klondike2" },
            { GAME_MODE.SPIDER1, "txt_game_spider1" },
            { GAME_MODE.SPIDER2, "txt_game_spider2" },
            { GAME_MODE.SPIDER4, "txt_game_spider4" },
            { GAME_MODE.POKER, "txt_game_poker1" },
        };

        //achieveData生成
        achievementInfo = new Dictionary<ACHIEVE_INDEX, AchieveDataOne> {
            { ACHIEVE_INDEX.WIN_1ST, new AchieveDataOne(ACHIEVE_KIND.WINNING, 1, "txt_achieve_win_1st") },
            { ACHIEVE_INDEX.WIN_STREAK2, new AchieveDataOne(ACHIEVE_KIND.WIN_STREAK, 2, "txt_achieve_win_streak2") },
            { ACHIEVE_INDEX.WIN_STREAK3, new AchieveDataOne(ACHIEVE_KIND.WIN_STREAK, 3, "txt_achieve_win_streak3") },
            { ACHIEVE_INDEX.GET_THREE_OF_A_KIND, new AchieveDataOne(ACHIEVE_KIND.GET_HANDS, (int)POKER_HANDS.THREE_OF_A_KIND, "txt_achieve_get_3ofakind") },
            { ACHIEVE_INDEX.GET_STRAIGHT_FLUSH, new AchieveDataOne(ACHIEVE_KIND.GET_HANDS, (int)POKER_HANDS.STRAIGHT_FLUSH, "txt_achieve_get_straightflush") },
            { ACHIEVE_INDEX.GET_ROYAL_FLUSH, new AchieveDataOne(ACHIEVE_KIND.GET_HANDS, (int)POKER_HANDS.ROYAL_FLUSH, "txt_achieve_get_royalflush") },
        };

        // Each game lists only achievements that also appear in achievementInfo. Poker is the only
        // mode that uses the GET_HANDS kind.
        achieveListGames = new Dictionary<GAME_MODE, AchieveListOne[]> {
		    { GAME_MODE.PYRAMID, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
            { GAME_MODE.KLONDIKE, new [] {
                new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 102),
                new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
		    { GAME_MODE.KLONDIKE2, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
		    { GAME_MODE.SPIDER1, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.WIN_1ST, 104),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
		    { GAME_MODE.SPIDER2, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.WIN_1ST, 105),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
		    { GAME_MODE.SPIDER4, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.WIN_1ST, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK2, 0),
			    new AchieveListOne(ACHIEVE_INDEX.WIN_STREAK3, 0)
		    } },
            { GAME_MODE.POKER, new [] {
			    new AchieveListOne(ACHIEVE_INDEX.GET_THREE_OF_A_KIND, 106),
			    new AchieveListOne(ACHIEVE_INDEX.GET_STRAIGHT_FLUSH, 0),
			    new AchieveListOne(ACHIEVE_INDEX.GET_ROYAL_FLUSH, 0)
		    } },
	    };

    }

	void Start () {

        appID = "1s002";
        appVersion = "1.0.1";

        //--データ関係---
        pathSaveDir = Application.persistentDataPath + "/SaveData";
        // If creating the folder fails, the exception text is put in userID, but the assignment
        // from saveData further down replaces it.
        if (!Directory.Exists(pathSaveDir)) {
            try {
                Directory.CreateDirectory(pathSaveDir);
            } catch (Exception e) {
                userID = e.ToString();
            }
        }
        // The file is one JSON object. Its values are strings, and all but userID are themselves
        // serialized JSON objects, so the file is decoded in two stages.
        string pathSaveData = pathSaveDir + "/SaveData.txt";
        Dictionary<string, object> dict;
        string serializedData = string.Empty;
        // A new file holds a fresh ID and three sub-objects that contain only a "name" entry.
        // Per-game entries are not written here; the loop below supplies defaults for them.
        if (!File.Exists(pathSaveData)) {
            //セーブデータ
            saveData["userID"] = generateID();
            // The "name" key is carried into the record dictionaries, but the merge loops below
            // ignore it because no integer dictionary has such a key.
            saveData["progress"] = "{\"name\":\"progress\"}";
            saveData["unlock"] = "{\"name\":\"unlock\"}";
            saveData["item"] = "{\"name\":\"item\"}";

            serializedData = MiniJSON.Json.Serialize(saveData);
            File.WriteAllText(pathSaveData, serializedData);
        }
        else {
            // Each top-level value is cast to string, so the file must keep every value, including
            // the nested objects, as a JSON string.
            serializedData = File.ReadAllText(pathSaveData);
            dict = MiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> elem in dict) {
                saveData[elem.Key] = (string)elem.Value;
            }
        }

        //userID
        userID = saveData["userID"];

        //progress
        serializedData = saveData["progress"];
        // This and the next two blocks apply the same unpacking to the progress, unlock and item
        // sub-objects.
        dict = MiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> elem in dict) {
            recordsProgress[elem.Key] = (string)elem.Value;
        }

        //unlock
        serializedData = saveData["unlock"];
        dict = MiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> elem in dict) {
            recordsUnlock[elem.Key] = (string)elem.Value;
        }

        //item
        serializedData = saveData["item"];
        dict = MiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> elem in dict) {
            recordsItem[elem.Key] = (string)elem.Value;
        }
        foreach (GAME_MODE mode in Enum.GetValues(typeof(GAME_MODE))) {
            if (!saveData.ContainsKey(mode.ToString())) {
                serializedData = "{\"name\":\"" + mode.ToString() + "\"}";
            }
            else {
                serializedData = saveData[mode.ToString()];
            }

            dict = MiniJSON.Json.Deserialize(serializedData) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> elem in dict) {
                recordsGame[(int)mode][elem.Key] = (string)elem.Value;
            }
        }

        //アンロック状況
        foreach (GAME_MODE mode in Enum.GetValues(typeof(GAME_MODE))) {
            // Unlock keys are the GAME_MODE names; every mode starts locked before the defaults
            // and saved values are applied.
            unlock[mode.ToString()] = 0;
        }
        // Pyramid, Klondike and Spider1 start unlocked; a saved value of 0 for any of them still
        // overrides this.
        unlock[GAME_MODE.PYRAMID.ToString()] = 1;
        unlock[GAME_MODE.KLONDIKE.ToString()] = 1;
        unlock[GAME_MODE.SPIDER1.ToString()] = 1;
        // Only keys already in unlock are taken from the save, and each value must parse as an int
        // or int.Parse throws.
        foreach (KeyValuePair<string, string> elem in recordsUnlock) {
            if (unlock.ContainsKey(elem.Key)) {
                unlock[elem.Key] = int.Parse(elem.Value);
            }
        }
        // Writes every unlock value back as a string, so defaults for keys missing from the save
        // now appear in recordsUnlock too.
        setValueRecordsUnlock();

        // Items follow the same pattern: defaults first, then saved values for known keys, then a
        // copy back to recordsItem.
        item["undo"] = 0;
        item["windeal"] = 0;
        item["skeleton"] = 0;
        foreach (KeyValuePair<string, string> elem in recordsItem) {
            if (item.ContainsKey(elem.Key)) {
                item[elem.Key] = int.Parse(elem.Value);
            }
        }
        setValueRecordsItem();

        progress["world"] = 0;
        progress["area"] = 0;

        //デイリークエスト
        progress["nowExp"] = 0;
        // Starting value; a saved maxExp replaces it in the merge below.
        progress["maxExp"] = 300;
        progress["restPts"] = 0;
        progress["restPtsOld"] = 0;

        //ゲーム
        progress["statusDemo"] = 0;

        //ポーカー進行
        progress["get3cards"] = 0;
        progress["getSFlush"] = 0;
        progress["getRFlush"] = 0;

        // The counters set above are the only progress keys kept; any other saved key stays only
        // in recordsProgress.
        foreach (KeyValuePair<string, string> elem in recordsProgress) {
            if (progress.ContainsKey(elem.Key)) {
                progress[elem.Key] = int.Parse(elem.Value);
            }
        }
        setValueRecordsProgress();

        //--読み込み
        loadTextLocalize();

    }

    /// <summary>
    /// These three methods copy each integer into the matching string record; keys are added or
    /// overwritten, never removed.
    /// </summary>
    public void setValueRecordsProgress()
    {
        foreach (KeyValuePair<string, int> elem in progress) {
            recordsProgress[elem.Key] = elem.Value.ToString();
        }
    }
    public void setValueRecordsUnlock()
    {
        foreach (KeyValuePair<string, int> elem in unlock) {
            recordsUnlock[elem.Key] = elem.Value.ToString();
        }
    }
    public void setValueRecordsItem()
    {
        foreach (KeyValuePair<string, int> elem in item) {
            recordsItem[elem.Key] = elem.Value.ToString();
        }
    }
    /// <summary>
    /// gameMode is an index into recordsGame, normally (int)GAME_MODE.
    /// </summary>
    public void setValueRecordsGame(int gameMode, GameFieldMB gfm)
    {
        foreach (KeyValuePair<string, int> elem in gfm.info) {
            recordsGame[gameMode][elem.Key] = elem.Value.ToString();
        }
        // Each flag is stored under its achievement's enum name, the key getStatusAchievement
        // looks up.
        for (int i = 0; i < gfm.achievementWork.Length; ++i) {
            recordsGame[gameMode][gfm.achievementWork[i].index.ToString()] = gfm.achievementWork[i].flag.ToString();
        }
    }

    /// <summary>
    /// Returns the ACHIEVE_KIND ordinal when the condition is met and -1 otherwise. For example,
    /// WIN_STREAK3 with gfm.info["winStreak"] at 3 meets 3 &gt;= 3 and returns 2, the ordinal of
    /// WIN_STREAK.
    /// </summary>
    public int checkAchievementOne(ACHIEVE_INDEX index, GameFieldMB gfm)
    {
        int ret = -1;

        // achievementInfo has an entry for every ACHIEVE_INDEX, so this lookup only fails if that
        // table changes.
        switch (achievementInfo[index].kind)
        {
            case ACHIEVE_KIND.PLAYING:
            if (gfm.info["cntPlay"] >= achievementInfo[index].value)
            {
                ret = (int)achievementInfo[index].kind;
            }
            break;

            case ACHIEVE_KIND.WINNING:
            if (gfm.info["cntWin"] >= achievementInfo[index].value)
            {
                ret = (int)achievementInfo[index].kind;
            }
            break;

            case ACHIEVE_KIND.WIN_STREAK:
            if (gfm.info["winStreak"] >= achievementInfo[index].value)
            {
                ret = (int)achievementInfo[index].kind;
            }
            break;

            // CLEAR_TIME and HIGHSCORE have no test here, so they always give -1.
            case ACHIEVE_KIND.CLEAR_TIME:
            break;

            case ACHIEVE_KIND.HIGHSCORE:
            break;

            // Hand achievements read this object's progress counters, not gfm. value selects the
            // counter: 3, 8 and 9 are the POKER_HANDS ordinals for three of a kind, straight flush
            // and royal flush.
            case ACHIEVE_KIND.GET_HANDS:
            switch (achievementInfo[index].value)
            {
                case (int)POKER_HANDS.THREE_OF_A_KIND:
                if (progress["get3cards"] > 0)
                {
                    ret = (int)achievementInfo[index].kind;
                }
                break;

                case (int)POKER_HANDS.STRAIGHT_FLUSH:
                if (progress["getSFlush"] > 0)
                {
                    ret = (int)achievementInfo[index].kind;
                }
                break;

                case (int)POKER_HANDS.ROYAL_FLUSH:
                if (progress["getRFlush"] > 0)
                {
                    ret = (int)achievementInfo[index].kind;
                }
                break;
            }
            break;
        }

        return ret;
    }

    /// <summary>
    /// Returns the position of the first entry that is still unearned and whose condition now
    /// holds, or -1. Only one index comes back per call, so a caller that marks that entry's flag
    /// and calls again will get the next one.
    /// </summary>
    public int checkAchievementWork(AchievementWork[] list, Dictionary<string, string> records, GameFieldMB gfm)
    {
        for(int i = 0; i < list.Length; ++i)
        {
            if (list[i].flag != 0)
                continue;

            if (checkAchievementOne(list[i].index, gfm) < 0)
                continue;

            return i;
        }

        return -1;
    }
    /// <summary>
    /// Scans the mode's records for the achievement's name and parses the stored flag. A missing
    /// key gives 0, the same as unearned.
    /// </summary>
    public int getStatusAchievement(GAME_MODE mode, ACHIEVE_INDEX Key)
    {
        string name = Key.ToString();

        foreach (KeyValuePair<string, string> elem in recordsGame[(int)mode]) {
            if (elem.Key == name) {
                return int.Parse(elem.Value);
            }
        }
        return 0;
    }
    /// <summary>
    /// Same lookup for any result key copied by setValueRecordsGame; an absent key gives 0, and a
    /// non-numeric value such as the "name" entry makes int.Parse throw.
    /// </summary>
    public int getResultGame(GAME_MODE mode, string Key)
    {
        foreach (KeyValuePair<string, string> elem in recordsGame[(int)mode]) {
            if (elem.Key == Key) {
                return int.Parse(elem.Value);
            }
        }
        return 0;
    }

    /// <summary>
    /// Each row is a tab-separated line: the key first, then one column per GAME_LANGUAGE in enum
    /// order. A row "k\tA\tB" becomes k mapped to ["A", "B"], and English reads "B".
    /// </summary>
    public void loadTextLocalize()
    {
        //textLocalize読み込み

        //CSVファイル取得
        var csvFile = Resources.Load("Csv/textLocalize") as TextAsset;
        string CsvText = csvFile.text;

        //テキスト解析用の文字列を生成
        string CsvText2 = CsvText.Replace("\r\n", "\r");
        // Turning CRLF into CR and trimming stray CRs at both ends keeps a trailing newline from
        // producing an empty final row.
        CsvText2 = CsvText2.Trim('\r');

        //textLocalize辞書作成
        foreach (string l in CsvText2.Split('\r')) {
            string[] values = l.Split('\t');

            List<string> tmp = new List<string>();
            for (int i = 1; i < values.Length; ++i) {
                tmp.Add(values[i]);
            }

            //辞書に突っ込む(key=values[0]) (value=tmp)
            textLocalize.Add(values[0], tmp);
        }
    }
    /// <summary>
    /// Created with the object, so it exists before Start calls loadTextLocalize.
    /// </summary>
    public Dictionary<string, List<string>> textLocalize = new Dictionary<string, List<string>>();

    public string getText(string strKey)
    {

        // Throws if the key is missing or the row has no column for the current language.
        string tmp = textLocalize[strKey][iGameLanguage];
        // The CSV keeps line breaks as the two characters backslash and n; they become real
        // newlines here.
        tmp = tmp.Replace("\\n", "\n");
        return tmp;

    }

    /// <summary>
    /// The stored text must contain an '@'. strWith replaces the first '@'; text after a second '@'
    /// is dropped. "Won @ times" with "3" gives "Won 3 times".
    /// </summary>
    public string getTextWith(string strKey, string strWith)
    {

        string tmp = textLocalize[strKey][iGameLanguage];
        string[] tn = tmp.Split('@');
        string ret = tn[0] + strWith + tn[1];
        ret = ret.Replace("\\n", "\n");
        return ret;

    }

    /// <summary>
    /// Non-Japanese builds load the variant of the image whose name has "en" appended, so "title"
    /// becomes "titleen".
    /// </summary>
    public string getImageName(string strKey)
    {

        if (gameLanguage != GAME_LANGUAGE.Japanese) {

            strKey += "en";

        }

        return strKey;

    }

    //ID生成
    private string generateID()
    {
        // Create a new ID
        return randomHex4() + randomHex4() + "-" + randomHex4() + "-" + randomHex4() + "-" + randomHex4() + "-" + randomHex4() + randomHex4() + randomHex4() + randomHex4();
    }
    /// <summary>
    /// Random.value scaled by 0x10000 and floored gives a number of at least 0; it is formatted as
    /// lowercase hex, zero-padded to four digits. generateID joins these blocks in an 8-4-4-4-16
    /// pattern.
    /// </summary>
    private string randomHex4()
    {
        return Mathf.FloorToInt((UnityEngine.Random.value) * 0x10000).ToString("x4");
    }
    //役
    public enum POKER_HANDS
    {
        /// <summary>
        /// The declaration order sets the ordinals that achievementInfo stores as GET_HANDS values,
        /// so inserting a hand earlier changes those values.
        /// </summary>
        NON,
        ONE_PAIR,
        TWO_PAIR,
        THREE_OF_A_KIND,
        STRAIGHT,
        FLUSH,
        FULLHOUSE,
        FOUR_OF_A_KIND,
        STRAIGHT_FLUSH,
        ROYAL_FLUSH
    }
}
