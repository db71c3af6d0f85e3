/*
 * Makes the camera follow a target transform, kept 10 units back on z so the 2D scene stays in
 * view.
 */
using UnityEngine;
using com.main.components;

namespace com.main.moviment
{ 
    public class CameraMoviment : ThunderComponent
    {
        private Transform mTarget;

        private readonly float mSmoothSpeed = 0.1f;

        private readonly Vector3 mOffset = new Vector3(0f, 0f, -10f);

        public void SetTarget(Transform target)
        {
            this.mTarget = target;
        }
        protected void FixedUpdate()
        {
            if (this.mTarget == null) return;
            Vector3 targetPosition = this.mTarget.position + this.mOffset;
            // Each physics step covers a tenth of the remaining distance: with the camera at x 0
            // and the target at x 10 it moves to 1, then to 1.9, easing in.
            Vector3 position = Vector3.Lerp(base.transform.position, targetPosition, this.mSmoothSpeed);
            base.transform.position = position;
        }
    }
}
