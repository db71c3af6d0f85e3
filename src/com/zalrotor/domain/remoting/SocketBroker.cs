/*
 * Contract that supplies a host and a port, and receives connection state changes and incoming Dto
 * objects.
 */
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.remoting
{
    public interface SocketBroker
    {
        string host { get; }
        int port { get; }
        void notifyConnecting();
        void notifyConnected();
        void notifyDisconnected();
        void notifyFailed();
        void notifyData(Dto dto);
    }
}
