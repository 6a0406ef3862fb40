/*
 * Handles choosing a character's sex during registration. A click on a different sex reloads the
 * character, stores the sex on the default account, refreshes the portrait for it and asks
 * RegisterUI for a random nickname.
 */
using UnityEngine;

public class RegisterSeletedPlayer : MonoBehaviour
{
    public byte sex;
    public RegisterUI m_registerUI;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnClick()
    {
        // Clicking the sex that is already selected does nothing, so the nickname is not rerolled.
        if (this.sex != this.m_registerUI.sex)
        {
            this.m_registerUI.LoadCharacter(this.sex);

            dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
            account.m_gender = this.sex;
            m_registerUI.m_portraitController.changeIcon(sex, account.m_portraitId, account.m_photoName);

            this.m_registerUI.OnClickRandomNick(null);
        }
    }

    private void ChangeUserIcon()
    {
        UITexture texture = GameObject.Find("Portrait/Texture").GetComponent<UITexture>();
        if (this.sex == 0)
        {
            texture.mainTexture = ResManager.Load("userhead/nan") as Texture;
        }
        else
        {
            texture.mainTexture = ResManager.Load("userhead/nv") as Texture;
        }
    }
}
