/*
 * Builds one team score panel per pair of players and refreshes every panel one second after start
 * or on request. InitRomanticScro walks the shared player list and raises teamIndex on each even
 * index, so players 0–1 map to team 1 and players 2–3 to team 2. A panel prefab is instantiated
 * only when the team number changes. UpdateRomanticItem defers delayUpdateRomanticItem by one
 * second through Invoke, and that method asks each panel's RomanticScroe component to recompute
 * its score.
 */
using UnityEngine;
using System.Collections;

public class RomanticScroeManager : MonoBehaviour {
    public GameObject team1 = null;
    public GameObject team2 = null;
    public GameObject team3 = null;
    private int teamIndex = 0;
    private int curTeam = 0;
    public ArrayList teamItems = new ArrayList();
    public static RomanticScroeManager sInstance = null;
    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start () {
        InitRomanticScro();
        UpdateRomanticItem();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void InitRomanticScro()
    {
        for(int i = 0; i < gStaticVarNew.instance.sPlayerInfoList.Count;i++)
        {
            PlayerInfo info = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            if(i % 2 == 0)
                teamIndex++;
            if(teamIndex != curTeam)
            {
                curTeam = teamIndex;
                // The team number is appended to the prefab path, so five players give teams 1, 2
                // and 3 and load RomanticScroeTeam1 through RomanticScroeTeam3, with team 3
                // holding one player.
                GameObject item = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_UIs/RomanticScroeTeam" + teamIndex));
                item.transform.parent = this.gameObject.transform;
                item.transform.localScale = new Vector3(180,180,180);
                teamItems.Add(item);
            }
        }
    }

    void delayUpdateRomanticItem()
    {
        for(int i = 0; i < teamItems.Count;i++)
        {
            GameObject item = (GameObject)teamItems[i];
            item.GetComponent<RomanticScroe>().updateTeamScroe();
        }
    }

    public void UpdateRomanticItem()
    {
        // Invoke finds the method by its string name, so renaming delayUpdateRomanticItem without
        // changing this string stops the refresh.
        Invoke("delayUpdateRomanticItem", 1f);
    }


}
