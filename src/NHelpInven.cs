/*
 * Opens the help dialog through a singleton. It records the requested left tab and top page in
 * NHelpRootGui's static fields, then pushes the help prefab onto NManagerBase. The first call
 * loads the prefab by path, and later calls reuse the returned object.
 */
using UnityEngine;

public class NHelpInven : MonoBehaviour 
{
	//Load Path
	private const string m_prefabPath = "bundle/gui/help/NHelpRootGui.prefab";
	
	private UnityEngine.GameObject m_prefab;

	public static NHelpInven sm_Instance = null;
	
	void Awake() { sm_Instance = this; }
	void Start() { }
	void OnDestroy() { sm_Instance = null; }	

	public void OpenHelp( NHelpLeftTabType selectHelp = NHelpLeftTabType.Skill ,int selectTopPage = 0 )
	{
		if( NManagerBase.sm_BaseInstance == null ) 
		{
			Debug.LogError("NManagerBase is null - OpenHelp");
			return;
		}

		// The order matters: SetLeftTabType resets the top page to 0, so the page must be set
		// after it. Both must be set before the push, because NHelpRootGui reads them when it
		// wakes.
		NHelpRootGui.SetLeftTabType( selectHelp );
		NHelpRootGui.SetTopTabPage( selectTopPage );

		if( m_prefab != null )
		{
			NManagerBase.sm_BaseInstance.PushDialog( m_prefab );
		}else	
		{
			m_prefab = NManagerBase.sm_BaseInstance.PushDialog( m_prefabPath ,GameLoad.CachingType.Mortality_LoadStep );
		}
	}
}
