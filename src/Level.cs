/*
 * Holds per-scene level state reached through the static Instance. It counts Collectables at start
 * and tracks how many are carried. Once all are collected, it marks the level revealed, shows the
 * revealed graphics and widens every Charger's range. Reset sends the player back to the Home
 * charger with full charge and returns any carried item. EndGame plays the ending, then loads the
 * menu scene.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    public static Charger Home;
    public static Level Instance;

    public GameObject RevealedGraphics;
    private int itemCount;
    private int itemsCollected;
    public bool Revealed
    {
        get; set;
    }
    public float MaxCapacity
    {
        get; set;
    }

    public bool GameEnded
    {
        get; set;
    }

    private void Start()
    {
        Instance = this;
        itemCount = FindObjectsOfType<Collectable>().Length;
        // A level with no Collectables starts revealed.
        Revealed = itemCount == 0;
        Debug.Log("LEVEL REVEALED INIT " + Revealed.ToString());
        RevealedGraphics.SetActive(Revealed);
        Game.Instance.Fade.Show(false);
        Loading.InProgress = false;

        // Each collectable adds 20 to a base of 50, so three items give 110; ChargeBar divides by
        // this value.
        MaxCapacity =  50 + 20 * itemCount;
    }

    public void Reset()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        playerObj.GetComponent<Chargeable>().SetFullCharge();
        playerObj.transform.position = Home.transform.position;

        Player player = playerObj.GetComponent<Player>();
        player.Stop();
        if(player.Carried != null)
        {
            player.Carried.Place.ReturnItem(player.Carried);
            player.Carried = null;
            // Undoes the count added when Carry called OnItemCollected.
            OnItemReturned();
        }
    }

    public void IncreaseRanges(float ratio)
    {
        foreach   (Charger c in FindObjectsOfType<Charger>())
        {
            c.IncreaseRange(ratio);
        }
    }

    public void OnItemCollected()
    {
        itemsCollected += 1;
        // Because a returned item lowers the count, picking it up again can reach this branch a
        // second time.
        if(itemsCollected == itemCount)
        {
            Revealed = true;
            Debug.Log("REVEALED! =========");
            RevealedGraphics.SetActive(true);
            Instance.IncreaseRanges(50);
        }
    }

    public void OnItemReturned()
    {
        itemsCollected -= 1;
    }

    public void OnReachedBorder()
    {
        if (!Revealed) return;
        Debug.Log("Border Reached");
    }

    public void EndGame()
    {
        StartCoroutine(EndGameAnimation());
    }

    private IEnumerator EndGameAnimation()
    {
        Player.Instance.Controls = false;
        GameObject endAnims = GameObject.Find("EndGameAnimation");
        if(endAnims != null)
        {
            endAnims.GetComponent<Animation>().Play();
        }

        yield return new WaitForSeconds(9);

        Loading.Load("Level0_Menu");
    }

}
