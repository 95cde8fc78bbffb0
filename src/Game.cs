/*
 * Holds the latest awakened Game in Instance with its scene references, and places a copy of an
 * effect that is destroyed after lifetime seconds.
 */
using Cinemachine;
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game Instance;

    public Fade Fade;
    public CinemachineVirtualCamera FollowCam;
    public GameObject ClickEffect;

    private void Awake()
    {
        Instance = this;
    }

    public void CreateEffect(GameObject effect, Vector3 position, float lifetime)
    {
        GameObject copy = Utils.duplicate(effect);
        copy.transform.position = position;
        Destroy(copy, lifetime);
    }
}
