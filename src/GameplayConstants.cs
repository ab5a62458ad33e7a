/// <summary>
/// Shared timing constants for match hints, rewarded candies, candy falling, special-candy awards
/// and the end-game popup delay.
/// </summary>
public static class GameplayConstants
{
    public static float TimeBetweenRandomMatchSuggestions = 5.0f;
    public static float TimeBetweenRewardedCandiesCreation = 0.1f;
    public static float TimeBetweenRewardedCandiesExplosion = 0.5f;
    public static float EndGamePopupDelay = 0.75f;
    public static float TimeCandyFallTime = 0.25f;
    public static float TimeAwardSpecialCandiesAsync = 1.0f;
}
