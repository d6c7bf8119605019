/*
 * One entry of a popup menu. setButtonNormal loads its kind, text and sprite, and setColor tints
 * it. A click writes kind to WorkMB.retValueButton, then asks the parent ButtonPopupMB to close
 * its popup, which destroys this entry along with its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class ButtonPopupOneMB : MonoBehaviour {
	private WorkMB gw;
	private int index;
	private int kind;
	private Color colorButton;
	
	void Start () {
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onClickButton()
	{
		// The result is stored before the close, and the close removes this entry.
		gw.retValueButton = kind;
		Transform obj = this.transform.parent;
		ButtonPopupMB objBtn = obj.gameObject.GetComponent<ButtonPopupMB>();
		if(objBtn != null)
		{
			objBtn.closePopupMenu();
		}
	}

	public void setButtonNormal(int index, ManagerMB.ButtonInfo info)
	{
		this.index = index;
		kind = info.kind;
		if(info.text != null)
		{
			Text objText = this.transform.Find("Text").gameObject.GetComponent<Text>();
			objText.text = info.text;
		}
		if(info.sprite_name != null)
		{
			Sprite sp = ManagerMB.GetSprite("Button/" + info.sprite_name, info.sprite_name);
			this.gameObject.GetComponent<Image>().sprite = sp;
			// Sizes the entry to the sprite's pixel rect; the parent's layout reads this size when
			// it stacks the entries.
			this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.rect.width, sp.rect.height);
		}
	}

	public void setColor(Color col0)
	{
		colorButton = col0;
		this.gameObject.GetComponent<Image>().color = col0;
	}
}
