using UnityEngine;
using System.Collections;

public class GPSManager : MonoBehaviour {

    public float latitude;
    public float longitude;

    void Start () {
        StartCoroutine ("StartGetPlayerPos");
    }

    IEnumerator StartGetPlayerPos () {
        if (!Input.location.isEnabledByUser) {
            yield break;
        }

        Input.location.Start ();
        int maxWait = 20;
        // Polls once per second for at most 20 seconds while the location service is still
        // starting.
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
            yield return new WaitForSeconds (1);
            maxWait--;
        }

        //Time Out
        if (maxWait < 1) {
            Debug.LogError ("Time Out");
            yield break;
        }

        //GPS Failed
        if (Input.location.status == LocationServiceStatus.Failed) {
            Debug.LogError ("GPS Failed");
            yield break;
        }
        //Access Granted
        else {
            latitude = Input.location.lastData.latitude;
            longitude = Input.location.lastData.longitude;
        }
        // Reached only with a fix: a disabled service, a timeout or a failure stops above.
        SendPlayerPosition ();
        Input.location.Stop ();
    }

    void Update () {
    }
    void OnGUI () {

        GUI.Label (new Rect (120, 80, 120, 50), latitude + "  " + longitude);
    }

    public void SendPlayerPosition () {
        ProNetWorkMsg.ReqSendPlayerGPS (latitude, longitude);
    }

    //玩家重新获取gps信息
    public void ReGetPlayerPosition () {
        // Each run that gets a fix sends one position report.
        StartCoroutine ("StartGetPlayerPos");
    }
}
