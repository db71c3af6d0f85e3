/*
 * Sends a support e-mail at once through LoginDataSource.ME, without the timed batching or
 * pending-delivery tracking that Dispatcher applies to stats writes.
 */
using com.zalrotor.domain.remoting;
using System;

namespace com.zalrotor.domain.domain.support
{
    public class SupportEmailController
    {
        public static readonly SupportEmailController ME = new SupportEmailController(); // SINGLETON

        public void dispatch(string email, string subject, string message, string name, string origin, string device, string osVersion, string gameSessionId, DateTime timestamp)
        {
            LoginDataSource.ME.send(new SupportEmail(email, subject, message, name, origin, device, osVersion, gameSessionId, timestamp));
        }
    }
}
