/*
 * Event arguments carrying a numeric code and a text answer.
 */
using System;
using UnityEngine;

namespace com.zalrotor.domain.platforms {
	public class MessageEventArgs:EventArgs{
		public int code;
		public String answer;

		public MessageEventArgs () {
		}
	}
}
