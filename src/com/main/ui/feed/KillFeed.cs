/*
 * Feed entry for a kill; Setup requires at least two messages, the killer's name first and the
 * victim's second.
 */
using com.zalrotor.domain.ui.d2;
using DG.Tweening;
using UnityEngine;

namespace com.main.ui.feed
{
	public class KillFeed : FeedElement
	{
		private ZalrotorText mKiller;
		private ZalrotorText mKilled;

        protected override void Awake()
        {
            base.Awake();
            mKiller = TransformChildAddComponent<ZalrotorText>(transform, "Killer");
            mKilled = TransformChildAddComponent<ZalrotorText>(transform, "Killed");
        }

        public override void Setup(params string[] messages)
        {
            mKiller.text = messages[0];
            mKilled.text = messages[1];
        }
    }
}
