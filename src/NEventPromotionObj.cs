/*
 * Holds one promotion entry. On Start it hands the entry's front image address to an
 * NDownloadTexture, whose URLString setter begins the download. On click it opens the entry's
 * content address in the external browser with user and device identifiers appended.
 */
using UnityEngine;
using Newtonsoft.Json;

public class NEventPromotionObj : MonoBehaviour 
{
    public NDownloadTexture m_texture = null;

    /// <summary>
    /// Created up front so a list builder can copy fields into it before Start runs.
    /// </summary>
    public NNoticeBoardInven.PROMOTION_DATA_JSON_DATA m_promotionData = new NNoticeBoardInven.PROMOTION_DATA_JSON_DATA();

	// Use this for initialization
	void Start () 
    {
        if (m_promotionData != null && m_texture != null)
        {
            m_texture.URLString = m_promotionData.frontImageUrl;
        }
	}

    public void OnClick_SendEvent()
    {
        if (m_promotionData != null)
        {
            string ftt_gusn = string.Empty;
            if (NSession.sm_Session != null && string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) == false)
            {
                // Only the part of the session key before the first ':' is sent, and with no
                // session the value stays empty.
                ftt_gusn = NSession.sm_Session.SessoinKey.Split(':')[0];
            }

            string ftt_deviceId = string.Empty;
            ftt_deviceId = NPermissionInterface.Instance.getAdvertisingId();

            // The identifiers are appended with '&', so content is expected to already carry a
            // query string.
            string webURL = string.Format("{0}&ftt_gusn={1}&ftt_deviceId={2}", m_promotionData.content, ftt_gusn, ftt_deviceId);

            Application.OpenURL(webURL);
        }
    }

}
