/*
 * Fills the wish panel with one item per AssetData entry, laid out in two columns. Each item gets
 * its name, price and atlas icon. CreateWishItems first clears the items it made before. For each
 * entry it then instantiates the prefab, fills its labels, calls SetItemIcon and stores the data
 * on the item's pWishManager. SetItemIcon brings the item atlas into the scene on first need and
 * caches it in itemAtlases and itemUIAtlas for later calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWishList : MonoBehaviour
{
    //单例
    protected static CreateWishList sInstance = null;

    public static CreateWishList instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(CreateWishList)) as CreateWishList;
            }
            return sInstance;
        }
    }

    uint countIndex = 0;
    GameObject itemAtlases;
    UIAtlas itemUIAtlas;
    ArrayList wishItemArray = new ArrayList();

    // Use this for initialization
    void Start()
    {

    }   

    public void CreateWishItems(List<AssetData> wishList)
    {
        ClearWishItems();

        float posX = -110;
        float posY = 120;
        float posZ = -0.1f;;
        GameObject itemObject = null;

        foreach (AssetData data in wishList)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(ResManager.Load("Prefabs/Prefab_Items/pWishItem"));
            obj.name = "ListItem" + countIndex++;
            obj.transform.parent = GameObject.Find("Panel_wish/Panel_wish_List").transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(posX, posY, posZ);
            // countIndex was already incremented when the item was named, so these lines place the
            // next item. After the first item the next goes to (110, 120). After the second, x
            // returns to -110 and y drops by 90 to 30. Rows go on 90 units apart.
            posX = -110 + (countIndex % 2) * 220;
            posY -= ((countIndex - 1) % 2) * 90;

            itemObject = obj.transform.FindChild("itemName").gameObject;
            itemObject.GetComponent<UILabel>().text = data.assetName;

            itemObject = obj.transform.FindChild("itemPrice").gameObject;
            itemObject.GetComponent<UILabel>().text = data.itemPrice.ToString();

            itemObject = obj.transform.FindChild("itemIcon").gameObject;

            SetItemIcon(itemObject,data.assetIcon);

            //保存当前wish对像
            obj.GetComponent<pWishManager>().wish = data;

            wishItemArray.Add(obj);
        }
    }

    public void SetItemIcon(GameObject iconObj, string iconName)
    {
        // The lookup runs only until itemAtlases is set. The atlas prefab is instantiated only
        // when no object named ItemAtlases or ItemAtlases(Clone) exists. An instantiated copy
        // carries the (Clone) suffix, which is why both names are searched.
        if (!itemAtlases)
        {
            if (!GameObject.Find("ItemAtlases") && !GameObject.Find("ItemAtlases(Clone)"))
            {
                GameObject.Instantiate(ResManager.Load("Atlases/ItemAtlases"));
            }

            if (GameObject.Find("ItemAtlases"))
            {
                itemAtlases = GameObject.Find("ItemAtlases");
                itemAtlases.name = "ItemAtlases";
                itemUIAtlas = itemAtlases.GetComponent<UIAtlas>();
            }
            else if (GameObject.Find("ItemAtlases(Clone)"))
            {
                itemAtlases = GameObject.Find("ItemAtlases(Clone)");
                itemAtlases.name = "ItemAtlases(Clone)";
                itemUIAtlas = itemAtlases.GetComponent<UIAtlas>();
            }
        }

        UISprite itemSprite = iconObj.GetComponent<UISprite>();
        // Every icon shares the cached atlas; only the sprite name changes per item.
        itemSprite.atlas = itemUIAtlas;
        itemSprite.spriteName = iconName;
    }

    void ClearWishItems()
    {
        foreach(GameObject itemObj in wishItemArray )
        {
            GameObject.Destroy(itemObj);
            
        }

        wishItemArray.Clear();
        
        // Resetting countIndex here is what makes the layout arithmetic in CreateWishItems start
        // again from the first cell.
        countIndex = 0;  
    }

    void Update()
    {
    }
}
