using UnityEngine;

/// <summary>
/// One impression tag of the profile (prefab "ImpressItem", built by CreateImpressList). Tapping it
/// shows or hides who wrote it; on one's own profile its delete button removes it.
/// </summary>
public class pImpressManger : MonoBehaviour
{
	public ImpressInfo impressInfo;

	void OnClick()
	{
		GameObject nameObject = transform.FindChild("name").gameObject;
		bool isShow = !nameObject.activeSelf;
		nameObject.SetActiveRecursively(isShow);
		transform.FindChild("tip_bg").gameObject.SetActiveRecursively(isShow);
	}

	/// <summary>
	/// Sends the delete and removes the tag locally without waiting for a reply.
	/// </summary>
	void OnClickDelete(GameObject go)
	{
		if (!pMananger.instance.isSelf)
		{
			return;
		}
		ProNetWorkMsg.ReqDeleteImpress(impressInfo.guid);
		pMananger.instance.personalInfo.impressList.Remove(impressInfo);
		CreateImpressList.instance.CreateImpressItems(pMananger.instance.personalInfo.impressList);
	}
}
