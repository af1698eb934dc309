/*
 * Draws a three-point line from a start position that grows toward an end position at m_LineSpeed
 * units per second, then spawns an end-point effect chosen by NEndPointType. InitTargetConnect
 * must be called first: it stores the positions, scale and type, tints the line, and either
 * arrives at once or starts UpdateLineCo. The coroutine moves m_CurPos forward each frame and
 * rebuilds the mesh until it reaches m_EndPos, then Arrived calls SpawnEnd. UpdatePoint moves both
 * ends later, UpdateEnd swaps the effect and color when the type changes, and OnDestroy removes
 * the end-point holder.
 */
using UnityEngine;
using System.Collections;
using TheKnightsOfUnity.LineRendererPro;

public class NTargetConnect : MonoBehaviour
{
	public GameObject m_MoveEndPoint;
	public GameObject m_EnemyEndPoint;
	public GameObject m_TeamEndPoint;
	public GameObject m_SkillEndPoint;
	public LineRendererPro m_Line;
	public Renderer m_LineRenderer;

	public Color m_MoveLineColor;
	public Color m_EnemyLineColor;
	public Color m_TeamLineColor;
	public Color m_SkillLineColor;

	public float m_LineSpeed = 5f;
	public float m_Width = 0.2f;
	private Vector3 m_StartPos;
	private Vector3 m_EndPos;
	/// <summary>
	/// X and Z scale given to the spawned end-point effect; Y always stays 1.
	/// </summary>
	private float m_EndScale;
	
	/// <summary>
	/// Current tip of the growing line, on the way from m_StartPos to m_EndPos.
	/// </summary>
	private Vector3 m_CurPos;
	
	private bool m_Arrived = false;
	
	private GameObject m_EndPointdEff;
	/// <summary>
	/// Empty holder placed at m_EndPos that parents m_EndPointdEff; OnDestroy destroys it together
	/// with its children.
	/// </summary>
	private GameObject m_EndPointdObj;
	
	private NEndPointType m_EndPointType;

	/// <summary>
	/// Picks the end-point prefab and line color; buff pairs with the Team fields.
	/// </summary>
	public enum NEndPointType
	{
		Move = 0,
		Enemy,
		buff,
		Skill,
	}

	protected Vector3 m_Offset;

	public Vector3 EndPos
	{
		get { return m_EndPos; }
	}

	public GameObject EndPointdObj {
		get {
			return m_EndPointdObj;
		}
	}

	void Start()
	{
		m_Offset = new Vector3 (0.0f, 0.1f, 0.0f);

		// NTargetConnect는 MonoBehaviour로 NBaseZeroTime이 아니다.
		// 별도의 NZeroTimeUpdater를 하나 붙여주어서 Time.timeScale에 따라 움직이지 않도록 한다.
		NZeroTimeUpdater _zeroTimeUpdater = GetComponent<NZeroTimeUpdater>();
		// The updater is optional; without one, nothing is started.
		if(_zeroTimeUpdater != null)
		{
			_zeroTimeUpdater.m_ForceActive = true;
			_zeroTimeUpdater.StartZeroTimeUpdater();
		}
	}
	
	void OnDestroy()
	{
		if(m_EndPointdObj != null)
		{
			Destroy(m_EndPointdObj);
			m_EndPointdObj = null;
		}
	}
	
	void Update()
	{

	}
	
	public void Arrived()
	{
		m_Arrived = true;
		
		SpawnEnd();
	}
	
	void SpawnEnd()
	{
		// The holder is created once and reused, so later type changes keep the same holder and
		// position.
		if(m_EndPointdObj == null)
		{
			m_EndPointdObj = new GameObject();
			m_EndPointdObj.transform.position = m_EndPos;
			
		}
		
		if(m_EndPointdObj != null)
		{
			// Clears any earlier effect under the holder before the new one is added.
			if(m_EndPointdObj.transform.childCount > 0)
			{
				NUtil.DestroyChildren(m_EndPointdObj.transform);
			}
		}

		Color lineeffColor = Color.white;
		// Move is the fallback when no branch below matches.
		GameObject endpeffobj = m_MoveEndPoint;
		
		if(m_EndPointType == NEndPointType.Move)
		{
			endpeffobj = m_MoveEndPoint;
			lineeffColor = m_MoveLineColor;
		}
		else if(m_EndPointType == NEndPointType.Enemy)
		{
			endpeffobj = m_EnemyEndPoint;
			lineeffColor = m_EnemyLineColor;
		}
		else if(m_EndPointType == NEndPointType.buff)
		{
			endpeffobj = m_TeamEndPoint;
			lineeffColor = m_TeamLineColor;
		}
		else if(m_EndPointType == NEndPointType.Skill)
		{
			endpeffobj = m_SkillEndPoint;
			lineeffColor = m_SkillLineColor;
		}
		
		// A null prefab for the chosen type spawns nothing, but the line is still recolored below.
		if(endpeffobj != null)
		{
			if(m_EndPointdEff != null)
			{
				Destroy(m_EndPointdEff);
				
				m_EndPointdEff = null;
			}
			
			m_EndPointdEff = GameObject.Instantiate(endpeffobj);
			m_EndPointdEff.transform.parent = m_EndPointdObj.transform;
			// Only X and Z take m_EndScale, e.g. 2 gives a scale of (2, 1, 2).
			m_EndPointdEff.transform.localScale = new Vector3(m_EndScale,1,m_EndScale);
			m_EndPointdEff.transform.localPosition = Vector3.zero;
			
			// NMonoBehaviourTime 로 업데이트 해준다.
			// 별도의 NZeroTimeUpdater를 하나 붙여주어서 Time.timeScale에 따라 움직이지 않도록 한다.
			NZeroTimeUpdater _zeroTimeUpdater = m_EndPointdEff.AddComponent<NZeroTimeUpdater>();
			if(_zeroTimeUpdater != null)
			{
				_zeroTimeUpdater.m_ForceActive = true;
				_zeroTimeUpdater.StartZeroTimeUpdater();
			}
		}
		UpdateLineColor();
	}

