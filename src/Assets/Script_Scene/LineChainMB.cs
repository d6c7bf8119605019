// 線を描画するクラス
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Segment i runs from posPoint[i] to posPoint[i+1] and has its own LineRenderer.
/// </summary>
public class LineChainMB : MonoBehaviour {
	GameObject[] line; // 複数の直線
	Vector3[] posPoint; // 直線の端のポイント：線の数より１多い
	int suuLine; // 直線の数
	Color colorStart, colorEnd; // 線の色：始点と終点で指定
	float lineWidth = 1.0f; // 基本の線の太さ
	float lengthAll; // 線の長さの合計
	float[] lengthLine; // 直線の長さ（一個１個の長さ）
	/// <summary>
	/// distLine[i] is the summed length of every segment before i. With segment lengths 3 and 4, it
	/// holds 0 and 3, and lengthAll becomes 7.
	/// </summary>
	float[] distLine; // 始点からの積算した長さ
	/// <summary>
	/// Sets how far along the chain, from the first point, transDrawLine shows. Segments that start
	/// beyond this distance stay hidden.
	/// </summary>
	float drawLength; // 表示する長さ
	/// <summary>
	/// Holds the end of the last drawn piece, which is the visible tip of the chain. It is updated
	/// by each transDrawLine.
	/// </summary>
	public Vector3 posLast;

