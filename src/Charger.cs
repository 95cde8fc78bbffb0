using UnityEngine;

public class Charger : MonoBehaviour
{
    // Charge per second gained by a player standing in the zone, the trigger collider on this object.
    public float Charge = 20;
    public bool Home;

    public void IncreaseRange(float ratio)
    {
        GetComponent<CircleCollider2D>().radius *= ratio;
    }
}
