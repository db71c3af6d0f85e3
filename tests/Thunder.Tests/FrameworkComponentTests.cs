using System;
using System.Collections.Generic;
using com.example;
using com.zalrotor.domain.ui.d2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.utils;
using Xunit;

namespace Thunder.Tests
{
    public class FrameworkComponentTests
    {
        [Fact]
        public void Numbers_money_percents_dates_and_times_follow_the_players_language()
        {
            Framework.Start();
            var language = Player.ME.translationLocale;
            Player.ME.translationLocale = Locale.PT_BR;
            try
            {
                Assert.Equal("1.235", TextUtils.formatInteger(1234.6));
                Assert.Equal("1.234,50", TextUtils.formatNumber(1234.5, 2));
                Assert.Equal("1,5k", TextUtils.formatShortNumber(1500));
                Assert.Equal("R$ 10,00", TextUtils.formatCurrency(10).Replace('\u00a0', ' '));
                Assert.Equal("12,5%", TextUtils.formatPercent(1, 12.5).Replace('\u00a0', ' ').Replace(" ", ""));
                Assert.Equal("18/12/2026", TextUtils.formateDate(new DateTime(2026, 12, 18)));
                Assert.Equal(1234.5f, TextUtils.parseToFloat("1.234,5"));
                Assert.True(TextUtils.isJson("{\"a\":1}") && !TextUtils.isJson("[1]"));
            }
            finally { Player.ME.translationLocale = language; }
        }

        [Fact]
        public void Time_spans_print_hours_minutes_and_seconds()
        {
            Assert.Equal("2:05'03", TextUtils.formatTime(new TimeSpan(1, 2, 5, 3)));
            Assert.Equal("1d 2:05'03", TextUtils.formatTimeInDays(new TimeSpan(1, 2, 5, 3), false));
            Assert.Equal("01:02'05", TextUtils.formatTime(3725000L));
            Assert.Equal("01'05", TextUtils.formatTime(65000L));
            Assert.Equal("61h", TextUtils.formatTime(61 * 3600000L, true));
        }

        [Fact]
        public void A_walker_moves_from_the_last_value_toward_the_one_before_over_the_time_between_them()
        {
            var walker = new Walker(10);
            Assert.Equal(10, walker.get());
            walker.push(100);
            System.Threading.Thread.Sleep(200);
            walker.push(40);
            Assert.InRange(walker.get(), 40, 55);
            System.Threading.Thread.Sleep(300);
            Assert.Equal(100, walker.get());

            walker.push(160);
            Assert.InRange(walker.get(), 140, 160);
            System.Threading.Thread.Sleep(400);
            Assert.Equal(40, walker.get());
        }

        [Fact]
        public void A_toggle_shows_its_text_and_images_and_a_tap_turns_it_and_calls_back()
        {
            EngineHost.Reset();
            var view = new GameObject("Toggle");
            var toggle = view.AddComponent<Toggle>();
            GameObject Child(string name, Transform parent) { var g = new GameObject(name); g.transform.SetParent(parent); return g; }
            toggle.targetGraphic = Child("Background", view.transform).AddComponent<Image>();
            toggle.graphic = Child("Checkmark", toggle.targetGraphic.transform).AddComponent<Image>();
            Child("Label", view.transform).AddComponent<Text>();
            Child("ImageIcon", view.transform).AddComponent<Image>();
            var zalrotor = view.AddComponent<ZalrotorToggle>();
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            zalrotor.ConfigureToggle("Music", sprite, sprite, sprite);
            var heard = new List<bool>();
            zalrotor.onValueChanged.AddListener(heard.Add);

            Assert.Equal("Music", view.GetComponentInChildren<Text>().text);
            Assert.Same(sprite, Game.Find("Toggle/ImageIcon").GetComponent<Image>().sprite);
            EventSystem.Click(view);
            Assert.True(zalrotor.isOn);
            zalrotor.DisableToggle(true);
            EventSystem.Click(view);
            Assert.True(zalrotor.isOn);
            zalrotor.EnableToggle();
            EventSystem.Click(view);
            Assert.False(zalrotor.isOn);
            Assert.Equal(new List<bool> { true, false }, heard);
        }

        [Fact]
        public void A_share_controller_hands_a_screenshot_to_the_platform()
        {
            Framework.Start();
            Framework.Gateway.Command("props onelink=http://127.0.0.1/User_invite?g=1");
            Assert.True(Game.Until(() => com.zalrotor.airong.utils.Utils.asString("onelink") != null, 20));
            var share = new GameObject("Share").AddComponent<ExampleShare>();
            share.Initiate("Example");
            bool? shared = null;
            share.Share(new Rect(0, 0, 64, 64), "Card", "my card", ok => shared = ok);
            Assert.True(Game.Until(() => shared != null));
            Assert.True(shared);
            Assert.True(Game.Logged("Share: Card, imagePath: "));
        }

        [Fact]
        public void Outside_production_an_instantiated_text_left_as_it_was_is_reported()
        {
            Framework.Start();
            var prefab = new GameObject("Card");
            var label = new GameObject("Label");
            label.transform.SetParent(prefab.transform);
            label.AddComponent<Text>().text = "Placeholder";
            var filled = com.zalrotor.domain.ui.ZalrotorInstantiator.Instantiate(com.zalrotor.airong.threads.MainThread.component, prefab);
            var left = com.zalrotor.domain.ui.ZalrotorInstantiator.Instantiate(com.zalrotor.airong.threads.MainThread.component, prefab);
            filled.name = "Filled";
            left.name = "Left";
            filled.GetComponentInChildren<Text>().text = "Ann";
            Assert.Equal("Placeholder", left.GetComponentInChildren<Text>().text);
            Game.Frames(12);
            Assert.Equal(1, Game.Log.FindAll(l => l.Contains("not filled in: Label.text")).Count);
        }

        [Fact]
        public void A_movie_clip_steps_its_frames_at_its_rate_and_a_mesh_plays_its_textures()
        {
            var assets = FrameworkAssetTests.Shipped();
            var frames = new List<Sprite> { assets.GetAsset<Sprite>("logo"), assets.GetAsset<Sprite>("frame0000"), assets.GetAsset<Sprite>("frame0001") };
            var clip = new GameObject("Clip").AddComponent<ZalrotorMovieClip>();
            clip.AddMovie(frames, 10);
            clip.loop = 0;
            bool done = false;
            clip.OnCompleteAnimation(() => done = true);
            clip.Play();
            Assert.Same(frames[0], clip.image.sprite);
            Game.Seconds(0.11f);
            Assert.Same(frames[1], clip.image.sprite);
            Game.Seconds(0.4f);
            Assert.True(done);
            Assert.Same(frames[2], clip.image.sprite);

            var mesh = new GameObject("Mesh");
            mesh.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            var movie = mesh.AddComponent<com.zalrotor.domain.ui.d3.MeshAnimate>();
            movie.AddMovie(assets, "frame", 5);
            movie.Play();
            Assert.Equal("frame0000", mesh.GetComponent<MeshRenderer>().material.mainTexture.name);
            Game.Seconds(0.41f);
            Assert.Equal("frame0001", mesh.GetComponent<MeshRenderer>().material.mainTexture.name);
        }
    }
}
