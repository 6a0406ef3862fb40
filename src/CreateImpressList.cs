/*
 * Builds a horizontal row of impression items under the "Panel_personality/impress" panel from a
 * list of ImpressInfo entries, replacing any row built earlier. The component is reached through a
 * lazily found static instance. CreateImpressItems first destroys the previous items through
 * ClearImpressItems, then instantiates one prefab per entry, fills its labels and hands the entry
 * to the item's pImpressManger. The delete button is switched off unless pMananger.instance.isSelf
 * is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateImpressList : MonoBehaviour {
	protected static CreateImpressList sInstance = null;
	public static CreateImpressList instance
	{
		get{
			if(sInstance == null)
			{
				// The scene search runs only while the cached reference is null, so later calls
				// reuse the component found the first time.
				sInstance = FindObjectOfType(typeof(CreateImpressList)) as CreateImpressList;
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Suffix for item names. ClearImpressItems resets it, so every rebuild names its items
	/// ListItem0, ListItem1 and so on.
	/// </summary>
	uint countIndex;
	ArrayList impressItemArray = new ArrayList();

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Creates the impress items.
	/// </summary>
	public void CreateImpressItems(List<ImpressInfo> impressList)
	{
		ClearImpressItems();

		float posX = -130;
		float posY = -25;
		float posZ = -0.1f;
		
		GameObject tempObject = null;

		foreach(ImpressInfo info in impressList )
		{
			GameObject itemObject = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_Items/ImpressItem"));
			itemObject.name = "ListItem"+countIndex;
			itemObject.transform.parent = GameObject.Find("Panel_personality/impress").transform;
			itemObject.transform.localScale = new Vector3(1,1,1);
			// Items step 100 units to the right from x = -130, so the third item sits at x = 70.
			// There is no wrapping, so a long list keeps running to the right.
			itemObject.transform.localPosition = new Vector3(posX,posY,posZ);
			posX += 100;
			countIndex ++;
			
			tempObject = itemObject.transform.FindChild("name").gameObject;
			
			tempObject.GetComponent<UILabel>().text = info.name;


            
			tempObject = itemObject.transform.FindChild("impress").gameObject;
			
			tempObject.GetComponent<UILabel>().text = info.impress;
			
			//whether or not could be deleted
			if(!pMananger.instance.isSelf)
			{
				itemObject.transform.FindChild("btn_delete").gameObject.SetActiveRecursively(false);
			}

			itemObject.GetComponent<pImpressManger>().impressInfo = info;
            // The name label is filled above and then hidden together with tip_bg, so only the
            // impression text stays visible.
            itemObject.transform.FindChild("name").gameObject.SetActiveRecursively(false);
            itemObject.transform.FindChild("tip_bg").gameObject.SetActiveRecursively(false);

			impressItemArray.Add(itemObject);
		}
	}

	/// <summary>
	/// Clears the impress items.
	/// </summary>
	void ClearImpressItems()
	{
		foreach (GameObject itemObject in impressItemArray) {
		
			Destroy(itemObject);
		}
		impressItemArray.Clear();

		countIndex = 0;
	}
}
