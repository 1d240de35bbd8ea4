/*
 * Routes scene changes. LoadSceneByIndex stores the target in the static NextScene, hides dialogs
 * and loads the Loading scene, whose LoadingScene component reads NextScene and loads the target
 * with a SceneLoader. LoadSceneWithOutLoadingScene skips that scene and hands the loader to the
 * caller. SceneNames holds the build indices passed to these calls.
 */
using UnityEngine;
using SGame.Base;
using UnityEngine.SceneManagement;

namespace SceneMoudle
{
    public class SceneManager
    {
        /// <summary>
        /// Static hand-off of the target index to the Loading scene; it must be set before that
        /// scene's Start runs.
        /// </summary>
        public static int NextScene;

        private static SceneManager _instance = null;
        private static readonly object _lyLock = new object();

        public static SceneManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock(_lyLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new SceneManager();
                        }
                    }
                }
                

                return _instance;
            }
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        /// <param name="nextSceneIndex"></param>
        public void LoadSceneByIndex(int nextSceneIndex)
        {
            UIManager.Instance.HideAllDialog();
            NextScene = nextSceneIndex;
            // Loads the Loading scene synchronously; the real target is loaded from there.
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneNames.Loading);
        }

        /// <summary>
        /// 无Loading过渡过去
        /// </summary>
        /// <param name="sceneIndex"></param>
        public SceneLoader LoadSceneWithOutLoadingScene(int sceneIndex)
        {
            // The returned loader keeps activation held back, so the caller must call ShowScene
            // once IsLoadComplete is true, or the scene never switches.
            SceneLoader sceneLoader = CreateSceneLoader();
            sceneLoader.BindScene(sceneIndex);
            sceneLoader.StartLoading();
            return sceneLoader;
        }

        public void SetNextScene(int sceneIndex)
        {
            NextScene = sceneIndex;
        }
        
        public AsyncOperation LoadSceneAsync(int nextSceneIndex)
        {
            return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextSceneIndex);
        }

        public SceneLoader CreateSceneLoader()
        {
            // Each call adds a new GameObject to the current scene to host the loader's Update and
            // coroutine.
            GameObject go = new GameObject("SceneLoader");
            return go.AddComponent<SceneLoader>();
        }
    }
}

public class SceneNames
{
    public const int FirstIn = 0;
    public const int Loading = 1;
    public const int City = 2;
    public const int GamePlay = 3;
    public const int Practice = 4;
}
