// Stands in for NGUI's SpringPosition: eases a transform toward a local position in Update (real time).
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void Update()
	{
		Transform t = transform;
		Vector3 p = Vector3.Lerp(t.localPosition, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
		if ((p - target).sqrMagnitude < 0.0001f) { p = target; enabled = false; }
		t.localPosition = p;
	}
}
