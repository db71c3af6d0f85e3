/*
 * Keeps the local player's health and the bar that shows it. GetHit subtracts damage and passes
 * the result to UpdateHealth, which clamps it at zero and redraws the bar. When health reaches
 * zero, the kill goes to the HUD, the player is marked dead, and a coroutine tells the engine who
 * dealt the blow, sending the message again every 5.5 seconds while the player stays dead.
 */
using com.main.character;
using com.main.components;
using com.main.dto;
using com.main.engine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.main.player
{

    public class PlayerHealth : ThunderComponent
    {
        /// <summary>
        /// Starts full, at Player.MAX_HEALTH.
        /// </summary>
        private int mHealth = Player.MAX_HEALTH;

        private SpriteRenderer mHealthBar;

        protected void Awake()
        {
            // Looks up the child named "HeathBar", which must exist before UpdateHealthBar runs.
            this.mHealthBar = base.TransformChildGetComponent<SpriteRenderer>(this, "HeathBar");
        }

        public void UpdateHealth(int health, Character damageDealer)
        {
            this.mHealth = health;
            // At zero or below, health is clamped to 0 before the death is reported, so the bar
            // never scales negative.
            if (this.mHealth <= 0)
            {
                this.mHealth = 0;
                NotifyDeath(damageDealer);
            }
            this.UpdateHealthBar();
        }

        public void GetHit(int damage, Character damageDealer)
        {
            this.UpdateHealth(this.mHealth - damage, damageDealer);
        }

        private void UpdateHealthBar()
        {
            // The bar's width is the fraction of health left: 50 out of a maximum of 100 gives an
            // x scale of 0.5.
            this.mHealthBar.transform.localScale = new Vector3((float)this.mHealth / Player.MAX_HEALTH, 1f, 1f);
        }

        private void NotifyDeath(Character damageDealer)
        {
            GameHud.ME.NotifyPlayerKilled(damageDealer.name, Player.ME.name);
            Debug.LogWarning(string.Format("{0} PLAYER DIED. {1} {2} KILLED HIM!", DateTime.Now, damageDealer.name, damageDealer.pid));
            Player.ME.Die();
            StartCoroutine(WaitAndDie(damageDealer));
        }

        IEnumerator WaitAndDie(Character damageDealer)
        {
            // Waits 0.3 seconds, then reports the kill to the engine.
            yield return new WaitForSeconds(0.3f);
            EngineController.ME.WriteDto(new PlayerKilled(damageDealer.pid));

            // The kill message is sent again every 5.5 seconds until Player.ME.isDead turns false.
            while (Player.ME.isDead)
            {
                yield return new WaitForSeconds(5.5f);
                if (Player.ME.isDead) EngineController.ME.WriteDto(new PlayerKilled(damageDealer.pid));
            }
        }
    }
}
