// Stand-in for ucss's remoting: AMF requests over HTTP to a Flash Remoting gateway. The request is
// an AMF0 envelope whose arguments are AMF3 values; the reply's "onResult" body is read back as an
// AMF3 value. Callbacks run on the main thread, in the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using ucss.amf;
using UnityEngine;

namespace ucss
{
    public static class UCSSprotocols { public const string UCSS_PROTOCOL_AMF = "amf"; }
    public static class UCSSservices { public const string UCSS_AMF = "ucss_amf"; }

    public class UCSSEvents
    {
        public static readonly UCSSEvents ME = new UCSSEvents();
        /// <summary>Raised when a request cannot reach its gateway.</summary>
        public event Action PROBLEM;
        internal void RaiseProblem() => PROBLEM?.Invoke();
    }

}

namespace ucss.protocols
{
    public class AMFProtocol
    {
        public int version = 3;
        internal string address;
    }
}

namespace ucss.requests
{
    public class AMFRequest
    {
        static int sNextId;
        public readonly string method;
        public readonly List<object> args;
        public readonly string transactionId = Interlocked.Increment(ref sNextId).ToString();
        public Action<object, string> successCallback;
        public Action<string, string> onError;
        public Action<string> onTimeOut;
        public float timeout = 30f;
        public AMFRequest(string method, List<object> args) { this.method = method; this.args = args; }
    }
}

namespace ucss
{
    using ucss.protocols;
    using ucss.requests;

    public partial class UCSS
    {
        static readonly Dictionary<string, AMFProtocol> sServices = new Dictionary<string, AMFProtocol>();
        static readonly Dictionary<string, CancellationTokenSource> sTransactions = new Dictionary<string, CancellationTokenSource>();
        static readonly HttpClient sHttp = new HttpClient();

        public static void InitService(string protocol, string name, string address, Action onInited, Action<string, string> onError)
        {
            if (protocol != UCSSprotocols.UCSS_PROTOCOL_AMF) { onError?.Invoke("Unknown protocol " + protocol, null); return; }
            sServices[name] = new AMFProtocol { address = address };
            onInited?.Invoke();
        }

        public static object GetInitedProtocol(string name) => sServices.TryGetValue(name, out var p) ? p : null;

        public static void RemoveTransaction(string service, string transactionId)
        {
            lock (sTransactions)
                if (sTransactions.TryGetValue(transactionId, out var cts)) { sTransactions.Remove(transactionId); cts.Cancel(); }
        }

        public static void DoRequest(string name, AMFRequest request)
        {
            if (!sServices.TryGetValue(name, out var service)) { request.onError?.Invoke("Service not inited: " + name, request.transactionId); return; }
            var body = Envelope(request);
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(request.timeout));
            lock (sTransactions) sTransactions[request.transactionId] = cts;
            sHttp.PostAsync(service.address, new ByteArrayContent(body) { Headers = { { "Content-Type", "application/x-amf" } } }, cts.Token)
                .ContinueWith(async task =>
                {
                    bool live;
                    lock (sTransactions) live = sTransactions.Remove(request.transactionId);
                    if (task.IsCanceled)
                    {
                        if (live) EngineHost.Post(() => request.onTimeOut?.Invoke(request.transactionId));
                        return;
                    }
                    if (task.IsFaulted)
                    {
                        var error = task.Exception.GetBaseException().Message;
                        EngineHost.Post(() => { UCSSEvents.ME.RaiseProblem(); request.onError?.Invoke(error, request.transactionId); });
                        return;
                    }
                    try
                    {
                        var reply = await task.Result.Content.ReadAsByteArrayAsync();
                        bool ok = ReadReply(reply, out var result);
                        EngineHost.Post(() =>
                        {
                            if (ok) request.successCallback?.Invoke(result, request.transactionId);
                            else request.onError?.Invoke(result?.ToString(), request.transactionId);
                        });
                    }
                    catch (Exception e) { EngineHost.Post(() => request.onError?.Invoke(e.Message, request.transactionId)); }
                });
        }

        /// <summary>AMF0 envelope: version 3, no headers, one body "method" answered to "/id".</summary>
        internal static byte[] Envelope(AMFRequest request)
        {
            var args = new ByteArray();
            args.WriteByte(0x0A);
            args.WriteInt(request.args.Count);
            foreach (var a in request.args) { args.WriteByte(0x11); args.WriteObject(a); }
            var argBytes = args.ToArray();
            var o = new ByteArray();
            o.WriteShort(3); o.WriteShort(0); o.WriteShort(1);
            o.WriteUTF(request.method);
            o.WriteUTF("/" + request.transactionId);
            o.WriteInt(argBytes.Length);
            o.WriteBytes(argBytes);
            return o.ToArray();
        }

        /// <summary>Reads the first body of an AMF0 reply: onResult gives the value, onStatus an error.</summary>
        internal static bool ReadReply(byte[] reply, out object result)
        {
            var i = new ByteArray(reply);
            i.ReadShort();
            int headers = i.ReadShort();
            for (int h = 0; h < headers; h++) { i.ReadUTF(); i.ReadBoolean(); i.ReadInt(); ReadAmf0(i); }
            if (i.ReadShort() < 1) { result = "empty reply"; return false; }
            var target = i.ReadUTF();
            i.ReadUTF(); i.ReadInt();
            result = ReadAmf0(i);
            return target.EndsWith("/onResult");
        }

        static object ReadAmf0(ByteArray i)
        {
            int marker = i.ReadByte();
            switch (marker)
            {
                case 0x00: return i.ReadDouble();
                case 0x01: return i.ReadBoolean();
                case 0x02: return i.ReadUTF();
                case 0x05: case 0x06: return null;
                case 0x11: return i.ReadObject();
                case 0x03:
                    var d = new Dictionary<string, object>();
                    for (var key = i.ReadUTF(); ; key = i.ReadUTF())
                    {
                        if (key.Length == 0 && i.ReadByte() == 0x09) return d;
                        d[key] = ReadAmf0(i);
                    }
                // AMF0 also defines markers such as references (0x07), ECMA and strict arrays
                // (0x08, 0x0A), dates (0x0B), long strings (0x0C), XML (0x0F) and typed objects
                // (0x10). In this stub, a reply that carries any of them ends in this exception.
                default: throw new InvalidDataException("AMF0 marker " + marker);
            }
        }
    }
}

namespace ucss.common
{
    /// <summary>Certificate pinning of the mobile builds; the stand-in host is not one of them.</summary>
    public static class CustomSecurity
    {
        public static void verificarHostComCert(string host, System.Net.Sockets.TcpClient client) { }
    }
}
