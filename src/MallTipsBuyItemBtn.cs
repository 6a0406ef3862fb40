using UnityEngine;

/// <summary>
/// Holds the mall item index for the tips buy button; clicking does nothing yet.
/// </summary>
public class MallTipsBuyItemBtn : MonoBehaviour
{
    public ushort m_mallItemIdx;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()  
    {
	
	}

    void OnClick()
    {
    }
    #region about func
    public void SendBuyItem(ushort mallItemIdx)
    {
    }
    #endregion
}
