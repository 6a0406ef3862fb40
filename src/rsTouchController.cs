/*
 * Keeps a particle marker under touch m_touchIndex, or under the mouse button with that number, by
 * turning its screen position into local coordinates each frame.
 */
using UnityEngine;

public class rsTouchController : MonoBehaviour
{
    public GameObject m_prefab_particle;
    public Camera m_camera;

    public int m_touchIndex;
    void Awake()
    {
        // The particle is spawned once as a child at the local origin, so it follows every move of
        // this object.
        GameObject particle = Instantiate(m_prefab_particle) as GameObject;
        particle.transform.parent = transform;
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
    }

	// Update is called once per frame
	void Update ()
    {
        Vector3 v3 = transform.localPosition;
        if (Input.touchCount > m_touchIndex)
        {
            v3.x = Input.touches[m_touchIndex].position.x;
            v3.y = Input.touches[m_touchIndex].position.y;
        }
        else if (Input.GetMouseButton(m_touchIndex))
        {
            v3.x = Input.mousePosition.x;
            v3.y = Input.mousePosition.y;
        }
        else
        {
            // With no input, the marker is sent to a far-off screen coordinate.
            v3.x = 10000;
            v3.y = 10000;
        }

        // Viewport 0..1 is shifted to -0.5..0.5 and scaled by the screen size, so the screen
        // centre becomes the origin; viewport x 0.75 on an 800-wide screen gives x = 200.
        Vector3 viewportPos = m_camera.ScreenToViewportPoint(v3) - new Vector3(0.5f, 0.5f, 0);
        Vector2 screenSize = uUtils.getScreenSize(gameObject);
        transform.localPosition = new Vector3(screenSize.x * viewportPos.x, screenSize.y * viewportPos.y, -10);

	}
}
