/*
 * Shows the evaluation dialog with its animation at start. Pressing T pushes the assigned
 * rigidbody along world forward.
 */
using UnityEngine;

public class TestCollisionObj : MonoBehaviour
{
    public bool IsLockGround;
    //CarRupture的状态
    public int Rupture;
    public Rigidbody Rigidbody;
    // Use this for initialization
    void Start()
    {
        BaseDialog<EvaluationDialog>.Instance.ShowByAnim();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            // The force of 300 in the default force mode is applied for a single physics frame, so
            // it gives only a small nudge.
            Rigidbody.AddForce(Vector3.forward * 300);
        }
    }
}
