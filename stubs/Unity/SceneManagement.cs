// Stand-in for the Unity engine (not available here): scene loads handed to the host, which builds scenes in code
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Console.WriteLine("[SceneManager] LoadSceneAsync " + sceneBuildIndex);
            return new AsyncOperation(() => EngineHost.RequestScene(sceneBuildIndex));
        }
    }
}
