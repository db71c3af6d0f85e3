/*
 * Builds the end-of-match ranking panel. A scoreboard string is split into rows on ';' and columns
 * on '|': player id, name, kills and deaths. The first five rows fill the chart, and the row
 * matching the local player's id fills the separate score line wherever it ranks. A preview of the
 * player's skin and weapon is rebuilt on each Initiate, and clicking the background resets the
 * game.
 */
using com.zalrotor.domain.ui.d2;
using com.main.components;
using com.main.dto;
using com.main.engine;
using com.main.player;
using com.main.utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using static com.main.utils.WeaponUtils;

namespace com.main.ui.ranking
{
    public class Ranking : ThunderComponent
    {
        private void Awake()
        {
            // Five chart slots, so only the top five rows are ever shown in the chart.
            for (int i = 0; i < 5; i++)
            {
                this.mScoreElements.Add(base.TransformChildAddComponent<RankingScoreElement>(base.transform, "Shart/" + i));
            }
            this.mMyScore = base.TransformChildAddComponent<RankingScoreElement>(base.transform, "Score");
            this.mScorePosition = base.TransformChildAddComponent<ZalrotorText>(base.transform, "ScorePosition");
            this.mWeapon = base.TransformChildAddComponent<ZalrotorImage>(base.transform, "Character/Weapon");
            this.mCharacterPosition = base.TransformChildGetComponent<Transform>(base.transform, "Character");
            this.mClose = base.TransformChildAddComponent<ZalrotorButton>(base.transform, "BackgroundColor");
            this.mClose.AddClickEvent(new UnityEngine.Events.UnityAction(this.OnClose),
                    ZalrotorButton.FeedbackEventTypes.FADE, 0f, 0f);
            this.mClose.Enable(true, 0.8f);
        }

        private void OnClose()
        {
            // Closing the panel ends the session and returns to the start menu.
            EngineController.ME.ResetGame();
        }

        public void Initiate(Scoreboard scoreboard)
        {
            string[] rows = scoreboard.board.Split(new char[]
            {
            ';'
            });
            for (int i = 0; i < rows.Length; i++)
            {
                string[] columns = rows[i].Split(new char[]
                {
                '|'
                });
                if (i < this.mScoreElements.Count)
                {
                    this.mScoreElements[i].Initiate("#" + (i + 1), columns[1], columns[2], columns[3]);
                }
                // Example: row "7|Neo|3|1" at index 11 matches a player with pid 7 and shows "#12"
                // with kills 3 and deaths 1; index 2 would give the position text "#03".
                if (int.Parse(columns[0]) == Player.ME.pid)
                {
                    this.mMyScore.Initiate("#" + (i + 1), columns[1], columns[2], columns[3]);
                    this.mScorePosition.text = "#" + (i + 1).ToString("00");
                }
            }
            // Any previous preview is destroyed so repeated calls do not stack characters.
            if (this.mCharacter != null) Destroy(this.mCharacter);
            this.mCharacter = Instantiate(ThunderAssetController.GetGameObject("Character" + Player.ME.skin), this.mCharacterPosition);
            // Sorting order 1001 draws the skin above the panel's other sprites.
            base.TransformChildGetComponent<SpriteRenderer>(this.mCharacter, "Skin").sortingOrder = 1001;
            // The weapon sprite is taken from the local player's current weapon id, so Player.ME
            // must still exist when this runs.
            this.mWeapon.SetSprite(ThunderAssetController.GetSprite(GetWeaponSpriteName((Player.ME.playerWeapon.weapon.id))), true);
        }

        private readonly List<RankingScoreElement> mScoreElements = new List<RankingScoreElement>();

        private RankingScoreElement mMyScore;

        private ZalrotorText mScorePosition;

        private ZalrotorButton mClose;

        private ZalrotorImage mWeapon;

        private Transform mCharacterPosition;

        private GameObject mCharacter;
    }
}
