/*
 * Turns a JSON friend list into grid rows. FillItemList reads the "data" array, clones the fbItem
 * template once per entry, labels each clone and parents it under this object, then asks the
 * sibling UIGrid to lay the rows out again.
 */
using UnityEngine;
using LitJson;

public class csFbGridAdapter : MonoBehaviour
{
    private const string TAG = "csFbGridAdapter";
    public csFbItem fbItem;

    void Start()
    {
    }

    public void FillItemList(string fbItemList)
    {
        Debug.Log("csFbGridAdapter. fbItemList: " + fbItemList);
        if (string.IsNullOrEmpty(fbItemList))
        {
            Debug.LogWarning("csFbGridAdapter. FillItemList, fbItemList is null.");
            return;
        }

        JsonData root = JsonMapper.ToObject(fbItemList);
        JsonData friends = root["data"];
        // Each entry must have "id" and "name" fields; the id becomes the clone's object name.
        for (int count = friends.Count, i = 0; i < count; i++)
        {
            csFbItem item = Instantiate(fbItem) as csFbItem;
            item.name = friends[i]["id"].ToString();
            item.NameLabel.text = friends[i]["name"].ToString();
            item.transform.parent = gameObject.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(0, 0, -50);
            Debug.Log("csFbGridAdapter. FillItemList, id: " + item.name);
            item.gameObject.SetActive(true);
        }
        gameObject.GetComponent<UIGrid>().repositionNow = true;
    }
}
