using UnityEngine;

public class LoadingAction : MonoBehaviour {
	public UILabel TipText;
	public float TimeInterval = 1.0f;
	private int NowIndex = 1;

	//是否开启Loading提示
	public bool IsEnableLoadingTip = true;

	// Use this for initialization
	void Start () {
		if (AppInfo.LoadingTips.Count > 0 && IsEnableLoadingTip) {
			// Random.Range with ints excludes the upper bound, so any tip may be chosen here.
			TipText.text = AppInfo.LoadingTips[Random.Range(0,AppInfo.LoadingTips.Count)];
		}
		InvokeRepeating ("TimeUp", TimeInterval, TimeInterval);
	}

	void TimeUp (){
		if (IsEnableLoadingTip && AppInfo.LoadingTips.Count > 0) {
			NowIndex += 1;
			// The index wraps at Count, so every tip is shown in turn, and with one tip index 0
			// repeats.
			if (NowIndex >= AppInfo.LoadingTips.Count) {
				NowIndex = 0;
			}
			TipText.text = AppInfo.LoadingTips [NowIndex];
		} else 
		{
			TipText.text = string.Empty;
		}
	}
}
