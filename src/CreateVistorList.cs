/*
 * Builds the visitor strip from a list of VistorInfo records. Each call destroys the items made by
 * the previous call and sorts the list by time, newest value first. It then instantiates one
 * prefab per visitor in a single row. vistorItemArray and countIndex are shared by
 * CreateVistorItems and ClearVistorItems, so clearing first restarts item names at ListItem0. The
 * instance getter finds the scene component on first use and caches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CreateVistorList : MonoBehaviour
{
    //单例
    protected static CreateVistorList sInstance = null;

    public static CreateVistorList instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(CreateVistorList)) as CreateVistorList;
            }
            return sInstance;
        }
    }

    uint countIndex;
    ArrayList vistorItemArray = new ArrayList();

    // Use this for initialization
    void Start()
    {

    }

    public void CreateVistorItems(List<VistorInfo> vistorList)
    {
        ClearVistorItems();

        float posX = -130;
        float posY = 0;
        float posZ = -0.1f;
        GameObject itemObject = null;
        // Sorts the caller's list in place, so the caller sees the new order after this call.
        vistorList.Sort(new IcpVistorTime());

        foreach (VistorInfo vistorInfo in vistorList)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(ResManager.Load("Prefabs/Prefab_Items/VistorItem"));
            obj.name = "ListItem" + countIndex;
            obj.transform.parent = GameObject.Find("Panel_Vistor_List").transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Items go left to right, 130 units apart: the first at x = -130, the second at 0 and
            // the third at 130.
            obj.transform.localPosition = new Vector3(posX, posY, posZ);

            posX += 130;
            ++countIndex;

            //头像
            PictureUtil.Instance.SetUserHeadPicture(vistorInfo.guid.ToString(), obj.transform.FindChild("Head").GetComponent<UITexture>(), vistorInfo.sex,vistorInfo.iconId );

            //名字
            itemObject = obj.transform.FindChild("Name").gameObject;
            itemObject.GetComponent<UILabel>().text = vistorInfo.name;
            // The name colour follows sex: 0 gives blue and any other value gives magenta.
            if (vistorInfo.sex == 0)
            {
                itemObject.GetComponent<UILabel>().color = Color.blue;
            }
                
            else
            {
                itemObject.GetComponent<UILabel>().color = Color.magenta;
            }

            vistorItemArray.Add(obj);
        }

    }

    public class IcpVistorTime : IComparer < VistorInfo >
    {
        public int Compare(VistorInfo x, VistorInfo y)
        { 
            // Negating the comparison reverses it, so larger time values sort before smaller ones.
            return -x.time.CompareTo(y.time);
        }
    }


	// Update is called once per frame
	void Update()
    {

	}

    void ClearVistorItems()
    {
        foreach (GameObject itemObj in vistorItemArray)
        {
            GameObject.Destroy(itemObj);

        }

        // Emptying the array and zeroing countIndex lets the next build start fresh, without
        // reusing destroyed objects.
        vistorItemArray.Clear();

        countIndex = 0;
    }
}
