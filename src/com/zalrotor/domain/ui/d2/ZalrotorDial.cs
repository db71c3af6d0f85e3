/*
 * Rotates the attached UI element to follow the pointer while it is pressed, and reports quick
 * sweeps as left or right events. OnPointerDown starts the drag and stores the offset between the
 * grab angle and the current rotation, so Update turns the element by the pointer's movement
 * instead of snapping it to the pointer. Each sweep that qualifies calls eventTrigger and resets
 * the start angle and time from which the next sweep is measured.
 */
using System;
using com.zalrotor.airong.utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.zalrotor.domain.ui.d2
{
    public class ZalrotorDial : ZalrotorComponent, IPointerDownHandler, IPointerUpHandler
    {
        public enum RadioRotationOrientation { LEFT, RIGHT, LEFTRIGHT }

        public bool canDrag = true;

        float mOffset, mZInitialRot, mInitialTime, mOldRotation;
        bool mIsDragging;

        public float minAngleToTrigger { get; private set; }
        public float maxTimeToTrigger { get; private set; }
        public Action<RadioRotationOrientation> eventTrigger { get; private set; }

        public RadioRotationOrientation rotationOrientation { get; private set; }

        /// <summary>
        /// Without a callback the dial still turns but raises no events.
        /// </summary>
        public void Initiate(RadioRotationOrientation rotationOrientation = RadioRotationOrientation.LEFTRIGHT,
            float minAngleToTrigger = 70, float maxTimeToTrigger = .15f, Action<RadioRotationOrientation> eventTrigger = null)
        {
            this.rotationOrientation = rotationOrientation;
            this.minAngleToTrigger = minAngleToTrigger;
            this.maxTimeToTrigger = maxTimeToTrigger;
            this.eventTrigger = eventTrigger;
        }

        void Update()
        {
            if (!mIsDragging || !canDrag)
                return;

            var startRotation = 0f;
            // On mobile only the first touch is read; with no touch the frame is skipped and
            // mOldRotation stays unchanged.
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 0)
                    return;

                startRotation = WrapTo360(GetAngle(Input.touches[0].position));
            }
            else
                startRotation = WrapTo360(GetAngle(Input.mousePosition));


            var angle = startRotation - mOffset;

            var canRotate = true;
            // RIGHT lets the angle only decrease and LEFT only increase; a blocked move leaves the
            // transform as it is but still updates mOldRotation below.
            switch (rotationOrientation)
            {
                case RadioRotationOrientation.RIGHT:
                    canRotate = GreaterThan(mOldRotation, angle);
                    break;
                case RadioRotationOrientation.LEFT:
                    canRotate = LessThan(mOldRotation, angle);
                    break;
                default: //LEFTRIGHT
                    break;
            }

            if (canRotate)
            {
                transform.eulerAngles = new Vector3(0, 0, angle);
                if (Equal(mOldRotation, angle))
                    return;

                // A rising z angle counts as turning left.
                var rotatingLeft = mOldRotation < angle;
                if (eventTrigger != null && NeedTriggerEvent(rotatingLeft))
                {
                    ResetInitialValues();
                    eventTrigger(rotatingLeft ? RadioRotationOrientation.LEFT : RadioRotationOrientation.RIGHT);
                }
            }

            mOldRotation = angle;
        }

        bool NeedTriggerEvent(bool isRotatingLeft)
        {
            // Example: turning left from a start of 10 to 90 gives 10-90 = -80, wrapped to 280,
            // then 360-280 = 80 degrees swept; turning right from 90 to 10 gives 80 directly;
            // results outside minAngleToTrigger..180 are rejected.
            var angle = WrapTo360(mZInitialRot - WrapTo360(transform.eulerAngles.z));
            if (isRotatingLeft)
                angle = 360f - angle;

            if (angle < minAngleToTrigger || angle > 180)
                return false;

            // Time runs from pointer down or the last trigger, so a sweep slower than the limit
            // fires nothing until the next press.
            if (Time.time - mInitialTime > maxTimeToTrigger)
                return false;

            return true;
        }

        void ResetInitialValues()
        {
            mInitialTime = Time.time;
            mZInitialRot = transform.eulerAngles.z;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            mIsDragging = true;
            ResetInitialValues();

            var controlOffset = GetAngle(eventData.position) - transform.eulerAngles.z;
            mOffset = WrapTo360(controlOffset);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            mIsDragging = false;
        }

        float GetAngle(Vector2 v2)
        {
            var joyPos = v2 - (Vector2)transform.position;
            // Subtracting 90 makes a point straight above the pivot read 0 degrees; a point
            // directly to the right reads -90.
            return (Mathf.Atan2(joyPos.y, joyPos.x) * Mathf.Rad2Deg) - 90;
        }

        float WrapTo360(float r)
        {
            if (r < 0)
                r = 360 + r;

            return r;
        }

        bool GreaterThan(float a, float b)
        {
            // Scaling by 10000 and rounding up treats angles closer than about 0.0001 degrees as
            // equal; for example 12.34561 and 12.34564 both become 123457.
            var fa = Mathf.CeilToInt(a * 10000);
            var fb = Mathf.CeilToInt(b * 10000);
            return fa > fb;
        }

        bool LessThan(float a, float b)
        {
            var fa = Mathf.CeilToInt(a * 10000);
            var fb = Mathf.CeilToInt(b * 10000);
            return fa < fb;
        }

        bool Equal(float a, float b)
        {
            var fa = Mathf.CeilToInt(a * 10000);
            var fb = Mathf.CeilToInt(b * 10000);
            return fa == fb;
        }
    }
}
