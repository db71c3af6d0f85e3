/*
 * Contract giving a RemoteDataSource and callbacks that take ZappyChats, a ZappyChat or a
 * ZappyMessage.
 */
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.zappy
{
    public interface ZappyServices
    {
	    RemoteDataSource getRemoteDataSource();
	    void notifyChats(ZappyChats chats);
	    void notifyChat(ZappyChat chat);
	    void displayNotification(ZappyMessage message);
    }
}
