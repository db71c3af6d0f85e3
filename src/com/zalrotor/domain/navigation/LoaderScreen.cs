/*
 * Loader descriptor where SetLoader<T> records the LoaderScreenController type to use; Controller
 * starts null and has a public setter.
 */
using System;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.asset;

namespace com.zalrotor.domain.navigation
{
	public class LoaderScreen : Screen
	{
		public Type ControllerType { get; private set; }
		public LoaderScreenController Controller { get; set; }

		public LoaderScreen (string id) : base(id) {
			this.Controller = null;
		}

		public void SetLoader<T>() where T : LoaderScreenController {
			this.ControllerType = typeof (T);
		}
	}
}
