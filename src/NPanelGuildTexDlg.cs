/*
 * Shows the guild's tax ratio on a slider and lets a member pick and submit a new ratio. The
 * slider position is the ratio divided by TAX_RATIO_MAX, and both the preview and the submit turn
 * it back into a whole percent with the same floor-and-clamp. Applying requires gold authority and
 * a changed value before Process_GuildInfoEdit is started.
 */
using UnityEngine;

public class NPanelGuildTexDlg : NGuiBase 
{
    public UISlider m_TexSlider = null;

    public UILabel m_txTexCurrent = null;
    public UILabel m_txTexChange = null;
    public UILabel m_txTexMax = null;

    public static NPanelGuildTexDlg sm_Instance = null;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // Start fills the slider and labels from the current guild once the dialog is created.
        UpdateGuildTexDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    void UpdateGuildTexDlg()
    {
        NGuildInstance MyGuildInst = null;
        if (NGuildInven.sm_Instance != null)
        {
            MyGuildInst = NGuildInven.sm_Instance.MyGuildInst;
        }

        byte texRatio = 0;
        if (MyGuildInst != null)
        {
            texRatio = MyGuildInst.TaxRatio;
        }

        // 세율
        if (m_TexSlider != null)
        {
            // Maps the ratio into 0..1, e.g. a ratio of 15 with a maximum of 30 puts the slider at
            // 0.5; without a guild it shows 0.
            m_TexSlider.value = Mathf.Clamp(texRatio / (float)NConstantsCS.GuildDefine.TAX_RATIO_MAX, 0.0f, 1.0f);
        }
        
        // aaa% 형식으로 출력
        if (m_txTexCurrent != null)
        {
            int TexMax = NConstantsCS.GuildDefine.TAX_RATIO_MAX;
            // The ratio is already whole, so the floor does not change it, and the clamp caps it
            // at the maximum.
            m_txTexCurrent.text = string.Format("{0}%", Mathf.Clamp(Mathf.FloorToInt(texRatio), 0, TexMax));
        }

        // 0 ~ n%
        if (m_txTexMax != null)
        {
            m_txTexMax.text = string.Format(NUtil.Localize("Format_Guild_TaxRateMax"), NConstantsCS.GuildDefine.TAX_RATIO_MAX);
        }
    }

    /// <summary>
    /// Slider callback that previews the chosen percent without sending anything.
    /// </summary>
    public void OnSlider_Tex()
    {
        float value = 0.0f;
        if (m_TexSlider != null)
        {
            value = Mathf.Clamp(m_TexSlider.value, 0.0f, 1.0f);
            m_TexSlider.value = value;
        }

        // aaa% 형식으로 출력
        if (m_txTexChange != null)
        {
            int TexMax = NConstantsCS.GuildDefine.TAX_RATIO_MAX;
            // Floors, so 0.49 of a 30 maximum previews as 14%.
            m_txTexChange.text = string.Format("{0}%", Mathf.Clamp(Mathf.FloorToInt(value * TexMax), 0, TexMax));
        }
    }

    /// <summary>
    /// Builds a fresh NetGuildInfo that carries only the new tax ratio. It refuses members without
    /// gold authority and refuses a value equal to the current ratio. The dialog closes after
    /// sending.
    /// </summary>
    public void OnClick_TexApply()
    {
        // 권한 체크
        if (NGuildInven.sm_Instance != null && !NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Gold))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"));
            return;
        }

        NetGuildInfo Send_GuildInfo = new NetGuildInfo();

        // 스크롤 세팅값
        int iTaxMax = NConstantsCS.GuildDefine.TAX_RATIO_MAX;
        // Same floor-and-clamp as the preview, so the submitted value matches the percent shown.
        byte TexScroll = (byte)Mathf.Clamp(Mathf.FloorToInt(m_TexSlider.value * iTaxMax), 0, iTaxMax);

        // 원래 세율과 바뀐 세율이 같으면 리턴.
        if (NGuildInven.sm_Instance.MyGuildInst != null)
        {
            if (NGuildInven.sm_Instance.MyGuildInst.TaxRatio == TexScroll)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION_NO_CHANGE"));
                return;
            }
            // The ratio is written only when the current guild is known.
            Send_GuildInfo.guild_taxratio = TexScroll;
        }

        // 서버로 전송
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildInfoEdit(Send_GuildInfo, false, false, true));
        }

        // Close
        OnClick_Close();
    }

    public void OnClick_OpenHelp()
    {
        // 길드 도움말 페이지를 튼다.
        if (NHelpInven.sm_Instance != null)
        {
            NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Guild, 0);
        }
    }
}
