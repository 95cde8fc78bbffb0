/*
 * ChargeBar eases two UI bars toward the player's capacity and charge, each as a fraction of the
 * level's MaxCapacity; GameUI has only empty hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChargeBar : MonoBehaviour
{
    public Image Bar;
    public Image BarFill;

    private void Update()
    {
        if (Player.Instance != null && Level.Instance != null)
        {
            // MoveTowards limits change to half a bar per second, so going from 0.2 to 0.6 takes
            // about 0.8 s.
            Bar.fillAmount = Mathf.MoveTowards(Bar.fillAmount, Player.Instance.Chargeable.ChargeCapacity / Level.Instance.MaxCapacity, Time.deltaTime * 0.5f);
            BarFill.fillAmount = Mathf.MoveTowards(BarFill.fillAmount, Player.Instance.Chargeable.Charge / Level.Instance.MaxCapacity, Time.deltaTime * 0.5f);
        }
    }
}

public class GameUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
