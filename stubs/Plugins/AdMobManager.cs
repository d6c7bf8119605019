// Stand-in for the AdMob banner plug-in: ads are not rebuilt, it only keeps whether the banner shows.
using UnityEngine;

public class AdMobManager : MonoBehaviour {
	// バナー表示中か
	public bool isShow;

	public void show() {
		isShow = true;
	}

	public void hide() {
		isShow = false;
	}
}
