/*
 * Shows one purchasable product's price and title on two UI labels.
 */
using UnityEngine;

public class PayItemController : MonoBehaviour {
	public UILabel Price;
	public UILabel ProductName;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void setValue(string PriceValue, string ProductNameValue)
	{
		Price.text = PriceValue;
		ProductName.text = ProductNameValue;
	}
}
