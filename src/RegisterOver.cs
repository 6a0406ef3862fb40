/// <summary>
/// Sends the collected registration data through RegisterUI when clicked.
/// </summary>
public class RegisterOver : UnityEngine.MonoBehaviour
{
    public RegisterUI m_registerUI;

    private void OnClick()
    {
        this.m_registerUI.SendRegisterData();
    }

    public RegisterOver()
    {
    }
}
