using UnityEngine;

/// <summary>
/// Bloom image effect of a camera, switched by the graphics option (NMainCamera.ApplyGraphicOption).
/// </summary>
public class NMobileBloom : MonoBehaviour
{
}