	void UpdateLineColor()
	{
		Color lineeffColor = Color.white;
		
		if(m_EndPointType == NEndPointType.Move)
		{
			lineeffColor = m_MoveLineColor;
		}
		else if(m_EndPointType == NEndPointType.Enemy)
		{
			lineeffColor = m_EnemyLineColor;
		}
		else if(m_EndPointType == NEndPointType.buff)
		{
			lineeffColor = m_TeamLineColor;
		}
		else if(m_EndPointType == NEndPointType.Skill)
		{
			lineeffColor = m_SkillLineColor;
		}
		// Unity's bool check skips a missing or destroyed renderer; reading .material gives this
		// renderer its own material instance, so only this line is tinted.
		if(m_LineRenderer && m_LineRenderer.material != null)
		{
			m_LineRenderer.material.SetColor("_TintColor", lineeffColor);
		}
	}
	
	public void InitTargetConnect(Vector3 stPos, Vector3 edPos, float endScale, NEndPointType endPointType)
	{
		m_StartPos = stPos;
		m_EndPos = edPos;

		// The tip starts 0.05 units from the start toward the end, e.g. start (0,0,0) and end
		// (10,0,0) give (0.05,0,0); a zero direction leaves it on the start.
		Vector3 dirVec = m_EndPos - m_StartPos;
		if(NUtil.IsVecZero(dirVec))
		{
			m_CurPos = stPos;
		}
		else
		{
			dirVec.Normalize();
			m_CurPos = stPos + dirVec * 0.05f;
		}

		m_EndScale = endScale;
		m_EndPointType = endPointType;
		
		UpdateLineColor();
		
		// Exact equality, unlike the IsVecZero check above: equal points arrive at once, with no
		// coroutine and no mesh update.
		if(m_StartPos == m_EndPos)
		{
			Arrived();
		}
		else
		{
			StartCoroutine(UpdateLineCo());
		}
	}
	
	IEnumerator UpdateLineCo()
	{
		// Runs until Arrived sets m_Arrived.
		while(m_Arrived == false)
		{
			Vector3 dirVec = m_EndPos - m_CurPos;
			float len = dirVec.magnitude;
			// The step is m_LineSpeed times RealTime.deltaTime, e.g. 5 * 0.02 = 0.1 units in that
			// frame.
			float dt = RealTime.deltaTime;
			float tickSpeed = m_LineSpeed * dt;
			
			// A step that would reach or pass the end snaps the tip to the end, so the line never
			// overshoots.
			if(tickSpeed >= len)
			{
				m_CurPos = m_EndPos;
				
				UpdateLineMesh();
				
				Arrived();
			}
			else
			{
				// len is greater than tickSpeed here; the check guards the division that
				// normalizes the direction by hand.
				if(len > 0)
				{
					dirVec /= len;
				}

				m_CurPos = m_CurPos + dirVec * tickSpeed;
				
				UpdateLineMesh();
			}


			// Advances once per frame, after rendering.
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
	}
	
	void UpdateLineMesh()
	{
		// Only a line with exactly three points is updated; any other count leaves the mesh as it
		// is.
		if( m_Line != null && m_Line.linePoints.Count == 3)
		{
			LineRendererPro.LinePoint lPoint1, lPoint2, lPoint3;
			// Each point is read, changed and stored back at its index before UpdateMesh rebuilds
			// the mesh.
			lPoint1 = m_Line.linePoints[0];
			lPoint2 = m_Line.linePoints[1];
			lPoint3 = m_Line.linePoints[2];
			
			lPoint1.position = this.m_StartPos + m_Offset;
			m_Line.linePoints[0] = lPoint1;
			// The middle point sits halfway along, e.g. start (0,0,0) and tip (4,0,2) give
			// (2,0.1,1) once the offset is added.
			lPoint2.position = (m_StartPos + m_CurPos) / 2.0f + m_Offset;
			m_Line.linePoints[1] = lPoint2;
			lPoint3.position = m_CurPos + m_Offset;
			m_Line.linePoints[2] = lPoint3;
			
			m_Line.UpdateMesh();
		}
	}
	
	public void UpdatePoint(Vector3 newStartPoint, Vector3 newEndPoint)
	{
		m_StartPos = newStartPoint;
		// The tip jumps to the new end, so the line is drawn at full length at once; a running
		// coroutine then finds zero distance and arrives on its next pass when the speed is not
		// negative.
		m_CurPos = m_EndPos = newEndPoint;
		
		if(m_EndPointdObj != null)
		{
			m_EndPointdObj.transform.position = newEndPoint;
		}
		
		UpdateLineMesh();
	}
	
	public void UpdateEnd(NEndPointType endPointType)
	{
		// The same type does nothing; a change calls SpawnEnd even before arrival, which creates
		// the end point early.
		if(m_EndPointType != endPointType)
		{
			m_EndPointType = endPointType;	
			SpawnEnd();
		}
	}
}
