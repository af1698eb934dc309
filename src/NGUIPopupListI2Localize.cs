using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Replaces a UIPopupList's item keys with their localized text.
/// </summary>
public class NGUIPopupListI2Localize : MonoBehaviour
{

    UIPopupList mList;
    public bool m_AutoInit = true;

    void Start()
    {
        if (m_AutoInit)
        {
            Init();
        }
    }

    /// <summary>
    /// 입력되어 있는 리스트의 문자들을
    /// 키값으로 활용하여 번역된 문자로 변환합니다.
    /// m_AutoInit일때는 최초 시작시에만 실행되는 함수이고,
    /// 추후에  번역을 재실행하고 싶을때 이 함수를 직접호출하시면 됩니다.
    /// </summary>
    public void Init()
    {
        mList = GetComponent<UIPopupList>();

        if (mList == null) return;

        // 기본값 저장
        string oldValue = mList.value;

        //번역 시킬거
        List<string> listItems = mList.items.GetRange(0, mList.items.Count);

        // item값 지우기
        mList.items.Clear();

        // 번역단어만 추가
        listItems.ForEach(Key =>
        {
            mList.items.Add(NUtil.Localize(Key));
        });
        // 값이 다시 Default 값으로 돌아옴.

        // 값 셋팅하기
        if (!string.IsNullOrEmpty(mList.value))
        {
            mList.value = NUtil.Localize(mList.value);
        }
        else if (mList.items.Count > 0)
        {
            mList.value = mList.items[0];
        }

        // Listeners run so anything bound to the list can refresh.
        if (EventDelegate.IsValid(OnUpdate))
        {
            EventDelegate.Execute(OnUpdate);
        }
    }

    public List<EventDelegate> OnUpdate = new List<EventDelegate>();
}
