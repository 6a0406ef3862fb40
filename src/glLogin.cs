using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Connects to the game server and logs in with the local default account (dLocalAccountList), for
/// the lobby (gLoginToServer turns it on with updateEnabled(true); logging off or switching account
/// turns it off). The steps: GameNetWork.Initialize (dispatch, then the game server); on the
/// connection, CMSG_PREAUTH with the account; the server's SMSG_PREAUTH_READY makes
/// ServerMsgHandlers send CMSG_AUTH; on SMSG_SELECT_CHAR, selectChar enters the game with the role
/// (CMSG_ENTER_GAME) or, when the account has none on the server yet, creates it from the local one
/// (CMSG_CHAR_CREATE). The login is done when the self info arrives (GameMain.sIsLogin), and given up
/// after 20 seconds. When the connection drops after a login, it connects again 5 seconds later (at
/// most 5 times in a row) and resumes the session with CMSG_PREAUTH_RECONNECT, or logs in anew when
/// the server does not resume it.
/// The connection callbacks come on socket threads: they only leave a note that Update acts on.
/// Kept with GameMain (across scenes): GameNetWork calls it on every connection.
/// </summary>
public class glLogin : MonoBehaviour
{
    public static glLogin sInstance = null;

    // True while a login runs; gLoginToServer shows "Landing" meanwhile, ServerMsgHandlers clears it
    // when the server refuses the account.
    public bool m_isLogining = false;

    private const float LOGIN_TIMEOUT = 20f;
    private const float RECONNECT_DELAY = 5f;
    private const int MAX_RECONNECT = 5;

    private bool m_enabled = false;
    // Logged in since the last logoff, so a lost session is resumed rather than logged in anew.
    private bool m_hasLogined = false;
    private bool m_isReconnecting = false;
    private float m_loginTimer = 0f;
    private bool m_waitReconnect = false;
    private float m_reconnectTimer = 0f;

    private volatile bool m_connectedEvent = false;
    private volatile bool m_disconnectedEvent = false;

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// On: logs in now unless already logged in (or on the way). Off: stops logging in; the login
    /// panel or the register panel then drives the connection itself.
    /// </summary>
    public void updateEnabled(bool isEnable)
    {
        m_enabled = isEnable;
        m_connectedEvent = false;
        m_waitReconnect = false;
        if (!isEnable)
        {
            m_isLogining = false;
            m_isReconnecting = false;
            m_hasLogined = false;
            return;
        }
        if (GameMain.sIsLogin)
        {
            // Logged in already (by the login panel): the lobby shows it, and a drop resumes it.
            LoginDone();
        }
        else if (!m_isLogining)
        {
            StartLogin();
        }
    }

    /// <summary>
    /// The connection to the game server is up (GameNetWork), or a login is asked for (the lobby's
    /// login button, or a retry after SMSG_PREAUTH 3): logs in, connecting first if needed.
    /// </summary>
    public void OnConnected()
    {
        m_connectedEvent = true;
    }

    public void OnDisconnected()
    {
        m_disconnectedEvent = true;
    }

    /// <summary>
    /// SMSG_PREAUTH_RECONNECT: the server resumed the session.
    /// </summary>
    public void OnReconnected()
    {
        LoginDone();
    }

    /// <summary>
    /// The server logged this player out or dropped him (logged in elsewhere): no resuming.
    /// </summary>
    public void OnLogoutOrDrop()
    {
        m_isLogining = false;
        m_isReconnecting = false;
        m_hasLogined = false;
        m_waitReconnect = false;
        ShowOnline(false);
    }

    /// <summary>
    /// SMSG_SELECT_CHAR: the account's roles on the server are in GameMain.player_list.
    /// </summary>
    public void selectChar()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (account == null)
        {
            return;
        }

        if (GameMain.instance.player_list.Count == 0)
        {
            // No role on the server yet: it is made from the local one. A name already taken comes
            // back as error 101, and ServerMsgHandlers sends it again under a changed name.
            if (account.m_isCreate)
            {
                ProNetWorkMsg.ReqCreateChar(account);
            }
            else
            {
                // The role is made first (CreateRolePanel); the next login creates it.
                m_isLogining = false;
            }
            return;
        }

