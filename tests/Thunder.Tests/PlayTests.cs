using System.Linq;
using com.main.character;
using com.main.components;
using com.main.controllers;
using com.main.dto;
using com.main.engine;
using com.main.moviment;
using com.main.player;
using com.main.ui.feed;
using com.main.weapons;
using com.main.weapons.bullets;
using UnityEngine;
using Xunit;

namespace Thunder.Tests
{
    public class PlayTests
    {
        static short Rid => EngineController.ME.settings.rid;
        static short sUid = 100;

        /// <summary>What the server sends, handed to the game as its socket does.</summary>
        static void Server(com.zalrotor.domain.domain.remoting.PlayerDto dto, int pid)
        {
            dto.pid = pid;
            EngineController.ME.execute(dto);
        }

        static BaseWeapon Arm(int pid, byte type)
        {
            var uid = ++sUid;
            Server(new InitialWeaponPosition(pid, Rid, uid, 0, 0, type), pid);
            return MapController.ME.GetWeaponByUniqueId(uid);
        }

        static Character Other(int pid, string name, Vector2 at)
        {
            Server(new PlayerStatusInitial((short)(at.x * 100), (short)(at.y * 100), 1, 0, name), pid);
            return CharacterController.ME.GetCharacter(pid);
        }

        static void Drag(Vector2 from, Vector2 to, int frames)
        {
            Input.Press(from);
            Game.Frames(1);
            Input.Move(to);
            Game.Frames(frames);
        }

        static void Release()
        {
            Input.Release();
            Game.Frames(1);
        }

        [Fact]
        public void Walking_moves_the_player_the_camera_follows_and_the_server_hears()
        {
            using (var online = new Online())
            {
                Game.Boot();
                Game.Join("Alice");
                var start = Player.ME.transform.position;

                Drag(new Vector2(300, 360), new Vector2(400, 360), 25);

                Assert.True(Player.ME.transform.position.x > start.x + 5);
                Assert.Equal("Walk", Player.ME.GetComponent<Animator>().currentState);
                Assert.True(Camera.main.transform.position.x > start.x + 3);
                Release();
                Game.Seconds(0.2f);
                Assert.Equal("Idle", Player.ME.GetComponent<Animator>().currentState);
                Assert.True(Game.Until(() => online.Received("PLAYER MOVED")));
            }
        }

        [Fact]
        public void A_gun_fires_pooled_bullets_after_its_cooldown_that_vanish_at_the_end_of_their_life()
        {
            using (var online = new Online())
            {
                Game.Boot();
                Game.Join("Alice");
                Arm(Player.ME.pid, 4);
                Player.ME.transform.position = Vector3.zero;

                Drag(new Vector2(900, 360), new Vector2(900, 460), 5);
                var aim = Player.ME.transform.Find("WeaponParent").localPosition;
                Assert.InRange(aim.x, -0.2f, 0.2f);
                Assert.Equal(2f, aim.y, 1);
                Assert.Empty(Object.FindObjectsOfType<Bullet>());
                Game.Frames(8);
                Release();

                var bullet = Assert.Single(Object.FindObjectsOfType<Bullet>(), b => b.isUsing());
                Assert.Same(Player.ME, bullet.character);
                Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.y > 30);
                Assert.True(Game.Logged("plays pistol1 volume 1.00"));
                Assert.True(Game.Until(() => online.Received("PLAYER ATTACK")));

                Game.Seconds(1.1f);
                Assert.False(bullet.isUsing());
                Assert.False(bullet.gameObject.activeSelf);
            }
        }

        [Fact]
        public void A_bullet_vanishes_on_an_obstacle()
        {
            using (var online = new Online())
            {
                Game.Boot();
                Game.Join("Alice");
                Arm(Player.ME.pid, 4);
                Player.ME.transform.position = new Vector3(0, 10, 0);

                Drag(new Vector2(900, 360), new Vector2(900, 460), 13);
                Release();
                var bullet = Object.FindObjectsOfType<Bullet>().Single(b => b.isUsing());
                Game.Seconds(0.5f);
                Assert.False(bullet.isUsing());
                Assert.True(Game.Logged("plays hit1"));
            }
        }

        [Fact]
        public void A_melee_weapon_stabs_out_and_back()
        {
            using (var online = new Online())
            {
                Game.Boot();
                Game.Join("Alice");
                var stick = Arm(Player.ME.pid, 0);

                Drag(new Vector2(900, 360), new Vector2(900, 460), 20);
                Assert.True(stick.attacking);
                Assert.NotEqual(Vector3.zero, stick.transform.localPosition);
                Release();
                Game.Seconds(0.3f);
                Assert.False(stick.attacking);
                Assert.Equal(Vector3.zero, stick.transform.localPosition);
            }
        }

        [Fact]
        public void Shots_of_another_player_lower_health_kill_report_and_respawn()
        {
            using (var online = new Online())
            {
                Game.Boot();
                Game.Join("Alice");
                Player.ME.transform.position = Vector3.zero;
                var bob = Other(77, "Bob", new Vector2(-1.2f, -6));
                Arm(77, 4);
                var bar = Player.ME.transform.Find("HeathPanel(Clone)/HeathBar");

                Server(new PlayerAttacked(0), 77);
                Game.Seconds(0.5f);
                Assert.Equal(0.75f, bar.localScale.x, 3);

                for (int i = 0; i < 3; i++) { Server(new PlayerAttacked(0), 77); Game.Seconds(0.5f); }
                Assert.Equal(0f, bar.localScale.x, 3);
                Assert.True(Player.ME.isDead);
                Assert.Equal("Death", Player.ME.GetComponent<Animator>().currentState);
                Assert.Contains(Object.FindObjectsOfType<Corpse>(), c => c.isUsing());
                Assert.Null(Player.ME.playerWeapon.weapon);
                var entry = Object.FindObjectsOfType<KillFeed>().Single(k => k.isUsing());
                Assert.Equal("Bob", entry.transform.Find("Killer").GetComponent<UnityEngine.UI.Text>().text);
                Assert.True(Game.Until(() => online.Received("KILLER: 77 KILLED " + Player.ME.pid)));

                Assert.Contains("respawned", online.Server.Command("p " + Player.ME.pid + " 500 500 4"));
                Assert.True(Game.Until(() => !Player.ME.isDead));
                Assert.Equal(1f, bar.localScale.x, 3);
                Assert.Equal(new Vector2(5, 5), (Vector2)Player.ME.transform.position);
                Assert.NotNull(Player.ME.playerWeapon.weapon);
            }
        }
    }
}
