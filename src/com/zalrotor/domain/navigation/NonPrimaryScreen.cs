/*
 * Base for screens shown in the secondary or popup slot, holding an id, a default Invocation built
 * from flag codes, and the controller type and asset controller set by link. Once linked, trigger
 * goes straight to NavigatorServices; before that, a coroutine on MainThread.component polls until
 * link has run.
 */
using com.zalrotor.airong.error;
using com.zalrotor.domain.asset;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.navigation
{
	public abstract class NonPrimaryScreen {
		protected struct TriggerParams {
			public Invocation invocation;
		}

		protected readonly Queue<TriggerParams> paramsQueue = new Queue<TriggerParams>();

		public readonly string id;
		public readonly Invocation defaultInvocation;

		protected bool isLinked = false;

		public AssetController assetController { get; set; }
		public System.Type screenController { get; set; }

		protected NonPrimaryScreen (string id, params int[] props) {
			this.id = id;
			this.defaultInvocation = new Invocation (props);
		}

		public void link(System.Type screenController, AssetController assetController = null) {
			// Relinking with the same type is allowed and replaces the asset controller; a
			// different type, or null once linked, throws.
			if(this.screenController != null && this.screenController != screenController)
				throw new ZalrotorException ("already linked to a controller");
			
			this.screenController = screenController ?? throw new ZalrotorException ("null controller");
			this.assetController = assetController;
			this.isLinked = true;

		}

		public void trigger() {
			this.trigger (new Invocation ());
		}

		public virtual void trigger(Invocation invocation) {

			if (!this.isLinked) {
				MainThread.component.StartCoroutine (this.TryTrigger (invocation));
			}
			else
				NavigatorServices.ME.trigger (this, invocation);
		}

		protected virtual void DoTrigger() {
			var triggerParams = this.paramsQueue.Dequeue();
			NavigatorServices.ME.trigger (this, triggerParams.invocation);
		}

		protected virtual IEnumerator TryTrigger(Invocation invocation) {
			// Polls every 0.2 s up to 100 times, about 20 s, then throws inside the coroutine, not
			// to the caller of trigger.
			for (int i = 0; i < 100; i++) {
				yield return new WaitForSeconds (.2f);

				if (this.isLinked) {
					this.paramsQueue.Enqueue (new TriggerParams () { invocation = invocation });
					this.DoTrigger ();
					yield break;
				}
			}
			Utils.log ("screenController: " + this.screenController);
			throw new ZalrotorException ("unlinked screen called");
		}
	}
}