        // Enters with the role, bringing what changed offline: the level and experience, and for a
        // role made offline (RegisterUI) the parts it was dressed in.
        ArrayList avatarIDs = new ArrayList();
        if (!account.m_isConnectedToServer)
        {
            uint[] parts = new uint[] {
                account.m_hairID, account.m_faceID, account.m_clothID, account.m_trousesID, account.m_shoesID,
                account.m_leftstaffID, account.m_wingID, account.m_maskID, account.m_stockingsID,
                account.m_bodyEffectID, account.m_footEffectID, account.m_wristEffectID, account.m_rightstaffID,
                account.m_upheadID, account.m_shoulderID, account.m_handID };
            foreach (uint part in parts)
            {
                if (part != 0)
                {
                    avatarIDs.Add(part);
                }
            }
        }
        ProNetWorkMsg.ReqLevelUpOffLine((byte)account.m_level, account.m_exp, (byte)avatarIDs.Count, avatarIDs);

        if (!account.m_isConnectedToServer)
        {
            account.m_isConnectedToServer = true;
            dLocalAccountList.getInstance().save();
        }
    }

    void Update()
    {
        if (m_disconnectedEvent)
        {
            m_disconnectedEvent = false;
            HandleDisconnected();
        }
        if (m_connectedEvent)
        {
            m_connectedEvent = false;
            if (m_enabled)
            {
                HandleConnected();
            }
        }

        if (m_isLogining)
        {
            if (GameMain.sIsLogin)
            {
                LoginDone();
            }
            else
            {
                m_loginTimer += Time.deltaTime;
                if (m_loginTimer > LOGIN_TIMEOUT)
                {
                    LoginFailed();
                }
            }
        }

        if (m_waitReconnect)
        {
            m_reconnectTimer += Time.deltaTime;
            if (m_reconnectTimer >= RECONNECT_DELAY)
            {
                m_waitReconnect = false;
                if (m_enabled && !GameMain.sConnectedToServer && !m_isLogining)
                {
                    ++GameMain.sReconnectedCount;
                    m_isReconnecting = true;
                    StartLogin();
                }
            }
        }
    }

    private void HandleConnected()
    {
        // A connection made by someone else (a channel switch) replaces the pending reconnect.
        if (GameMain.sConnectedToServer && !m_isReconnecting)
        {
            m_waitReconnect = false;
        }
        if (!GameMain.sConnectedToServer)
        {
            // Asked to log in while offline: connect first; the connection comes back here.
            if (!m_isLogining)
            {
                StartLogin();
            }
            return;
        }
        if (GameMain.sIsLogin)
        {
            return;
        }
        SendLogin();
    }

    private void HandleDisconnected()
    {
        m_isLogining = false;
        m_isReconnecting = false;
        ShowOnline(false);
        if (m_enabled && m_hasLogined && GameMain.sReconnectedCount < MAX_RECONNECT)
        {
            m_waitReconnect = true;
            m_reconnectTimer = 0f;
        }
    }

    private void StartLogin()
    {
        // Without a network the lobby stays offline.
        if (!AppInfo.HasNetwork)
        {
            m_isReconnecting = false;
            return;
        }
        m_isLogining = true;
        m_loginTimer = 0f;
        if (GameMain.sConnectedToServer)
        {
            SendLogin();
            return;
        }
        try
        {
            GameNetWork.Initialize();
        }
        catch (Exception e)
        {
            Debug.LogError("glLogin: connect failed " + e.ToString());
            LoginFailed();
        }
    }

    private void SendLogin()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (account == null)
        {
            m_isLogining = false;
            return;
        }
        m_isLogining = true;
        m_loginTimer = 0f;
        byte binding = (byte)(account.m_isBinding ? 1 : 0);
        if (m_isReconnecting)
        {
            ProNetWorkMsg.ReqReconnect(account.m_account, account.m_password, binding);
        }
        else
        {
            ProNetWorkMsg.ReqLogin(account.m_account, account.m_password, binding);
        }
    }

    private void LoginDone()
    {
        m_isLogining = false;
        m_isReconnecting = false;
        m_hasLogined = true;
        GameMain.sReconnectedCount = 0;
        ShowOnline(true);
    }

    private void LoginFailed()
    {
        if (m_isReconnecting)
        {
            m_isReconnecting = false;
            if (GameMain.sConnectedToServer)
            {
                // A session the server no longer resumes gets a fresh login on the same connection.
                m_hasLogined = false;
                SendLogin();
                return;
            }
            // The server was not reached: another try later.
            m_isLogining = false;
            ShowOnline(false);
            if (m_enabled && GameMain.sReconnectedCount < MAX_RECONNECT)
            {
                m_waitReconnect = true;
                m_reconnectTimer = 0f;
            }
            return;
        }
        m_isLogining = false;
        m_isReconnecting = false;
        m_hasLogined = false;
        ShowOnline(false);
    }

    private void ShowOnline(bool isOnline)
    {
        if (gLoginToServer.sInstance != null)
        {
            gLoginToServer.sInstance.enableMultiPlay(isOnline);
        }
    }
}
