/*
 * Event score payload: the total under "total_score" and the per-goal scores under "goal_scores".
 */
using Newtonsoft.Json;
/// <summary>
/// Class <c>SaveEventScoreRequestData</c> is a request data container used in
/// save event score requests.
/// </summary>
public class SaveEventScoreRequestData : ServerRequestData {
    [JsonProperty("total_score")]
    public int TotalScore;
    [JsonProperty("goal_scores")]
    public int[] EventScores;

    /// <summary>
    /// SaveEventScoreRequestData constructor.
    /// </summary>
    /// <param name="totalScore">Total event score.</param>
    /// <param name="eventScores">Scores of the event goals.</param>
    public SaveEventScoreRequestData(int totalScore, int[] eventScores) {
        TotalScore = totalScore;
        EventScores = eventScores;
    }
}
