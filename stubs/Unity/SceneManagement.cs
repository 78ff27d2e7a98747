// Stand-in for the Unity engine (not available here): scene loads are printed and complete at the next frame (the host builds the scene in code)
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Console.WriteLine("[SceneManager] LoadSceneAsync " + sceneBuildIndex);
            return new AsyncOperation();
        }
    }
}
