/*
 * Draws a six-axis stat chart for a card. Each stat total (max plus bonus) is divided by a
 * per-grade cap and clamped to 0..1. That ratio scales the local position of the stat's max
 * marker, giving the point where the graph mesh vertex and the user marker are placed. Setting
 * Ability redraws at once, or, while the object is inactive, defers the redraw to OnEnable through
 * m_PendingUpdate. Each redraw also restarts the graph's TweenScale from zero, fills the six
 * labels and writes the changed vertices back into the mesh.
 */
using UnityEngine;

public class NAbilityGraph : MonoBehaviour
{
	/// <summary>
	/// Per-grade caps, indexed by card grade minus one. Every array must cover the grade, or the
	/// labels and markers keep their old values. Critical caps are in percent, not fractions.
	/// </summary>
	public float[] valueMaxAbilityAD;
	public float[] valueMaxAbilityAP;
	public float[] valueMaxAbilityLife;
	public float[] valueMaxAbilityCritical;
	public float[] valueMaxAbilityMagicRegist;
	public float[] valueMaxAbilityAttackRegist;
	public UILabel labelAbilityAD;
	public UILabel labelAbilityAP;
	public UILabel labelAbilityLife;
	public UILabel labelAbilityCritical;
	public UILabel labelAbilityMagicRegist;
	public UILabel labelAbilityAttackRegist;
	/// <summary>
	/// The local position of each max marker is the full-scale end of its axis; the origin is local
	/// zero.
	/// </summary>
	public GameObject maxAttackDamage;
	public GameObject maxMagicDamage;
	public GameObject maxLife;
	public GameObject maxCritical;
	public GameObject maxMagicRegist;
	public GameObject maxAttackRegist;
	/// <summary>
	/// Moved to the scaled point of each stat. Any of them may be null, in which case only the mesh
	/// vertex moves.
	/// </summary>
	public GameObject userAttackDamage;
	public GameObject userMagicDamage;
	public GameObject userLife;
	public GameObject userCritical;
	public GameObject userMagicRegist;
	public GameObject userAttackRegist;
	/// <summary>
	/// Needs a MeshFilter whose mesh has at least six vertices. Indices 0 to 5 are magic resist,
	/// life, attack damage, magic damage, armor and critical.
	/// </summary>
	public GameObject graphMesh;

	private NAbilityBase m_Ability = null;
	private bool m_PendingUpdate = false;

