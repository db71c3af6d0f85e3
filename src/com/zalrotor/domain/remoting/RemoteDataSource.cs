/*
 * Sends Dtos to a remoting endpoint as AMF requests wrapped in CommonRemoteCommand, and handles
 * the replies. Each request's Dto is kept by transaction id until success or timeout. A successful
 * reply carrying a DtoList is dispatched Dto by Dto through RemoteCommands, while a timeout hands
 * the original Dto to DeliverProblemHandler. A CheckPidNullDto sent before CredentialsServices
 * reports welcomed is queued instead, and goes out later through sendAllQueued.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ucss;
using ucss.common;
using ucss.protocols;
using ucss.requests;
using ucss.amf;

using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.remoting;


namespace com.zalrotor.domain.remoting {
	public abstract class RemoteDataSource {
		private const bool LOG=false;
		private readonly string endpointName;
		
		private AMFRequest request;
		
		private readonly Dictionary<String, Dto> requestDic = new Dictionary<String, Dto>();
		
		protected readonly Queue<Dto> dtoQueue = new Queue<Dto>();

		protected RemoteDataSource () { }
		
		protected RemoteDataSource (string endpointName, string endpointAddress) {
			this.endpointName = endpointName;
			// Registers the endpoint with UCSS; the AMF version is set to 3 only later, in the
			// init callback.
			UCSS.InitService (UCSSprotocols.UCSS_PROTOCOL_AMF, endpointName, endpointAddress, onAmfInited, onAMFError);
		}

		void onAmfInited() {
			AMFProtocol amfProtocol = UCSS.GetInitedProtocol(endpointName) as AMFProtocol;
			if(amfProtocol!=null) amfProtocol.version = 3;
		}

		public virtual void send(Dto dto) {
			
			if ( !(dto is LogIgnore))  Utils.log("< "+dto);

			if ( dto is CheckPidNullDto && !CredentialsServices.ME.welcomed ) {
				Utils.log("< QUEUED "+dto);
				enqueue(dto);
			}
			else {
				request = new AMFRequest("executor.execute", new List<object>() {new CommonRemoteCommand(dto)});
				request.successCallback = onZalrotorSuccess;
				request.onError = onZalrotorError;
				request.onTimeOut = onZalrotorTimeOut;
				
				UCSS.DoRequest(endpointName, request);
				// Dictionary.Add throws if this transaction id is already present.
				requestDic.Add(request.transactionId, dto);
			}
		}

		public virtual void enqueue(Dto dto) {
			
			// Contains compares with the Dto's Equals, so an equal Dto is queued only once.
			if ( dtoQueue.Contains(dto) ) {
				Utils.log("ALREADY QUEUED "+dto);
			}
			else dtoQueue.Enqueue(dto);
		}
			
		public virtual bool isQueued(Type dtoType) {
			return dtoQueue.Any(d => d.GetType() == dtoType);
		}

		/// <summary>
		/// Drains the queue in FIFO order, sending each Dto back through send.
		/// </summary>
		public virtual void sendAllQueued() {
			while (dtoQueue.Count > 0) {
				send(dtoQueue.Dequeue());
			}
		}

		public virtual void flushQueue() {
			dtoQueue.Clear();
		}

		private void onAMFError(string error, string transactionId) {
			Utils.log(new Exception("OnAMFError=" + error), false);
			// Removes the transaction under the UCSS_AMF service name, whereas onZalrotorError uses
			// the endpoint name.
			UCSS.RemoveTransaction(UCSSservices.UCSS_AMF, transactionId);
		}

		private void onZalrotorError(string error, string transactionId) {
			Utils.log(new Exception("OnZalrotorError=" + error), false);
			requestDic.Remove(transactionId);
			UCSS.RemoveTransaction(endpointName, transactionId);
		}

		private void onZalrotorTimeOut(string transactionId) {
			// The indexer throws if the transaction id is not in the map.
			Dto dto = requestDic[transactionId];
			requestDic.Remove(transactionId);

			DeliverProblemHandler.ME?.remoteProblemHandler(dto);
        }

		private void onZalrotorSuccess(object data, string transactionId) {
			requestDic.Remove(transactionId);

			// Any reply that is not a DtoList is ignored once its map entry is gone.
			if (!(data is DtoList)) return;
				
			foreach ( var dto in (data as DtoList).dtos) {
				if ( !(dto is LogIgnore) )  Utils.log("> "+dto);

				RemoteCommands.ME.dispatch(dto);
			}
		}
	}
}
