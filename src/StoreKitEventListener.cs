/*
 * Empty component class with no members, so it adds no behavior.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
}