	public NAbilityBase Ability
	{
		set {
			m_Ability = value;
			// While the object is inactive, setting Ability only stores the value; the graph is
			// redrawn when the object is enabled.
			if (gameObject.activeSelf) {
				UpdateAbilityGraph ();
			} else {
				m_PendingUpdate = true;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable ()
	{
		if (m_PendingUpdate) {
			// Cleared before redrawing so that a later enable does not redraw again.
			m_PendingUpdate = false;
			UpdateAbilityGraph ();
		}
	}

	/// <summary>
	/// Rebuilds the labels, markers and mesh from m_Ability. With no ability, or a grade outside
	/// the cap tables, the vertices are read and written back unchanged after the tween restart.
	/// </summary>
	private void UpdateAbilityGraph()
	{
		if (null != graphMesh) {
			graphMesh.gameObject.SetActive (true);
			TweenScale ts = graphMesh.gameObject.GetComponent<TweenScale>();
			if (null != ts) {
				// Rewinding to factor 0 and enabling the tween replays the scale-in animation on
				// every redraw.
				ts.tweenFactor = 0.0f;
				ts.enabled = true;
			}
		}


		if (null != graphMesh) {
			Mesh mesh = graphMesh.GetComponent< MeshFilter >().mesh;
			Vector3[] v = mesh.vertices;

			if (null != m_Ability) {
				// Grades start at 1, so grade 1 reads index 0 of each cap table.
				int gradeatn = m_Ability.GetCardGrade () - 1;
				if(   0 <= gradeatn
				   && gradeatn < valueMaxAbilityAD.Length
				   && gradeatn < valueMaxAbilityAP.Length
				   && gradeatn < valueMaxAbilityLife.Length
				   && gradeatn < valueMaxAbilityCritical.Length
				   && gradeatn < valueMaxAbilityMagicRegist.Length
				   && gradeatn < valueMaxAbilityAttackRegist.Length)
				{
					// Each total is the max value plus the add value, and every add getter is
					// called with a null argument.
					int valueAD = m_Ability.GetAdMax () + m_Ability.GetAdAdd (null);
					int valueAP = m_Ability.GetApMax () + m_Ability.GetApAdd (null); 
					int valueLife = m_Ability.GetLifeMax () + m_Ability.GetLifeAdd (null);
					float valueCriResult = m_Ability.GetFatalChanceMax () + m_Ability.GetFatalChanceAdd (null);
					int valueMagicRegist = m_Ability.GetResistMax () + m_Ability.GetResistAdd (null);
					int valueAttackRegist = m_Ability.GetArmorMax () + m_Ability.GetArmorAdd (null);

					if (null != labelAbilityAD) {
						labelAbilityAD.text = valueAD.ToString ();
					}
					if (null != labelAbilityAP) {
						labelAbilityAP.text = valueAP.ToString ();
					}
					if (null != labelAbilityLife) {
						labelAbilityLife.text = valueLife.ToString ();
					}
					if (null != labelAbilityCritical) {
						// Fatal chance is a fraction, so 0.25 is shown as 25%.
						float fAddText = valueCriResult * 100.0f;
						labelAbilityCritical.text = fAddText.ToString ()+ "%";
					}
					if (null != labelAbilityMagicRegist) {
						labelAbilityMagicRegist.text = valueMagicRegist.ToString();
					}
					if (null != labelAbilityAttackRegist) {
						labelAbilityAttackRegist.text = valueAttackRegist.ToString ();
					}

					Vector3 start = new Vector3(0, 0, 0);
					if (null != maxAttackDamage) {
						Vector3 vector = maxAttackDamage.transform.localPosition - start;
						float divenum = 0.0f;
						// The ratio is clamped: at or above the cap the marker sits on the max
						// point, and at zero or below it sits on the origin. Example: 150 against
						// a cap of 300 gives 0.5, halfway along the axis.
						if (valueAD >= valueMaxAbilityAD [gradeatn]) {
							divenum = 1.0f;
						} else if (valueAD <= 0) {
							divenum = 0.0f;
						}  else {
							divenum = valueAD/(valueMaxAbilityAD[gradeatn]);
						}

						Vector3 divevalue = vector * divenum;
						if (null != userAttackDamage) {
							userAttackDamage.transform.localPosition = divevalue;
						}
						v [2] = divevalue;
					}

					if (null != maxMagicDamage) {
						Vector3 vector = maxMagicDamage.transform.localPosition;
						float divenum = 0.0f;
						if (valueAP >= valueMaxAbilityAP [gradeatn]) {
							divenum = 1.0f;
						} else if (valueAP <= 0) {
							divenum = 0.0f;
						}  else {
							divenum =  valueAP/(valueMaxAbilityAP[gradeatn]);
						}

						Vector3 divevalue = vector * divenum;
						if (null != userMagicDamage) {
							userMagicDamage.transform.localPosition = divevalue;
						}
						v [3] = divevalue;
					}

					if (null != maxLife) {
						Vector3 vector = maxLife.transform.localPosition;
						float divenum = 0.0f;
						if (valueLife >= valueMaxAbilityLife [gradeatn]) {
							divenum = 1.0f;
						} else if (valueLife <= 0) {
							divenum = 0.0f;
						}  else {
							divenum =  valueLife/(valueMaxAbilityLife[gradeatn]);
						}
						
						Vector3 divevalue = vector * divenum;
						if (null != userLife) {
							userLife.transform.localPosition = divevalue;
						}
						v [1] = divevalue;
					}

					if (null != maxCritical) {
						Vector3 vector = maxCritical.transform.localPosition;
						// Converted to percent to match the units of valueMaxAbilityCritical. 0.25
						// becomes 25, which against a cap of 50 gives a ratio of 0.5.
						valueCriResult = valueCriResult * 100.0f;
						float divenum = 0.0f;
						if (valueCriResult >= valueMaxAbilityCritical [gradeatn]) {
							divenum = 1.0f;
						} else if (valueCriResult <= 0.0f) {
							divenum = 0.0f;
						}  else {
							divenum =  valueCriResult/(valueMaxAbilityCritical[gradeatn]);
						}
						
						Vector3 divevalue = vector * divenum;
						if (null != userCritical) {
							userCritical.transform.localPosition = divevalue;
						}
						v [5] = divevalue;
					}

					if (null != maxMagicRegist) {
						Vector3 vector = maxMagicRegist.transform.localPosition;
						float divenum = 0.0f;
						if (valueMagicRegist >= valueMaxAbilityMagicRegist [gradeatn]) {
							divenum = 1.0f;
						} else if (valueMagicRegist <= 0) {
							divenum = 0.0f;
						}  else {
							divenum =  valueMagicRegist/(valueMaxAbilityMagicRegist[gradeatn]);
						}
						
						Vector3 divevalue = vector * divenum;
						if (null != userMagicRegist) {
							userMagicRegist.transform.localPosition = divevalue;
						}
						v [0] = divevalue;
					}

					if (null != maxAttackRegist) {
						Vector3 vector = maxAttackRegist.transform.localPosition;
						float divenum = 0.0f;
						if (valueAttackRegist >= valueMaxAbilityAttackRegist [gradeatn]) {
							divenum = 1.0f;
						} else if (valueAttackRegist <= 0) {
							divenum = 0.0f;
						}  else {
							divenum =  valueAttackRegist/(valueMaxAbilityAttackRegist[gradeatn]);
						}
						
						Vector3 divevalue = vector * divenum;
						if (null != userAttackRegist) {
							userAttackRegist.transform.localPosition = divevalue;
						}
						v [4] = divevalue;
					}
				}
			}
			// Assigning the array back is what updates the mesh; editing v alone does not reach
			// it.
			mesh.vertices = v;
		}
	}
}
