/// <summary>
/// What GameController calls back on the scene that runs the game.
/// </summary>
public interface IGameController
{
    void StartGame();
    void FinishGame(bool canRevive);
    void PauseGame();
    void UpdateScore();
    void UpdateCombo();
}
