/*
 * Abstract coordinator holding the primary screen, the loader, and the current secondary and popup
 * invocations, the last two each backed by a FIFO queue. trigger routes an invocation by screen
 * type: it is shown at once if its slot is empty, shown in place of the current one if
 * highPriority, and otherwise queued unless that screen is already waiting. Showing adds a HUD
 * loader and waits for the pre-tasks, plus asset warm-up for on-demand assets, before
 * removeLoaderAndTrigger calls the subclass's triggerIntern. Releasing clears the slot, lets the
 * subclass tear down, unloads unused assets and, unless forced, starts the next queued invocation.
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.remoting;
using System;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.asset;
using com.zalrotor.domain.domain.main;
using com.zalrotor.airong.dp;
using com.zalrotor.domain.domain;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.platforms;
using UnityEngine;

namespace com.zalrotor.domain.navigation
{
	public abstract class NavigatorServices
	{
        /// <summary>
        /// Set by every constructor, so it refers to the most recently created instance.
        /// </summary>
        public static NavigatorServices ME;

		public PrimaryScreen Primary { get; protected set; }
		public LoaderScreen Loader { get; protected set; }
		public Invocation Secondary { get; protected set; }
		public Invocation Popup { get; protected set; }

        public abstract bool downloadingBundles { get; set; }

		protected readonly Queue<Invocation> secondaryQueue = new Queue<Invocation>();
		protected readonly Queue<Invocation> popupQueue = new Queue<Invocation>();

        /// <summary>
        /// Number of completion callbacks for the current secondary to swallow before it is shown;
        /// see triggerSecondary.
        /// </summary>
        protected int removeCounter = 0;

		protected NavigatorServices () {
			ME = this;
		}

		public abstract void reload();

		public void notifyActivation() {
			// Called on resume from NavigatorMonoBehaviour; sends an AppActivate message through
			// the login data source.
			LoginDataSource.ME.send (new com.zalrotor.domain.domain.main.AppActivate ());
		}

        public void notifyDeactivation() {
		}

        public abstract void load(PrimaryScreen primary);

		public abstract void triggerLoad(LoaderScreen load);

		public abstract void releaseLoad ();

		public abstract void tryReleaseLoad();

		protected abstract void triggerIntern (Invocation invocation);
		protected abstract void releaseInternSecondary ();
		protected abstract void releaseInternPopup ();

		/// <summary>
		/// nonQueueable invocations are dropped here rather than stored, so they appear only if
		/// their slot is free or they pre-empt the current one.
		/// </summary>
		protected void enqueue (Invocation invocation, Queue<Invocation> current) {
			if (invocation.nonQueueable == true)
				return;

			current.Enqueue (invocation);
		}

		/// <summary>
		/// Goes back through trigger so a dequeued invocation passes the same checks; its slot was
		/// just cleared, so it normally takes the empty-slot branch.
		/// </summary>
		protected void dequeue (Queue<Invocation> current, Type classType) {
			if (current.Count > 0)
				this.trigger (current.Dequeue (), classType);
		}

		/// <summary>
		/// Matches by Screen reference, so two invocations for the same screen object count as
		/// duplicates even with different flags or carries.
		/// </summary>
		protected bool containsScreen (Invocation invocation, Queue<Invocation> queue) {
			if (queue.Count == 0)
				return false;

			var match = queue.FirstOrDefault (x => x.Screen == invocation.Screen);
			return match != null;
		}

		public virtual void releaseAll() {
			this.releasePopup ();
			this.releaseSecondary ();
		}

		/// <summary>
		/// Only SecondaryScreen and PopupScreen are handled; any other NonPrimaryScreen throws.
		/// </summary>
		public virtual void release(NonPrimaryScreen screen) {
            switch (screen) {
                case SecondaryScreen secondary:
                    this.releaseSecondary(secondary);
                    break;
                case PopupScreen popup:
                    this.releasePopup(popup);
                    break;
                default: throw new ZalrotorException();
            }
        }

		/// <summary>
		/// With no argument, releases whatever secondary is current. With an argument, releases
		/// only when the ids match; a mismatch just logs and returns, and a non-secondary argument
		/// throws even when nothing is showing. forced skips starting the next queued secondary.
		/// </summary>
		public void releaseSecondary(NonPrimaryScreen secondary = null, bool forced = false) {
			if (secondary == null) {
				if (this.Secondary == null)
					return;
				secondary = (SecondaryScreen)this.Secondary.Screen;
			} else
				if (!(secondary is SecondaryScreen))
					throw new ZalrotorException();

			if (this.Secondary == null)
				return;

			if (secondary.id != this.Secondary.Screen.id) {
				Utils.log ("RELEASE FAILED " + secondary.id + " " + Secondary.Screen.id);
				return;
			}

			// The slot is cleared first, so releaseInternSecondary already sees Secondary as null.
			this.Secondary = null;
			this.releaseInternSecondary ();

			// Asks Unity to unload assets nothing references any more, such as those of the screen
			// just released.
			Resources.UnloadUnusedAssets ();

			if (!forced)
				this.dequeue (this.secondaryQueue, typeof(SecondaryScreen));
		}

		public void releasePopup(NonPrimaryScreen popup = null, bool forced = false) {
			// This returns before the argument's type is checked, so a wrong type with no popup
			// showing is ignored rather than thrown.
			if (this.Popup == null)
				return;

			if (popup == null)
				popup = (PopupScreen)this.Popup.Screen;
			else
				if (!(popup is PopupScreen))
                    throw new ZalrotorException();

			if (popup.id != this.Popup.Screen.id) {
				Utils.log ("RELEASE FAILED " + popup + " " + this.Popup.Screen);
				return;
			}

			this.Popup = null;
			this.releaseInternPopup ();

			Resources.UnloadUnusedAssets ();

			if (!forced)
				this.dequeue (this.popupQueue, typeof(PopupScreen));
		}

		/// <summary>
		/// Claims the slot before loading starts, so a trigger arriving meanwhile is queued or
		/// pre-empts instead of being shown alongside.
		/// </summary>
		protected virtual void triggerSecondary(Invocation invocation) {
			this.Secondary = invocation;
			DomainContext.ME.hudServices.addLoader ();

			var asset = invocation.Screen.assetController;

			var onDemandAsset = asset as OnDemandAssetController;

			// Two callbacks now lead to removeLoaderAndTrigger, one from warm-up and one from the
			// pre-tasks; a counter of 1 makes the first only decrement and the second show the
			// screen.
			if (onDemandAsset != null) {
				this.removeCounter = 1;

				onDemandAsset.WarmAssets (() => this.removeLoaderAndTrigger (invocation));
			}

			// With no pre-tasks, this calls back immediately, before any warm-up has finished.
			invocation.invoke (() => this.removeLoaderAndTrigger (invocation));
		}

		protected void triggerPopup(Invocation invocation) {
			this.Popup = invocation;
			DomainContext.ME.hudServices.addLoader ();

			invocation.invoke (() => this.removeLoaderAndTrigger (invocation));
		}

		/// <summary>
		/// Example for an on-demand secondary: the counter is 1, the pre-tasks finish and it drops
		/// to 0 and returns, then warm-up finishes and the loader is removed and triggerIntern
		/// runs. Callbacks for any other invocation, popups included, skip the counter.
		/// </summary>
		protected void removeLoaderAndTrigger (Invocation invocation) {
			if( this.removeCounter > 0 && invocation == this.Secondary ) {
				this.removeCounter--;
			} else { 
				DomainContext.ME.hudServices.removeLoader ();
				this.triggerIntern (invocation);
			}
		}

		/// <summary>
		/// classType must equal SecondaryScreen or PopupScreen exactly; any other type, a subclass
		/// included, is only logged.
		/// </summary>
		protected virtual void trigger (Invocation invocation, Type classType) {
			if (classType == typeof(SecondaryScreen)) {
				// Re-triggering the screen already shown as secondary is ignored; the popup branch
				// has no such check.
				if (this.Secondary?.Screen == invocation.Screen)
					return;

				if (this.Secondary != null) {
					if (invocation.highPriority) {
						
						// The displaced invocation goes to the back of the queue, behind anything
						// already waiting. It is released with forced so the queue is not drained
						// before the new one is shown.
						if(!this.Secondary.nonQueueable)
							this.enqueue (this.Secondary, this.secondaryQueue);	

						this.releaseSecondary (forced:true);
						this.triggerSecondary (invocation);
						
					} else {
						if (!this.containsScreen (invocation, this.secondaryQueue))
							this.enqueue (invocation, this.secondaryQueue);
					}
				} else {
					this.triggerSecondary (invocation);
				}

			} else if (classType == typeof(PopupScreen)) {
				if (this.Popup != null) {

					if (invocation.highPriority) {
						
						if(!this.Popup.nonQueueable)
							this.enqueue (this.Popup, this.popupQueue);	

						this.releasePopup (forced: true);
						this.triggerPopup (invocation);

					} else {
                        if (!this.containsScreen (invocation, this.popupQueue))
							this.enqueue (invocation, this.popupQueue);
					}
				} else {
					this.triggerPopup (invocation);
				}
			} else {
				Utils.log ("classType: " + classType);
				Utils.logError("trigger screen");
			}
		}

		public void trigger(NonPrimaryScreen secondary, Invocation invocation) {
			// The caller's invocation is merged first, so its pre-tasks precede the screen
			// defaults; a carry on both sides throws.
			this.trigger (invocation.merge (secondary, secondary.defaultInvocation), secondary.GetType());
		}

		public void trigger(NonPrimaryScreen secondary) {
			this.trigger (secondary, new Invocation ());
		}
	}
}
