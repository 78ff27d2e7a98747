/*
 * Aircraft states; all except IsInSlot and IsInBox count as fighting.
 */
namespace GalaxyMerge.Behaviours
{
    public enum AircraftAction
    {
        IsInSlot,
        IsInBox,
        Appearing,
        IsFighting,
        IsOffScreen,
        IsManuallyControlled
    }
}
