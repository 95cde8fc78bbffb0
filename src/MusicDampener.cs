/*
 * Eases the low-pass cutoff toward 500 Hz while the player is in space and toward 5000 Hz
 * otherwise, muffling the audio.
 */
using UnityEngine;

public class MusicDampener : MonoBehaviour
{
    private AudioLowPassFilter filter;
    private void Start()
    {
        filter = GetComponent<AudioLowPassFilter>();
    }

    private void Update()
    {
        float target = Player.Instance.InSpace ? 500f : 5000f;
        filter.cutoffFrequency = Mathf.Lerp(filter.cutoffFrequency, target, Time.deltaTime * 5);
    }
}
