/*
 * Holds a card index on its game object and has no behaviour.
 */
using UnityEngine;

public class NPlayerModelInfo : MonoBehaviour
{
    public int m_CardIndex;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
