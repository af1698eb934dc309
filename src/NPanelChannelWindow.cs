/*
 * Channel picker built from four digit wheels for thousands, hundreds, tens and ones. On start a
 * coroutine centers the wheels on the current channel and shows the highest channel number. OK
 * reads the centered digits and checks the result against the number of community servers times
 * MAX_ROOM. It then either asks the current server to switch channels, or stores a different
 * server and channel in the session and reconnects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NPanelChannelWindow : NGuiBase {

    public UILabel m_lbMaxChatRoom;

    public UICenterOnChild m_0000;
    public UICenterOnChild m_000;
    public UICenterOnChild m_00;
    public UICenterOnChild m_0;

    protected bool update_first = true;

    protected override void Start() {
        base.Start();

        StartCoroutine(UpdateGui());
    }

    #region ## BUTTON EVENT FUNCTION ##
    /// <summary>
    /// Each wheel's centered child must hold a label whose text parses as an unsigned integer, or
    /// uint.Parse throws. Example: wheels showing 0, 1, 2 and 5 give 0*1000 + 1*100 + 2*10 + 5 =
    /// 125.
    /// </summary>
    public void OnClick_Ok() {
        if (m_0000 == null || m_000 == null || m_00 == null || m_0 == null)
            return;

        UILabel l_0000 = m_0000.centeredObject.GetComponentInChildren<UILabel>();
        UILabel l_000 = m_000.centeredObject.GetComponentInChildren<UILabel>();
        UILabel l_00 = m_00.centeredObject.GetComponentInChildren<UILabel>();
        UILabel l_0 = m_0.centeredObject.GetComponentInChildren<UILabel>();

        uint i_Channel = (uint.Parse(l_0000.text) * 1000u) +
                            (uint.Parse(l_000.text) * 100u) +
                                (uint.Parse(l_00.text) * 10u) +
                                    (uint.Parse(l_0.text));
        Debug.Log("channel_number : " + i_Channel);

        if (NSession.sm_Session != null) {
            // Channels are numbered from 1 across all servers, MAX_ROOM per server. If MAX_ROOM
            // were 100 with 3 servers, only 1 to 300 would be accepted.
            int i_CommunityServerCount = NSession.sm_Session.m_CommunityServerList.Count * RoomDefine.MAX_ROOM;
            if (i_Channel > i_CommunityServerCount || i_Channel <= 0) {
                string  s_message = string.Format(NUtil.Localize("Fomat_Chat_OverChnnel"), i_CommunityServerCount);
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), s_message, null, string.Empty);

                return;
            }

            // Picking the current channel shows a notice and leaves the window open.
            if(NChatManager.Channel == i_Channel) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Chat_SameChnnel"), null, string.Empty);

                return;
            }
            // Gives the zero-based server owning the channel. With a MAX_ROOM of 100, channel 100
            // maps to (100 - 1) / 100 = 0 and channel 101 maps to 1.
            int i_ServerIndex = ((int)i_Channel - 1) / RoomDefine.MAX_ROOM;

            // The target channel is on the connected server, so only a channel change is sent,
            // without reconnecting.
            if(NSession.sm_Session.m_ConnectServerIndex == i_ServerIndex) {
                if(NetManager.sm_Instance != null) {
                    NetManager.sm_Instance.ChannelChange(i_Channel);
                }
            } else {

                // For another server, the target channel goes into SelectChannel before the
                // reconnect instead of through ChannelChange.
                if(i_ServerIndex < NSession.sm_Session.m_CommunityServerList.Count) {
                    NSession.sm_Session.m_ConnectServerIndex = i_ServerIndex;
                    NSession.sm_Session.CommunityServerIP = NSession.sm_Session.m_CommunityServerList[i_ServerIndex];
                    NSession.sm_Session.SelectChannel = i_Channel;

                    NetManager.sm_Instance.Disconnect();
                    NetManager.sm_Instance.Connect(NSession.sm_Session.CommunityServerIP, NSession.sm_Session.CommunityServerPort);
                }
            }
        }

        // Also reached when there is no session, in which case nothing is validated or sent.
        OnClick_Close();
    }
    #endregion ## BUTTON EVENT FUNCTION ##

    #region ## CHAT FUNCTION ##
    IEnumerator UpdateGui() {
        if (m_000 == null || m_00 == null || m_0 == null)
            yield break;

        yield return new WaitForEndOfFrame();

        // Splits the channel into digits: 125 gives 125 / 100 = 1, (125 - 100) / 10 = 2 and 125 -
        // 100 - 20 = 5. Each wheel's children must be named by their digit for Find to locate
        // them.
        uint i_ChannelNumber = (uint)NChatManager.Channel;

        uint index_0100 = i_ChannelNumber / 100u;
        uint index_0010 = (i_ChannelNumber - (index_0100 * 100u) ) / 10u;
        uint index_0001 = i_ChannelNumber - (index_0100 * 100u) - (index_0010 * 10u);

        Transform l_000 = m_000.gameObject.transform.Find(index_0100.ToString());
        m_000.CenterOn(l_000);

        Transform l_00 = m_00.gameObject.transform.Find(index_0010.ToString());
        m_00.CenterOn(l_00);

        Transform l_0 = m_0.gameObject.transform.Find(index_0001.ToString());
        m_0.CenterOn(l_0);

        // Shows the same maximum that OnClick_Ok validates against.
        if (NSession.sm_Session != null) {
            int i_CommunityServerCount = NSession.sm_Session.m_CommunityServerList.Count * RoomDefine.MAX_ROOM;
            if(m_lbMaxChatRoom != null)
                m_lbMaxChatRoom.text = string.Format(NUtil.Localize("Fomat_Chat_MaxChnnel"), i_CommunityServerCount);
        }
    }
    #endregion ## CHAT FUNCTION ##
}
