/*
 * Each frame, finds Charger components that overlap this object's collider and raises Charge by
 * their rates. With none overlapping and the level not yet revealed, it drains Charge and marks
 * the player as in space.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class Chargeable : MonoBehaviour
{
    public float ChargeCapacity = 50f;
    public float Charge = 50f;
    public float DepleteSpeed = 10;

    private Collider2D chargeDetector;
    private ContactFilter2D contactFilter;

    private void Start()
    {
        chargeDetector = GetComponent<Collider2D>();
        contactFilter = new ContactFilter2D();
        contactFilter.useTriggers = true;
    }

    private void Update()
    {
        Collider2D[] colliders = new Collider2D[10];

        // Fills up to ten overlaps; the filter includes trigger colliders.
        int cols = chargeDetector.OverlapCollider(contactFilter, colliders);

        int chargingCount = 0;
        for (int i = 0; i < cols; i++)
        {
            Charger charger = colliders[i].GetComponent<Charger>();
            if (charger != null)
            {
                chargingCount++;
                AddCharge(charger.Charge);
                if (charger.Home) Level.Home = charger;
            }
        }

        // This is cleared every frame, so InSpace is true only on frames where draining happened.
        Player.Instance.InSpace = false;
        // In space!
        if (chargingCount == 0 && !Level.Instance.Revealed)
        {
            AddCharge(-DepleteSpeed);
            Player.Instance.InSpace = true;
        }
    }

    public void AddCharge(float amount)
    {
        // Rates are per second: a rate of 10 at 0.02 s per frame adds 0.2, then the result is
        // clamped to 0..ChargeCapacity.
        Charge += Time.deltaTime * amount;
        Charge = Mathf.Clamp(Charge, 0, ChargeCapacity);
    }

    public void SetFullCharge()
    {
        Charge = ChargeCapacity;
    }
}
