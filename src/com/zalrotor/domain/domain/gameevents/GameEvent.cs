/*
 * Defines named game events whose dispatch arguments are checked against a declared list of types
 * and then broadcast through one shared controller instance. A GameEvent validates its arguments
 * and wraps them with a count: 1 for dispatch, or the caller's value for dispatchMultiple. It
 * hands the result to GameEventsController.ME, which may first show a rating prompt for events
 * marked withRating and then raises EVENT to its subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.store;
using Object = System.Object;

namespace com.zalrotor.domain.domain.gameevents
{
    public class GameEventsController
    {
        public class GameEventHandlerArgs : EventArgs
        {
            public GameEvent gameEvent { get; set; }
            public int count { get; set; }
            public object[] args { get; set; }
        }
        public delegate void GameEventHandler(object sender, GameEventHandlerArgs e);
        private GameEventsController() {
        }
        public event GameEventHandler EVENT;
        /// <summary>
        /// Rating events trigger the prompt before any subscriber runs, unless the player already
        /// rated or declined. Subscribers get a fresh args object that copies the three fields.
        /// With no subscribers, the null-conditional invoke does nothing.
        /// </summary>
        internal void dispatch(GameEventHandlerArgs e) {
            if (e.gameEvent.rating && !RateController.ME.hasRatedOrDeclinedIndefinetely) 
                RateController.ME.prompt();
            EVENT?.Invoke(this, new GameEventHandlerArgs {
                gameEvent = e.gameEvent,
                count = e.count,
                args = e.args
            });
        }
        public static readonly GameEventsController ME = new GameEventsController();
    }

    public class GameEvent
    {
        public readonly string id;
        public readonly List<Type> parameters;
        internal bool rating;
        public override string ToString() {
            return "GameEvent[" + id + (parameters.Count > 0 ? ","+parameters : "") + "]";
        }
        public GameEvent(string id, params Type[] parameters) {
            this.id = id;
            this.parameters = parameters.ToList();
        }
        /// <summary>
        /// Mutates and returns this same instance, so it can be chained onto the constructor where
        /// the event is declared.
        /// </summary>
        public GameEvent withRating() {
            rating = true;
            return this;
        }
        /// <summary>
        /// Requires an exact one-to-one match: equal counts, no nulls, and each argument's runtime
        /// type identical to the declared type, so a subclass instance fails. Example: parameters
        /// [int] with no args stops at i=0 on the count check, and args ("5") fails the type check.
        /// With no parameters and no args the loop never runs.
        /// </summary>
        protected void validate(params object[] args) {
            for (var i = 0; i < args.Length || i < parameters.Count; i++) {
                if (args.Length == i || parameters.Count == i) {
                    Utils.log("i: " + i + " - args.Length: " + args.Length + " - parameters.Count: " + parameters.Count);
                    throw new ZalrotorException("argument mismatch");
                }

                if ((args[i] == null || parameters[i] == null) || args[i].GetType() != parameters[i]) {
                    Utils.log("i: " + i + " - args[i]: " + args[i] + " - parameters[i]: " + parameters[i]);
                    throw new ZalrotorException("failed to enforce argument types");
                }
            }
        }

        public void dispatch(params object[] args) {
            validate(args);
            GameEventsController.ME.dispatch(new GameEventsController.GameEventHandlerArgs {
                gameEvent = this,
                count = 1,
                args = args
            });
        }
        /// <summary>
        /// The count is passed through unchecked, so zero or negative values reach subscribers as
        /// given.
        /// </summary>
        public void dispatchMultiple(int count, params object[] args) {
            validate(args);
            GameEventsController.ME.dispatch(new GameEventsController.GameEventHandlerArgs {
                gameEvent = this,
                count = count,
                args = args
            });
        }
    }
}
