/*
 * Shows kill and message notices as a stacked feed. New entries are inserted at index 0, and every
 * insertion re-tweens all entries to their new slot. Entries pushed to index 40 or beyond are
 * removed and released to the pool once their fade completes.
 */
using System.Collections.Generic;
using UnityEngine;
using com.main.components;
using com.main.utils;
using DG.Tweening;

namespace com.main.ui.feed
{
    public class GameFeed : ThunderComponent
    {
        private readonly List<FeedElement> mElements = new List<FeedElement>();

        private Transform mFeedParent;

        private const int MAX_ELEMENTS_IN_FEED = 40;

        private void Awake() => mFeedParent = TransformChildGetComponent<Transform>(transform, "List");

        public void PlayerKilled(string killer, string killed) => CreateElement<KillFeed>(killer, killed);

        public void Message(string message) => CreateElement<MessageFeed>(message);

        private T CreateElement<T>(params string[] messages) where T : FeedElement
        {
            var obj = ThunderInstantiator.Instantiate<T>(null, mFeedParent);
            obj.Bump();
            // New entries start at slot 0's height so they animate upward from the same place.
            obj.rectTransform.anchoredPosition = new Vector2(0f, 15f); //start all in same position to look good animation.
            mElements.Insert(0, obj);
            obj.Setup(messages);
            MoveElements();
            return obj;
        }

        private void MoveElements()
        {
            for (int i = 0; i < mElements.Count; i++)
            {
                // Copied so each callback captures its own value rather than the loop variable.
                int index = i;
                var element = mElements[i];
                DG.Tweening.TweenCallback callback = null;
                if (index >= MAX_ELEMENTS_IN_FEED)
                    callback = () =>
                    {
                        // The Remove check prevents a second release when several queued callbacks
                        // refer to the same entry.
                        if (mElements.Remove(element))
                            element.OnRelease();
                    };
                mElements[i].MoveUp(index, callback);
            }
        }
    }
}
