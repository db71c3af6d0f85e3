/*
 * Feed entry showing a single line of text, taken from the first message passed to Setup.
 */
using UnityEngine;
using com.zalrotor.domain.ui.d2;

namespace com.main.ui.feed
{
	public class MessageFeed : FeedElement
	{
		private ZalrotorText mMessage;

		protected override void Awake()
		{
			base.Awake();
			mMessage = TransformChildAddComponent<ZalrotorText>(transform, "Message");
		}

		public override void Setup(params string[] messages)
		{
			mMessage.text = messages[0];
		}
	}
}
