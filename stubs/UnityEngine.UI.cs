// Stand-in for the Unity engine's UI and scene loading, not the engine (see UnityEngine.cs).
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Every object goes at the end of the frame, and the host builds the named scene.
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
    }
}
