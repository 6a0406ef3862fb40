/*
 * Regenerates a stamina value stored on the default local account, one point per
 * TIME_PER_PHYSICAL_POWER seconds up to a cap that depends on level, and handles spending and
 * buying it. The account's m_sinceDateTime marks the start of the current regeneration interval.
 * OnEnable and updateDateTime add the whole intervals that have passed since that mark and move it
 * forward. Update counts down the rest while the component runs, and OnDisable writes the
 * remainder back before saving. The static spend, restore and buy methods change the account, send
 * the new value through ProNetWorkMsg and save. Purchase limits and prices come from the ppDataLib
 * table loaded from XML.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhysicalPowerController : MonoBehaviour
{
    /// <summary>
    /// Seconds needed to regenerate one point; 300 gives 12 points per hour.
    /// </summary>
    public static float TIME_PER_PHYSICAL_POWER = 300;
    public static int PHYSICAL_POWER_PER_MULTIGAME = 10;

    /// <summary>
    /// Two days in seconds (172800), passed as the interval to ScheduleRepeatNotification.
    /// </summary>
    public static int NOTIFICATION_SECOND = 2 * 86400;
    void Start()
    {
        Vector3 pos = transform.localPosition;
        // Changes only z, setting the panel's depth from DepthDef; x and y keep their values.
        pos.z = DepthDef.PHYSICAL_POWER_BAR_PANEL;
        transform.localPosition = pos;
    }
    void OnEnable()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        DateTime dtSinceTime;
        try
        {
            // If the timestamp cannot be parsed, it falls back to now, which grants no offline
            // points.
            dtSinceTime = DateTime.Parse(account.m_sinceDateTime);
        }
        catch (System.Exception e)
        {
            dtSinceTime = DateTime.Now;
            
            Debug.LogWarning(e.ToString());
        }
        float secondDif = (float)DateTime.Now.Subtract(dtSinceTime).TotalSeconds;
        // Example: 1000 seconds since the mark gives 3 whole points plus 100 seconds into the next
        // one, so m_leftTime becomes 200 and the mark moves to 100 seconds ago.
        m_leftTime = TIME_PER_PHYSICAL_POWER - (secondDif % TIME_PER_PHYSICAL_POWER);
        account.m_sinceDateTime = DateTime.Now.Subtract(new TimeSpan(0, 0, (int)(TIME_PER_PHYSICAL_POWER - m_leftTime))).ToString();
        account.m_physicalPower += (int)(secondDif / TIME_PER_PHYSICAL_POWER);
        int maxPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        // Points above the cap are dropped here, but the mark is not reset to now as it is in
        // updateDateTime.
        if (account.m_physicalPower >= maxPower)
        {
            account.m_physicalPower = maxPower;
        }
    }
    void OnDisable()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        // Stores the mark as now minus the seconds already spent in the current interval, so
        // OnEnable can resume the countdown from the same point.
        account.m_sinceDateTime = DateTime.Now.Subtract(new TimeSpan(0,0,(int)(TIME_PER_PHYSICAL_POWER - m_leftTime))).ToString();
        dLocalAccountList.getInstance().save();
    }
    /// <summary>
    /// Pausing saves the same way as a disable, and resuming recomputes offline gains the same way
    /// as an enable.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnDisable();
        }
        else
        {
            OnEnable();
        }
    }
    /// <summary>
    /// Update writes "power / max" into this label every frame.
    /// </summary>
    public UILabel m_physicalPowerLabel;

    /// <summary>
    /// Seconds until the next point. OnEnable sets it and Update counts it down.
    /// </summary>
    float m_leftTime = 0;
    void Update()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        int maxPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        // At or above the cap the countdown stops, so m_leftTime keeps its current value.
        if (account.m_physicalPower < maxPower)
        {
            m_leftTime -= Time.deltaTime;
            if (m_leftTime <= 0)
            {
                m_leftTime = TIME_PER_PHYSICAL_POWER;
                account.m_physicalPower++;
                // Each granted point restarts the interval mark at now, matching the full reset of
                // m_leftTime.
                account.m_sinceDateTime = DateTime.Now.ToString();
            }
        }
        if (account.m_physicalPower >= maxPower)
        {
            account.m_physicalPower = maxPower;
        }
        
        m_physicalPowerLabel.text = account.m_physicalPower + " / " + maxPower;
    }

    void OnClickGetMore(GameObject go)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        GameObject messageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
        MessageBoxPanelController messageBox = messageBoxObj.GetComponent<MessageBoxPanelController>();
        // The quoted price is for the next purchase of the day, hence today's count + 1.
        messageBox.setMessage(LanguageUtil.getText("power_buy"), string.Format(LanguageUtil.getText("power_buy_notice"), ppDataLib.getInstance().costTime(GetAlreadyBuyCountToday() + 1)));
        // The Yes action is given as GameMain's object plus the method name
        // BuyPhysicalPowerFromServer.
        messageBox.setYesButton("Yes", GameMain.instance.gameObject, "BuyPhysicalPowerFromServer");
        messageBox.setNoButton("No", null, string.Empty);
    }

    /// <summary>
    /// Static catch-up called before balance checks, so spending counts offline regeneration even
    /// when the component is not active. When the cap is reached, the mark is reset to now, so time
    /// spent already full is not later counted as regeneration.
    /// </summary>
    public static void updateDateTime()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        DateTime dtSinceTime;
        try
        {
            dtSinceTime = DateTime.Parse(account.m_sinceDateTime);
        }
        catch (System.Exception e)
        {
            dtSinceTime = DateTime.Now;
            Debug.LogWarning(e.ToString());
        }
        float secondDif = (float)DateTime.Now.Subtract(dtSinceTime).TotalSeconds;
        float leftTime = TIME_PER_PHYSICAL_POWER - (secondDif % TIME_PER_PHYSICAL_POWER);
        account.m_sinceDateTime = DateTime.Now.Subtract(new TimeSpan(0, 0, (int)(TIME_PER_PHYSICAL_POWER - leftTime))).ToString();
        account.m_physicalPower += (int)(secondDif / TIME_PER_PHYSICAL_POWER);
        int maxPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        if (account.m_physicalPower >= maxPower)
        {
            account.m_physicalPower = maxPower;
            account.m_sinceDateTime = DateTime.Now.ToString();
        }
        dLocalAccountList.getInstance().save();
    }
    /// <summary>
    /// Checks the balance without spending anything. If it is too low, it shows a purchase offer
    /// priced for the next purchase today. Once the daily count has reached the number of table
    /// entries, it shows an OK-only notice instead. In both cases it returns false.
    /// </summary>
    public static bool isMoreThan(int physicalPower)
    {
        updateDateTime();
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (account.m_physicalPower >= physicalPower)
        {
            return true;
        }
       
        int alreadyCount = GetAlreadyBuyCountToday();
        if (alreadyCount < ppDataLib.getInstance().maxTimesPerDay())
        {
            GameObject messageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController messageBox = messageBoxObj.GetComponent<MessageBoxPanelController>();
            messageBox.setMessage(LanguageUtil.getText("power_not_enough_notice"), string.Format(LanguageUtil.getText("power_not_enough_guide"), physicalPower, ppDataLib.getInstance().costTime(alreadyCount + 1)));
            messageBox.setYesButton("Yes", GameMain.instance.gameObject, "BuyPhysicalPowerFromServer");
            messageBox.setNoButton("No", null, string.Empty);
        }
        else
        {
            GameObject messageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController messageBox = messageBoxObj.GetComponent<MessageBoxPanelController>();
            messageBox.setMessage(LanguageUtil.getText("power_not_enough_notice"), string.Format(LanguageUtil.getText("power_notice_not_enough"), physicalPower));
            messageBox.setYesButton("OK", null, string.Empty);
        }
        return false;
    }

    /// <summary>
    /// Deducts without calling updateDateTime and without checking the balance. The result is
    /// raised to zero if negative before the ushort conversion for the server.
    /// </summary>
    public static void expendForce(int physicalPower)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        account.m_physicalPower -= physicalPower;
        if (account.m_physicalPower < 0)
        {
            account.m_physicalPower = 0;
        }
        ProNetWorkMsg.ReqPhysicalPowerSave((ushort)account.m_physicalPower);
        PluginUtil.ScheduleRepeatNotification(LanguageUtil.getText("notification_physical_power"), NOTIFICATION_SECOND);
        dLocalAccountList.getInstance().save();
        notification();
    }

    /// <summary>
    /// Works like isMoreThan, but on success it deducts, sends the new value to the server, saves
    /// and reschedules notifications before returning true. On failure nothing is deducted.
    /// </summary>
    public static bool expend(int physicalPower)
    {
        updateDateTime();
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (account.m_physicalPower >= physicalPower)
        {
            account.m_physicalPower -= physicalPower;
            if (account.m_physicalPower < 0)
            {
                account.m_physicalPower = 0;
            }
            ProNetWorkMsg.ReqPhysicalPowerSave((ushort)account.m_physicalPower);
            dLocalAccountList.getInstance().save();
            notification();
            return true;
        }
        int alreadyCount = GetAlreadyBuyCountToday();
        if (alreadyCount < ppDataLib.getInstance().maxTimesPerDay())
        {
            GameObject messageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController messageBox = messageBoxObj.GetComponent<MessageBoxPanelController>();
            messageBox.setMessage(LanguageUtil.getText("power_not_enough_notice"), string.Format(LanguageUtil.getText("power_not_enough_guide"), physicalPower, ppDataLib.getInstance().costTime(alreadyCount + 1)));
            messageBox.setYesButton("Yes", GameMain.instance.gameObject, "BuyPhysicalPowerFromServer");
            messageBox.setNoButton("No", null, string.Empty);
        }
        else
        {
            GameObject messageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController messageBox = messageBoxObj.GetComponent<MessageBoxPanelController>();
            messageBox.setMessage(LanguageUtil.getText("power_not_enough_notice"), string.Format(LanguageUtil.getText("power_notice_not_enough"), physicalPower));
            messageBox.setYesButton("OK", null, string.Empty);
        }
        return false;
    }
    public static int needPhysicalPower(int musicId)
    {
        // Game define 44 holds the costs per difficulty, separated by semicolons. Empty entries
        // are dropped, so "5;;10" gives two entries and shifts the indices.
        string[] needPower = GameDefine.GetGameDefine(44).Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        Music midiData = GameData.instance.getMusicData(musicId);
        // DiffType 1, 2 and 3 select entries 0, 1 and 2; any other value returns 99999.
        if (midiData.DiffType == 1)
        {
            return int.Parse(needPower[0]);
        }
        else if (midiData.DiffType == 2)
        {
            return int.Parse(needPower[1]);
        }
        else if (midiData.DiffType == 3)
        {
            return int.Parse(needPower[2]);
        }

        return 99999;
    }

    /// <summary>
    /// Adds the points after the catch-up. A gain that reaches the cap also resets the interval
    /// mark to now.
    /// </summary>
    public static void restorePhysicalPower(int physicalPower)
    {
        updateDateTime();
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        account.m_physicalPower += physicalPower;
        int maxPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        if (account.m_physicalPower >= maxPower)
        {
            account.m_physicalPower = maxPower;
            account.m_sinceDateTime = DateTime.Now.ToString();
        }
        ProNetWorkMsg.ReqPhysicalPowerSave((ushort)account.m_physicalPower);
        dLocalAccountList.getInstance().save();
    }

    /// <summary>
    /// Fills stamina to the cap and counts the purchase; the first purchase on a new day sets the
    /// count to 1. Unlike GetAlreadyBuyCountToday, the DateTime.Parse here has no try/catch around
    /// it.
    /// </summary>
    public static void BuyFull()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        // Sets the balance to exactly the level cap rather than adding to it.
        account.m_physicalPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        // m_lastBuyDate is written from DateTime.Today, so after parsing it is midnight and
        // compares equal to Today on the same day.
        if (DateTime.Today.CompareTo(DateTime.Parse(account.m_lastBuyDate)) == 0)
        {
            account.m_alreadyBuyCount++;
        }
        else
        {
            account.m_alreadyBuyCount = 1;
            account.m_lastBuyDate = DateTime.Today.ToString();
        }
        dLocalAccountList.getInstance().save();
    }

    /// <summary>
    /// Returns today's purchase count. If the stored date cannot be parsed or belongs to another
    /// day, the count is reset to zero first. These changes stay in memory, because this method
    /// does not call save.
    /// </summary>
    public static int GetAlreadyBuyCountToday()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        DateTime lastBuyDate;
        try
        {
            lastBuyDate = DateTime.Parse(account.m_lastBuyDate);
        }
        catch (System.Exception e)
        {
            lastBuyDate = DateTime.Today;
            account.m_alreadyBuyCount = 0;
            account.m_lastBuyDate = DateTime.Today.ToString();
            Debug.LogWarning(e.ToString());
        }
        // The comparison with Today works because both values are at midnight. A stored value with
        // a time of day would compare unequal and reset the count.
        if (lastBuyDate.CompareTo(DateTime.Today) != 0)
        {
            account.m_alreadyBuyCount = 0;
            account.m_lastBuyDate = DateTime.Today.ToString();
        }
        return account.m_alreadyBuyCount;
    }

    /// <summary>
    /// Clears pending notifications and schedules the repeating one again. It then adds a one-off
    /// notification for the time when stamina would be full.
    /// </summary>
    public static void notification()
    {
        PluginUtil.ClearLocalNotification();
        PluginUtil.ScheduleRepeatNotification(LanguageUtil.getText("notification_physical_power"), NOTIFICATION_SECOND);
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        int maxPower = ExpConfig.GetMaxPhysicalPower(account.m_level);
        // Example: a cap of 100 and a balance of 80 give 20 × 300 = 6000 seconds, which is
        // scheduled. A gap of 10 points gives 3000 seconds, which is under the one-hour threshold,
        // so no one-off notification is added.
        int delaySeconds = (int)((maxPower - account.m_physicalPower) * TIME_PER_PHYSICAL_POWER);
        if (delaySeconds > 3600)
        {
            PluginUtil.ScheduleLocalNotification(LanguageUtil.getText("notification_physical_power"), delaySeconds);
        }
    }
}
/// <summary>
/// Lazily built singleton holding the daily purchase price table. The first getInstance call loads
/// it, and later calls return the same object.
/// </summary>
public class ppDataLib
{
    private ppDataLib()
    {
    }
    private static ppDataLib sInstance = null;
    public static ppDataLib getInstance() {
        if (sInstance == null)
        {
            sInstance = new ppDataLib();
            sInstance.load();
        }
        return sInstance;
    }


    /// <summary>
    /// Reads Configs/Physical_PowerSupply as XML and adds a Times-to-Cost entry for each Supply
    /// child of the root. Any exception, such as a duplicate Times key from Dictionary.Add or a
    /// missing attribute, is logged and stops loading, and the entries added so far are kept.
    /// </summary>
    private void load()
    {
        
        try
        {
            m_costOfTime.Clear();
            TextAsset text = ResManager.Load("Configs/Physical_PowerSupply") as TextAsset;
            System.Xml.XmlDocument doc = new  System.Xml.XmlDocument();
            doc.LoadXml(text.text);
            foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name.Equals("Supply"))
                {
                    int times = int.Parse(node.Attributes["Times"].Value);
                    int costValue = int.Parse(node.Attributes["Cost"].Value);
                    m_costOfTime.Add(times, costValue);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
            return;
        }
    }

    public System.Collections.Generic.Dictionary<int, int> m_costOfTime = new System.Collections.Generic.Dictionary<int, int>();

    public int maxTimesPerDay(){
        // Counts entries, not the largest Times value, so callers treat the table as covering
        // purchases 1 up to the count.
        return m_costOfTime.Keys.Count;
    }

    public int costTime(int times){
        // The Dictionary indexer throws KeyNotFoundException when times has no entry.
        return m_costOfTime[times];
    }
}
