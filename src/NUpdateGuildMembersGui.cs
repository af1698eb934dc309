using UnityEngine;

public class NUpdateGuildMembersGui : MonoBehaviour
{
	//스크롤 뷰
	public UIScrollView mScrollView;

	//그리드
	public UIGrid mGrid;

	//스크롤 뷰 아이템
	public GameObject mChildPrefab;

	private void Start()
	{

	}

	private void OnEnable()
	{
		UpdateGui();
	}

	public void UpdateGui()
    {
	}
}
