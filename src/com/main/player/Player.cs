/*
 * Defines the locally controlled character. In Awake it registers itself as ME, adds a health
 * panel and restyles the name label; it then moves each physics step from the walk stick and takes
 * damage from enemy bullets and active melee weapons on trigger contact. Respawn refills health to
 * MAX_HEALTH, and destroying the player clears ME.
 */
using com.main.utils;
using UnityEngine;
using com.main.character;
using com.main.moviment;
using com.main.weapons.bullets;
using com.main.weapons;


namespace com.main.player
{
    public class Player : Character
    {
        /// <summary>
        /// Valid because CreateWeapon below always adds a PlayerWeapon as this character's weapon.
        /// </summary>
        public PlayerWeapon playerWeapon => (PlayerWeapon)characterWeapon;

        public override bool isPlayer => true;

        public static Player ME;

        public const int MAX_HEALTH = 100;

        public PlayerHealth health;

        protected override void Awake()
        {
            // ME is set before base.Awake, so code reached from the base setup can already find
            // the player.
            ME = this;
            base.Awake();
            this.health = Instantiate(ThunderAssetController.GetGameObject("HeathPanel"), transform).AddComponent<PlayerHealth>();
            // The health panel takes the name label's x before the label is moved down to y -4.2.
            this.health.transform.position = new Vector3(this.textName.transform.position.x, this.health.transform.position.y, 0f);
            this.textName.transform.position = new Vector3(this.textName.transform.position.x, -4.2f, 0f);
            this.textName.color = com.zalrotor.airong.utils.view.ColorUtils.ColorHEX(0xF4FF, 1f);
            this.textName.offsetZ = -1f;
        }
        protected override void CreateWeapon()
        {
            this.characterWeapon = gameObject.AddComponent<PlayerWeapon>();
        }
        public override void Respawn(Vector2 position)
        {
            base.Respawn(position);
            // A respawned player always starts at full health; the null argument is passed as the
            // second parameter of UpdateHealth.
            this.health.UpdateHealth(MAX_HEALTH, null);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cleared so no code keeps using a destroyed player.
            ME = null;
        }

        protected void FixedUpdate()
        {
            // Dead players ignore input; movement happens only while the walk stick is held.
            if (this.isDead) return;
            Joystick joystickByType = JoystickController.ME.GetJoystickByType(JoystickController.JoystickType.WALK);
            if (joystickByType.IsUsing)
            {
                this.characterMoviment.MoveCharacter(joystickByType.Direction);
            }
        }

        /// <summary>
        /// Places and names the player from registration data.
        /// </summary>
        public void Initiate(string name, int pid, Vector2 position, int skin, int weapon)
        {
            this.SetName(name);
            this.SetSkin(skin);
            this.pid = pid;
            this.transform.position = position;
        }
        public override void OnTriggerEnter2D(Collider2D col)
        {
            if (!isDead)
            {
                // Bullet hits count only when the bullet has an owner other than this player and a
                // spec to take damage from.
                if (col.tag == "Bullet")
                {
                    Bullet bullet = col.gameObject.GetComponent<Bullet>();
                    //Si el autor del disparo no es este personaje que lo cree y impacto con alguien
                    if (bullet.character != null && bullet.character != this && bullet.bulletSpec != null)
                    {
                        Debug.Log(bullet.bulletSpec);
                        this.health.GetHit(bullet.bulletSpec.damage, bullet.character);
                    }
                }
                else if (col.tag == "Melee")
                {
                    BaseWeapon baseWeapon = col.gameObject.GetComponent<BaseWeapon>();
                    if (baseWeapon.character != null && baseWeapon.character != this)
                        if (baseWeapon.attacking)
                            this.health.GetHit(baseWeapon.weaponSpec.damage, baseWeapon.character);
                }
            }
            // Runs for every trigger, dead or alive, after the damage checks.
            base.OnTriggerEnter2D(col);
        }
    }
}
