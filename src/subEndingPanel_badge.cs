/*
 * Start hides the money object and records its scale. ShowBadges uses Invoke to activate this
 * badge's GameObject after the given number of seconds, then calls MoveMoney.
 */
using UnityEngine;

public class subEndingPanel_badge : MonoBehaviour
{
    public GameObject m_money;
    public GameObject m_targetMoney;

    private Vector3 moneyScale = Vector3.zero;

    void Start()
    {
        hideMoney();
        moneyScale = m_money.transform.localScale;
    }

    void Update()
    {
    }

    public void ShowBadges( float time )
    {
        Invoke("ExcuteShowBadges",time);
    }

    void ExcuteShowBadges()
    {
        gameObject.active = true;
        MoveMoney();
    }

    void MoveMoney()
    {
    }

    public void hideMoney()
    {
        m_money.active = false;
    }

    void RemoveTweenPos()
    {
        TweenPosition tp = m_money.GetComponent<TweenPosition>();
        if( tp != null )
            Destroy(tp);
    }
}
