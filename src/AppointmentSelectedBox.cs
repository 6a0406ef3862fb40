/*
 * Marker on a clickable box; the raycast in AppointmentSelectedPartner reads m_playerGuid from it.
 */
using UnityEngine;

public class AppointmentSelectedBox : MonoBehaviour
{
    public uint m_playerGuid;
}
