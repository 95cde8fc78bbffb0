/*
 * Click-to-move player reached through the static Instance. Holding the mouse button sets a
 * target, and each frame SmoothDamp moves the player toward it until it is within NearTargetLimit.
 * A fresh click also spawns an effect. When Charge reaches zero, Level resets the player. Carry
 * attaches a Collectable and reports it to Level.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player Instance;

    public float MovementSpeed = 8;
    public float NearTargetLimit = 1;

    private Vector3 target;
    private bool moving;
    private Vector3 currentVelocity;
    public Collectable Carried
    {
        get; set;
    }
    public bool InSpace
    {
        get; set;
    }
    public Chargeable Chargeable
    {
        get;
        private set;
    }
    public bool Controls
    {
        get; set;
    }
    List<Charger> chargers;
    private void Start()
    {
        Instance = this;
        
        chargers = new List<Charger>();
        Chargeable = GetComponent<Chargeable>();
        Game.Instance.FollowCam.Follow = transform;
        Controls = true;
    }

    private void Update()
    {
        // Skips input and movement while a scene load runs or after EndGame turns off Controls;
        // the empty-charge check below is skipped too.
        if (Loading.InProgress || !Controls) return;
        if (Input.GetMouseButton(0))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            WalkTo(mousePos);
            if(Input.GetMouseButtonDown(0))
            {
                Game.Instance.CreateEffect(Game.Instance.ClickEffect, mousePos, 4);
            }
        }
        if(moving)
        {
            Vector3 displacement = target - transform.position;
            // Uses a smooth time of one second, with speed capped at MovementSpeed units per
            // second.
            Vector3 newPos = Vector3.SmoothDamp(transform.position, transform.position + displacement, ref currentVelocity, 1, MovementSpeed);
            transform.position = newPos;
            // Stops within NearTargetLimit of the target and clears the velocity, so the next move
            // starts from rest.
            if (displacement.magnitude < NearTargetLimit) Stop();

            
        }

        if(Chargeable.Charge <= 0)
        {
            Level.Instance.Reset();
        }
    }

    public void Stop()
    {
        moving = false;
        currentVelocity = Vector3.zero;
    }

    private void WalkTo(Vector3 point)
    {
        point.z = 0;
        target = point;
        moving = true;
    }

    public void Carry(Collectable item)
    {
        item.transform.SetParent(transform);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one * 0.5f;
        Carried = item;
        Level.Instance.OnItemCollected();
    }
}