	/// <summary>
	/// Copies the points and creates one inactive child per segment from the "LineSimple" resource.
	/// It computes the lengths and starts with nothing drawn. posList needs at least one point, and
	/// at least two for any segment to exist.
	/// </summary>
	public void setLineChain(Vector3[] posList, float width, int sortingOrder) {
		// 位置データ
		posPoint = new Vector3[posList.Length];
		for(int i=0; i<posList.Length; i++) {
			posPoint[i] = new Vector3(posList[i].x, posList[i].y, posList[i].z);
		}
		// 線の太さ
		lineWidth = width;
		// 線の数
		suuLine = posList.Length-1;
		line = new GameObject[suuLine];
		lengthLine = new float[suuLine];
		distLine = new float[suuLine];
		// 線の色
		colorStart = new Color(1, 1, 1, 1); // 初期値
		colorEnd = new Color(1, 1, 1, 1); // 初期値
		// 直線の数だけ用意
		GameObject goLine = Resources.Load("LineSimple") as GameObject;
		for(int i=0; i<suuLine; i++) {
			line[i] = Instantiate(goLine, Vector3.zero, transform.rotation) as GameObject;
			line[i].transform.SetParent(transform);
			line[i].SetActive(false);
			LineRenderer lr = line[i].GetComponent<LineRenderer>();
			lr.GetComponent<Renderer>().sortingOrder = sortingOrder;
			lr.SetWidth(lineWidth, lineWidth);
			lr.SetColors(colorStart, colorEnd);
		}
		drawLength = 0f;
		posLast = new Vector3(posPoint[0].x, posPoint[0].y, posPoint[0].z);

		// ここで距離を算出しておく
		Vector3[] axis = new Vector3[suuLine];
		float[] angle = new float[suuLine];
		lengthAll = 0f;
		// Lengths are filled in here so that setDrawPercent and addDrawLength can use lengthAll
		// before the first Update runs.
		for(int i=0; i<suuLine; i++) {
			Vector3 tmp = new Vector3(posPoint[i+1].x - posPoint[i].x, posPoint[i+1].y - posPoint[i].y, posPoint[i+1].z - posPoint[i].z);
			axis[i] = tmp.normalized;
			angle[i] = Mathf.Atan2(axis[i].y, axis[i].x);
			lengthLine[i] = tmp.magnitude;
			distLine[i] = lengthAll;
			lengthAll += lengthLine[i];
		}
	}
	// カラーの設定
	public void setColor(Color c0, Color c1) {
		colorStart = c0;
		colorEnd = c1;
	}
	
	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
		transDrawLine();
	}

	/// <summary>
	/// percent is a fraction, not 0 to 100: with lengthAll 7, a value of 0.5 gives drawLength 3.5.
	/// The chain is redrawn at once so posLast matches the new length.
	/// </summary>
	public void setDrawPercent(float percent) {
		drawLength = lengthAll * percent;
		transDrawLine(); // posLast を今の長さに合わせる
	}
	// 距離で設定
	public void setDrawLength(float length) {
		// There is no clamp and no redraw here; the new length shows at the next Update.
		drawLength = length;
	}
	// 距離加算：終点までいってから加算したら終端を返す
	public bool addDrawLength(float length) {
		// Example: with lengthAll 7 and drawLength 6, adding 2 clamps to 7 and returns true.
		// Adding exactly 1 reaches 7 but returns false, because the test is strictly greater.
		drawLength += length;
		if(drawLength > lengthAll) {
			drawLength = lengthAll;
			return true; // 終了
		}
		return false; // 途中

	}

	
	// ポイントを頂点に線を引く処理
	void transDrawLine() {
		// 最初に距離を算出しておく
		Vector3[] axis = new Vector3[suuLine];
		float[] angle = new float[suuLine];
		lengthAll = 0f;
		for(int i=0; i<suuLine; i++) {
			Vector3 tmp = new Vector3(posPoint[i+1].x - posPoint[i].x, posPoint[i+1].y - posPoint[i].y, posPoint[i+1].z - posPoint[i].z);
			axis[i] = tmp.normalized;
			angle[i] = Mathf.Atan2(axis[i].y, axis[i].x);
			lengthLine[i] = tmp.magnitude;
			distLine[i] = lengthAll;
			lengthAll += lengthLine[i];
			// ラインはいったん非表示
			line[i].SetActive(false);
		}
		
		// Hides every segment, then shows each segment whose start lies within drawLength. The
		// last one shown is cut at drawLength. Colours are blended from colorStart to colorEnd by
		// distance along the whole chain.
		for(int i=0; i<suuLine; i++) {
			// 表示する始点から終点のを超えた分
			if(drawLength < distLine[i]) break;
			// 表示する
			Vector3 p0, p1;
			Color c0, c1;
			p0 = posPoint[i];
			p1 = posPoint[i+1];
			// 各直線の色を計算
			c0 = new Color(1, 1, 1, 1);
			c1 = new Color(1, 1, 1, 1);
			// The start colour uses the fraction of the chain already passed. With lengths 3 and
			// 4, the second segment starts at 3/7 of the way from colorStart to colorEnd.
			c0.r = colorStart.r + (colorEnd.r - colorStart.r) * distLine[i]/lengthAll;
			c0.g = colorStart.g + (colorEnd.g - colorStart.g) * distLine[i]/lengthAll;
			c0.b = colorStart.b + (colorEnd.b - colorStart.b) * distLine[i]/lengthAll;
			c0.a = colorStart.a + (colorEnd.a - colorStart.a) * distLine[i]/lengthAll;
			// At a joint, the start is pulled back by half the width times the absolute tangent of
			// half the turn, so thick neighbours overlap at the corner. Example: a 90 degree turn
			// with width 1 gives tan(45)=1 and a pull-back of 0.5. The angles come from x and y
			// only.
			if(i > 0) {
				float r = (angle[i] - angle[i-1])/2;
				float len = lineWidth/2 * Mathf.Abs(Mathf.Tan(r));
				p0 -= axis[i] * len;
			}
			// If the segment is fully covered, its end is pushed forward the same way toward the
			// next segment, except on the last segment. Its end colour uses the cumulative
			// distance to the segment's end.
			if(drawLength >= distLine[i] + lengthLine[i]) {
				if(i < suuLine-1) {
					float r = (angle[i+1] - angle[i])/2;
					float len = lineWidth/2 * Mathf.Abs(Mathf.Tan(r));
					p1 += axis[i] * len;
				}
				c1.r = colorStart.r + (colorEnd.r - colorStart.r) * (distLine[i] + lengthLine[i])/lengthAll;
				c1.g = colorStart.g + (colorEnd.g - colorStart.g) * (distLine[i] + lengthLine[i])/lengthAll;
				c1.b = colorStart.b + (colorEnd.b - colorStart.b) * (distLine[i] + lengthLine[i])/lengthAll;
				c1.a = colorStart.a + (colorEnd.a - colorStart.a) * (distLine[i] + lengthLine[i])/lengthAll;
			}
			else {
				// For a partly covered segment, the end is placed drawLength minus distLine[i]
				// along the direction from p0. That p0 may already have been pulled back at the
				// joint.
				p1 = p0 + axis[i] * (drawLength - distLine[i]);
				c1.r = colorStart.r + (colorEnd.r - colorStart.r) * (drawLength/lengthAll);
				c1.g = colorStart.g + (colorEnd.g - colorStart.g) * (drawLength/lengthAll);
				c1.b = colorStart.b + (colorEnd.b - colorStart.b) * (drawLength/lengthAll);
				c1.a = colorStart.a + (colorEnd.a - colorStart.a) * (drawLength/lengthAll);
			}
			// ラインを表示
			LineRenderer lr = line[i].GetComponent<LineRenderer>();
			lr.SetPosition(0, p0);
			lr.SetPosition(1, p1);
			lr.SetColors(c0, c1);
			line[i].SetActive(true);
			// After the loop, this is the end of the last segment shown, including any joint
			// extension.
			posLast = new Vector3(p1.x, p1.y, p1.z);
		}
	}
}
