/// <summary>
/// Moves a shared index through 1 to 3 on each click, up for right arrows and down otherwise,
/// wrapping at both ends; for example, right from 3 gives 1. It then applies the matching element
/// from each of the three RegisterElement arrays, so each array needs at least three entries.
/// </summary>
public class RegisterArrow : UnityEngine.MonoBehaviour
{
    public ArrowType m_arrowType;
    public RegisterElement[] m_regEles;
    public RegisterElement[] m_hairEles;
    public RegisterElement[] m_faceEles;
    private int m_index = 1;

    private void OnClick()
    {
        if (m_arrowType == ArrowType.kRight)
        {
            this.m_index++;
        }
        else
        {
            this.m_index--;
        }
        if (this.m_index > 3)
        {
            this.m_index = 1;
        }
        else if (this.m_index < 1)
        {
            this.m_index = 3;
        }
        this.m_regEles[this.m_index - 1].Change();
        this.m_hairEles[this.m_index - 1].Change();
        this.m_faceEles[this.m_index - 1].Change();
    }

    public RegisterArrow()
    {
    }
}
