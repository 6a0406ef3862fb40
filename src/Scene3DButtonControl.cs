using UnityEngine;


 ///<summary>
 /// This object is a bridge between scene clicking event and UGUI panel.
 /// Get type and message from bottom buttons, and send to the UGUI panels.
 ///<summary>
public class Scene3DButtonControl : MonoBehaviour
{
    public static Scene3DButtonControl sInstance = null;

    public GameObject Mall_Buy;
    public GameObject Mall_Cancel;
    public GameObject Inventory_Save;
    public GameObject Inventory_Revert;

    void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        Hide3DButtons();
    }

    // Update is called once per frame
    void Update()
    {

    }
        
    /// <summary>
    /// Hide all 3D buttons
    /// </summary>
    public void Hide3DButtons()
    {
        Mall_Buy.GetComponent<BoxCollider>().enabled = false;
        Inventory_Revert.GetComponent<BoxCollider>().enabled = false;
        Mall_Cancel.GetComponent<BoxCollider>().enabled = false;
        Inventory_Save.GetComponent<BoxCollider>().enabled = false;

        Mall_Buy.SetActiveRecursively(false);
        Mall_Cancel.SetActiveRecursively(false);
        Inventory_Save.SetActiveRecursively(false);
        Inventory_Revert.SetActiveRecursively(false);
    }

    /// <summary>
    /// Show the 3D buttons of the given group.
    /// </summary>
    /// <param name="button">Mall or Inventory</param>
    public void Show3DButton(Scene3DButton button)
    {
        switch (button)
        {
            case Scene3DButton.Mall:
                Mall_Buy.SetActiveRecursively(true);
                Mall_Cancel.SetActiveRecursively(true);
                Mall_Buy.GetComponent<BoxCollider>().enabled = true;
                Mall_Cancel.GetComponent<BoxCollider>().enabled = true;
                break;
            case Scene3DButton.Inventory:
                Inventory_Save.SetActiveRecursively(true);
                Inventory_Revert.SetActiveRecursively(true);
                Inventory_Revert.GetComponent<BoxCollider>().enabled = true;
                Inventory_Save.GetComponent<BoxCollider>().enabled = true;
                break;
        }

    }
}
