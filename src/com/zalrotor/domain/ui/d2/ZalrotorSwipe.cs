/*
 * Reports a press and release on the element as a left, right, up or down swipe once it covers
 * swipeSpace pixels. Awake makes sure a Button with no visual transition is present. AddSwipeEvent
 * stores the callback and the threshold, and pointer down and up record the two screen positions
 * that are compared on release.
 */
using com.zalrotor.airong.utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui.d2
{
    public class ZalrotorSwipe : ZalrotorComponent, IPointerDownHandler, IPointerUpHandler
    {
        public enum SwipeType { LEFT, RIGHT, UP, DOWN }

        public delegate void OnSwipeEvent(SwipeType type, Vector3 initialPos, Vector3 finalPos);

        OnSwipeEvent onSwipe;

        Button current;
        float swipeSpace;
        Vector3 initialPosition, finalPosition;

        void Awake()
        {
            current = GetComponent<Button>();
            if (current == null) current = gameObject.AddComponent<Button>();
            current.interactable = true;
            current.transition = Selectable.Transition.None;
        }
        
        /// <summary>
        /// The default threshold is 200 pixels of screen-space travel.
        /// </summary>
        public void AddSwipeEvent(OnSwipeEvent type, float swipeSpace = 200)
        {
            this.swipeSpace = swipeSpace;
            onSwipe = type;
        }

        void Update()
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Without a registered callback, presses are ignored entirely.
            if (onSwipe == null)
                return;

            initialPosition = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onSwipe == null)
                return;

            finalPosition = eventData.position;
            // Horizontal checks come first, so with swipeSpace 200 a drag from (0,0) to (250,300)
            // is reported as RIGHT; a move under the threshold on both axes raises nothing.
            if (initialPosition.x > finalPosition.x && initialPosition.x - finalPosition.x >= swipeSpace)
                onSwipe(SwipeType.LEFT, initialPosition, finalPosition);
            else if (initialPosition.x < finalPosition.x && finalPosition.x - initialPosition.x >= swipeSpace)
                onSwipe(SwipeType.RIGHT, initialPosition, finalPosition);
            else if (initialPosition.y < finalPosition.y && finalPosition.y - initialPosition.y >= swipeSpace)
                onSwipe(SwipeType.UP, initialPosition, finalPosition);
            else if (initialPosition.y > finalPosition.y && initialPosition.y - finalPosition.y >= swipeSpace)
                onSwipe(SwipeType.DOWN, initialPosition, finalPosition);
        }
    }
}
