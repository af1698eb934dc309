/*
 * Draws a ribbon mesh that trails behind a followed transform. TronTrailSection records one
 * sampled point with its up direction and timestamp. Each LateUpdate, NWeaponTrail snaps to
 * m_AttackNode and sub-steps between the previous and current pose, calling Itterate to prepend
 * sections; UpdateTrail then drops sections older than `time` and rebuilds the mesh. StartTrail,
 * FadeOut, SetTime and ClearTrail only set `time`, `desiredTime` and the transition speed.
 * UpdateTrail moves `time` toward `desiredTime`, and sampling and drawing stop once `time` reaches
 * zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class TronTrailSection
{
	public Vector3 point;
	public Vector3 upDir;
	public float time;
	public TronTrailSection(Vector3 p, float t)
	{
		point = p;
		time = t;
	}
	public TronTrailSection()
	{
	}
}


[RequireComponent(typeof(MeshFilter))]
public class NWeaponTrail : NcEffectBehaviour
{
	public Transform m_AttackNode = null;
	public Quaternion m_OffsetRot = Quaternion.identity;
	public float height = 2f;
	public float startHeight = 1f;
	public float time = 2f;
	public float minDistance = 0.1f;
	public float timeTransitionSpeed = 1f;
	public float desiredTime = 2f;
	public Color startColor = Color.white;
	public Color endColor = new Color(1, 1, 1, 0);
	public bool alwaysUp = false;

	/// <summary>
	/// Span in seconds that each LateUpdate's sub-steps cover; with animationIncrement 0.003 the
	/// inner loop runs about 11 times per frame, whatever the real frame time.
	/// </summary>
	protected float tm = 0.033f; // Tr Time Interval:tm
	protected Vector3 lastEulerAngles = Vector3.zero;
	protected Vector3 lastPosition = Vector3.zero;
	protected Vector3 interpEulerAngles = Vector3.zero;
	protected Vector3 interpPosition = Vector3.zero;
	public bool gatherDeltaTimeAutomatically = true;
	List<TronTrailSection> sections = new List<TronTrailSection>();
	/// <summary>
	/// True between StartTrail and FadeOut; while false, UpdateTrail zeroes `time` once fewer than
	/// two sections remain.
	/// </summary>
	private bool m_ProcTrail = false;

	protected float animationIncrement = 0.003f;

	// Use this for initialization
	void Start()
	{
		MeshFilter f = GetComponent(typeof(MeshFilter)) as MeshFilter;
		mesh = f.mesh;
	}

	public void StartTrail(float timeToTweenTo, float fadeInTime, Vector3 plastPosition, Vector3 plastEulerAngles)
	{
		lastPosition = plastPosition;
		lastEulerAngles = plastEulerAngles;
		desiredTime = timeToTweenTo;
		m_ProcTrail = true;

		// The speed is chosen so time reaches desiredTime in fadeInTime seconds, e.g. time 0,
		// desired 2 and fadeIn 0.5 give 4 per second.
		if (time != desiredTime)
			timeTransitionSpeed = Mathf.Abs(desiredTime - time) / fadeInTime;

		// A positive time is needed before LateUpdate samples or draws anything.
		if (time <= 0)
			time = 0.01f;
	}

	public void SetTime(float trailTime, float timeToTweenTo, float tweenSpeed)
	{
		time = trailTime;
		desiredTime = timeToTweenTo;
		timeTransitionSpeed = tweenSpeed;
		if (time <= 0)
			ClearTrail();
	}

	public void FadeOut(float fadeTime)
	{
		desiredTime = 0;
		m_ProcTrail = false;

		if (time > 0)
		{
			// Shrinks time to zero over fadeTime, e.g. time 2 over 0.5 s gives 4 per second; a
			// non-positive fadeTime falls back to 1 per second.
			if (fadeTime > 0)
				timeTransitionSpeed = time / fadeTime;
			else
				timeTransitionSpeed = 1.0f;
		}
	}

	public void Itterate(float itterateTime)
	{
		position = transform.position;
		now = itterateTime;

		// Squared distances avoid a square root: with minDistance 0.1 the newest section must be
		// more than 0.01 squared units away, so a weapon held still adds nothing.
		if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > minDistance * minDistance)
		{
			TronTrailSection section = new TronTrailSection();
			section.point = position;
			if (alwaysUp)
				section.upDir = Vector3.up;
			else
				section.upDir = transform.TransformDirection(Vector3.up);
			section.time = now;
			sections.Insert(0, section);
		}

	}

	public void UpdateTrail(float currentTime, float deltaTime)
	{
		mesh.Clear();

		// Sections are kept newest first, so popping from the end removes every one older than
		// currentTime minus time.
		while (sections.Count > 0 && currentTime > sections[sections.Count - 1].time + time)
			sections.RemoveAt(sections.Count - 1);

		if (sections.Count < 2)
		{
			// Once the trail is faded out and emptied, zeroing time makes LateUpdate clear the
			// trail on its next sub-step and stop drawing.
			if (!m_ProcTrail)
				time = 0;
			// mesh is empty
			return;
		}

		vertices = new Vector3[sections.Count * 2];
		colors = new Color[sections.Count * 2];
		uv = new Vector2[sections.Count * 2];
		currentSection = sections[0];
		// Points are stored in world space but the mesh lives in this transform's local space,
		// hence the conversion.
		localSpaceTransform =  transform.worldToLocalMatrix;

		for (int i = 0; i < sections.Count; i++)
		{
			currentSection = sections[i];

			float mix = 0;
			// The newest section stays at 0; others use age over trail length, e.g. time 2 and age
			// 1 give 0.5, halfway between startColor and endColor and at U 0.5.
			if (i != 0)
				mix = Mathf.Clamp01((currentTime - currentSection.time) / time);

			Vector3 currentUp = currentSection.upDir;
			vertices[i * 2 + 0] = localSpaceTransform.MultiplyPoint(currentSection.point + currentUp * startHeight);
			vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint(currentSection.point + currentUp * height);

			uv[i * 2 + 0] = new Vector2(mix, 0);
			uv[i * 2 + 1] = new Vector2(mix, 1);

			Color meshColor = Color.Lerp(startColor, endColor, mix);

			colors[i * 2] = meshColor;
			colors[i * 2 + 1] = meshColor;
		}

		// One quad of two triangles joins each pair of neighbouring sections; 3 sections give 6
		// vertices and 12 indices.
		int[] triangles = new int[((sections.Count - 1) * 2) * 3];
		for (int i = 0; i < triangles.Length / 6; i++)
		{
			triangles[i * 6 + 0] = i * 2 + 0;

			triangles[i * 6 + 1] = i * 2 + 1;

			triangles[i * 6 + 2] = i * 2 + 2;

			triangles[i * 6 + 3] = i * 2 + 2;

			triangles[i * 6 + 4] = i * 2 + 1;

			triangles[i * 6 + 5] = i * 2 + 3;
		}

		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;

		if (time > desiredTime)
		{
			time -= deltaTime * timeTransitionSpeed;
			if (time <= desiredTime)
				time = desiredTime;
		}
		else if (time < desiredTime)
		{
			time += deltaTime * timeTransitionSpeed;
			if (time >= desiredTime)
				time = desiredTime;
		}
	}

	public void ClearTrail()
	{
		desiredTime = 0;
		time = 0;
		if (mesh != null)
		{
			mesh.Clear();
			sections.Clear();
		}
	}

	public void LateUpdate()
	{
		if (m_AttackNode == null)
			return;

		transform.position = m_AttackNode.position;
		transform.rotation = m_AttackNode.rotation * m_OffsetRot;

		if (tm > 0)
		{
			interpEulerAngles = transform.eulerAngles;
			interpPosition = transform.position;

			// Sub-steps lerp from last frame's pose and move the transform itself, because
			// Itterate reads its position and up direction, so fast swings still leave densely
			// spaced sections.
			while (tempT < tm)
			{
				tempT += animationIncrement;

				mm = tempT / tm;

				transform.eulerAngles = new Vector3(
					Mathf.LerpAngle(lastEulerAngles.x, interpEulerAngles.x, mm),
					Mathf.LerpAngle(lastEulerAngles.y, interpEulerAngles.y, mm),
					Mathf.LerpAngle(lastEulerAngles.z, interpEulerAngles.z, mm)
				);
				transform.position = Vector3.Lerp(lastPosition, interpPosition, mm);

				if (time > 0)
					Itterate(GetEngineTime() - tm + tempT);
				else
					ClearTrail();
			}

			tempT -= tm;

			transform.position = interpPosition;
			transform.eulerAngles = interpEulerAngles;
			lastPosition = interpPosition;
			lastEulerAngles = interpEulerAngles;

			if (time > 0)
			{
				UpdateTrail(GetEngineTime(), GetEngineDeltaTime());
			}
		}
	}

	protected float mm;
	private Vector3 position;
	private float now;
	private TronTrailSection currentSection;
	private Matrix4x4 localSpaceTransform;
	private Mesh mesh;
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uv;
	private float tempT;
}
