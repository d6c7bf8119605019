/*
 * Holds the state of one card table: the CardMB objects, the play field grid, the finish piles,
 * the deck, the pile of drawn cards, counters, score and an undo stack. Every pile slot is a
 * PlayCard holding a card index, with -1 meaning empty, plus a side flag. The CardMB objects are
 * created once by initCards1st and are referred to by index from every slot. pushHistory snapshots
 * every slot into a History, and popHistory_Common restores those slots and recounts the pile
 * sizes. initGameInfo loads the per-game records, and the setValueRecords methods hand results
 * back to WorkMB.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameFieldMB : MonoBehaviour {

	// カード一覧
	public CardMB[] cards;
	public int suuCards;

	//可動領域（トランプのカードを並べる場所）
	public PlayCard[,] playField;	
	public int	playField_w;		// 可動領域の幅
	public int	playField_h;		// 可動領域の高さ

	// ファイナルデッキ
	public PlayCard[,] cardsFinish;
	public int cardsFinish_w;		// 幅
	public int[] suuCardsFinish;	// 各列の重なり枚数

	// 山札
	public PlayCard[] cardsDeck;
	public int suuCardsDeck;

	//めくった山札をおくところ
	public PlayCard[] cardsAppear;
	public int suuCardsAppear;

	//めくり直した回数
	public int cntRetryDeck;

	//「取消」ができる回数
	public int cntUndo;
	public int cntUndoMax;
	public int flagUndo;
	
	//「助っ人」ができる回数（Spider）
	public int flagWinDeal;

	//「骨」を使ったかどうか
	public int flagSkeleton;
	
	//点数
	public int score;

	//ゲーム情報
	public Dictionary<string, int> info;

	//ダメージを受けた回数
	public int damage;

	//ゲーム実行時間
	public float playtime;

	//アチーブメント情報ワーク
	public WorkMB.AchievementWork[] achievementWork;

	//カード移動のワーク
	public PlayCard[] tmpMove;
	public int suuTmpMove;
	public int indexSelected;

	//タッチに反応するエリア
	public AreaTouch[] areaTouch;
	public int suuAreaTouch;

	//画面表示に関わるサイズデータ
	public float dispTopX;
	public float dispTopY;
	public float dispSize_w;
	public float dispSize_h;
	public float dispCardGapX;
	public float dispCardGapY;
	public float dispCard_w;
	public float dispCard_h;
	public float orgCard_w;
	public float orgCard_h;
	public float dispCard_scale;

	public Color colorMenuBase;
	public Color colorMenuButton;

	//ヒストリー
	Stack <History> history;
	public int suuHistory;

	void Awake(){

	}

	// Use this for initialization
	void Start () {

		history = new Stack<History>();
		suuHistory = history.Count;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void clearHistory(){
		history.Clear();
		// TrimExcess also releases the emptied stack's storage.
		history.TrimExcess();
	}

	//カードの作成（ここではID割りつけとsuitIndex＆動的生成[prefabからのコピー]）
	public void initCards1st(int suu,int suit_suu,float scale){

		suuCards=suu;

		cards = new CardMB[suuCards];

		dispCard_scale=scale;

		//マークをシャッフル
		int[] mark = new int[]{0,1,2,3};
		// Shuffling the suit order means that with fewer than four suits, a different subset can
		// be used each game.
		ManagerMB.shuffleInt(mark,mark.Length);

		// Card n gets number n%13 and suit block (n%52/13)%suit_suu. With suit_suu 2, card 30
		// falls in block 2%2=0 and card 40 in block 3%2=1, so suits alternate every 13 cards.
		for(int n=0;n<suuCards;n++){

			// ナンバー（昇順：０～１２）
			int number=n%13;

			// マーク
			int suitIndex=mark[(n%52/13)%(suit_suu)];
			
			GameObject prefab = Resources.Load("Card/Card") as GameObject;

			GameObject go = Instantiate(prefab,Vector3.zero,transform.rotation) as GameObject;
		
			cards[n]=go.GetComponent<CardMB>();
			cards[n].initCard(n,suitIndex,number);

			cards[n].setSide(false);
			cards[n].setScale(scale);
			cards[n].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
		}
	}

	// 山札の次のカードを引く
	public int drawNextCard(){

		// Returns -1 when the deck is empty.
		if(suuCardsDeck<1){
			return -1;
		}

		// The top of the deck is the last used element. Its slot is cleared to -1 before the count
		// shrinks.
		int r=cardsDeck[suuCardsDeck-1].index;
		cardsDeck[suuCardsDeck-1].index=-1;
		cardsDeck[suuCardsDeck-1].side=false;

		suuCardsDeck--;

		return r;
	}

	public void initPlayDeck_Common(){

		// Reallocates the deck with every card index and side true, then shuffles all of them.
		cardsDeck = new PlayCard[suuCards];

		for(int n=0;n<suuCards;n++){
			cardsDeck[n]=new PlayCard();
			cardsDeck[n].index=n;
			cardsDeck[n].side=true;
			cards[n].setSide(true);
			cards[n].fieldKind=(int)ManagerMB.FIELD_KIND.DECK;// ３：山札の上
			cards[n].setStatusSelected(ManagerMB.SELECT_STATUS.NORMAL);
		}
		suuCardsDeck=suuCards;
		
		//山札をshuffle
		shufflePlayCards(cardsDeck,suuCards);
	}

	/// <summary>
	/// Walks n-1 down to 1 and swaps each position with position k from getRandom(n+1), in
	/// Fisher–Yates order. An n of 1 or less leaves the list as it is.
	/// </summary>
	public void shufflePlayCards(PlayCard[] list,int n){
		while (n > 1){
			n--;
			int k = ManagerMB.getRandom(n + 1);
			PlayCard tmp = list[k];
			list[k] = list[n];
			list[n] = tmp;
		}
	}

	//骨モードスイッチ
	public void setSkeletonCards(bool flag){
		for(int n=0;n<suuCards;n++){
			cards[n].setSkeleton(flag);
		}
	}

	// フィールド上でアニメが進行中かどうか
	public bool isMovingCards(){
		//全カードの移動アニメーションが終わったかどうかを返す
		//countMove を調べる。
		int n=0;
		for(int i=0;i<suuCards;i++){
			if(cards[i].countMove>0){
				n++;
			}
		}
		if(n>0){
			return true;
		}
		return false;
	}

	// 場札のカードにHIT判定する（一番優先度の高いカードを返す）
	public int getHitCardsFromPlayField2(int index0,Vector3 pos0,int w2,int h2){
		// Returns the index of the highest-priority overlapping card, or -1 when no card overlaps.
		int[,] list=new int[suuCards,2];
		int num = getHitCardsFromPlayField(index0, pos0, w2, h2, list);
		if(num<1){
			return -1;
		}
		return list[0,0];
	}
	/// <summary>
	/// Treats w2 and h2 as half-extents and uses strict less-than. Because every one of the first
	/// suuCards rows is reset, list must have at least that many rows.
	/// </summary>
	public int getHitCardsFromPlayField(int index0,Vector3 pos0,int w2,int h2,int[,] list){ 
		// フィールドにある中で重なっているカードを選ぶ
		int num=0;
		for(int i=0;i<suuCards;i++){
			list[i,0]=-1;
			list[i,1]=-1;
		}
		for(int x=0;x<playField_w;x++){
			for(int y=0;y<playField_h;y++){
				// 自分を除外
				if(playField[x,y].index==index0){
					continue;
				}
				// 何も乗っていないマスは除外
				if(playField[x,y].index<0){
					continue;
				}
				// 裏カードは除外
				if(cards[playField[x,y].index].side==true){
					continue;
				}
				Vector3 pos=cards[playField[x,y].index].transform.position;
				if(Mathf.Abs(pos.x - pos0.x) < w2 && Mathf.Abs(pos.y - pos0.y) < h2){
					// Priority is row*100 plus (w2 minus the x distance). For example, with w2=40,
					// row 3 at distance 10 scores 330 and beats row 2 at distance 0, which scores
					// 240.
					list[num,0]=playField[x, y].index;
					// y 値が大きいほど、x 方向に近いほど優先順位を高くする。
					list[num,1]=(y*100)+(w2-(int)Mathf.Abs(pos.x-pos0.x));
					num++;
				}
			}
		}
		if(num>1){
			// 優先順位の高いカードをリストの一番上（[0, 0]）に並べる。
			ManagerMB.qsortRev(list,0,num-1);
		}
		return num;
	}

	// openされた（山札から出てきた）カードにHIT判定する
	public int getHitCardsFromAppear(int index0,Vector3 pos0,int w2,int h2,int[,] list){
		int num=0;
		for(int i=0;i<suuCards;i++){
			list[i,0]=-1;
			list[i,1]=-1;
		}
		if(suuCardsAppear<1){
			return 0;
		}
		int n=cardsAppear[suuCardsAppear-1].index;
		// 自分を除外
		if(n==index0){
			return 0;
		}
		// 何も乗っていないマスは除外
		if(n<0){
			return 0;
		}
		// 裏カードは除外
		if(cards[n].side==true){
			return 0;
		}
		Vector3 pos=cards[n].transform.position;
		if(Mathf.Abs(pos.x - pos0.x) < w2 && Mathf.Abs(pos.y - pos0.y) < h2){
			list[0,0]=n;
			list[0,1]=cards[n].sortingOrder;
			num=1;
			}
		return num;
	}


	/// <summary>
	/// isHit treats both positions as centres and w and h as half-sizes. Two boxes overlap when
	/// both centre distances are below the summed half-sizes. An inactive area returns -1.
	/// </summary>
	public class AreaTouch{
		
		private bool _isActive;
		private int _x;
		private int _y;
		private int _w;
		private int _h;
		private int _index;
		
		public AreaTouch(int x,int y,int w,int h,int index){
			_isActive=true;
			_x=x;
			_y=y;
			_w=w;
			_h=h;
			_index=index;
		}
		
		public int index{
			get{
				return _index;
			}

		}
		
		public void setActive(bool flag){
			_isActive=flag;
		}
		
		public int isHit(int x,int y,int w,int h){
			if(_isActive && Mathf.Abs(x-_x)<w+_w && Mathf.Abs(y-_y)<h+_h){
				return index;
			}
			return -1;
		}
	}
	
	/// <summary>
	/// An index of -1 marks an empty slot.
	/// </summary>
	public class PlayCard{
		public int	index=-1;
		public bool side;
	}

	/// <summary>
	/// Preallocates its own PlayCard objects for every pile. Finish piles are stored as [finish_w,
	/// suu_cards] so each pile can hold every card.
	/// </summary>
	public class History{
		
		PlayCard[,] playField;
		PlayCard[,] cardsFinish;
		PlayCard[] cardsAppear;
		PlayCard[] cardsDeck;
		int field_w,field_h;
		int finish_w;
		int suu_cards;
		int cnt_retryDeck;
		int score;
		int combo;

		public History(int fw,int fh,int finw,int csuu){
			
			field_w=fw;
			field_h=fh;
			finish_w=finw;
			suu_cards=csuu;
			playField=new PlayCard[field_w,field_h];
			cardsFinish=new PlayCard[finish_w,suu_cards];
			cardsDeck=new PlayCard[suu_cards];
			cardsAppear=new PlayCard[suu_cards];
			for(int m=0;m<field_w;m++){
				for(int n=0;n<field_h;n++){
					playField[m,n]=new PlayCard();
				}
			}
			for(int n=0;n<suu_cards;n++){
				for(int m=0;m<finish_w;m++){
					cardsFinish[m,n]=new PlayCard();
				}
				cardsDeck[n]=new PlayCard();
				cardsAppear[n]=new PlayCard();
			}

		}
		
		
		//記録
		//移動前の情報をコピー
		public void record(PlayCard[,] orgPlayField,PlayCard[,] orgCardsFinish,PlayCard[] orgCardsAppear,PlayCard[] orgCardsDeck,int[] orgValues){

			// Copies values into its own objects, so later moves on the live slots do not change
			// the snapshot. orgValues needs at least three elements.
			for(int m=0;m<field_w;m++){
				for(int n=0;n<field_h;n++){
					playField[m,n].index=orgPlayField[m,n].index;
					playField[m,n].side=orgPlayField[m,n].side;
				}
			}
			for(int n=0;n<suu_cards;n++){
				for(int m=0;m<finish_w;m++){
					cardsFinish[m,n].index=orgCardsFinish[m,n].index;
					cardsFinish[m,n].side=orgCardsFinish[m,n].side;
				}
				cardsAppear[n].index=orgCardsAppear[n].index;
				cardsAppear[n].side=orgCardsAppear[n].side;
				cardsDeck[n].index=orgCardsDeck[n].index;
				cardsDeck[n].side=orgCardsDeck[n].side;
			}
			cnt_retryDeck=orgValues[0];
			score=orgValues[1];
			combo=orgValues[2];
		}

		//記録したものに戻す
		public void remind(PlayCard[,] orgPlayField,PlayCard[,] orgCardsFinish,PlayCard[] orgCardsAppear,PlayCard[] orgCardsDeck,int[] orgValues){
			// Writes values back into the existing live objects instead of swapping arrays, so
			// every reference to the field arrays stays valid.
			for(int m=0;m<field_w;m++){
				for(int n=0;n<field_h;n++){
					orgPlayField[m,n].index=playField[m,n].index;
					orgPlayField[m,n].side=playField[m,n].side;
				}
			}
			for(int n=0;n<suu_cards;n++){
				for(int m=0;m<finish_w;m++){
					orgCardsFinish[m,n].index=cardsFinish[m,n].index;
					orgCardsFinish[m,n].side=cardsFinish[m,n].side;
				}
				orgCardsAppear[n].index=cardsAppear[n].index;
				orgCardsAppear[n].side=cardsAppear[n].side;
				orgCardsDeck[n].index=cardsDeck[n].index;
				orgCardsDeck[n].side=cardsDeck[n].side;
			}
			orgValues[0]=cnt_retryDeck;
			orgValues[1]=score;
			orgValues[2]=combo;
		}

		public int getSuuCardsFinish(int index){

			// An out-of-range pile index returns 0. Counting stops at the first empty slot, so the
			// count assumes the pile is filled from slot 0 with no gaps.
			if(index>=finish_w){
				return 0;
			}

			int num=0;
			for(int n=0;n<suu_cards;n++){
				
				if(cardsFinish[index,n].index<0){
					break;
				}
				num++;
			}
			return num;
		}	
		public int getSuuCardsDeck(){
			
			int num=0;
			for(int n=0;n<suu_cards;n++){
				
				if(cardsDeck[n].index<0){
					break;
				}
				num++;
			}
			return num;
		}
		public int getSuuCardsAppear(){
			
			int num=0;
			for(int n=0;n<suu_cards;n++){
				
				if(cardsAppear[n].index<0){
					break;
				}
				num++;
			}
			return num;
		}
	}
	
	// Undo 対象ルール
	public void pushHistory(){
		
		// The combo entry is always recorded as 0, and the fourth element is not read by record.
		int[] ary={cntRetryDeck,score,0,0};

		// Each push allocates a full new History, so memory grows with every undo step kept.
		History h=new History(playField_w,playField_h,cardsFinish_w,suuCards);

		// 現在の状態を History インスタンス（for Undo）にコピーして
		h.record(playField,cardsFinish,cardsAppear,cardsDeck,ary);

		// Undo スタックに積む。
		history.Push(h);
		suuHistory=history.Count;
	}

	// Undo 対象ルール
	public void popHistory_Common(int[] values){
		// Undo スタックから次の取消状態を取り出して
		History h=history.Pop();
		suuHistory=history.Count;
		
		// 取消状態に戻す。
		h.remind(playField,cardsFinish,cardsAppear,cardsDeck,values);
		cntRetryDeck=values[0];
		score=values[1];
		// History keeps no pile counts, so they are recounted from the restored slots.
		for(int n=0;n<cardsFinish_w;n++){
			suuCardsFinish[n]=h.getSuuCardsFinish(n);
		}
		suuCardsDeck=h.getSuuCardsDeck();
		suuCardsAppear=h.getSuuCardsAppear();
	}


	//記録から実績フラグを読み込む（記録が無い場合は0で登録する）
	public void initFlagAchievementWork(Dictionary<string, string> records,WorkMB.AchievementWork[] work){

		// Missing keys are written into the caller's records dictionary as "0". int.Parse throws
		// on text that is not a number.
		for(int n=0;n<work.Length;n++){
			if(records.ContainsKey(work[n].index.ToString())==false){
				records[work[n].index.ToString()]="0";
			}

			string stig=records[work[n].index.ToString()];
			work[n].flag=int.Parse(stig);
		}
	}

	public void initGameInfo(WorkMB gwm){

		info=new Dictionary<string, int>();

		info["cntPlay"]=0;
		info["cntWin"]=0;
		info["winStreak"]=0;
		info["maxStreak"]=0;
		info["lastResult"]=0;
		info["score"]=0;
		info["highScore"]=0;
		// -1 stands for no recorded time, and the results screen shows it as 0:00:00.
		info["playTime"]=-1;
		info["bestTime"]=0;

		// Only keys preset above are taken from the records. Any other key is ignored.
		foreach(KeyValuePair<string, string> gi in gwm.recordsGame[gwm.iGameMode]){
            if(info.ContainsKey(gi.Key)){
				info[gi.Key]=int.Parse(gi.Value);
			}
        }
	}

	public void setValueRecordsWhenLose(WorkMB gwm){
		
		info["playTime"]=-1;
		info["score"]=score;

		info["winStreak"]=0;
		info["lastResult"]=0;
		// A loss clears the win streak, counts the play, and adds the score to
		// progress["restPts"].
		info["cntPlay"]++;
		
		gwm.progress["restPts"]+=score;
		
		// for Results
		setValueRecords(gwm);
	}

	public void setValueRecords(WorkMB gwm){
		gwm.setValueRecordsProgress();
		gwm.setValueRecordsItem();
		gwm.setValueRecordsUnlock();

		gwm.setValueRecordsGame(gwm.iGameMode,this);

	}
	public void resetItemEffectAll(){
		flagUndo=0;
		flagWinDeal=0;
		flagSkeleton=0;
		setSkeletonCards(false);
	}
	public void addScore(int value){
		score+=value;
		// Score never goes below zero, so a score of 30 with -50 added becomes 0.
		if(score<0){
			score=0;
		}
	}

}
