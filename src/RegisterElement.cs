/*
 * Applies one registration choice to RegisterUI when Change is called, passing its type, its index
 * as a byte and an id chosen by the UI's current sex, where 0 selects the male fields. Clothes
 * elements send every id in the chosen array, each followed by a model change, so the last id is
 * applied last. Other elements send a single button id.
 */
using UnityEngine;

public class RegisterElement : MonoBehaviour
{
    public registerType m_curType;
    public int m_famaleRegisterBtnID;
    public int m_maleRegisterBtnID;
    public RegisterUI m_registerUI;
    public int m_index;
    public int[] m_famaleClothesID;
    public int[] m_maleClothesID;
    public bool m_IsClothes;

    public void Change()
    {
        if (this.m_IsClothes)
        {
            int[] array = (this.m_registerUI.sex == 0) ? this.m_maleClothesID : this.m_famaleClothesID;
            int[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                int num = array2[i];
                this.m_registerUI.SetRegisterData(this.m_curType, num, (byte)this.m_index, array);
                this.m_registerUI.ChangeModel(num);
            }
        }
        else
        {
            int num2 = (this.m_registerUI.sex == 0) ? this.m_maleRegisterBtnID : this.m_famaleRegisterBtnID;
            this.m_registerUI.SetRegisterData(this.m_curType, num2, (byte)this.m_index, this.m_famaleClothesID);
            this.m_registerUI.ChangeModel(num2);
        }
    }

    public RegisterElement()
    {
    }
}
