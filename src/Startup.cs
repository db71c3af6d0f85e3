/// <summary>
/// Runs the whole scene setup once, in Start: it attaches each controller to a new GameObject,
/// except camera movement, which goes on the main camera, and the engine, which goes on this
/// object. The start menu is created last and placed under MainCanvas.
/// </summary>
public class Startup : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Unity calls Start once, on the main thread and before the first Update, so these steps run
    /// in the order written.
    /// </summary>
    private void Start()
    {
        // Iniciar valores da MainThread
        com.zalrotor.airong.threads.MainThread.initiate();
        // Because this is called from Start, it runs on Unity's main thread.
        com.zalrotor.airong.threads.MainThread.setMainThread();

        // Controladores
        new UnityEngine.GameObject().AddComponent<com.main.utils.ThunderAssetController>();
        new UnityEngine.GameObject().AddComponent<com.main.utils.ThunderSoundController>().Initiate();

        // Controlador do Jogador
        UnityEngine.Camera.main.gameObject.AddComponent<com.main.moviment.CameraMoviment>();
        new UnityEngine.GameObject().AddComponent<com.main.moviment.JoystickController>();

        // Dto iniciar
        com.main.dto.DtoRegistry.start();

        // The engine goes on this Startup object, so it lives and dies with it.
        gameObject.AddComponent<com.main.engine.EngineController>();

        // Colisão de Layers, para layers que não tenham
        UnityEngine.Physics2D.IgnoreLayerCollision(8, 8, true);

        // Abrir tela de Menu Inicial
        UnityEngine.Object.Instantiate(
            com.main.utils.ThunderAssetController.GetGameObject("StartMenu"),
            UnityEngine.GameObject.Find("MainCanvas").transform
        ).gameObject.AddComponent<com.main.components.StartMenu>();
    }

    private void Update()
    {
    }
}
