/*
 * Drives a UI button that either reports its kind to the shared WorkMB as soon as it is clicked,
 * or opens a popup list of ButtonPopupOneMB entries built from a list of ButtonInfo items.
 * setButtonNormal or setButtonPopupMenu must run before any click, because they choose the mode
 * and store the data that the click path reads. A click first closes any popup held by sibling
 * ButtonPopupMB buttons, then opens or closes this button's own popup. While a popup is open,
 * Update closes it when a touch lands outside every interactable button under the same parent and
 * outside their popup entries. WorkMB.isMenuOpen mirrors whether a popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NCMB;

public class ButtonPopupMB : MonoBehaviour 
{
	private WorkMB gw;
	private ManagerMB gman;
	/// <summary>
	/// Mode 0 is a plain button that reports kind when clicked; mode 1 opens a popup menu.
	/// </summary>
	private int mode;
	private int index;
	/// <summary>
	/// True while this button's popup is open; onClickButton sets it and closePopupMenu clears it.
	/// </summary>
	private bool status;
	/// <summary>
	/// Written to WorkMB.retValueButton on a plain click; popup buttons hold -1 and leave reporting
	/// to their entries.
	/// </summary>
	private int kind;
	private Color colorButton;
	/// <summary>
	/// Popup entries created by setButtonChildren, or null when no popup is shown.
	/// </summary>
	private GameObject[] children;
	private ManagerMB.ButtonInfo info;
	private List<ManagerMB.ButtonInfo> listInfo;
	
	void Start () 
	{
		gman = GameObject.Find("Manager").GetComponent<ManagerMB>();
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//====== OpenMenuがクリック状態のとき ======
		if(gman.isTouch == ManagerMB.IS_TOUCH_DOWN && mode == 1 && status == true)
		{
			// The touch counts as being on a button if it falls inside any interactable button
			// under the same parent, this one included, or inside any active, interactable popup
			// entry of those buttons. Taps inside an open menu therefore do not close it here.
			bool isTouchButton = false;
			Vector2 posTouch = new Vector2(gman.touchNowX, gman.touchNowY);
			//====== ボタンがクリックされているか判定 ======
			Transform objParent = this.transform.parent;
			foreach(Transform obj in objParent)
			{
				ButtonPopupMB objBtn;
				Button objComp;
				objBtn = obj.gameObject.GetComponent<ButtonPopupMB>();
				if(objBtn != null)
				{
					objComp = obj.gameObject.GetComponent<Button>();
					if(objComp != null && objComp.interactable == true && 
					   isInnerButton(posTouch, objBtn.transform.position, objBtn.transform.GetComponent<RectTransform>().sizeDelta) == true)
					{
						isTouchButton = true;
					}
					// The children field is private, but it can be read here because objBtn is the
					// same class.
					if(objBtn.children != null)
					{
						for(int ii=0; ii<objBtn.children.Length; ii++)
						{
							if(objBtn.children[ii].activeSelf == false)
							{
								continue;
							}
							objComp = objBtn.children[ii].GetComponent<Button>();
							if(objComp != null && objComp.interactable == true && 
							   isInnerButton(posTouch, objBtn.children[ii].transform.position, objBtn.children[ii].transform.GetComponent<RectTransform>().sizeDelta) == true)
							{
								isTouchButton = true;
							}
						}
					}
				}
			}
			//====== ボタン外のクリックならメニューを閉じる ======
			if(isTouchButton == false)
			{
				closePopupMenu();
			}
		}
	}

	/// <summary>
	/// Tests a point against an axis-aligned rectangle centred on posCenter; the left and bottom
	/// edges count as inside, the right and top edges do not. Example: centre (100,50) and size
	/// (40,20) accept x in [80,120) and y in [40,60). sizeDelta is compared directly with the touch
	/// coordinates.
	/// </summary>
	private bool isInnerButton(Vector2 posTouch, Vector3 posCenter, Vector2 size)
	{
		if(posTouch.x >= posCenter.x - size.x / 2.0f && posTouch.x < posCenter.x + size.x / 2.0f && 
		   posTouch.y >= posCenter.y - size.y / 2.0f && posTouch.y < posCenter.y + size.y / 2.0f)
		{
			return true;
		}
		return false;
	}

	//====== カラー設定 ======
	public void setColor(Color col0)
	{
		colorButton = col0;
		// The tint is applied only to sprite-less buttons, but the colour is still kept so
		// setButtonChildren can pass it to the popup entries.
		if(info.sprite_name == null)
		{
			this.gameObject.GetComponent<Image>().color = col0;
		}
	}

	//====== ボタン通常設定 ======
	public void setButtonNormal(int index, ManagerMB.ButtonInfo info)
	{
		this.info = info;
		listInfo = null;
		mode = 0;
		this.index = index;
		kind = info.kind;
		if(this.info.text != null)
		{
			Text objText = this.transform.Find("Text").gameObject.GetComponent<Text>();
			objText.text = this.info.text;
		}
		if(this.info.sprite_name != null)
		{
			Sprite sp = ManagerMB.GetSprite("Button/" + this.info.sprite_name, this.info.sprite_name);
			this.gameObject.GetComponent<Image>().sprite = sp;
			// Resizes the button to the sprite's pixel rect, so hit tests and popup layout use the
			// sprite's size.
			this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
		}
		children = null;
	}

	//====== ボタンポプアップ設定 ======
	public void setButtonPopupMenu(int index, ManagerMB.ButtonInfo info, List<ManagerMB.ButtonInfo> listInfo)
	{
		this.info = info;
		this.listInfo = listInfo;
		mode = 1;
		this.index = index;
		// Set to -1 because a click in popup mode never reports kind.
		kind = -1;
		if(this.info.text != null)
		{
			Text objText = this.transform.Find("Text").gameObject.GetComponent<Text>();
			objText.text = this.info.text;
		}
		if(this.info.sprite_name != null)
		{
			Sprite sp = ManagerMB.GetSprite("Button/" + this.info.sprite_name, this.info.sprite_name);
			this.gameObject.GetComponent<Image>().sprite = sp;
			this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
		}
	}

	//====== ポップアップメニュー設定 ======
	private void setButtonChildren()
	{
		// Stacks one entry per listInfo item upward, left-aligned with this button, with an 8-unit
		// gap below each entry. The start y is half the button height when info.kind differs from
		// the first item's kind; otherwise it is a quarter height below the centre. Example:
		// button 200x80, entries 160x60, kinds differ: y starts at 40; entry 0 gets x = 80-100 =
		// -20 and y = 40+30+8 = 78; entry 1 gets y = 108+30+8 = 146. listInfo must have at least
		// one item.
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		if(info.kind != listInfo[0].kind)
		{
			pos.y = this.transform.GetComponent<RectTransform>().sizeDelta.y / 2.0f;
		}
		else
		{
			pos.y = -1.0f * this.transform.GetComponent<RectTransform>().sizeDelta.y / 4.0f;
		}
		GameObject buttonSelect = Resources.Load("Button/ButtonPopupOne") as GameObject;
		children = new GameObject[listInfo.Count];
		for(int ii=0; ii<listInfo.Count; ii++)
		{
			children[ii] = Instantiate(buttonSelect, Vector3.zero, this.transform.rotation) as GameObject;
			children[ii].transform.SetParent(transform);
			children[ii].SetActive(true);
			ButtonPopupOneMB objBtn = children[ii].GetComponent<ButtonPopupOneMB>();
			objBtn.setButtonNormal(ii, listInfo[ii]);
			objBtn.setColor(colorButton);
			pos.x = objBtn.transform.GetComponent<RectTransform>().sizeDelta.x / 2.0f - this.transform.GetComponent<RectTransform>().sizeDelta.x / 2.0f;
			pos.y += objBtn.transform.GetComponent<RectTransform>().sizeDelta.y / 2.0f + 8.0f;
			children[ii].transform.localPosition = pos;
			pos.y += objBtn.transform.GetComponent<RectTransform>().sizeDelta.y / 2.0f;
		}
	}

	//====== ポップアップメニュー閉じる ======
	public void closePopupMenu()
	{
		// Also clears WorkMB.isMenuOpen when this button had no popup open, which happens when
		// onClickButton closes every sibling.
		status = false;
		gw.isMenuOpen = false;
		if(children != null)
		{
			for(int ii=0; ii<children.Length; ii++)
			{
				Destroy(children[ii].gameObject);
			}
			children = null;
		}
	}

	//====== クリック時のコールバック ======
	public void onClickButton()
	{
		//====== * 親の兄弟ボタンを押してメニューが出ていたら閉めておく ======
		Transform objParent = this.transform.parent;
		// Closing the siblings first keeps at most one popup open among buttons that share this
		// parent.
		foreach(Transform obj in objParent)
		{
			ButtonPopupMB objBtn = obj.gameObject.GetComponent<ButtonPopupMB>();
			if(objBtn != null && objBtn != this)
			{
				objBtn.closePopupMenu();
			}
		}
		if(mode == 0)
		{
			//====== * ボタン通常モードならボタン値設定して返る ======
			gw.retValueButton = kind;
			return;
		}
		//====== * ポップアップ状態検査 ======
		if(status == false)
		{
			status = true;
			gw.isMenuOpen = true;
			//====== *表示順序を一番手前にする ======
			Transform tf = this.transform.parent;
			// Detaching and re-attaching to the same parent moves this button to the last sibling
			// index, so it and its popup draw above the siblings.
			this.transform.SetParent(null);
			this.transform.SetParent(tf);
			//====== ポップアップメニュー表示 ======
			setButtonChildren();
		}
		else
		{
			//====== ポップアップ状態ならポップアップメニューを閉じる ======
			closePopupMenu();
		}
	}
}
