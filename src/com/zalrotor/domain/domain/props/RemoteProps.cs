/*
 * Singleton of server-sent properties; the nested Command merges each received batch into it.
 */
using System.Linq;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.props{
	
	public class RemoteProps : Propx {
		
		public class Command : XRemoteCommand<RemoteProps> {
			
			protected override void execute (RemoteProps props)
			{
				RemoteProps.ME.merge(props);
			}
		}

		public static readonly RemoteProps ME = new RemoteProps();

		public RemoteProps () {}

		private void merge(RemoteProps props){
			// Incoming keys overwrite or add entries in ME and are also copied into Utils.PROPS;
			// keys missing from the batch are kept.
			props.props.ToList().ForEach (x => {
				if(!ME.props.ContainsKey(x.Key)) ME.props.Add(x.Key, x.Value);
				else ME.props[x.Key] = x.Value;
				Utils.PROPS[x.Key] = x.Value;
			});
		}
	}
}
