/*
 * Remote data source for the login endpoint. On every Pinger tick it sends a Pingo carrying the
 * ping count, but only once CredentialsServices reports welcomed; ticks before that send nothing.
 */
using UnityEngine;

using ucss;
using ucss.common;
using ucss.protocols;
using ucss.requests;
using ucss.amf;

using com.zalrotor.airong.dp;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;

namespace com.zalrotor.domain.remoting {
	public class LoginDataSource : RemoteDataSource {
		public static RemoteDataSource ME;
		
		public LoginDataSource(string endpointName, string endpointAddress) : base(endpointName, endpointAddress) {

			Singleton.enforce<RemoteDataSource>(ME, this);

			Pinger.ME.PING += pingHandler;
		}

		private void pingHandler(int pings) {
			if ( CredentialsServices.ME.welcomed ) send(new Pingo(pings));
		}
	}
}
