/*
 * One button of the MallWishTips panel: clicking it runs the action chosen by curBtn and closes
 * the panel, and any press that misses all three buttons also closes it.
 */
using UnityEngine;

public class MallWishItem : MonoBehaviour
{
    public enum MallShowTipsBtn
    {
        Send = 0,
        Ask,
        Wish,
    }
    public uint itemID;
    public MallWishItem.MallShowTipsBtn curBtn;

    public GameObject cameraObject;
    public GameObject wishBtn, sendBtn, askBtn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GameInput.anyKeyDown)
        {
            // A press on any one of the three buttons keeps the panel open, so their own OnClick
            // handlers can run.
            if (!GameInput.hitObject(wishBtn.transform, 0, cameraObject.camera) && !GameInput.hitObject(sendBtn.transform, 0, cameraObject.camera) && !GameInput.hitObject(askBtn.transform, 0, cameraObject.camera))
            {
                PanelManager.instance.HideTipsPanel("MallWishTips");
            }
        }
    }

    void OnClick()
    {
        Send();

        PanelManager.instance.HideTipsPanel("MallWishTips");

    }

    void Send()
    {

        // Only Wish sends a request, an add-wish request for itemID; Send and Ask do nothing here.
        switch (curBtn)
        {
            case MallWishItem.MallShowTipsBtn.Ask:

                break;
            case MallWishItem.MallShowTipsBtn.Send:
                break;                
            case MallWishItem.MallShowTipsBtn.Wish:
                {
                    ProNetWorkMsg.ReqAddWishItem(itemID);
                }
                break;            
        }
    }
}
