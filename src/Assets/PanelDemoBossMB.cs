/*
 * Sets up a two-point progress track on a panel: a dark line drawn in full, and a yellow line over
 * it whose drawn fraction dispMapProgress sets from now/max next to a "now/max" label. Awake also
 * shows the world-area level and places two character sprites at fixed positions on either side.
 */
using UnityEngine;
using UnityEngine.UI;
using NCMB;

public class PanelDemoBossMB : MonoBehaviour 
{
	private WorkMB gw;
	/// <summary>
	/// line[0] is the full background track and line[1] is the progress overlay.
	/// </summary>
	private LineChainMB[] line = new LineChainMB[2];
	public GameObject[] objChara = new GameObject[2];

	void Awake()
	{
		gw = GameObject.Find("Work").GetComponent<WorkMB>();
		// Done in Awake, so both lines exist before other scripts' Start methods run.
		initWorldMap ();
		dispWorldArea ();

		objChara[0] = this.transform.FindChild ("spSoldier2").gameObject;
		objChara [0].transform.localPosition = new Vector3 (-200.0f, 110.0f, 0.0f);
		objChara [1] = this.transform.FindChild ("spBoss2").gameObject;
		objChara [1].transform.localPosition = new Vector3 (200.0f, 110.0f, 0.0f);
	}

	void Start () 
	{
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
			// Shows text such as "3/10", and the overlay then draws 0.3 of the track.
			objComp.text = string.Empty + now + "/" + max;
		}
		if(line[1] != null)
		{
			line[1].setDrawPercent((float)now / (float)max);
		}
	}

	//====== ロードマップ設定 ======
	private void initWorldMap()
	{
		Vector2[] root2 = {
			new Vector2 (-270.0f, 525.0f),
			new Vector2 (270.0f, 525.0f),
		};
		initRoadMap (root2, 0);
	}

	//====== ワールドステージ表示 ======
	private void dispWorldArea()
	{
		Text world = this.transform.FindChild ("TextWorld").gameObject.GetComponent<Text>();
		// Progress values are zero-based, so world 0 with area 2 displays "Level:1-3".
		world.text = "Level:" + (gw.progress ["world"]+1) + "-" + (gw.progress ["area"]+1);
	}
	
	//====== ロードマップ ======
	private void initRoadMap(Vector2[] root, int mode)
	{
		GameObject obj, instance;
		Vector3[] v = new Vector3[root.Length];
		// Mode 0 uses the points as straight segments; any other mode replaces them with
		// ManagerMB.getSplineStream(root, 20). This panel passes 0.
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
		// Both lines share the same points and width, and differ only in their last argument (100
		// versus 101) and their colours.
		line[0].setLineChain (v, 10.0f, 100);
		line[0].setColor (new Color(0.25f, 0.00f, 0.00f, 1.00f), new Color(0.25f, 0.00f, 0.00f, 1.0f));
		line[0].setDrawPercent(1.00f);
		
		instance = Instantiate (obj, Vector3.zero, this.transform.rotation) as GameObject;
		instance.transform.SetParent(transform);
		line[1] = instance.GetComponent<LineChainMB> ();
		line[1].setLineChain (v, 10.0f, 101);
		line[1].setColor (new Color(0.95f, 0.95f, 0.00f, 1.00f), new Color(0.95f, 0.95f, 0.00f, 1.0f));
		line[1].setDrawPercent(0.00f);
	}
}
