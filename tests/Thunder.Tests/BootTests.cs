using com.main.components;
using com.main.dto;
using com.main.engine;
using com.main.moviment;
using com.main.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.ui.d2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Thunder.Tests
{
    public class BootTests
    {
        [Fact]
        public void Boot_sets_up_the_controllers_and_shows_the_title_screen()
        {
            Game.Boot();

            Assert.NotNull(SoundController.ME);
            Assert.IsType<ThunderSoundController>(SoundController.ME);
            Assert.NotNull(Camera.main.GetComponent<CameraMoviment>());
            Assert.Equal(2, Camera.main.GetComponentsInChildren<Joystick>().Length);
            Assert.Equal("s", ucss.UCSS.Instance.mapAlias(typeof(PlayerStatusInitial)));
            Assert.NotNull(EngineController.ME);
            Assert.True(Physics2D.GetIgnoreLayerCollision(8, 8));
            Assert.Same(GameObject.Find("MainCanvas").transform, StartMenu.ME.transform.parent);
        }

        [Fact]
        public void Title_screen_shows_the_saved_name_and_Play_follows_the_field()
        {
            Game.Boot();
            PlayerPrefs.SetString("username", "Saved");
            Game.Boot(keepPrefs: true);

            var field = Game.Find("StartMenu(Clone)/InputField").GetComponent<InputField>();
            var play = Game.Find("ButtonPlay").GetComponent<ZalrotorButton>();
            Assert.Equal("Saved", field.text);
            Assert.True(play.IsEnabled);

            field.text = "";
            Assert.False(play.IsEnabled);
            field.text = "Bob";
            Assert.True(play.IsEnabled);

            Assert.True(Game.Logged("plays grito_titulo_final"));
            Assert.True(Game.Logged("plays loop_menu_final (loop)"));
        }

        [Fact]
        public void Without_a_saved_name_the_field_gets_a_generated_one()
        {
            Game.Boot();

            var name = Game.Find("InputField").GetComponent<InputField>().text;
            Assert.Matches("^[A-Z][a-z]+[0-9]{1,5}$", name);
        }
    }
}
