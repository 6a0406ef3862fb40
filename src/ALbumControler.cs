/*
 * Loads the viewed user's photo album from the app server once, when the object wakes. It turns
 * the JSON reply into one UserPicture item per photo under this object's UITable, and loads each
 * thumbnail asynchronously. For the user's own album it also adds a slot with an add button.
 * AddPicture builds its URLs from baseUrl, which loadPics sets, so pictures can only be added
 * after the list has loaded. RemovePicture deletes an item locally and then asks the server to
 * delete the photo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class AlbumControler : MonoBehaviour
{
    public UILabel AlbumLabel;
    
    private string baseUrl;
    private string uid;
    
    private GameObject prefab;
    void Awake() 
    {
        dLocalAccountList.AccountInfo defAcct = dLocalAccountList.getInstance().getDefaultAccount();
        uid = pMananger.instance.personalInfo.guid.ToString();
        // Your own album gets the fixed "photo_MY" text; for anyone else, the "photo" text is used
        // as a format string with their name inserted.
        AlbumLabel.text = pMananger.instance.isSelf ? LanguageUtil.getText("photo_MY") : string.Format(LanguageUtil.getText("photo"), pMananger.instance.personalInfo.name);
        // Instance stays null until this Awake runs.
        instance = this;
        prefab = (GameObject)Resources.Load("Prefabs/Prefab_Items/UserPicture");
        StartCoroutine(loadData());
    }

    private static AlbumControler instance = null;
    public static AlbumControler Instance {     
        get {
            return instance;
        }
    }

    IEnumerator loadData()
    {
        WWW www = new WWW(AppInfo.ExtAppServer+"app/index.php?c=res&a=getUserAlbum&uid="+uid);
        yield return www;
        // On a failed request the error is only logged, so the table stays empty: no pictures and
        // no add slot.
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        parseData(www.text);
    }

    void parseData(string jsonText)
    {
        Debug.Log(jsonText);
        JsonData jd = JsonMapper.ToObject(jsonText.Trim());
        loadPics(jd);
    }

    void loadPics(JsonData jd)
    {
        // The reply must have an "urlbase" string and a "fileIds" object. Only the keys of fileIds
        // are used as picture ids; their values are ignored. An empty fileIds gives only the add
        // slot, and only for your own album.
        baseUrl = (string)jd["urlbase"];
        ArrayList fileList = new ArrayList();
        for (int i = 0; i < jd["fileIds"].Count;i++)
        {
            AddPicture(jd["fileIds"].GetFieldAt(i).Key);
        }
        if (pMananger.instance.isSelf)
        {
            AddFunctionalSlot();
        }
    }

    public void AddPicture(string picID)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.gameObject.transform.parent = gameObject.transform;
        go.transform.position = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.gameObject.layer = gameObject.layer;
        // The item is named after its id so RemovePicture can find it again with FindChild(picID).
        go.name = picID;

        // For example, baseUrl B, uid "42" and picID "7" give B+"42_7thum.jpg" for the thumbnail
        // and B+"42_7.jpg" for the full image.
        string thumbUrl    = baseUrl+uid+"_"+picID+"thum.jpg";
        string url = baseUrl+uid+"_"+picID+".jpg";
        go.GetComponent<UserPictureItemControler>().PicUrl = url;
        Debug.Log(thumbUrl);
        ASyncWWWLoader.Instance.Load(thumbUrl,new ASyncWWWLoader.LoadFinishDelegate(onPicLoaded),go);
        gameObject.GetComponent<UITable>().Reposition();
    }

    void AddFunctionalSlot()
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.gameObject.transform.parent = gameObject.transform;
        go.transform.position = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.gameObject.layer = gameObject.layer;
        // This item keeps the prefab's default name and shows the add button instead of a picture,
        // so RemovePicture cannot reach it by id.
        go.transform.FindChild("PicItem").FindChild("AddBtn").gameObject.SetActive(true);
        go.transform.FindChild("PicItem").FindChild("Picture").gameObject.SetActive(false);
        gameObject.GetComponent<UITable>().Reposition();
    }

    void onPicLoaded(WWW www,object param)
    {
        // On a failed thumbnail load the item keeps its DefaultIcon.
        if (www.error != null)
        {
            return;
        }

        GameObject go = (GameObject)param;
        // param is the item that AddPicture handed to the loader, so the texture goes into that
        // item's own Picture child.
        UITexture texture = go.transform.FindChild("PicItem").FindChild("Picture").GetComponent<UITexture>();
        texture.mainTexture = www.texture;
        go.transform.FindChild("PicItem").FindChild("DefaultIcon").gameObject.SetActive(false);
    }

    public void OnClickUpload(GameObject go)
    {
 
        PanelManager.instance.ShowPanel("GetPicturePanel");
    }

    public void RemovePicture(string picID)
    {
        Transform child = gameObject.transform.FindChild(picID);
        if (child == null)return;
        GameObject go = child.gameObject;
        if (go == null)return;
        // Unity only destroys the object at the end of the frame, so the Reposition just below may
        // still lay it out; onPictureRemoved repositions again once the server replies.
        Destroy(go);
        
        gameObject.GetComponent<UITable>().Reposition();
        ASyncWWWLoader.Instance.Load(AppInfo.ExtAppServer+"app/index.php?c=res&a=removeOnePhoto&uid="+uid+"&fileId="+picID,new ASyncWWWLoader.LoadFinishDelegate(onPictureRemoved));
    }

    void onPictureRemoved(WWW www,object param)
    {
        Debug.Log(www.text);
        gameObject.GetComponent<UITable>().Reposition();
    }
}
