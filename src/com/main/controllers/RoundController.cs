/*
 * Starts a round by creating the dungeon map and then the HUD under the "MainCanvas" object.
 * Adding the GameHud component runs its Awake, which wires the HUD and sets GameHud.ME.
 */
using com.main.character;
using com.main.weapons;
using com.main.player;
using com.main.utils;
using UnityEngine.UI;
using com.main.components;
using com.main.ui.ranking;
using com.main.engine;

namespace com.main.controllers
{
    public class RoundController
    {
        public static readonly RoundController ME = new RoundController();

        public void EnterRound()
        {
            MapController.ME.CreateMap(MapController.MapId.DUNGEON);

            var hud = UnityEngine.Object.Instantiate(ThunderAssetController.GetGameObject("GameHud"), UnityEngine.GameObject.Find("MainCanvas").transform);
            hud.gameObject.AddComponent<GameHud>();
        }

        public void ExitGame()
        {
        }
    }
}
