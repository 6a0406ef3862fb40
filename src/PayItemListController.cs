/*
 * Builds the product grid from a JSON array. Each entry clones the payitem template, names the
 * clone after its ProductID, sets its price and title labels and parents it here. The UIGrid is
 * then asked to lay the children out, and JSON that is not an array adds nothing.
 */
using UnityEngine;
using LitJson;

public class PayItemListController : MonoBehaviour {

	public PayItemController payitem;
	
	void Start () {
	
	}

	void Update () {
	
	}
	
	public void FillItemList(string productString){
		
		int itemWidth = 370;
		int itemHeight = 250;
		int row = 0;
		int col = 0;
		
		JsonData data = JsonMapper.ToObject( productString);
		
		if( data.IsArray){
			int len = data.Count;
			for( int i = 0; i < len; i ++) {
				PayItemController tmp = Instantiate(payitem) as PayItemController;
				tmp.name = (string)data[i]["ProductID"].ToString();
				tmp.setValue( (string)data[i]["Price"].ToString(), (string)data[i]["Title"].ToString());
				tmp.transform.parent = gameObject.transform;
				tmp.transform.localPosition = new Vector3(0f, 0f, -150f);
				tmp.transform.localScale = Vector3.one;
				tmp.gameObject.SetActive(true);
			}
			gameObject.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
}
