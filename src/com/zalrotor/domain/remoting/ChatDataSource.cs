/*
 * Remote data source for a chat endpoint: it passes the endpoint name and address to the base
 * setup and registers itself through Singleton.enforce against ME.
 */
using UnityEngine;

using ucss;
using ucss.common;
using ucss.protocols;
using ucss.requests;
using ucss.amf;

using com.zalrotor.airong.dp;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.remoting {
	public class ChatDataSource : RemoteDataSource {
		public static RemoteDataSource ME;

		public ChatDataSource(string endpointName, string endpointAddress) : base(endpointName, endpointAddress) {
			Singleton.enforce<RemoteDataSource>(ME, this);
		}
	}
}
