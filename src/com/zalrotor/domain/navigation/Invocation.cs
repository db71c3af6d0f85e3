/*
 * Describes how one secondary or popup screen is to be shown, using twelve display flags chosen by
 * integer codes at construction. It also holds an optional Carry payload that can be set once and
 * optional pre-tasks whose completion is funnelled into a single callback. Flags are readonly, so
 * merge is the only way to combine them: it builds a new Invocation whose flags are the OR of both
 * inputs and whose pre-task list joins both lists. NavigatorServices merges a caller's invocation
 * with the screen's defaultInvocation, then calls invoke with a callback that shows the screen.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils.services;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.navigation
{
	public class Invocation
	{
        /// <summary>
        /// Outside construction this changes only through setCarry/withCarry, which refuse to
        /// overwrite, or resetCarry, which always does.
        /// </summary>
        public Carry carry { get; private set; }
        public readonly bool highPriority;
		public readonly bool persistent;
		public readonly bool overLoader;
		public readonly bool disableHud;
		public readonly bool nonQueueable;
		public readonly bool nonCloseable;
		public readonly bool disableExitButton;
		public readonly bool disableHudButtons;
		public readonly bool hudOnTop;
		public readonly bool disableFooter;
		public readonly bool hudStay;
		public readonly bool footerStay;

		/// <summary>
		/// Wraps the arguments in a new Carry, throws like setCarry if a payload is already
		/// present, and returns this for chaining.
		/// </summary>
		public Invocation withCarry(params object[] carries) {
			return this.setCarry (new Carry(carries));
		}

		/// <summary>
		/// A second call throws whenever a carry is already present, so an earlier payload is never
		/// silently lost.
		/// </summary>
		public Invocation setCarry (Carry carry) {	
			if (this.carry != null)
				throw new ZalrotorException ("carry already set");
			this.carry = carry;
			return this;
		}

		/// <summary>
		/// Unlike setCarry, this overwrites without checking; calling it with no argument clears
		/// the payload.
		/// </summary>
		public void resetCarry (Carry carry = null) {	
			this.carry = carry;
		}

		/// <summary>
		/// Stays null until the first withPreTask, and both invoke and the merge constructor treat
		/// null as having no pre-tasks.
		/// </summary>
		private List<InvocationPreTask> pretasks;

        public Invocation withPreTask (InvocationPreTask pretask) {
			if(this.pretasks == null)
				this.pretasks = new List<InvocationPreTask> ();
			this.pretasks.Add( pretask );
			return this;
		}

		/// <summary>
		/// With no pre-tasks, the callback runs synchronously inside this call. Otherwise every
		/// pre-task, in the order added, receives one MultiCallback sized to the pre-task count.
		/// The list is only created when a task is added or copied in, so that count is at least 1.
		/// </summary>
		public void invoke(MultiCallback.Callback finalCallback) {
			if (this.pretasks == null)
				finalCallback ();
			else {
				var mcallback = new MultiCallback (finalCallback, this.pretasks.Count);
				this.pretasks.ForEach ((pretask) => pretask.process (mcallback));
			}
		}

		private NonPrimaryScreen screen;
		public NonPrimaryScreen Screen {
			get {
				return this.screen;
			}
			set {
				this.screen = value;
				this.merge (this.screen, this.screen.defaultInvocation);
			}
		}

		/// <summary>
		/// Codes accepted by the constructor, one per flag; any other value makes the constructor
		/// throw.
		/// </summary>
		public const int NON_QUEUEABLE = 1;
        public const int HIGH_PRIORITY = 2;
        public const int PERSISTENT = 3;
        public const int DISABLE_HUD = 4;
		public const int OVER_LOADER = 5;
		public const int NON_CLOSEABLE = 6;
		public const int DISABLE_EXIT_BUTTON = 7;
		public const int DISABLE_HUD_BUTTONS = 8;
		public const int HUD_ON_TOP = 9;
		public const int DISABLE_FOOTER = 10;
		public const int HUD_STAY = 11;
		public const int FOOTER_STAY = 12;

		/// <summary>
		/// Sets the flag for each listed code, so order and repeats don't matter and passing no
		/// codes leaves every flag false. Example: new Invocation(HIGH_PRIORITY, PERSISTENT) sets
		/// only highPriority and persistent.
		/// </summary>
		public Invocation (params int[] props) {
            foreach (int prop in props) {
				switch (prop) {
				case NON_QUEUEABLE:
					this.nonQueueable = true;
					break;
				case PERSISTENT:
					this.persistent = true;
					break;
				case HIGH_PRIORITY:
					this.highPriority = true;
					break;
				case DISABLE_HUD:
					this.disableHud = true;
					break;
				case OVER_LOADER:
					this.overLoader = true;
					break;
				case NON_CLOSEABLE:
					this.nonCloseable = true;
					break;
				case DISABLE_EXIT_BUTTON:
					this.disableExitButton = true;
					break;
				case DISABLE_HUD_BUTTONS:
					this.disableHudButtons = true;
					break;
				case HUD_ON_TOP:
					this.hudOnTop = true;
					break;
				case DISABLE_FOOTER:
					this.disableFooter = true;
					break;
				case HUD_STAY:
					this.hudStay = true;
					break;
				case FOOTER_STAY:
					this.footerStay = true;
					break;
				// The offending code is logged before the throw so it can be traced.
				default:
					Utils.log ("prop: " + prop);
					throw new ZalrotorException ("prop not implemented");
				}
			}
		}

		/// <summary>
		/// Builds a merged invocation without changing either input; the screen is written to the
		/// field directly, bypassing the Screen setter.
		/// </summary>
		private Invocation(NonPrimaryScreen screen, Invocation i1, Invocation i2) {
            this.screen = screen;

            // Only one side may carry a payload, since the merged invocation holds a single carry.
            if (i1.carry != null && i2.carry != null)
                throw new ZalrotorException("double carry");
            this.carry = i1.carry ?? i2.carry;
            
			// Each flag is true if either side set it, so merging can add flags but never clear
			// them. For example, a caller's HIGH_PRIORITY survives even if the screen default
			// lacks it.
			this.nonQueueable = i1.nonQueueable || i2.nonQueueable;
			this.persistent = i1.persistent || i2.persistent;
			this.highPriority = i1.highPriority || i2.highPriority;
			this.disableHud = i1.disableHud || i2.disableHud;
			this.disableFooter = i1.disableFooter || i2.disableFooter;
			this.overLoader = i1.overLoader || i2.overLoader;
			this.nonCloseable = i1.nonCloseable || i2.nonCloseable;
			this.disableExitButton = i1.disableExitButton || i2.disableExitButton;
			this.disableHudButtons = i1.disableHudButtons || i2.disableHudButtons;
			this.hudOnTop = i1.hudOnTop || i2.hudOnTop;
			this.hudStay = i1.hudStay || i2.hudStay;
			this.footerStay = i1.footerStay || i2.footerStay;

			// Keeps pretasks null when neither side has any, matching the null check in invoke.
			if (i1.pretasks == null && i2.pretasks == null)
				return;

			// A fresh list means later withPreTask calls on the result leave i1 and i2 untouched;
			// i1's tasks come first.
			this.pretasks = new List<InvocationPreTask> ();
			if(i1.pretasks != null)
				this.pretasks.AddRange(i1.pretasks);
			if(i2.pretasks != null)
				this.pretasks.AddRange(i2.pretasks);
		}

		/// <summary>
		/// This instance becomes i1, so its pre-tasks receive the callback before those of
		/// ainvocation.
		/// </summary>
		public Invocation merge(NonPrimaryScreen screen, Invocation ainvocation) {
			return new Invocation( screen, this, ainvocation);
		}

		public override string ToString() {
			return "[Invocation] Screen: " + this.Screen + " | carry: " + this.carry;
		}
	}
}
