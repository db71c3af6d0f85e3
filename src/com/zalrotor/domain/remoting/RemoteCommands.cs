/*
 * Routes each incoming reply Dto to the command registered for its exact runtime type, then fires
 * and discards any one-shot callbacks waiting on that type, and finally reports the reply to
 * RequestReplyController. Registration goes through registerCommands. The handler groups come
 * first: each receives every type it claims, then runs initiate. Single reply types follow, and
 * each one's own class acts as its command. A type must be a ReplyDto and may be registered only
 * once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.zalrotor.airong.utils;
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.ads.controller;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.props;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.remoting {
    public class RemoteCommands {
        public static readonly RemoteCommands ME = new RemoteCommands();

        private RemoteCommands() { }

        private readonly Dictionary<Type, RemoteCommand> commands = new Dictionary<Type, RemoteCommand>();

        private readonly Dictionary<Type, List<MultiCallback>> callbacks = new Dictionary<Type, List<MultiCallback>>();
        
        public RemoteCommands register(Type type, RemoteCommand command = null) {
            // Registration errors are thrown rather than logged, so a bad or duplicate type stops
            // registerCommands partway.
            if ( !typeof(ReplyDto).IsAssignableFrom(type) ) throw new Exception("does not implement ReplyDto: " + type);

            if (commands.ContainsKey(type)) throw new Exception("Duplicated command: "+type);
                
            // Without an explicit command, the reply type itself is instantiated, so it must be a
            // RemoteCommand with a parameterless constructor; for example, Ack handles Ack.
            if (command == null) command = (RemoteCommand) Activator.CreateInstance(type);
                
            commands[type] = command;

            return this;
        }

        /// <summary>
        /// Callbacks are one-shot: all the callbacks for a type are hit on the next matching reply
        /// and then dropped together.
        /// </summary>
        public void registerCallback(Type type, MultiCallback callback) {
            if ( !callbacks.ContainsKey(type) ) callbacks[type] = new List<MultiCallback>();    
            callbacks[type].Add(callback);
        }

        public void dispatch(Dto dto) {
            Type type = dto.GetType();

            RemoteCommand command = null;
		    try {
                // An unregistered type makes the indexer throw, and the catch logs it while
                // command is still null; dispatch then carries on to the callbacks and the reply
                // tracker.
                command = commands[type];
                
                command.execute(dto);
                
            } catch (Exception e) {
                if ( command == null ) Utils.logError("no command for " + dto.GetType());
                
                Utils.log(e);
            }

            if ( callbacks.ContainsKey(type) ) {
                try {
                    callbacks[type].ForEach(callback => callback.hit());
                    // If a callback throws, the remaining ones are skipped and the list stays
                    // registered for the next reply.
                    callbacks.Remove(type);
                } 
                catch ( Exception e ) {
                    Utils.log(e);
                }
            }

            // This runs even when the command failed, so a pending wait is still released.
            RequestReplyController.ME.notifyReply(dto);
        }

        public void initRegisters(params RemoteCommandRegister[] registrants ) {
            foreach ( RemoteCommandRegister registrant in registrants ) {
                foreach ( var registree in registrant.getRegistrees() ) {
                    register(registree, registrant);
                }

                registrant.initiate();
            }
        }
        
        public void registerCommands() {
            initRegisters(CredentialsServices.ME,Dictio.ME,IFlagsController.ME,SFlagsController.ME, AdsController.ME, ReverseController.ME);

            register(typeof(Ack))
            .register(typeof(Blocked))
            .register(typeof(ErrorDto))
            .register(typeof(Reload))
            .register(typeof(RemoteProps), new RemoteProps.Command())
            .register(typeof(Rollback))
            .register(typeof(SignUp))
            .register(typeof(Stats))
            .register(typeof(Timeout))
            .register(typeof(VersionInfo));
        }
    }
}
