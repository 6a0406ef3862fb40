using UnityEngine;

/// <summary>
/// One category tab of the bag (InventoryMallTypeState.m_InventoryTypes). Clicking it makes it the
/// selected one; the selected tab lists its category and shows as chosen (its button disabled,
/// which UIButtonBackground draws with the disabled sprite).
/// </summary>
public class SelectInventoryType : MonoBehaviour
{
    public InventoryClothesType curType;

    void OnClick()
    {
        InventoryMallTypeState.mInstance.UpdateInventoryType(curType);
    }

    public void OnSelectedState(bool isSelected)
    {
        UIButtonBackground button = GetComponent<UIButtonBackground>();
        if (null != button)
        {
            button.isEnabled = !isSelected;
        }
        if (isSelected && null != BagManage.sInstance)
        {
            BagManage.sInstance.ShowInvetoryType(curType);
        }
    }
}
