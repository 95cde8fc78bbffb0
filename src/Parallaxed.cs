/*
 * Offsets the object by (1 - m_MovementRatio) of the camera's distance from the object's start
 * position. A ratio of 1 stays put, 0 follows the camera fully, and 0.5 moves half as far.
 */
using UnityEngine;

public class Parallaxed : MonoBehaviour
{
    public float m_MovementRatio = 1;

    private Vector2 m_Origin;
    // Start is called before the first frame update
    void Start()
    {
        m_Origin = transform.position;
    }

    public void Update()
    {
        Vector2 displacement = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y) - m_Origin;
        displacement *= (1 - m_MovementRatio);

        transform.position = new Vector3(m_Origin.x + displacement.x, m_Origin.y + displacement.y, transform.position.z);
    }
}
