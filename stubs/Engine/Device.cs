// Stand-in for the phone that the player runs on: the Android Java bridge (the Unity player's
// activity, the system services, the OS version and the framework's native plug-in classes), the
// iOS plug-in linked in as __Internal (ios/NativeCom.c hands its calls to NativeDevice), and the
// iOS Device and NotificationServices. On this host the player is a desktop one until the host
// makes it a phone (NativeDevice.platform). The plug-in prints what it is asked, and answers
// with what the person holding the phone chose (NativeDevice.accepts and NativeDevice.answer):
// on Android through the listener, from another thread as the Java UI thread does; on iOS through
// the registered callback, on the main thread in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The phone as the host sets it.</summary>
    public static class NativeDevice
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>Whether the person taps the first button, grants the permission or goes through with the share.</summary>
        public static bool accepts = true;
        /// <summary>The text that comes back with the answer: what was typed, or the id that the permission gives.</summary>
        public static string answer = "";
        public static int androidSdk = 29;
        public static string iosVersion = "12.4";
        public static iOS.DeviceGeneration iosGeneration = iOS.DeviceGeneration.iPhoneX;
        /// <summary>The push token that the phone gets once notifications are registered.</summary>
        public static byte[] pushToken = { 0x0A, 0xFF, 0x42 };

        static IntPtr sPlugin;
        static readonly Dictionary<IntPtr, Delegate> sCallbacks = new Dictionary<IntPtr, Delegate>();

        static NativeDevice() => AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => name == "__Internal" ? IosPlugin() : IntPtr.Zero;

        static unsafe IntPtr IosPlugin()
        {
            if (sPlugin != IntPtr.Zero) return sPlugin;
            sPlugin = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(NativeDevice).Assembly.Location), "libNativeCom.so"));
            ((delegate* unmanaged<delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, void>, void>)NativeLibrary.GetExport(sPlugin, "nativeDevice"))(&Ios);
            return sPlugin;
        }

        /// <summary>
        /// A call of the iOS plug-in. The callback that the app registers is kept, as a device keeps it:
        /// Marshal hands back the app's own delegate, and holding it keeps its native entry alive.
        /// </summary>
        [UnmanagedCallersOnly]
        static void Ios(IntPtr call, IntPtr helper, IntPtr pointer, IntPtr text)
        {
            try
            {
                var name = Marshal.PtrToStringUTF8(call);
                Debug.Log("[ios] " + name + "(" + Marshal.PtrToStringUTF8(text) + ")");
                if (name == "setNativeCallbacks") sCallbacks[helper] = Marshal.GetDelegateForFunctionPointer(pointer, typeof(Action));
                else if (name == "showDialog" || name == "setHardwareId" || name == "showSocialSharing")
                {
                    object[] reply = { helper, name, accepts, answer };
                    EngineHost.Post(() => sCallbacks[helper].DynamicInvoke(reply));
                }
            }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string mClass;
        public AndroidJavaObject(string className, params object[] args) { mClass = className; }
        public void Call(string method, params object[] args) => Answer(method, args);
        public T Call<T>(string method, params object[] args) => Answer(method, args) is T t ? t : default;
        public void CallStatic(string method, params object[] args) => Call(method, args);
        public T CallStatic<T>(string method, params object[] args) => Call<T>(method, args);
        public T GetStatic<T>(string field) => Call<T>(field);
        public void Dispose() { }
        public override string ToString() => mClass;

        /// <summary>What the class named answers on the phone; the plug-in's dialogs, permission and share answer the listener.</summary>
        object Answer(string member, object[] args)
        {
            Debug.Log("[android] " + mClass + "." + member + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            switch (member)
            {
                case "currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "SDK_INT": return NativeDevice.androidSdk;
                case "getPackageName": return Application.identifier;
                case "getSystemService": return new AndroidJavaObject("android.app.NotificationManager");
                case "fromParts": return new AndroidJavaObject("android.net.Uri");
                case "addCategory": case "setFlags": return this;
                case "showDialog": case "showInputDialog": return Reply(args[1], (string)args[2]);
                case "grantPermission": return Reply(args[1], "setHardwareId");
                case "socialShare": return Reply(args[1], "socialShare");
            }
            return null;
        }

        static object Reply(object listener, string method)
        {
            object[] reply = { method, NativeDevice.accepts, NativeDevice.answer };
            ThreadPool.QueueUserWorkItem(_ => ((AndroidJavaProxy)listener).Invoke("onAndroidReply", reply));
            return null;
        }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        /// <summary>Java calls the proxy's method of that name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            try { GetType().GetMethod(methodName).Invoke(this, args); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        public override string ToString() => javaInterface;
    }
}

namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown = 0, iPhoneX = 44, iPhoneUnknown = 10001 }
    [Flags] public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    public static class Device
    {
        public static string systemVersion => NativeDevice.iosVersion;
        public static DeviceGeneration generation => NativeDevice.iosGeneration;
        public static bool RequestStoreReview() { Debug.Log("[ios] RequestStoreReview"); return true; }
    }

    /// <summary>Once registered, the phone has its token a few frames later.</summary>
    public static class NotificationServices
    {
        static int sRegisteredAt = -1;
        public static byte[] deviceToken => sRegisteredAt >= 0 && Time.frameCount > sRegisteredAt + 2 ? NativeDevice.pushToken : null;
        public static void RegisterForNotifications(NotificationType types, bool registerForRemote)
        {
            Debug.Log("[ios] RegisterForNotifications " + types + " remote=" + registerForRemote);
            sRegisteredAt = Time.frameCount;
        }
        public static void ClearLocalNotifications() => Debug.Log("[ios] ClearLocalNotifications");
        public static void ClearRemoteNotifications() => Debug.Log("[ios] ClearRemoteNotifications");
    }
}
