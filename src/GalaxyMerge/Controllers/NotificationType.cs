namespace GalaxyMerge.Controllers
{
    // The local notifications the game schedules while paused.
    public enum NotificationType
    {
        OfflineEarnings,
        DailyReward
    }
}
