/*
 * Moves a character either from local input or from positions given from outside, and keeps its
 * walk and idle animations in step. MoveCharacter translates the transform, flips the sprite and
 * reports the position to the server on every sixth call. ForceCharacterPosition tweens to a given
 * point instead. Both restart a short timer that falls back to Idle once the calls stop.
 */
using com.zalrotor.domain.ui.d2;
using com.main.components;
using com.main.engine;
using com.main.player;
using DG.Tweening;
using UnityEngine;

namespace com.main.character {

    public class CharacterMoviment : ThunderComponent {

        const int TICKS_TO_SEND_TO_SERVER = 6;
        const float SPEED = 20;

        Vector2? mOldPosition = null;
        Transform mTarget;
        ZalrotorAnimator mAnimator;
        SpriteRenderer mRenderer;
        Character mCharacter;

        int mCurrentTick = 0;

        public void SetTarget(Character character, Transform target, ZalrotorAnimator animator, SpriteRenderer renderer) {
            mTarget = target;
            mAnimator = animator;
            mRenderer = renderer;
            mCharacter = character;
        }

        public void MoveCharacter(Vector2 direction) {
            if (mCharacter.isDead) return;

            mTarget.Translate(direction * SPEED * Time.deltaTime);
            mRenderer.flipX = direction.x <= 0;

            // Position is sent in hundredths as shorts, so x = 12.345 sends 1234. The local
            // player's weapon uniqueId is sent along with it, or -1 when unarmed.
            if (++mCurrentTick >= TICKS_TO_SEND_TO_SERVER) {
                EngineController.ME.WriteDto(new com.main.dto.PlayerMoved((short)(transform.position.x * 100), (short)(transform.position.y * 100), (short)(Player.ME.playerWeapon.weapon == null ? -1 : Player.ME.playerWeapon.weapon.uniqueId)));
                mCurrentTick = 0;
            }

            UpdateAnimation();
        }

        public void ForceCharacterPosition(Vector2 position) {
            mTarget.transform.DOMove(position, 0.2f);

            // Facing comes from the previous forced position. The first call has none, so it keeps
            // the current flip.
            if (mOldPosition != null)
                mRenderer.flipX = mOldPosition.Value.x > position.x;

            mOldPosition = position;
            UpdateAnimation();
        }

        void UpdateAnimation() {
            CancelInvoke("ReturnToIdle");
            // Each call pushes Idle back another 0.1 s, so Walk keeps playing only while moves
            // keep arriving.
            Invoke("ReturnToIdle", 0.1f);

            mAnimator.Play("Walk", null, 0.5f);
        }

        void ReturnToIdle() {
            if (mCharacter.isDead) return;
            CancelInvoke("ReturnToIdle");
            mAnimator.PlayFromBeginning("Idle");
        }
    }
}
