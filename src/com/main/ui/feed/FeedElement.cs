/*
 * Base class for pooled entries in the on-screen game feed. Awake caches the RectTransform and
 * CanvasGroup; subclasses fill their text in Setup. MoveUp slides an entry to its slot and fades
 * it with depth, and OnCollect resets the scale changed by Bump.
 */
using com.zalrotor.domain.ui.pooling;
using DG.Tweening;
using UnityEngine;
using ucss;
using com.main.utils;

namespace com.main.ui.feed
{
    public abstract class FeedElement : ZalrotorPoolObject
    {
        public RectTransform rectTransform;
        protected CanvasGroup mCanvasGroup; //has to be a CanvasGRoup not anything inside it.

        private const float TIME_TO_GO_UP = 0.5f;

        public abstract void Setup(params string[] messages);

        protected virtual void Awake()
        {
            rectTransform = gameObject.GetComponent<RectTransform>();
            mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        }

        public virtual void Bump() => rectTransform.DOPunchScale(Vector3.one * 1.025f, TIME_TO_GO_UP, 0);
        public virtual void MoveUp(int position, TweenCallback callback)
        {
            // Slot 0 sits at y 15 with full opacity; slot 2 moves to y 75 and fades to 0.5, and
            // slot 4 or deeper fades to 0 or below, so it is invisible. The callback runs when the
            // fade ends.
            rectTransform.DOAnchorPosY(15f + position * 30, TIME_TO_GO_UP);
            mCanvasGroup.DOFade(1f - (position * .25f), TIME_TO_GO_UP).OnComplete(callback);
        }

        public override void OnCollect()
        {
            base.OnCollect();
            // Undoes any scale left from an unfinished Bump punch before reuse.
            transform.localScale = Vector3.one;
        }
    }
}
