/*
 * Test object that is hit by the car: a crash frees its rigidbody, and once auto-clean is armed it
 * logs a clean-up the first time its speed drops below 0.2. The other overrides do nothing.
 */
using UnityEngine;

public class TeastImpactItem : BaseImpactItem
{
    public bool IsOpenAutoClean;

    private void Start()
    {
        IsOpenAutoClean = false;
        Init();
    }

    void Update()
    {
        if (IsOpenAutoClean == true)
        {
            // This is the velocity magnitude. The flag is cleared so the clean-up fires once per
            // arming.
            if (GetSpeed(CurRigidbody) < 0.2f)
            {
                Debug.Log("清理物体");

                IsOpenAutoClean = false;
            }
        }
    }

    public override void RecordOriginalInfo()
    {
    }

    public override void RecoverItem()
    {
    }

    public override void OpenAutoClean()
    {
        IsOpenAutoClean = true;

    }

    public override void Crash(Collision other)
    {
        // This hands the object to physics so the hit can move it.
        CurRigidbody.isKinematic = false;
        IslockGround = false;
    }

    public override void BeHit(float impulse)
    {
    }

    public override void InitSetCom()
    {
    }

    public float GetSpeed(Rigidbody rigidbody)
    {
        return Mathf.Sqrt(rigidbody.velocity.x * rigidbody.velocity.x + rigidbody.velocity.y * rigidbody.velocity.y + rigidbody.velocity.z * rigidbody.velocity.z);
    }
}
