/*
 * Lazily creates one shared instance whose Update raises the static SceneUpdate event, which the
 * HTTP client and each HTTP request subscribe to; it also opens TCP socket clients and returns the
 * shared HTTP client.
 */
using System;
using Zentanex.Unity.Communication.Client;
using System.Net;

public class CommunicationManager
{
    private static CommunicationManager currentInstance;

    public static CommunicationManager CreateInstance()
    {
        if (currentInstance == null)
        {
            currentInstance = new CommunicationManager();
        }
        return currentInstance;
    }

    public static event EventHandler SceneUpdate;

    public void Update()
    {
        if (SceneUpdate != null)
        {
            SceneUpdate(this, new EventArgs());
        }
    }
    public SocketClient ConnectTcp(IPAddress ip, int port)
    {
        SocketClient client = new SocketClient();
        client.Connect(ip, port);
        return client;
    }

    public HttpClient GetHttpClient()
    {
        return HttpClient.CreateInstance();
    }
}
