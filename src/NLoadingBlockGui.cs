/*
 * A single blocking loading dialog with an optional comment and a progress slider, controlled
 * through static methods that act on sm_Instance. Opening a new dialog destroys the current one
 * first. SetSliderMax sets the number of steps, and each AddSlider call advances the slider by one
 * step.
 */
using UnityEngine;

public class NLoadingBlockGui : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public static NLoadingBlockGui sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////
	
	public UILabel m_Comment = null;
	public UISlider m_Slider = null;
	public int m_SliderCount;
	public int m_SliderMax;

	//////////////////////////////////////////////////////////////////////////
	
	void Awake()
	{
		sm_Instance = this;
	}
	
	/// <summary>
	/// This empty override means the base start logic does not run for this dialog. The instance
	/// registers itself in Awake instead.
	/// </summary>
	protected override void Start()
	{
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clear only if this is still the registered instance. The old dialog's deferred
		// destruction can run after a replacement's Awake has already registered the new one.
		if(sm_Instance == this)
		{
			sm_Instance = null;
		}
	}
	
	void Update () 
	{

	}

	//////////////////////////////////////////////////////////////////////////

	public static void OpenLoadingBlockGui(string comment = "", int style = 0)
	{
		if(sm_Instance != null)
		{
			DestroyCloseLoadingBlockGui();
		}

		if(NManagerBase.sm_BaseInstance != null)
		{
			GameObject obj = null;
			// style 2 and style 1 select alternate prefabs; any other value uses the default
			// prefab.
			if(style == 2){
				obj = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab3.prefab");
			}else if(style == 1){
				obj = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab2.prefab");
			}else{
				obj = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab.prefab");
			}
			if(obj != null)
			{
				NLoadingBlockGui gui = obj.GetComponent<NLoadingBlockGui>();
				// The comment is applied to the component on the pushed object, not through
				// sm_Instance.
				if(gui != null && gui.m_Comment != null)
				{
					gui.m_Comment.text = comment;
				}
			}
		}
	}

	public static void DestroyCloseLoadingBlockGui()
	{
		if(sm_Instance != null)
		{
			GameObject.Destroy(sm_Instance.gameObject);
			sm_Instance = null;
		}
	}

	public static void CloseLoadingBlockGui()
	{
		if(sm_Instance != null)
		{
			// Unlike DestroyCloseLoadingBlockGui, this goes through the dialog's close handler
			// instead of destroying the object directly.
			sm_Instance.OnClick_Close();
		}
	}

	public static void SetSliderMax(int sliderMax)
	{
		if(sm_Instance != null && sm_Instance.m_Slider != null)
		{
			sm_Instance.m_SliderCount = 0;
			sm_Instance.m_SliderMax = sliderMax;
		}
	}

	public static void AddSlider()
	{
		// m_SliderMax must be positive, which avoids a division by zero. For example, a max of 4
		// gives slider values of 0.25, 0.5, 0.75 and 1 over four calls.
		if(sm_Instance != null && sm_Instance.m_Slider != null && sm_Instance.m_SliderMax > 0)
		{
			sm_Instance.m_SliderCount++;
			sm_Instance.m_Slider.value = sm_Instance.m_SliderCount / (float)sm_Instance.m_SliderMax;
		}
	}
}
