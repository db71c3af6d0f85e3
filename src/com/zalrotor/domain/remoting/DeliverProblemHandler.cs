/*
 * Turns a failed delivery of a Dto into a message naming the Dto's runtime type and the error
 * text, then passes the type, message and Dto to an overridable hook that does nothing by default;
 * postProcess always returns false.
 */
using System;

using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.remoting {
    public class DeliverProblemHandler {
        public static DeliverProblemHandler ME;

        public void remoteProblemHandler(Dto dto) {
            postProcess("[TIMEOUT]", dto);
        }

        public bool postProcess(string errorMessage, Dto dto) {
            Type clazz = dto.GetType();
            string msg = "Failed to deliver " + clazz + ":" + errorMessage; 
           
            postProcessIntern(clazz, msg, dto);
            return false;
        }

        protected virtual void postProcessIntern(Type clazz, string msg, Dto dto) {}
    }
}
