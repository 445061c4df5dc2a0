using UnityEngine;

/// <summary>
/// The leaderboard, through the platform's service (UnityEngine.Social).
/// </summary>
public class Highscore : MonoBehaviour
{
    public const string leaderboard = "cats_match3_score";

    /// Signs the player in and reports the total score.
    public void ConnectSubmitScore()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                Social.ReportScore(Global.score_all_game, leaderboard, reported => { });
            }
        });
    }

    public void showLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
