/*
 * Shows one ending-screen row per pair of players: on Start it activates the first
 * sPlayerInfoList.Count / 2 entries of items and deactivates the rest.
 */
using UnityEngine;

public class RomanticEnding : MonoBehaviour
{
    public GameObject[] items;
	// Use this for initialization
	void Start ()
    {
        InitRomanticEnding();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitRomanticEnding()
    {
        // Integer division drops an odd player, so 5 players give 2 rows, while 0 or 1 player is
        // raised to 1 row.
        int showNum = gStaticVarNew.instance.sPlayerInfoList.Count / 2;
        if (showNum == 0)
        {
            showNum = 1;
        }
        for (int i = 0; i < items.Length; i++)
        {
            GameObject go = items[i];
           
            if (i < showNum)
            {
                go.SetActiveRecursively(true);
            }
            else 
            { 
                go.SetActiveRecursively(false); 
            }  
        }
    }
}
