/*
 * Holds one card's identity (index, kind, number) and its display state, and redraws the sprite
 * lazily. The setters only mark isChanged, and the next Update rebuilds the sprite and sorting
 * order. setStatusSelected shows or hides three frame pieces and stretches the middle one to
 * selectSize_h. Update also glides the card toward posTarget over countMove frames.
 */
using UnityEngine;
using NCMB;

public class CardMB : MonoBehaviour {
	public Vector3 posTarget;
	/// <summary>
	/// Frames left in the current move; set it together with posTarget to start a glide, and 0
	/// means the card is idle.
	/// </summary>
	public int countMove;

	public int status;
	public int selected;
	public int fieldKind;
	public int fieldX;
	public int fieldY;
	/// <summary>
	/// Frame height used by setStatusSelected; setSpriteCard resets it to 170.
	/// </summary>
	public float selectSize_h;

	private int  _index;
	private int  _kind;
	private int  _number;
	private bool _side;
	private bool _skeleton;
	private int  _sortingOrder;
	/// <summary>
	/// Local scale factor; only setScale updates it and the transform together.
	/// </summary>
	private float _scale = 0.5f;
	private bool isChanged;

	public int index         { get {return(_index);}}
	public int kind          { get {return(_kind);}}
	public int number        { get {return(_number);}}
	public bool side         { get {return(_side);}}
	public int sortingOrder  { get {return(_sortingOrder);}}
	public float scale		 { get {return(_scale);}}

	public void initCard(int index, int kind, int number)
	{
		_index  = index;
		_kind   = kind;
		_number = number;
		// Always flags a redraw, even when the values are unchanged.
		isChanged = true;
	}

	public void setSide(bool side)
	{
		if(_side == side)
		{
			return;
		}
		_side = side;
		isChanged = true;
	}

	public void setSkeleton(bool skeleton)
	{
		if(_skeleton == skeleton)
		{
			return;
		}
		_skeleton = skeleton;
		isChanged = true;
	}

	public void setSortingOrder(int order)
	{
		if(_sortingOrder == order)
		{
			return;
		}
		_sortingOrder = order;
		isChanged = true;
	}

	/// <summary>
	/// Unlike the other setters, this one applies at once and does not mark a redraw.
	/// </summary>
	public void setScale(float scale)
	{
		_scale = scale;
		this.transform.localScale = new Vector3(scale, scale, 1.0f);
	}

	void setSpriteCard()
	{
		Sprite sp;
		string name;
		SpriteRenderer render = this.GetComponent<SpriteRenderer> ();

		if(_side == false)
		{
			// Face sprites sit 13 per kind in one sheet, so kind 2 with number 5 picks
			// card_13x4_31.
			name = "card_13x4_" + (_kind * 13 + _number);
			sp = ManagerMB.GetSprite("Card/card_13x4", name);
			render.sprite = sp;
			render.color = new Color (0.95f, 0.95f, 0.95f, 1.0f);
		}
		else
		{
			// With _side true, the card shows either its face darkened (skeleton) or the back
			// sprite.
			if(_skeleton == true)
			{
				name = "card_13x4_" + (_kind * 13 + _number);
				sp = ManagerMB.GetSprite("card/card_13x4", name);
				render.sprite = sp;
				render.color = new Color (0.3f, 0.3f, 0.3f, 1.0f);
			}
			else{
				name = "card_side_0";
				sp = ManagerMB.GetSprite ("card/card_side", name);
				render.sprite = sp;
				render.color = new Color (0.2f, 0.3f, 0.5f, 1.0f);
			}
		}
		render.sortingOrder = _sortingOrder;
		isChanged = false;

		// Resets the frame height, so a later setStatusSelected uses the default of 170.
		selectSize_h = 170.0f;
	}

