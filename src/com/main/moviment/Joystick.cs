/*
 * Implements an on-screen virtual stick that reads the mouse and, on mobile, touches restricted to
 * one half of the screen. A press sets an origin and moves the stick graphic there; dragging makes
 * Direction the offset from that origin, clamped to length 1. IsUsing is recomputed each frame and
 * compared with the previous frame's value, so the graphic is shown or hidden and the begin or end
 * event fires once per change. On mobile the touch handling runs after the mouse handling and can
 * overwrite its result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.main.components;

namespace com.main.moviment
{
    /// <summary>
    /// Fired when IsUsing turns from false to true.
    /// </summary>
    public class OnJoystickBegin : UnityEvent
    {
    }

    /// <summary>
    /// Fired when IsUsing turns from true to false.
    /// </summary>
    public class OnJoystickEnd : UnityEvent
    {
    }

    public class Joystick : ThunderComponent
    {
        public OnJoystickBegin OnJoystickBegin = new OnJoystickBegin();

        public OnJoystickEnd OnJoystickEnd = new OnJoystickEnd();

        public Vector2 Direction { get; private set; }

        public bool IsUsing { get; private set; }

        public float Angle
        {
            get
            {
                // Measured in degrees from straight up, increasing counterclockwise and kept in
                // [0, 360): (0,1) gives 0, (-1,0) gives 90, and (1,0) gives -90, which becomes
                // 270.
                float angle = Mathf.Atan2(-this.Direction.x, this.Direction.y) / Mathf.PI * 180f;
                if (angle < 0f)
                {
                    angle += 360f;
                }
                return angle;
            }
        }

        public JoystickController.JoystickType Type { get; private set; }

        private void Awake()
        {
            // The Background and Foreground children must exist; both stay hidden until the stick
            // is in use.
            this.mOuterCircle = base.TransformChildGetComponent<Transform>(base.transform, "Background");
            this.mCircle = base.TransformChildGetComponent<Transform>(base.transform, "Foreground");
            this.mCircle.gameObject.SetActive(false);
            this.mOuterCircle.gameObject.SetActive(false);
        }

        public void Initiate(JoystickController.JoystickType type)
        {
            this.Type = type;
        }

        private void Update()
        {
            // Captured before any input is read so the end of Update can detect a change in
            // IsUsing.
            bool wasUsing = this.IsUsing;
            if (Input.GetMouseButtonDown(0))
            {
                // A press in the other half of the screen belongs to the other stick and leaves
                // the origin unchanged.
                if (!this.ValidPosition(Input.mousePosition))
                {
                    this.IsUsing = false;
                    return;
                }
                this.ChangeInitialPosition(Input.mousePosition);
                this.IsUsing = true;
            }
            else if (Input.GetMouseButton(0))
            {
                if (!this.ValidPosition(Input.mousePosition))
                {
                    this.IsUsing = false;
                }
                // Example: a converted offset of (3,4) from the origin is clamped to the unit
                // vector (0.6, 0.8).
                this.SetDirection(Vector2.ClampMagnitude(this.GetScreenPosition(Input.mousePosition) - this.mInitialPosition, 1f));
            }
            else if (Input.GetMouseButtonUp(0))
            {
                this.IsUsing = false;
            }
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount > 0)
                {
                    // The first touch in this stick's half drives it; touches in the other half
                    // are ignored.
                    Touch? touch = this.GetTouch();
                    if (touch != null)
                    {
                        this.IsUsing = true;
                        Touch currentTouch = touch.GetValueOrDefault();
                        TouchPhase phase = currentTouch.phase;
                        // A touch that just began only sets a new origin; later phases update
                        // Direction, and Ended releases the stick.
                        if (phase != TouchPhase.Began)
                        {
                            if (this.IsUsing)
                            {
                                this.SetDirection(Vector2.ClampMagnitude(this.GetScreenPosition(touch.Value.position) - this.mInitialPosition, 1f));
                                phase = touch.Value.phase;
                                if (phase == TouchPhase.Ended)
                                {
                                    this.IsUsing = false;
                                }
                            }
                        }
                        else
                        {
                            this.ChangeInitialPosition(touch.Value.position);
                        }
                    }
                    else
                    {
                        this.IsUsing = false;
                    }
                }
                else
                {
                    // With no touches at all, the stick is released on mobile, overriding any
                    // mouse state from above.
                    this.IsUsing = false;
                }
            }
            if (wasUsing != this.IsUsing)
            {
                // The graphics and events change only on a transition, not on every frame of use.
                this.mCircle.gameObject.SetActive(this.IsUsing);
                this.mOuterCircle.gameObject.SetActive(this.IsUsing);
                if (this.IsUsing)
                {
                    this.OnJoystickBegin.Invoke();
                }
                else
                {
                    this.OnJoystickEnd.Invoke();
                }
            }
        }

        /// <summary>
        /// Returns the first touch, in Input order, whose position lies in this stick's half, or
        /// null if there is none.
        /// </summary>
        private Touch? GetTouch()
        {
            int i = 0;
            while (i < Input.touchCount)
            {
                Touch touch = Input.GetTouch(i);
                if (this.ValidPosition(touch.position))
                {
                    return new Touch?(touch);
                }
                i++;
            }
            return null;
        }

        private bool ValidPosition(Vector2 pos)
        {
            // WALK accepts only the left half and ATTACK only the right half; a point exactly on
            // the middle line is valid for both.
            if ((this.Type == JoystickController.JoystickType.WALK && pos.x > Screen.width / 2f) || (this.Type == JoystickController.JoystickType.ATTACK && pos.x < Screen.width / 2f))
            {
                return false;
            }
            return true;
        }

        private void SetDirection(Vector2 pos)
        {
            this.Direction = pos;
            // The knob is moved to the direction itself, so it never sits more than 1 unit from
            // the stick's centre.
            this.mCircle.transform.localPosition = pos;
        }

        private void ChangeInitialPosition(Vector2 pos)
        {
            // The origin is kept in the converted space that GetScreenPosition uses for later
            // drags, so offsets compare like with like.
            this.mInitialPosition = this.GetScreenPosition(pos);
            Vector3 position = Camera.main.ScreenToWorldPoint(pos);
            // The stick object is placed at the press point in world space with z fixed at 1.
            position.z = 1f;
            base.transform.position = position;
        }

        private Vector2 GetScreenPosition(Vector2 pos)
        {
            // Treats the given x and y as a world point at the camera's own z and projects it back
            // to screen space.
            return Camera.main.WorldToScreenPoint(new Vector3(pos.x, pos.y, Camera.main.transform.position.z));
        }

        private Vector2 mInitialPosition;

        private Transform mCircle;

        private Transform mOuterCircle;
    }
}
