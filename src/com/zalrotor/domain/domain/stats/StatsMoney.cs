/*
 * Abstract money value tied to a StatsAction; the base serializes only the action id, and
 * subclasses supply arithmetic, equality and extra contents.
 */
using ucss.amf;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.stats
{
	public abstract class StatsMoney : RequestReplyDto, StatsMoneySource, Multipliable
	{		
		public StatsMoney clone(StatsAction action) => (StatsMoney)clone().withAction(action);
		
		public abstract Multipliable multiply(double m);
		public abstract StatsMoney sum(StatsMoneySource money);
		public abstract StatsMoney subtract(StatsMoneySource money);
		public abstract bool nil { get; }
		public abstract StatsMoneySource clone();
		public abstract StatsMoneySource invert();
		public abstract bool Equals(StatsMoney money);

		public virtual StatsMoneySource toCollectable() => this;
		
		public virtual StatsAction action { get; set; }

		/// <summary>
		/// Changes this instance and returns it for chaining.
		/// </summary>
		public StatsMoneySource withAction(StatsAction action)
		{
			this.action = action;
			return this;
		}

		public virtual bool collected { get; set; }

		public void collect() => MainStats.ME.collect(this);
		
		protected StatsMoney(StatsMoneySource source) : this(source.action) {}
		
		protected StatsMoney(StatsAction action = null) 
		{
			this.action = action;
		}
		
		public override void ReadExternal(IDataInput input)
		{
			action = StatsAction.Get(input.ReadInt());
		}

		public override void WriteExternal(IDataOutput output)
		{
			// Requires a non-null action.
			output.WriteInt(action.id);
		}

		/// <summary>
		/// Equal only with the same action reference and when the subclass Equals agrees; hashing
		/// on action id stays consistent with that.
		/// </summary>
		public override bool Equals(object o) => o is StatsMoney money && money.action == action && Equals(money);

		public override int GetHashCode() => action?.id ?? 0;

		public virtual string contents => action != null ? $",{action.id}a" : "";
		
		/// <summary>
		/// Sealed, so every subclass prints as its type name plus contents; for example action 5
		/// gives "Name&lt;,5a&gt;".
		/// </summary>
		public sealed override string ToString() => $"{GetType().Name}<{contents}>";
	}
}
