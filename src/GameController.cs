/// <summary>
/// The game scene's controller. Its SceneController holds the level's tasks and time.
/// </summary>
public class GameController : Singleton<GameController>
{
    public SceneController sceneController;
}
