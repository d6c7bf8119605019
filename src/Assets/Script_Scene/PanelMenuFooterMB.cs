/*
 * Builds a footer bar of popup buttons. Callers add entries with addButtons and set colours with
 * setColor before Start. Start then creates one ButtonPopup per entry, 120 units apart from x
 * -240. setActiveMenu toggles whether the direct child buttons can be pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelMenuFooterMB : MonoBehaviour
{
	// ボタンのデータ
	List<ManagerMB.ButtonInfo> button;
	List<List<ManagerMB.ButtonInfo>> list;
	// 色
	Color colorMenuBase;
	Color colorMenuButton;
	// メニューを有効にするかどうか
	bool flgActive = true;
		
	void Awake()
	{
		button = new List<ManagerMB.ButtonInfo>();
		list = new List<List<ManagerMB.ButtonInfo>>();
	}
	
	/// <summary>
	/// Entries added after Start are never turned into buttons.
	/// </summary>
	public void addButtons(ManagerMB.ButtonInfo bdata) {
		button.Add(bdata);
		list.Add(bdata.children);
	}
	
	public void setColor(Color col0, Color col1) {
		colorMenuBase = col0;
		colorMenuButton = col1;
		// col0 is applied to the bar at once; col1 is used only when Start creates the buttons.
		gameObject.GetComponent<Image>().color = col0;
	}
	
	// Use this for initialization
	void Start()
	{
		GameObject go;
		GameObject goButtonPopup;
		goButtonPopup = Resources.Load("Button/ButtonPopup") as GameObject;
		Vector3 pos = new Vector3(-240, 0, 0);
		int cnt = 0;
		foreach(ManagerMB.ButtonInfo bdata in button) {
			go = Instantiate(goButtonPopup, Vector3.zero, transform.rotation) as GameObject;
			go.transform.SetParent(transform);
			ButtonPopupMB bcon = go.GetComponent<ButtonPopupMB>();
			if(bdata.children != null) {
				bcon.setButtonPopupMenu(cnt, bdata, bdata.children);
			} else {
				bcon.setButtonNormal(cnt, bdata);
			}
			bcon.setColor(colorMenuButton);
			go.transform.localPosition = pos;
			// Five entries land at x -240, -120, 0, 120 and 240.
			pos.x += 120;
			cnt++;
		}

		flgActive = true;
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// 押せるかどうかのFlgを返す
	public bool isActiveMenu() {
		return flgActive;
	}
	// 押せるかどうかを設定する
	public void setActiveMenu(bool flag) {
		// Acts only on a real change, and only on direct children that have a Button component.
		if(flgActive != flag) {
			// メニューバー内のボタンをすべて切り替える
			foreach(Transform child in transform) {
				Button b = child.GetComponent<Button>();
				if(b != null) {
					b.interactable = flag;
				}
			}
			flgActive = flag;
		}
		return;
	}

}
