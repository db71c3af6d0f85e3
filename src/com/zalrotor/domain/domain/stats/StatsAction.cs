/*
 * Numbered stats action kept in one static registry: constructing one registers its id, and Get
 * returns the registered instance or creates and registers a new one.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.domain.domain.games;

namespace com.zalrotor.domain.domain.stats
{
    public class StatsAction
    {
        public readonly int id;
        /// <summary>
        /// Neither constructor sets this; only ToString reads it.
        /// </summary>
        public string name;
        public readonly Gamee game;

        public static StatsAction Get(int id)
        {
            if (!hash.TryGetValue(id, out var act))
                act = new StatsAction(id);
            return act;
        }

        public StatsAction(int id)
        {
            this.id = id;
            // Ids are unique: after Get(50) has created an action, new StatsAction(50) throws.
            if (hash.ContainsKey(id))
                throw new Exception("duplicated action:" + id + ":" + name);
            hash[id] = this;
        }

        public StatsAction(int id, Gamee game) : this(id)
        {
            this.game = game;
        }

        public override string ToString()
        {
            return "StatsAction[" + id + "," + name + "]";
        }

        private static readonly Dictionary<int, StatsAction> hash = new Dictionary<int, StatsAction>();
    }
}
