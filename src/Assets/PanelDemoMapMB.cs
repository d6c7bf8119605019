/*
 * Builds a stage-route panel. Start picks one of three point sets by the current area and draws it
 * as a dark full track with a yellow progress overlay, plus circle markers at the start and the
 * goal. It also shows the world-area level. dispMapProgress then sets the overlay's drawn fraction
 * from now/max, moves the soldier sprite to the overlay's last drawn point and shows it.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class PanelDemoMapMB : MonoBehaviour 
{
	private WorkMB gw;
	private GameObject objChara;
	/// <summary>
	/// line[0] is the full track and line[1] is the progress overlay; both stay null when the area
	/// has no route.
	/// </summary>
	private LineChainMB[] line = new LineChainMB[2];

	// Use this for initialization
	void Start () 
	{
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		initWorldMap ();
		dispWorldArea ();

		objChara = this.transform.FindChild ("spSoldier").gameObject;
		SpriteRenderer spr = objChara.GetComponent<SpriteRenderer> ();
		// The soldier gets sorting order 1001, above the route markers at 102, and stays hidden
		// until the first progress update.
		spr.renderer.sortingOrder = 1001;
		objChara.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void dispMapProgress(int now, int max)
	{
		Text objComp = this.transform.FindChild ("TextExp").gameObject.GetComponent<Text>();
		if(objComp != null)
		{
			objComp.text = string.Empty + now + "/" + max;
		}
		// When the current area has no route, only the text updates and the soldier stays hidden.
		if(line[1] != null)
		{
			line[1].setDrawPercent((float)now / (float)max);
			// posLast is read after setDrawPercent, so the soldier sits where the yellow line
			// ends.
			objChara.transform.position = line[1].posLast;
			objChara.SetActive(true);
		}
	}

	//====== ロードマップ設定 ======
	private void initWorldMap()
	{
		//====== * 中ボスステージマップ ======
		Vector2[] root1 = {
			new Vector3 (-250.0f, 500.0f, 0.0f),
			new Vector3 (-125.0f, 500.0f, 0.0f),
			new Vector3 (-125.0f, 540.0f, 0.0f),
			new Vector3 (0.0f, 540.0f, 0.0f),
			new Vector3 (0.0f, 580.0f, 0.0f),
			new Vector3 (125.0f, 580.0f, 0.0f),
			new Vector3 (125.0f, 620.0f, 0.0f),
			new Vector3 (250.0f, 620.0f, 0.0f)
		};
		//====== * 雑魚ステージマップ ======
		Vector2[] root2 = {
			new Vector2 (-250.0f, 520.0f),
			new Vector2 (-100.0f, 520.0f),
			new Vector2 (-50.0f, 600.0f),
			new Vector2 (50.0f, 620.0f),
			new Vector2 (100.0f, 580.0f),
			new Vector2 (250.0f, 600.0f),
		};
		//====== * ボスステージマップ ======
		Vector2[] root3 = {
			new Vector2 (-250.0f, 550.0f),
			new Vector2 (250.0f, 550.0f),
		};
		//====== * ワールド＋エリア別にどのマップをロードするか設定 ======
		switch(gw.progress["area"])
		{
		// Area 0 uses the straight two-point route, area 1 the spline-smoothed route and area 2
		// the stepped route; any other area draws no route. The stepped route's points are written
		// as Vector3 and stored as Vector2, which drops z.
		case 0:
			initRoadMap(root3, 0);
			break;
		case 1:
			initRoadMap(root2, 1);
			break;
		case 2:
			initRoadMap(root1, 0);
			break;
		}
	}

	//====== ワールドステージ表示 ======
	private void dispWorldArea()
	{
		Text world = this.transform.FindChild ("TextWorld").gameObject.GetComponent<Text>();
		// Progress values are zero-based, so 1 is added for display.
		world.text = "Level:" + (gw.progress ["world"]+1) + "-" + (gw.progress ["area"]+1);
	}
	
	//====== ロードマップ ======
	private void initRoadMap(Vector2[] root, int mode)
	{
		GameObject obj, instance;
		Vector3[] v = new Vector3[root.Length];
		// Mode 0 keeps the points as straight segments; otherwise they go through
		// ManagerMB.getSplineStream with 20, which is what area 1 uses.
		if(mode == 0)
		{
			for(int ii=0; ii<root.Length; ii++)
			{
				v[ii] = new Vector3(root[ii].x, root[ii].y, 0.0f);
			}
		}
		else
		{
			v = ManagerMB.getSplineStream(root, 20);
		}
		obj = Resources.Load ("LineChain") as GameObject;
		instance = Instantiate (obj, Vector3.zero, this.transform.rotation) as GameObject;
		instance.transform.SetParent(transform);
		line[0] = instance.GetComponent<LineChainMB> ();
		line[0].setLineChain (v, 10.0f, 100);
		line[0].setColor (new Color(0.40f, 0.00f, 0.00f, 1.00f), new Color(0.40f, 0.00f, 0.00f, 1.0f));
		line[0].setDrawPercent(1.00f);
		
		instance = Instantiate (obj, Vector3.zero, this.transform.rotation) as GameObject;
		instance.transform.SetParent(transform);
		line[1] = instance.GetComponent<LineChainMB> ();
		line[1].setLineChain (v, 10.0f, 101);
		line[1].setColor (new Color(0.95f, 0.95f, 0.00f, 1.00f), new Color(0.95f, 0.95f, 0.00f, 1.0f));
		line[1].setDrawPercent(0.00f);
		
		//====== 始点スタート表示
		obj = Resources.Load ("spCircle") as GameObject;
		// The start and goal markers come from the same spCircle prefab and use the same tint and
		// order. They sit on the first and last point of v, which are the spline's first and last
		// outputs when mode is not 0.
		instance = Instantiate (obj, v[0], this.transform.rotation) as GameObject;
		instance.transform.SetParent(transform);
		SpriteRenderer spr = instance.GetComponent<SpriteRenderer> ();
		spr.renderer.sortingOrder = 102;
		spr.color = new Color(1.0f, 1.0f, 0.875f, 1.0f);

		//====== ゴールマーク ======
		instance = Instantiate (obj, v[v.Length-1], this.transform.rotation) as GameObject;
		instance.transform.SetParent(transform);
		spr = instance.GetComponent<SpriteRenderer> ();
		spr.renderer.sortingOrder = 102;
		spr.color = new Color(1.0f, 1.0f, 0.875f, 1.0f);
	}
}
