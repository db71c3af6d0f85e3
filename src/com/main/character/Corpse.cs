/*
 * A pooled corpse sprite left where a character died. Its sprite is chosen by skin, and it is
 * returned to the pool after 20 seconds.
 */
using com.zalrotor.domain.ui.d2;
using com.zalrotor.domain.ui.pooling;
using com.main.utils;
using System.Collections.Generic;
using UnityEngine;

namespace com.main.character {
    public class Corpse : ZalrotorPoolObject {

        const float TIME_TO_RELEASE = 20;

        float mTimer;
        SpriteRenderer mSpriteRenderer;

        /// <summary>
        /// Filled once per instance in the constructor, with one sprite for each skin id from 0 to
        /// 3.
        /// </summary>
        readonly Dictionary<int, Sprite> mCorpseSprites;

        void Awake() {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void UpdateCorpse(int skin) {
            // skin must be one of those four keys. The Dictionary indexer throws for any other
            // value.
            mSpriteRenderer.sprite = mCorpseSprites[skin];
        }

        public override void OnCollect() {
            base.OnCollect();
            // Resetting the timer here gives each reuse from the pool a fresh 20-second lifetime.
            mTimer = 0;
        }

        public void Update() {
            mTimer += Time.deltaTime;
            if (mTimer >= TIME_TO_RELEASE)
                OnRelease();
        }

        public Corpse() {
            mCorpseSprites = new Dictionary<int, Sprite>() {
                { 0, ThunderAssetController.GetSprite("CatarroCorpse")},
                { 1, ThunderAssetController.GetSprite("CloudCorpse")},
                { 2, ThunderAssetController.GetSprite("IceCreamCorpse")},
                { 3, ThunderAssetController.GetSprite("SushiCorpse")},
            };
        }
    }
}
