/*
 * Represents one character in play and wires its parts together. Awake finds the name label and
 * sprite under child objects, adds an animator and a CharacterMoviment that receives those parts,
 * then creates the weapon component through the overridable CreateWeapon. SetupCharacter applies
 * the name, skin, position and id from a PlayerStatusInitial. Die and Respawn toggle isDead,
 * switch animations, drop the weapon and turn the collider off and back on.
 */
using UnityEngine;
using com.zalrotor.domain.ui.d2;
using com.main.weapons;
using com.main.utils;
using com.zalrotor.domain.ui.pooling;
using com.main.weapons.bullets;
using com.main.dto;

namespace com.main.character {
    public class Character : ZalrotorPoolObject {

        public string name { get; protected set; }
        public int skin { get; protected set; }
        public int powerup { get; protected set; }
        public virtual bool isPlayer { get { return false; } }
        public bool isDead { get; protected set; }
        public int pid { get; protected set; }

        public CharacterWeapon characterWeapon { get; protected set; }
        public CharacterMoviment characterMoviment { get; protected set; }

        protected ZalrotorAnimator animator;
        protected SpriteRenderer renderer;
        protected BoxCollider2D boxCollider2D;
        protected TextMesh textName;

        /// <summary>
        /// The animator and renderer must exist before SetTarget receives them. CreateWeapon is
        /// virtual, so a subclass can add a different weapon component here.
        /// </summary>
        protected virtual void Awake() {
            textName = TransformChildGetComponent<TextMesh>(this, "TextName");
            renderer = TransformChildGetComponent<SpriteRenderer>(this, "Skin");
            animator = gameObject.AddComponent<ZalrotorAnimator>();
            boxCollider2D = gameObject.GetComponent<BoxCollider2D>();

            characterMoviment = gameObject.AddComponent<CharacterMoviment>();
            characterMoviment.SetTarget(this, transform, animator, renderer);

            CreateWeapon();
        }

        protected virtual void CreateWeapon() {
            characterWeapon = gameObject.AddComponent<CharacterWeapon>();
        }

        public virtual void Die() {
            isDead = true;

            ThunderSoundController.MEE.PlayFx(gameObject, ThunderAssetController.GetRandomAudioClip("die"), 1);

            ThunderInstantiator.Instantiate<Corpse>(transform.position).UpdateCorpse(skin);

            animator.PlayFromBeginning("Death");
            characterWeapon.DropWeapon();

            // Disabling the box collider keeps it out of trigger contacts until Respawn turns it
            // back on.
            boxCollider2D.enabled = false;
        }

        public virtual void Respawn(Vector2 position) {
            transform.position = position;
            isDead = false;

            animator.PlayFromBeginning("Idle");
            characterWeapon.DropWeapon();

            boxCollider2D.enabled = true;
        }

        public void SetName(string name) {
            // A null name is ignored, which leaves both the stored name and the label unchanged.
            if (name == null) return;
            this.name = name;
            textName.text = this.name;
        }

        public void SetSkin(int skinId) {
            skin = skinId;
            animator.Initiate(ThunderAssetController.GetAnimatorController("Character" + skinId));
        }

        public void SetupCharacter(PlayerStatusInitial status) {
            SetName(status.name);
            SetSkin(status.skin);
            // Coordinates arrive in hundredths of a unit, so x = 1250 becomes 12.5.
            transform.position = new Vector2(status.x / 100f, status.y / 100f);
            pid = status.pid;
        }

        public virtual void OnTriggerEnter2D(Collider2D col) {
            if (col.tag != "Bullet") return;
            Bullet lBullet = col.gameObject.GetComponent<Bullet>();
            // Only bullets fired by another character and carrying a spec are released. A
            // character's own bullets pass through it.
            if (lBullet.character != null && lBullet.character != this && lBullet.bulletSpec != null) {
                lBullet.OnRelease();
            }
        }
    }
}
