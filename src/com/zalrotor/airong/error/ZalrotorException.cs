using System;
using com.zalrotor.airong.utils;

namespace com.zalrotor.airong.error {
    public class ZalrotorException : Exception {
        public ZalrotorException() { }
        public ZalrotorException(string message) : base(message) { }

        /// <summary>Reports a state that should not happen, with what explains it, and goes on.</summary>
        public static void dump(string message, string details) {
            Utils.logError(message + "\n" + details);
        }
    }
}
