using UnityEngine;

/// <summary>
/// Guild building screen; the refresh steps run once, from Start.
/// </summary>
public class NUpdateGuildBuildingGui : MonoBehaviour {

    //길드 자금
    public UILabel mTxGuildGold;

    //경과 시간(분)
    public UILabel mTxGuildDuration;

    //길드 성 아이콘
    public UISprite mIconCaslte;

    //스크롤 뷰
    public UIScrollView mScrollView;
    
    //그리드
    public UIGrid mGrid;

    //스크롤 뷰 아이템
    public GameObject mChildPrefab;

    //여러개의 스크롤트뷰 오브젝트
    public NGuildCardObjectGui[] listCardObject;

    private void Start()
    {
        UpdateGui();
    }

    /// <summary>
    /// Order of the steps is castle icon, then building inventory, then elapsed-time list.
    /// </summary>
    public void UpdateGui()
    {
        UpdateCaslteIcon();
        UpdateBuildCardInven();
        UpdateBuildCardList();
    }

    //성 아이콘
    private void UpdateCaslteIcon()
    {

    }

    //건물 리스트
    private void UpdateBuildCardInven()
    {

    }

    //경과 시간
    private void UpdateBuildCardList()
    {

    }

    
    //건물 업그레이드
    public void OnClick_UpdateBuilding()
    {

    }

}
