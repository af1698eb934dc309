/*
 * Result dialog shown after a devil-crystal contract; assigning ItemInst stores the item and calls
 * the refresh. OnNotify_EndOfPresent pops the session stage stack, loads that stage through
 * NDevilCrystalManager and destroys the dialog.
 */
using UnityEngine;

public class NDevilCrystalResultGui : MonoBehaviour
{
    protected NItemInstance   m_ItemInst = null;
    public NItemInstance ItemInst
    {
        set
        {
            m_ItemInst = value;
            UpdateDevilCrystalResultGui();
        }
    }
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    // Normal trigger
    public void OnNotify_EndOfPresent()
    {
        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        NDevilCrystalManager.sm_Instance.LoadToSceneStage();

        Object.Destroy( gameObject );
    }

    public void UpdateDevilCrystalResultGui()
    {
        if ( m_ItemInst == null )
        {
            return;
        }
    }
}
