/*
 * Hands out the remote data source for the zap domain.
 */
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.zap
{
    public interface ZapServices
	{
		RemoteDataSource getRemoteDataSource();
	}
}
