using UnityEngine;


/// <summary>
/// Empty component with no per-frame work; its Start and Update do nothing.
/// </summary>
public class NSkillInfoGui : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
