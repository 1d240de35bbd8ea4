/*
 * Pressing A starts the tutorial guide.
 */
using UnityEngine;

public class TestGuide : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            GuideManager.Instance.StartGuide();
        }
    }
}
