using UnityEngine;

/// <summary>
/// Lobby popup choosing which compose screen to go to. Only one is open at a time: opening it
/// again closes the previous one first.
/// </summary>
public class NComposeChoice : NGuiBase
{
	public static NComposeChoice sm_Instance = null;

	public static void OpenComposeChoice()
	{
		if (sm_Instance != null)
			sm_Instance.OnClick_Close();

		if (NManagerBase.sm_BaseInstance == null)
			return;
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog(NConstants.NComposeChoice_Path, GameLoad.CachingType.Mortality_LoadStep);
		sm_Instance = obj != null ? obj.GetComponent<NComposeChoice>() : null;
	}
}
