/*
 * Abstract holder of project and asset version strings; each subclass built becomes ME, the last
 * one winning.
 */
using System;

namespace com.zalrotor.domain.controllers
{
    public abstract class VersionController
    {
	    public static VersionController ME;

	    public abstract void initiate();
		public abstract String ProjectVersion { get; }
		public abstract String AssetVersion { get; }

		protected VersionController() {
			ME = this;
		}
    }
}
