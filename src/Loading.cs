/*
 * Load stores the target scene, sets InProgress and fades to black. The fade's callback opens the
 * Loading scene, whose Loading component waits one second and then loads the target. Level.Start
 * clears InProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static bool InProgress;
    public static string TargetScene;

    public static void Load(string sceneName)
    {
        TargetScene = sceneName;
        InProgress = true;
        Game.Instance.Fade.Show(true, StartLoading);
    }

    private static void StartLoading()
    {
        SceneManager.LoadScene("Loading");
    }

    private void Start()
    {
        StartCoroutine(OnLoaded());
    }

    private IEnumerator OnLoaded()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(TargetScene);
    }
}
