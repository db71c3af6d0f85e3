/*
 * Runs the start screen. It fills a name field and enables Play once the field has text. It then
 * goes through the register, connect and enter-round steps before destroying itself. PlayHandler
 * saves the name and calls register, and RegisterCallBack either starts connecting with a popup or
 * shows an error popup. ConnectionStatus takes the connect result and sends its work through
 * MainThread.invoke, so the popup, the round and the menu are touched on the main thread. ME
 * points at the live instance and is cleared in OnDestroy.
 */
using UnityEngine;
using com.zalrotor.domain.ui.d2;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.threads;
using com.zalrotor.domain.controllers;
using System;
using com.main.engine;
using com.main.controllers;
using com.main.utils;

namespace com.main.components {

    public class StartMenu : ThunderComponent {

        public static StartMenu ME;

        ZalrotorButton mButtonPlay;
        UnityEngine.UI.InputField mInputField;
        ConnectPopup mConnectPopup;

        protected void Awake() {
            ME = this;

            ZalrotorAnimator lAnimator = gameObject.AddComponent<ZalrotorAnimator>();
            lAnimator.Initiate(ThunderAssetController.GetAnimatorController("StartMenuAnimationController"));

            mInputField = TransformChildGetComponent<UnityEngine.UI.InputField>(this, "InputField");
            // The saved name is used if one exists. Otherwise a generated name plus a random
            // number fills the field. The text is set before the listener is added, so this
            // prefill does not run InputChange.
            mInputField.text = PlayerPrefs.GetString("username", GenerateName(RandomUtils.generateInRange(3, 6)) + RandomUtils.generateInRange(0, 10000));
            mInputField.onValueChanged.AddListener(InputChange);

            mButtonPlay = TransformChildAddComponent<ZalrotorButton>(this, "ButtonPlay");
            mButtonPlay.AddClickEvent(PlayHandler, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            mButtonPlay.Enable(false);
            mButtonPlay.current.transition = UnityEngine.UI.Selectable.Transition.SpriteSwap;

            mConnectPopup = GameObject.Instantiate(ThunderAssetController.GetGameObject("ConnectingPopup"), transform).gameObject.AddComponent<ConnectPopup>();
            mConnectPopup.gameObject.SetActive(false);

            // Audio
            SoundController.ME.PlayFx(ThunderAssetController.GetAudioClip("grito_titulo_final"));
            SoundController.ME.PlayMusic(new Sound(ThunderAssetController.GetAudioClip("loop_menu_final"), 1, true));
        }

        public override void OnDestroy() {
            base.OnDestroy();
            ME = null;
        }

        void PlayHandler() {
            PlayerPrefs.SetString("username", mInputField.text);
            EngineController.ME.register(mInputField.text, RegisterCallBack);
        }

        /// <summary>
        /// Success here covers only registration. The connect result is handled separately in
        /// ConnectionStatus.
        /// </summary>
        void RegisterCallBack(bool success) {
            if (success) {
                mConnectPopup.Connecting();
                SendConnect();
            } else {
                GenericPopup ePopup = GameObject.Instantiate(ThunderAssetController.GetGameObject("GenericPopup"), GameObject.Find("MainCanvas").transform).gameObject.AddComponent<GenericPopup>();
                ePopup.Init("Unable to connect to the server. Please check your connection and try again.", null, "Okay");

                mButtonPlay.Enable(false);
            }
        }

        void SendConnect() {
            EngineController.ME.connect();
        }

        public void ConnectionStatus(bool success) {
            if (success) {
                MainThread.invoke(StartGame);
            } else {
                MainThread.invoke(() => { mConnectPopup.ConnectionFail(); mButtonPlay.Enable(false); });
            }
        }

        void StartGame() {
            mConnectPopup.Close();
            RoundController.ME.EnterRound();

            SoundController.ME.PlayMusic(new Sound(ThunderAssetController.GetRandomAudioClip("gameplay"), 1, true));
            SoundController.ME.PlayFx(ThunderAssetController.GetRandomAudioClip("roundbegin"), 1, 0);

            CloseMenu();
        }

        void InputChange(string text) {
            if (!string.IsNullOrEmpty(text))
                mButtonPlay.Enable(true, 1f);
            else
                mButtonPlay.Disable();
        }

        /// <summary>
        /// Builds the name from consonant and vowel pieces. There are two pieces to start, then two
        /// more on each pass while the counter b is below len, so len 5 gives six pieces. Pieces
        /// such as "sh" or "ae" have two letters, so len is not the character length.
        /// </summary>
        public static string GenerateName(int len) {
            string[] consonant = { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "l", "n", "p", "q", "r", "s", "w", "x", "t", "v", "sh", "zh" };
            string[] vocal = { "a", "e", "i", "o", "u", "ae", "y" };
            string Name = "";
            // The first pick uses the bound Length - 3 rather than Length - 1, so it draws from a
            // narrower range than the later consonants. It is also upper-cased.
            Name += consonant[RandomUtils.generateInRange(0, consonant.Length - 3)].ToUpper();
            Name += vocal[RandomUtils.generateInRange(0, vocal.Length - 1)];
            int b = 2;
            while (b < len) {
                Name += consonant[RandomUtils.generateInRange(0, consonant.Length - 1)];
                b++;
                Name += vocal[RandomUtils.generateInRange(0, vocal.Length - 1)];
                b++;
            }
            return Name;
        }

        void CloseMenu() {
            Destroy(this.gameObject);
        }
    }
}
