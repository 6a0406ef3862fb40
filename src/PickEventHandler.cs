/*
 * Forwards a raycast hit to the method named by handlerName on the same GameObject.
 * WaitingroomStageHander is one such target: it switches the local player to the STAGE state. It
 * then casts a ray from the player toward this object and logs when the first hit is closer than 2
 * units.
 */
using UnityEngine;

public class PickEventHandler : MonoBehaviour
{
    public string handlerName = string.Empty;
    private GameObject player;

    void Start()
    {
        // The local character must already exist when Start runs.
        player = GameMain.instance.m_localCharGameObject;
    }

    void Update()
    {

    }

    public void HandlerEvent(RaycastHit hit)
    {
        Debug.Log(handlerName);
        // With DontRequireReceiver, an unmatched name is ignored rather than raising an error.
        gameObject.SendMessage(handlerName,hit,SendMessageOptions.DontRequireReceiver);
    }

    public void WaitingroomStageHander(RaycastHit hit)
    {
        Debug.Log(hit.distance);
        player.GetComponent<PlayerController>().ChangePlayerState(PlayerController.PLAYERSTATE.STAGE);
        RaycastHit hit2;
        // The first collider hit may be something other than this object.
        Ray ray = new Ray(player.transform.position, gameObject.transform.position - player.transform.position);
        if (Physics.Raycast(ray, out hit2))
        {
            float _distance = hit2.distance;
            Debug.Log(_distance);
            if (_distance < 2)
            {
                Debug.Log("----------------------WaitingroomStageHander-----------------------");
            }
        }
    }
}
