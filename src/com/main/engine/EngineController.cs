/*
 * Connects the local game to the match server and turns server messages into scene changes. A name
 * is first registered over HTTP, and the comma-separated reply fills RoomSettings and creates the
 * local player. Only then can connect open the socket, whose port is derived from the room id, and
 * send the initial status. Socket callbacks arrive off the main thread and are queued onto it,
 * then dispatched by message type to the character, map and HUD controllers. The disconnected flag
 * is shared by these paths: it stops automatic reconnection and drops late messages after an
 * intentional disconnect.
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.http;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using com.main.components;
using com.main.controllers;
using com.main.dto;
using com.main.player;
using com.main.utils;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using CharacterController = com.main.controllers.CharacterController;

namespace com.main.engine
{
    public class EngineController : ThunderComponent, SocketBroker
    {
        /// <summary>
        /// Set in the constructor, so it points to the most recently constructed controller.
        /// </summary>
        public static EngineController ME;
        private readonly Socket socket;

        /// <summary>
        /// True after an intentional disconnect; notifyDisconnected then skips reconnecting and
        /// execute drops incoming messages. connect clears it again once the socket is up.
        /// </summary>
        private bool disconnected;

        public RoomSettings settings { get; private set; }

        /// <summary>
        /// Sets the flag before closing the socket, so the disconnect notification this may raise
        /// does not trigger a reconnect. Clearing settings afterwards means a new register is
        /// needed before WriteDto or port work again.
        /// </summary>
        public void disconnect()
        {
            disconnected = true;
            socket?.Disconnect();
            reset();
        }


        #region ConnComponent

        public void register(string name, UnityAction<bool> callback)
        {
            // Sends a GET to port 8080 on host with the name escaped, so spaces or ampersands in
            // it cannot break the query string.
            HttpRetriever.retrieve("http://" + host + ":" + "8080" + "/r?n=" + System.Uri.EscapeDataString(name),
                delegate (string error, string text)
                {
                    // An HTTP error is logged and reported as false; only a reply without error is
                    // parsed and reported as true.
                    if (!string.IsNullOrEmpty(error)) Utils.logError(error, null);
                    else
                    {
                        getRegistration(text);
                        callback?.Invoke(true);
                        return;
                    }
                    callback?.Invoke(false);
                });
        }

        private void getRegistration(string text)
        {
            string[] parts = text.Split(new char[]
            {
                ','
            });
            // More than seven fields is rejected, so a name containing a comma makes registration
            // fail. Example reply "42,3,150,-200,1,2,Neo" gives pid 42, room 3, port 1003 and a
            // spawn point of (1.5, -2.0).
            if (parts.Length > 7) throw new Exception("Registration with wrong response=" + text);

            settings = new RoomSettings();
            settings.pid = Int32.Parse(parts[0]);
            settings.rid = Int16.Parse(parts[1]);
            settings.x = Int16.Parse(parts[2]);
            settings.y = Int16.Parse(parts[3]);
            settings.skin = byte.Parse(parts[4]);
            settings.weapon = byte.Parse(parts[5]);
            settings.name = parts[6];

            // The socket port is the room id offset by 1000.
            settings.port = settings.rid + 1000;
            // Server coordinates are integers in hundredths of a world unit, hence the division by
            // 100.
            CharacterController.ME.CreatePlayer(settings.name, settings.pid, new Vector2(settings.x / 100f, settings.y / 100f), settings.skin, settings.weapon);
        }

        /// <summary>
        /// Stamps every outgoing message with this client's pid and room id, so settings must
        /// already be set by a successful register.
        /// </summary>
        public void WriteDto(PlayerDto dto)
        {
            dto.pid = settings.pid;
            dto.rid = settings.rid;
            if (socket != null)
            {
                socket.WriteDto(dto);
            }
        }

        #endregion

        private void reset()
        {
            settings = null;
        }


        public EngineController()
        {
            ME = this;

            socket = new Socket(this);
        }

        /// <summary>
        /// The THUNDER_HOST environment variable overrides the fixed fallback host used for both
        /// HTTP registration and the socket.
        /// </summary>
        public string host => Environment.GetEnvironmentVariable("THUNDER_HOST") ?? "203.0.113.10";

        public int port
        {
            get { return settings.port; }
        }

        /// <summary>
        /// Blocks the calling thread for half a second to give the connection time to open; if it
        /// is not open by then, no initial status is sent and the disconnected flag keeps its
        /// value.
        /// </summary>
        public void connect()
        {
            socket?.Connect(false);
            Thread.Sleep(500);
            if (socket != null && socket.Connected())
            {
                // Announces this player to the room using the spawn point, skin and name received
                // at registration.
                WriteDto(new PlayerStatusInitial(settings.x, settings.y, settings.skin, 0, settings.name));
                disconnected = false;
            }
        }

        public void notifyConnecting() => Utils.print("CONNECTING");

        public void notifyConnected()
        {
            Utils.print("CONNECTED");
            StartMenu.ME?.ConnectionStatus(true);
        }

        public void notifyDisconnected()
        {
            Utils.print("DISCONNECTED");
            // Only unexpected drops reconnect; after disconnect() the flag suppresses this.
            if (!disconnected) socket?.Connect(false);
        }

        public void notifyFailed()
        {
            Utils.print("FAILED");
            StartMenu.ME?.ConnectionStatus(false);
        }

        /// <summary>
        /// Socket data arrives on a worker thread, so handling is queued onto the main thread where
        /// scene objects may be touched.
        /// </summary>
        public void notifyData(Dto dto) => MainThread.invoke(() => execute(dto));

        /// <summary>
        /// Tries each known message type in turn; the first match is handled and returns.
        /// PlayerRank is received but deliberately ignored. Any other type throws, and that
        /// exception, like any failure inside a handler, is caught and logged below rather than
        /// propagated.
        /// </summary>
        public void execute(Dto dto)
        {
            Utils.log("> " + dto);
            if (disconnected)
            {
                Utils.log("ENGINECONTROLLER::DISCONNECTED " + dto);
                return;
            }
            try
            {
                PlayerStatusInitial initialStatus;
                if ((initialStatus = (dto as PlayerStatusInitial)) != null)
                {
                    CharacterController.ME.CreateCharacter(initialStatus);
                    return;
                }
                PlayerKilled killed;
                if ((killed = (dto as PlayerKilled)) != null)
                {
                    CharacterController.ME.KillCharacter(killed.pid);
                    // Names are looked up after KillCharacter, so both characters must still be
                    // registered at that point.
                    GameHud.ME.NotifyPlayerKilled(CharacterController.ME.GetCharacter(killed.killer).name,
                        CharacterController.ME.GetCharacter(killed.pid).name);
                    return;
                }
                if (dto is PlayerRank) return;
                Scoreboard scoreboard;
                if ((scoreboard = (dto as Scoreboard)) != null)
                {
                    GameHud.ME.NotifyRanking(scoreboard);
                    return;
                }
                PlayerRespawn respawn;
                if ((respawn = (dto as PlayerRespawn)) != null)
                {
                    CharacterController.ME.Respawn(respawn.pid,
                        new Vector2(respawn.x / 100f, respawn.y / 100f), respawn.weapon, respawn.weaponId);
                    return;
                }
                PlayerUnregister unregister;
                if ((unregister = (dto as PlayerUnregister)) != null)
                {
                    // An unregister for this client's own pid ends the session and returns to the
                    // start menu; any other pid just removes that character.
                    if (unregister.pid == settings.pid) ResetGame();
                    else CharacterController.ME.RemoveCharacter(unregister.pid);
                    return;
                }
                PlayerMoved moved;
                if ((moved = (dto as PlayerMoved)) != null)
                {
                    CharacterController.ME.MoveCharacter(moved.pid,
                        new Vector2(moved.x / 100f, moved.y / 100f), moved.weaponId);
                    return;
                }
                PlayerAttacked attacked;
                if ((attacked = (dto as PlayerAttacked)) != null)
                {
                    CharacterController.ME.AttackCharacter(attacked.pid, attacked.direction);
                    return;
                }
                WeaponRespawn weaponRespawn;
                if ((weaponRespawn = (dto as WeaponRespawn)) != null)
                {
                    MapController.ME.CreateWeapon(weaponRespawn.weapon, new Vector2(weaponRespawn.x / 100f, weaponRespawn.y / 100f), weaponRespawn.id);
                    return;
                }
                WeaponPickupDrop pickupDrop;
                if ((pickupDrop = (dto as WeaponPickupDrop)) != null)
                {
                    // A pickup attaches the map weapon with that unique id to the character; a
                    // drop moves that weapon back onto the map at the given point.
                    if (pickupDrop.pickup)
                        CharacterController.ME.CollectWeaponCharacter(pickupDrop.pid, MapController.ME.GetWeaponByUniqueId(pickupDrop.weaponId));
                    else
                        MapController.ME.RepositionWeapon(pickupDrop.weaponId, new Vector2(pickupDrop.x / 100f, pickupDrop.y / 100f));
                    return;
                }
                InitialWeaponPosition initialWeapon;
                if ((initialWeapon = (dto as InitialWeaponPosition)) != null)
                {
                    // A pid of -1 marks a weapon lying on the map; any other pid places it
                    // directly on that character.
                    if (initialWeapon.pid == -1) MapController.ME.CreateWeapon(initialWeapon.weapon,
                            new Vector2(initialWeapon.x / 100f, initialWeapon.y / 100f), initialWeapon.weaponId);
                    else CharacterController.ME.CreateWeaponForCharacter(initialWeapon.pid, initialWeapon.weapon, initialWeapon.weaponId);
                    return;
                }

                throw new ZalrotorException("dto=" + dto);
            }
            catch (Exception e)
            {
                Utils.log("disconnected=" + disconnected);
                Utils.log(e);
            }
        }

        /// <summary>
        /// Tears down the match scene, brings back the start menu under MainCanvas and disconnects
        /// last, so the disconnected flag is set and the socket closing does not trigger a
        /// reconnect.
        /// </summary>
        public void ResetGame()
        {
            if (GameHud.ME != null) Destroy(GameHud.ME.gameObject);
            Instantiate(ThunderAssetController.GetGameObject("StartMenu"),
                GameObject.Find("MainCanvas").transform).gameObject.AddComponent<StartMenu>();
            MapController.ME.ResetAll();
            CharacterController.ME.ResetAll();
            Destroy(Player.ME.gameObject);
            disconnect();
        }

        /// <summary>
        /// Tells the server this player is leaving before closing the socket; WriteDto fills in pid
        /// and room id.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (socket != null && socket.Connected())
            {
                WriteDto(new PlayerUnregister());
                disconnect();
            }
        }
    }
}
