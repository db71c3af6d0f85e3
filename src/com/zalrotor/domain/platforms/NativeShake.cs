/*
 * Detects shakes by low-pass filtering the accelerometer every frame and firing OnShake when the
 * raw reading strays far enough from the filtered one; subclasses override OnShake to react.
 */
using UnityEngine;

namespace com.zalrotor.domain.platforms
{
    public class NativeShake : MonoBehaviour
    {

        readonly float accelerometerUpdateInterval = 1.0f / 60.0f;
        readonly float lowPassKernelWidthInSeconds = 1.0f;

        private float shakeDetectionThreshold = 2.0f;

        private float lowPassFilterFactor;

        Vector3 lowPassValue = Vector3.zero;
        Vector3 acceleration;
        Vector3 deltaAcceleration;

        void Start()
        {
            // 1/60 divided by 1 gives about 0.0167, so each frame moves the filtered value about
            // 1.7% toward the raw reading.
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
            // Squared once here (2 becomes 4) so Update can compare sqrMagnitude and skip a square
            // root.
            shakeDetectionThreshold *= shakeDetectionThreshold;
            // Seeding the filter with the current reading keeps the first frames from seeing the
            // whole of gravity as a shake.
            lowPassValue = Input.acceleration;
        }

        void Update()
        {
            acceleration = Input.acceleration;
            lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
            deltaAcceleration = acceleration - lowPassValue;

            if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
                OnShake();
        }

        public virtual void OnShake() { }
    }

}
