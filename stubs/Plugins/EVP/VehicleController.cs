// Stand-in of the EVP vehicle physics package's VehicleController (not its source): a plain car
// model. Each fixed step the throttle accelerates the car along its heading up to a top speed,
// brake, handbrake and rolling resistance slow it down, and the steer input turns it by speed x
// steer angle; the wheels hold it on the road. SetVehicleProperty, SetVehicleBreakDownProperty and
// BreakDownEnum are the game's own additions: they apply the upgrade levels and the break-down
// penalty to the model.
using UnityEngine;

namespace EVP
{
    [RequireComponent(typeof(Rigidbody))]
    public class VehicleController : MonoBehaviour
    {
        // 损坏惩罚：耐久降到0%或50%
        public enum BreakDownEnum
        {
            Percent0,
            Percent50
        }

        // 出厂调校（动力与操控系数为1时）
        public float maxSpeedForward = 38f;          // 最高车速 m/s（约137km/h）
        public float maxSpeedReverse = 8f;           // 倒车最高车速 m/s
        public float driveAcceleration = 6f;         // 静止时全油门加速度 m/s²
        public float brakeDeceleration = 9f;         // 全刹车减速度 m/s²
        public float handbrakeDeceleration = 6f;     // 全手刹减速度 m/s²
        public float maxLateralAcceleration = 8f;    // 抓地力：转弯时最大侧向加速度 m/s²
        public float wheelBase = 2.6f;               // 轴距 m
        public float maxSteerAngle = 35f;            // 最大转向角 度
        public float rollingResistance = 0.05f;      // 滚动阻力系数（×重力加速度）

        // 输入
        public float steerInput;                     // -1..1
        public float throttleInput;                  // -1..1，负值为倒车
        public float brakeInput;                     // 0..1
        public float handbrakeInput;                 // 0..1

        private float _powerCoef = 1f;               // 动力：加速度与最高车速
        private float _controlCoef = 1f;             // 操控：转向角、抓地力与刹车
        private float _breakDownCoef = 1f;           // 损坏惩罚后剩下的动力

        private Rigidbody _rigidbody;

        public Rigidbody cachedRigidbody
        {
            get
            {
                if (_rigidbody == null)
                {
                    _rigidbody = GetComponent<Rigidbody>();
                }
                return _rigidbody;
            }
        }

        // 沿车头方向的速度，后退为负 m/s
        public float speed
        {
            get { return cachedRigidbody != null ? Vector3.Dot(cachedRigidbody.velocity, transform.forward) : 0f; }
        }

        public void StopVehicle()
        {
            if (cachedRigidbody != null)
            {
                cachedRigidbody.velocity = Vector3.zero;
                cachedRigidbody.angularVelocity = Vector3.zero;
            }
            steerInput = 0f;
            throttleInput = 0f;
            brakeInput = 0f;
            handbrakeInput = 0f;
        }

        // 按升级等级设置车辆属性，并解除损坏惩罚
        public void SetVehicleProperty(VehiclePropertyConfig config)
        {
            _powerCoef = config.PowerCoef;
            _controlCoef = config.ControlCoef;
            _breakDownCoef = 1f;
        }

        // 按升级等级设置车辆属性，再按损坏程度降低动力：50%时剩一半，0%时剩四分之一
        public void SetVehicleBreakDownProperty(VehiclePropertyConfig config, BreakDownEnum breakDown)
        {
            SetVehicleProperty(config);
            _breakDownCoef = breakDown == BreakDownEnum.Percent0 ? 0.25f : 0.5f;
        }

        private void FixedUpdate()
        {
            Rigidbody rb = cachedRigidbody;
            if (rb == null || rb.isKinematic)
            {
                return;
            }

            float dt = Time.fixedDeltaTime;
            float v = speed;

            // 油门：沿车头加速，同向时越接近最高车速加速越小
            float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
            float power = _powerCoef * _breakDownCoef;
            float topSpeed = (throttle >= 0f ? maxSpeedForward : maxSpeedReverse) * power;
            float headroom = v * throttle > 0f ? Mathf.Clamp01(1f - Mathf.Abs(v) / topSpeed) : 1f;
            v += throttle * driveAcceleration * power * headroom * dt;

            // 刹车、手刹与滚动阻力：向0减速，不会反向
            float slow = (Mathf.Clamp01(brakeInput) * brakeDeceleration + Mathf.Clamp01(handbrakeInput) * handbrakeDeceleration) * _controlCoef
                         + rollingResistance * -Physics.gravity.y;
            v = Mathf.MoveTowards(v, 0f, slow * dt);

            // 转向：角速度 = 速度 × tan(转向角) / 轴距，受抓地力限制
            float steerAngle = Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle * _controlCoef;
            float yawRate = v * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / wheelBase;
            float maxYawRate = maxLateralAcceleration * _controlCoef / Mathf.Max(Mathf.Abs(v), 0.1f);
            yawRate = Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);
            transform.Rotate(new Vector3(0f, yawRate * Mathf.Rad2Deg * dt, 0f));

            // 车轮把车托在路面上：不下落，不翻滚，速度顺着车头
            rb.velocity = transform.forward * v;
            rb.angularVelocity = Vector3.zero;
            if (rb.useGravity)
            {
                rb.AddForce(-Physics.gravity, ForceMode.Acceleration);
            }
        }
    }
}
