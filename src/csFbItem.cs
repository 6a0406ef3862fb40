/*
 * One list row holding a name label; Start and Update do nothing.
 */
using UnityEngine;

public class csFbItem : MonoBehaviour
{
    private const string TAG = "csFbItem";
    public UILabel NameLabel;
    internal string id;
    internal string url;

    void Start()
    {
    }

    void Update()
    {
    }
}
