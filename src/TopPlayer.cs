/// <summary>
/// One leaderboard row; rank counts from 1.
/// </summary>
public class TopPlayer
{
    public string name;
    public long score;
    public int rank;
    public bool isCurrentPlayer;
}
