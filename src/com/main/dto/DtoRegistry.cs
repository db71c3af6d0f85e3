/*
 * Registers a short string alias for each network message type in the UCSS registry, pairing each
 * alias with a fresh instance of that type. Incoming and outgoing messages can only be handled for
 * types that appear in this chain.
 */
using com.zalrotor.domain.domain.remoting;
using com.main.components;
using ucss;
using UnityEngine;

namespace com.main.dto
{
    public class DtoRegistry : ThunderComponent
    {
        public static void start()
        {
            // RegisterAlias returns an object that accepts the next RegisterAlias call, so the
            // whole table is built in one statement. Each alias must differ from the others.
            UCSS.Instance.RegisterAlias("k", new PlayerKilled()).
                RegisterAlias("r", new PlayerRank()).
                RegisterAlias("s", new PlayerStatusInitial()).
                RegisterAlias("b", new Scoreboard()).
                RegisterAlias("m", new PlayerMoved()).
                RegisterAlias("w", new PlayerCollectedWeapon()).
                RegisterAlias("u", new PlayerUnregister()).
                RegisterAlias("a", new PlayerAttacked()).
                RegisterAlias("wr", new WeaponRespawn()).
                RegisterAlias("p", new PlayerRespawn()).
                RegisterAlias("wpd", new WeaponPickupDrop()).
                RegisterAlias("i", new InitialWeaponPosition());
        }
    }
}
