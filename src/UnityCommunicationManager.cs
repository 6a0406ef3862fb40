/*
 * Unity-side singleton. On the first CreateInstance call it builds a GameObject that survives
 * scene loads, adds itself to it as a component and creates its own CommunicationManager. Unity's
 * per-frame Update then raises the static SceneUpdate event, which the HTTP queue needs before it
 * can start requests.
 */
using Zentanex.Unity.Communication.Client;
using System.Net;
using UnityEngine;

public class UnityCommunicationManager : MonoBehaviour
{
    private static UnityCommunicationManager currentInstance;
    private CommunicationManager cm;

    public static UnityCommunicationManager CreateInstance()
    {
        if (currentInstance == null)
        {
            GameObject obj = new GameObject();
            obj.SetActive(true);
            currentInstance = obj.AddComponent<UnityCommunicationManager>();
            DontDestroyOnLoad(obj);
            currentInstance.cm = new CommunicationManager();
        }
        return currentInstance;
    }

    public void Update()
    {
        cm.Update();
    }

    public SocketClient ConnectTcp(IPAddress ip, int port)
    {
        return cm.ConnectTcp(ip, port);
    }

    public HttpClient GetHttpClient()
    {
        return HttpClient.CreateInstance();
    }
}
