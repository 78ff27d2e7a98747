namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// The local notifications the game schedules while paused.
    /// </summary>
    public enum NotificationType
    {
        OfflineEarnings,
        DailyReward
    }
}
