/*
 * Fits a 640x960 design area into the screen at one uniform scale, centred, once at Awake.
 */
using UnityEngine;

public class CameraMB : MonoBehaviour {

	public Vector3 dispScale;
	public Vector3 dispOffset;

	void Awake(){
		float sx=Screen.width/640.0f;
		float sy=Screen.height/960.0f;
		// Uses the smaller of the two ratios so the whole area fits. On a 1080x1920 screen sx is
		// 1.6875, sy is 2.0 and sx wins. The offset is then (0, 150).
		if(sx>sy){
			dispScale=new Vector3(sy,sy,1);
			dispOffset=new Vector3((Screen.width-sy*640.0f)*0.5f,(Screen.height-sy*960.0f)*0.5f,0);
		}else{
			dispScale=new Vector3(sx,sx,1);
			dispOffset=new Vector3((Screen.width-sx*640.0f)*0.5f,(Screen.height-sx*960.0f)*0.5f,0);
		}

		gameObject.GetComponent<Camera>().orthographicSize=Screen.height/dispScale.y/2;
		transform.position=new Vector3(0,960.0f/2,-10);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
