using UnityEngine;

/// <summary>
/// One category tab of the mall (InventoryMallTypeState.m_MallTypes). Clicking it makes it the
/// selected one; the selected tab lists its category and shows as chosen (its button disabled,
/// which UIButtonBackground draws with the disabled sprite).
/// </summary>
public class SelectMallType : MonoBehaviour
{
    public InventoryClothesType curType;

    void OnClick()
    {
        InventoryMallTypeState.mInstance.UpdateMallType(curType);
    }

    public void OnSelectedState(bool isSelected)
    {
        UIButtonBackground button = GetComponent<UIButtonBackground>();
        if (null != button)
        {
            button.isEnabled = !isSelected;
        }
        if (isSelected && null != MallManage.sInstance)
        {
            // A goods list, not the wish list (see MallMainMenuType).
            MallManage.sInstance.bWishBtn = true;
            MallManage.sInstance.ShowInvetoryType(curType);
        }
    }
}