	public void setStatusSelected(int selectStatus)
	{
		selected = selectStatus;
		switch(selectStatus)
		{
		case ManagerMB.SELECT_STATUS.NORMAL:
			GameObject objTop = this.transform.FindChild ("wakuTop").gameObject;
			if(objTop != null)
			{
				objTop.SetActive (false);
			}
			GameObject objLow = this.transform.FindChild ("wakuLow").gameObject;
			if(objLow != null)
			{
				objLow.SetActive (false);
			}
			GameObject objMid = this.transform.FindChild ("wakuMid").gameObject;
			if(objMid != null)
			{
				objMid.SetActive (false);
			}
			break;
		case ManagerMB.SELECT_STATUS.FRAME_CARDS:
			objTop = this.transform.FindChild ("wakuTop").gameObject;
			if(objTop != null)
			{
				objTop.SetActive (true);
				SpriteRenderer rTop = objTop.GetComponent<SpriteRenderer>();
				rTop.sprite = ManagerMB.GetSprite ("card/card_effect", "card_effect_0");
				// Frame pieces draw in the top slot of the card's block of 300 sorting orders; for
				// example, order 650 gives 600+299 = 899.
				rTop.sortingOrder = (_sortingOrder / 300) * 300 + 299;
			}
			objLow = this.transform.FindChild ("wakuLow").gameObject;
			if(objLow != null)
			{
				objLow.SetActive (true);
				SpriteRenderer rLow = objLow.GetComponent<SpriteRenderer>();
				rLow.sprite = ManagerMB.GetSprite("card/card_effect", "card_effect_2");
				rLow.sortingOrder = (_sortingOrder / 300) * 300 + 299;
				Vector3 posLow = objLow.transform.localPosition;
				// The bottom piece sits at -85 for the default height and moves down by any extra
				// height; selectSize_h 200 gives -115.
				posLow.y = -85.0f - (selectSize_h - 170.0f);
				objLow.transform.localPosition = posLow;
			}
			objMid = this.transform.FindChild ("wakuMid").gameObject;
			if(objMid != null)
			{
				objMid.SetActive (true);
				SpriteRenderer rMid = objMid.GetComponent<SpriteRenderer>();
				rMid.sprite = ManagerMB.GetSprite("card/card_effect", "card_effect_1");
				rMid.sortingOrder = (_sortingOrder / 300) * 300 + 299;
				// The middle piece spans the height minus 8 units for each end piece, measured in
				// 16-unit steps: a height of 170 gives 154/16 = 9.625. It is then shifted down by
				// half the extra height, so a height of 200 gives y = -15.
				float scaleMid = (selectSize_h - 8.0f - 8.0f) / 16.0f;
				objMid.transform.localScale = new Vector3(1.0f, scaleMid, 1.0f);
				Vector3 posMid = objMid.transform.localPosition;
				posMid.y = -1.0f * (selectSize_h -170.0f) / 2.0f;
				objMid.transform.localPosition = posMid;
			}
			break;
		// Same layout as FRAME_CARDS, but with a different sprite set.
		case ManagerMB.SELECT_STATUS.SELF_SIDE:
			objTop = this.transform.FindChild ("wakuTop").gameObject;
			if(objTop != null)
			{
				objTop.SetActive (true);
				SpriteRenderer rTop = objTop.GetComponent<SpriteRenderer>();
				rTop.sprite = ManagerMB.GetSprite ("card/card_effect", "card_effect_3");
				rTop.sortingOrder = (_sortingOrder / 300) * 300 + 299;
			}
			objLow = this.transform.FindChild ("wakuLow").gameObject;
			if(objLow != null)
			{
				objLow.SetActive (true);
				SpriteRenderer rLow = objLow.GetComponent<SpriteRenderer>();
				rLow.sprite = ManagerMB.GetSprite ("card/card_effect", "card_effect_5");
				rLow.sortingOrder = (_sortingOrder / 300) * 300 + 299;
				Vector3 posLow = objLow.transform.localPosition;
				posLow.y = -85.0f - (selectSize_h - 170.0f);
				objLow.transform.localPosition = posLow;
			}
			objMid = this.transform.FindChild ("wakuMid").gameObject;
			if(objMid != null)
			{
				objMid.SetActive (true);
				SpriteRenderer rMid = objMid.GetComponent<SpriteRenderer>();
				rMid.sprite = ManagerMB.GetSprite("card/card_effect", "card_effect_4");
				rMid.sortingOrder = (_sortingOrder / 300) * 300 + 299;
				float scaleMid = (selectSize_h - 8.0f - 8.0f) / 16.0f;
				objMid.transform.localScale = new Vector3(1.0f, scaleMid, 1.0f);
				Vector3 posMid = objMid.transform.localPosition;
				posMid.y = -1.0f * (selectSize_h -170.0f) / 2.0f;
				objMid.transform.localPosition = posMid;
			}
			break;
		}
	}

	// Use this for initialization
	void Start () 
	{
		posTarget = new Vector3();
		countMove = 0;
		status = 0;
		setSpriteCard ();
		// Start draws the sprite and hides the frames right away, without waiting for the first
		// Update.
		setStatusSelected (ManagerMB.SELECT_STATUS.NORMAL);
	}

	// Update is called once per frame
	void Update () 
	{
		if(isChanged == true)
		{
			setSpriteCard();
		}

		Vector3 pos = new Vector3 ();
		Vector3 vec = new Vector3 ();

		// After the decrement, each frame covers 1/(countMove+1) of the remaining distance, which
		// gives equal steps. Example: x going from 0 to 90 with countMove 3 moves to 30, then 60,
		// then snaps to posTarget. Only x and y are stepped until the final snap.
		if(countMove > 0)
		{
			countMove --;
			if(countMove == 0)
			{
				pos = posTarget;
			}
			else
			{
				pos = this.transform.position;
				vec = posTarget;
				float x = (vec.x - pos.x);
				float y = (vec.y - pos.y);
				x = x / (countMove + 1);
				y = y / (countMove + 1);
				pos.x += x;
				pos.y += y;
			}
			this.transform.position = pos;
		}
	}
}
