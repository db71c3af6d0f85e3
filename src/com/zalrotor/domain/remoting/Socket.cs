using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

using UnityEngine;

using ucss;
using ucss.amf;
using ucss.protocols;

using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.remoting {
	public class Socket : IDisposable {
		bool disposed;

		private const bool LOG = false;
		
		private NetworkStream nStream { get; set; }
		private TcpClient tcpClient { get; set; }
		private MemoryStream mainBuffer { get; set; }

		private readonly SocketBroker broker;
		
		private readonly int readBufferSize = 1024000;
		
		private bool waitForPrefixLength;
		private int frameLength;

		private bool useIpv6;

		public Socket(SocketBroker broker) {
			this.broker = broker;
			this.mainBuffer = new MemoryStream();
		}

		void Dispose(bool destroyManagedResources) {
			if (this.disposed)
				return;

			this.disposed = true;

			if (destroyManagedResources)	{
				//any managed code
			}

			nStream?.Dispose();
			((IDisposable) tcpClient)?.Dispose();
			mainBuffer?.Dispose();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~Socket() {
			Dispose(false);
		}

		static int Main(string[] args) {
			System.Console.ReadLine();
			return 0;
		}

		public void Connect(bool ipv6=false) {
			Utils.Log ("connecting...");
			
			TcpClient tcpC;

			if (ipv6) {
				tcpC = new TcpClient(AddressFamily.InterNetworkV6);
			} else {
				tcpC = new TcpClient();
			}
				
			waitForPrefixLength = true;

			broker.notifyConnecting();
			
			tcpC.BeginConnect(IPAddress.Parse(broker.host), broker.port, OnConnected, tcpC);
		}

		public void Disconnect () {
			try {
				SendKillSignal();
			} catch (Exception e) {
				Utils.log ("Already disconnected. error: "+e);
			}

			CleanupState();
		}

		private void OnConnected(IAsyncResult ar) {
			TcpClient tcpC = ar.AsyncState as TcpClient;

			try {
				tcpC?.EndConnect(ar);
			} 
			catch (Exception) {
				broker.notifyFailed();
				tcpC?.Close();
			}

			if (tcpC != null) {
				if (tcpC.Connected) {
					broker.notifyConnected();

					Utils.Log("TcpClient connected to " + tcpC.Client.RemoteEndPoint);

					#if (UNITY_IOS || UNITY_ANDROID  || UNITY_STANDALONE_OSX || UNITY_EDITOR_OSX || UNITY_WEBGL) 
					ucss.common.CustomSecurity.verificarHostComCert (IPAddress.Parse(broker.host).ToString (), tcpC);
					#endif

					tcpClient = tcpC;
					tcpClient.ReceiveBufferSize = readBufferSize;
					nStream = tcpC.GetStream ();
						
					Pinger.ME.PING += keepAliveHandler;

					BeginRead ();
				}
			}
		}

		void keepAliveHandler(int pings) {
			if ( pings % 13 == 0) SendKeepAlive();
		}

		private void OnBytesRead(IAsyncResult ar) {
			byte[] readBuffer = (byte[])ar.AsyncState;
			int bytesRead;
			
			try {
				if (!nStream.CanRead) {
					return;
				}
				bytesRead = nStream.EndRead (ar);
			}
			catch (ObjectDisposedException) {
				this.CleanupState();
				return;
			}
			catch (System.IO.IOException e) {
				SocketException se = e.InnerException as SocketException;
				if (se != null && new int [] { 10050, 10091 }.Contains(se.ErrorCode)) {
					//connection closed;
				} else {
					Utils.log("IOException "+e);
					Utils.LogThread(e);
				}
				
				CleanupState();
				broker.notifyDisconnected();
				return;
			}
			catch (Exception e) {
				Utils.log("Exception "+e);
				Utils.LogThread (e);

				CleanupState();
				return;
			}
				
			if (bytesRead <= 0) {
				this.CleanupState();
				broker.notifyDisconnected();

				return;
			}
				
			mainBuffer.Write (readBuffer, 0, bytesRead);
			
			try {
				this.BuildFramesFromMainBuffer();
			} catch(Exception e){
				UnityEngine.Debug.Log(e);
				Disconnect();
				return;
			}
				
			BeginRead (readBuffer);
		}

		private void BeginRead() {
			byte[] readBuffer = new byte[readBufferSize];
			nStream.BeginRead(readBuffer, 0, readBufferSize, OnBytesRead, readBuffer);
		}

		private void BeginRead(byte[] readBuffer) {
			try {
				System.Array.Clear(readBuffer, 0, readBufferSize);
				nStream.BeginRead(readBuffer, 0, readBufferSize, OnBytesRead, readBuffer);
			} catch (Exception e) {
				Utils.Log(e);
				Disconnect();
			}
		}

		byte[] RetrieveFrame() {
			//join the buffer for the frame
			var auxiliaryBuffer = mainBuffer.GetBuffer();
			
			//get current frame
			var frame = new byte[frameLength];
			Buffer.BlockCopy(auxiliaryBuffer, 4, frame, 0, frameLength);

			//short the buffer to remove current frame's data
			int auxiliaryBufferShorterSize = frameLength + 4;
			Buffer.BlockCopy(auxiliaryBuffer, auxiliaryBufferShorterSize, auxiliaryBuffer, 0, (int)mainBuffer.Length - auxiliaryBufferShorterSize);
			mainBuffer.SetLength(mainBuffer.Length - auxiliaryBufferShorterSize);

			return frame;
		}

		private void CleanupState() {
			Pinger.ME.PING -= keepAliveHandler;

			nStream?.Close();
			tcpClient?.Close();
			mainBuffer?.SetLength(0);

			waitForPrefixLength = true;
			frameLength = 0;
		}

		public bool Connected() {
			return tcpClient?.Connected ?? false;
		}

		private void BuildFramesFromMainBuffer() {
			while (mainBuffer.Length > 0) { //if the mainBuffer has any data left
				//wait until the first 4 bytes have arrived
				if (waitForPrefixLength){
					if (mainBuffer.Length < 4) {
						return;
					}
					
					waitForPrefixLength = false;

					//join the buffer to know the frame size for dispatching next requests
					var auxiliaryBuffer = mainBuffer.GetBuffer();
					
					//retrieve the prefix bytes from the buffer
					var prefixBuffer = new byte[4];
					Buffer.BlockCopy(auxiliaryBuffer, 0, prefixBuffer, 0, 4);
					
					//store the frame size
					frameLength = ByteArrayToInt(prefixBuffer);

					if (frameLength < 2) {
						throw new InvalidDataException("Invalid frame length: " + frameLength);
					}
				}
				
				//if frame isn't whole, quit
				if (mainBuffer.Length < (long) frameLength + 4) {
					return;
				}
				
				byte[] frame = RetrieveFrame();
				
				var lengthBytes = new byte[2];
				Buffer.BlockCopy(frame, 0, lengthBytes, 0, 2);
				int clazzLength = ByteArrayToInt(lengthBytes);
				if (clazzLength < 0 || clazzLength > frame.Length - 2) {
					throw new InvalidDataException("Invalid class name length: " + clazzLength);
				}
				var clazzBytes =  new byte[clazzLength];
				Buffer.BlockCopy(frame, 2, clazzBytes, 0, clazzLength);
				string clazz = Encoding.UTF8.GetString(clazzBytes);
				
				int headerSize = 2 + clazzLength;

			
				var body = new byte[frame.Length - headerSize];
				Buffer.BlockCopy(frame, headerSize, body, 0, frame.Length - headerSize);

				Dto dto = (Dto) RemoteClassRegistry.createInstance(clazz);
				dto.ReadExternal(new DirectByteArray(new MemoryStream(body))); 

				broker.notifyData(dto);

				waitForPrefixLength = true;
			}
		}

		public void WriteDto(Dto dto) {
			String alias = ucss.UCSS.Instance.mapAlias(dto.GetType());
			
			DirectByteArray bodyBa = new DirectByteArray();
			bodyBa.WriteUTF(alias);
			dto.WriteExternal(bodyBa);
			
			uint bodyLength = bodyBa.Length;
			byte[] lengthBa = WriteShort(bodyLength);
			
			byte[] bodyAll = Combine(lengthBa, bodyBa.ToArray());
			
			nStream.Write(bodyAll, 0, bodyAll.Length);
		}
		
		private void SendKeepAlive() {
			byte[] pingProtocol = new byte[4];
			nStream.Write (pingProtocol, 0, 4);
		}

		private void SendKillSignal() {
			nStream?.Write (IntToByteArray(1), 0, 4);
		}
		
		public int ByteArrayToInt(byte[] buffer) {
			if (BitConverter.IsLittleEndian) Array.Reverse(buffer);

			if (buffer.Length == 2) return BitConverter.ToInt16(buffer, 0);
			if (buffer.Length == 4) return BitConverter.ToInt32(buffer, 0);
			return -1;
		}
		
		public byte[] IntToByteArray (int n) {
			var buf = BitConverter.GetBytes (n);

			if (BitConverter.IsLittleEndian)
				Array.Reverse (buf);
			
			return buf;
		}
		
		public byte[] WriteShort(uint v) {
			var bufShort = new byte[2];
			bufShort[0] = (byte) (v >> 8);
			bufShort[1] = (byte) v;
			
			return bufShort;
		}
		
		public string ByteArrayToString(byte[] ba) {
			StringBuilder hex = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba)
				hex.AppendFormat("{0:x2}", b);
			return hex.ToString();
		}
		
		public byte[] Combine(byte[] first, byte[] second) {
			byte[] ret = new byte[first.Length + second.Length];
			Buffer.BlockCopy(first, 0, ret, 0, first.Length);
			Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
			return ret;
		}
	}
}
