/*
 * Fades a list tile by how far it sits from the center after a drag. UpdateDragFinish adds the
 * tile's local x to its parent's and measures that distance in tile widths. It rounds the distance
 * and, when the whole number changes, applies it through ChangeItemAlpha and ChangeItemScale. A
 * distance of zero also tells the parent's LocalMusicManager to update the page for this tile's
 * song. The tile must carry a LocalMusicItem, and its parent must carry a LocalMusicManager.
 */
using UnityEngine;
using System.Collections;


public class MusicEffectItem : MonoBehaviour
{
	
	public bool m_IsCenter;
	
	
	public Vector3 m_Position;
	public Vector3 m_Scale;
	public float m_alpha;

	
	public float ItemWidth;
	public float ItemHight ;
	private float addHight= 0;
	private float ScreenHalfWidth;
	
	private Vector3 m_selfScale;
	
	private bool m_isCenter;
	
	//range左边位置值
	private static float centerRange = 10;
	
	public UISlicedSprite[] m_alphaObjects;
	public UISprite[] m_alphaSprite;
	public UILabel[] m_alphaLabel;
	public UITexture[] m_alphaTexture;
	
	/// <summary>
	/// Alpha lost per tile width of distance from the center.
	/// </summary>
	private float OBJECT_ALPHA_INDEX_NUMBER = 0.2f;

	/// <summary>
	/// Starts at 0.1, a value the rounded distance never takes, so the first call always applies
	/// alpha.
	/// </summary>
	private float curPercent = 0.1f;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void ChangeItemAlpha(float percent)
	{
		foreach (UISlicedSprite uiObject in m_alphaObjects)
		{
			// Example: percent 2 gives 1 - 2 * 0.2 = 0.6, and percent 5 gives 0.
			uiObject.alpha = 1 - (percent * OBJECT_ALPHA_INDEX_NUMBER);
		}
		
		foreach (UISprite uiObject in m_alphaSprite)
		{
			uiObject.alpha = 1 - (percent * OBJECT_ALPHA_INDEX_NUMBER);
		}
		
		foreach (UILabel uiObject in m_alphaLabel)
		{
			uiObject.alpha = 1 - (percent * OBJECT_ALPHA_INDEX_NUMBER);
		}
		
		foreach (UITexture uiObject in m_alphaTexture)
		{
			uiObject.alpha = 1 - (percent * OBJECT_ALPHA_INDEX_NUMBER);

		}
		
	}
	
	public void ChangeItemScale(float percent)
	{
	}
	
	public void UpdateDepth(float percent)
	{
	}
	
	private System.Collections.IEnumerator StartUpdateScale(float percent)
	{
		// The target is m_selfScale shrunk by a tenth per unit of percent. The loop moves a tenth
		// of the gap ten times before the single yield, so the whole change happens in one step.
		Vector3 scale = m_selfScale * (1 - percent * 0.1f);
		
		Vector3 newVector = base.gameObject.transform.localScale - scale;
		
		float x = newVector.x;
		float y = newVector.y;
		float z = newVector.z;
		
		for (int i = 0; i < 10; i++)
		{
            base.gameObject.transform.localScale = new Vector3(base.gameObject.transform.localScale.x - x / 10, base.gameObject.transform.localScale.y - y / 10, base.gameObject.transform.localScale.z - z / 10);
		}
		
		yield return null;
	}
	

	
	//移动终了后判断当前是否正中央
	public void  UpdateDragFinish()
	{
		if(base.gameObject.transform.parent == null)
		{
			return ;
		}
	    
        // ScreenHalfWidth is added here and subtracted again below, so percent is |item x + parent
        // x| / ItemWidth. Example: 490 and -337 give 153 / 315 = 0.49, which rounds to 0, so the
        // tile counts as centered.
        float itemCurPosition = base.gameObject.transform.localPosition.x + base.transform.parent.localPosition.x + ScreenHalfWidth;
		    
		// 因为坚持在PC跟手机上面都没不能检测到transform.localScale变化，所以只能用相对位置计算了
		float percent = Mathf.Abs(itemCurPosition - ScreenHalfWidth) / ItemWidth;

        percent = Mathf.Round(percent);
            
        if (curPercent != percent)
		{

            curPercent = percent;

			ChangeItemAlpha(percent);
            ChangeItemScale(percent);
        }

        if (percent == 0)
        {
            int musicID = base.GetComponent<LocalMusicItem>().m_musicID;
            base.transform.parent.gameObject.GetComponent<LocalMusicManager>().CenterPage(musicID);
        }
    }
   
}
