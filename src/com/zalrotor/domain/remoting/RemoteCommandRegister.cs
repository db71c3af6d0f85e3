/*
 * Base for handlers that claim several reply types at once: getRegistrees lists the types,
 * initiate runs after they are registered, and execute handles each arriving Dto.
 */
using System;

using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.remoting {
    public abstract class RemoteCommandRegister : RemoteCommand {
        public virtual void initiate() {}

        public abstract Type[] getRegistrees();

        public abstract void execute(Dto dto);

        public HudServices services { get => domain.main.DomainContext.ME.hudServices; }
    }
}
