/*
 * Builds the in-game overlay and publishes it through the static ME so other code can push kill
 * lines, messages and the scoreboard into it. Awake wires the weapon pickup button, the feed, the
 * hidden ranking and the exit button. The exit button opens a confirmation popup, and its Yes
 * resets the game through EngineController. ME exists only between Awake and OnDestroy, so callers
 * must check it for null.
 */
using com.main.controllers;
using com.main.dto;
using System;
using UnityEngine;
using com.zalrotor.domain.ui.d2;
using com.main.engine;
using com.main.player;
using com.main.utils;
using com.main.ui.feed;
using com.main.ui.ranking;

namespace com.main.components
{
    public class GameHud : ThunderComponent
    {
        /// <summary>
        /// Holds the most recently woken HUD. Any later instance's Awake replaces it.
        /// </summary>
        public static GameHud ME;

        private GameFeed mGameFeed;
        private Ranking mRanking;
        private ZalrotorButton mCollectWeaponButton;

        private void Awake()
        {
            ME = this;

            mCollectWeaponButton = TransformChildAddComponent<ZalrotorButton>(this.transform, "ButtonWeapon");
            mCollectWeaponButton.AddClickEvent(CollectWeapon, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            mCollectWeaponButton.Enable(true);
            // Stays hidden until ShowCollectWeaponButton is called.
            HideCollectWeaponButton();

            mGameFeed = TransformChildAddComponent<GameFeed>(transform, "Feed");

            mRanking = TransformChildAddComponent<Ranking>(transform, "Ranking");
            // Stays hidden until NotifyRanking supplies a scoreboard.
            mRanking.gameObject.SetActive(false);

            var exitBt = TransformChildAddComponent<ZalrotorButton>(this, "ButtonExit");
            exitBt.AddClickEvent(ExitHandler, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            exitBt.Enable(true, 0.5f);
        }

        private void ExitHandler()
        {
            var popup = UnityEngine.Object.Instantiate(ThunderAssetController.GetGameObject("GenericPopup"), UnityEngine.GameObject.Find("MainCanvas").transform);
            // Init below uses fields that GenericPopup sets in Awake, and Unity runs Awake inside
            // AddComponent when the object is active.
            var exit = popup.gameObject.AddComponent<GenericPopup>();
            // "No" has a label but no action, so that button only closes the popup.
            exit.Init("Leave game?", ExitPopupCallback, "Yes", null, "No");


        }

        private void ExitPopupCallback()
        {
            EngineController.ME.ResetGame();
        }

        public void NotifyPlayerKilled(string killer, string killed)
        {
            mGameFeed.PlayerKilled(killer, killed);
        }

        public void NotifyMessage(string message)
        {
            mGameFeed.Message(message);
        }

        public void NotifyRanking(Scoreboard scoreboard)
        {
            mRanking.gameObject.SetActive(true);
            mRanking.Initiate(scoreboard);
        }

        private void CollectWeapon()
        {
            // With nothing to pick up the click does nothing, and the button stays visible.
            if (Player.ME.playerWeapon.weaponToPickUp != null)
            {
                Player.ME.playerWeapon.PickupWeapon(Player.ME.playerWeapon.weaponToPickUp);
                HideCollectWeaponButton();
            }
        }

        public void ShowCollectWeaponButton()
        {
            mCollectWeaponButton.gameObject.SetActive(true);
        }

        public void HideCollectWeaponButton()
        {
            mCollectWeaponButton.gameObject.SetActive(false);
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                // Pressing A splits this into two records on ';' and each record into four fields
                // on '|'. It then logs all eight fields as PID, name, kills and deaths.
                string s = "80291|playerone|2|-1;15913|Gamer0042|1|-2";
                string[] tick = s.Split(';');
                for (int i = 0; i < tick.Length; i++)
                {
                    string[] tock = tick[i].Split('|');
                    Debug.LogWarning("PID: " + tock[0]);
                    Debug.LogWarning("NAME: " + tock[1]);
                    Debug.LogWarning("KILLS: " + tock[2]);
                    Debug.LogWarning("DEATHS: " + tock[3]);
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the static reference so code reaching ME after the HUD is gone sees null.
            ME = null;
        }
    }
}
