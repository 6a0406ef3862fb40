/*
 * Hides the panel named after this object one second after start.
 */
using UnityEngine;

public class Auto_HideTips : MonoBehaviour
{
    void Start()
    {
        Invoke("HideManager", 1.0f);
    }

    private void HideManager()
    {
        PanelManager.instance.HidePanel(gameObject.name);
    }
}
