/*
 * Callbacks the Angie chat code calls to ask whether to activate, report chats, messages, meta
 * messages, post delivery by receipt and availability, and fetch its remote data source.
 */
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.chat.angie
{
    public interface AngieClientServices
	{
		bool shouldActivateAngie();

		void notifyAngieChat( AngieChat chat );

		void notifyAngiePostStatus( int receipt, bool delivered );

		void notifyAngieMetaMessage( AngieChat chat, AngieMetaMessage metaMessage );

		void notifyAngieMessage( AngieChat chat, AngieMessage message );

		void notifyAvailabilityStatusChange( bool available );

		RemoteDataSource getChatRemoteDataSource();
	}
}
