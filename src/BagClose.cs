/*
 * Holds a main object and a warning type that OnClick tests to pick a cancel or sure branch; both
 * branches are empty, so a click changes nothing.
 */
using UnityEngine;

public class BagClose : MonoBehaviour 
{
    public GameObject MainObject;

    public Warning curType = Warning.CancelType;

    public enum Warning
    {
        SureType = 0,
        CancelType = 1,
    }
	// Use this for initialization
	void Start () 
    {
	}

    void OnClick()
    {
        if (curType == Warning.CancelType)
        {
        }
        else if (curType == Warning.SureType)
        {
            
        }
    }
}
