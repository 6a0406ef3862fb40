/*
 * Closes the MallBuyItemTips panel when it is clicked, or when any press in a frame misses
 * EnlargeObj as seen from cameraObject's camera.
 */
using UnityEngine;

public class MallTipsGoBack : MonoBehaviour
{
    public GameObject EnlargeObj;
    public GameObject cameraObject;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(GameInput.anyKeyDown)
        {
            if (!GameInput.hitObject(EnlargeObj.transform, 0, cameraObject.camera))
            {
                PanelManager.instance.HideTipsPanel("MallBuyItemTips");
            }
        }
    }

    void OnClick()
    {
        PanelManager.instance.HideTipsPanel("MallBuyItemTips");
    }
}
