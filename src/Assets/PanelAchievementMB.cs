/*
 * Animates a panel one step per unpaused frame and then destroys it. setSimpleDisappear waits a
 * given number of frames. setSimpleZoomUp grows the panel from half to full scale over 45 frames
 * and then holds it for 150 frames.
 */
using UnityEngine;
using NCMB;

public class PanelAchievementMB : MonoBehaviour 
{
	private WorkMB gw;
	/// <summary>
	/// If no setter is called, mode and timeRest both stay 0, so the first unpaused Update destroys
	/// the panel.
	/// </summary>
	private int mode;
	private int frameTime;
	private int timeRest;
	private int status;
	
	void Start () 
	{
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
	}

	void Update () 
	{
		if(gw.isPauseGame == true)
		{
			return;
		}
		switch(mode)
		{
		case 0:	//====== 現れて消えるだけの簡易モード ====== 
			transSimpleDisappear();
			break;
		case 1: //====== 拡大して戻るだけの簡易モード ====== 
			transSimpleZoomUp();
			break;
		}
	}

	//====== 現れて消えるモードの設定 ======
	public void setSimpleDisappear(int time)
	{
		mode = 0;
		timeRest = time;
		status = 0;
	}

	//====== 現れて消えるモードの実行 ======
	private void transSimpleDisappear()
	{
		timeRest --;
		if(timeRest > 0)
		{
			return;
		}
		Object.Destroy(this.gameObject);
	}

	//====== 拡大して戻るモードの設置 ======
	public void setSimpleZoomUp()
	{
		mode = 1;
		this.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		frameTime = 45;
		timeRest = frameTime;
		status = 0;
	}
	
	//====== 拡大して戻るモードの実行 ======
	private void transSimpleZoomUp()
	{
		switch(status)
		{
		case 0:
			timeRest --;
			if(timeRest <= 0)
			{
				this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// Hold time before destruction once the zoom has finished.
				timeRest = 150;
				status = 1;
			}
			else
			{
				// Progress is (45 - timeRest)/45; for example, timeRest 30 gives 15/45 ≈ 0.33,
				// which is eased into a scale. The finishing branch then sets the scale to exactly
				// 1.
				float scale = ManagerMB.easeInOutCubic((float)(frameTime - timeRest) / (float)frameTime, 0.5f, 0.5f, 1.0f);
				this.transform.localScale = new Vector3(scale, scale, 1.0f);
			}
			break;
		case 1:
			timeRest --;
			if(timeRest > 0)
			{
				break;
			}
			Object.Destroy(this.gameObject);
			break;
		}
	}
}
