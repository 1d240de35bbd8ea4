/*
 * Drives the loading scene. Start creates a SceneLoader for the index stored in
 * SceneManager.NextScene and starts it. Each frame copies the loader's smoothed progress into
 * ImgProcess's fill, and once loading is complete, asks the loader exactly once to activate the
 * new scene. It also shows the Chinese or the English logo to match the current language.
 */
using SceneMoudle;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    private Image _imgProcess;

    private SceneLoader _loader;

    private bool _showDone;
    
    private GameObject _goLogoCN;
    private GameObject _goLogoEN;

    private void Start()
    {
        _loader = SceneManager.Instance.CreateSceneLoader();
        _loader.BindScene(SceneManager.NextScene);
        _loader.StartLoading();

        _imgProcess = transform.Find("ImgProcess").GetComponent<Image>();
        _imgProcess.fillAmount = 0;

        _goLogoCN = transform.Find("LogoCN").gameObject;
        _goLogoEN = transform.Find("LogoEN").gameObject;
        if (LanguageManager.Instance.CurLanguageType == LanguageType.Chinese)
        {
            _goLogoCN.SetActive(true);
        }
        else
        {
            _goLogoEN.SetActive(true);
        }
    }
    
    private void Update()
    {
        _imgProcess.fillAmount = _loader.CurProcess;

        // _showDone keeps ShowScene from starting its coroutine again, since IsLoadComplete stays
        // true on later frames.
        if (!_showDone && _loader.IsLoadComplete)
        {
            _loader.ShowScene();
            _showDone = true;
        }
    }
}
