namespace GalaxyMerge.Controllers
{
    /// <summary>
    /// Driven by GlobalController: Init on all, then Prepare on all, DoUpdate every frame,
    /// SaveProfile on every save.
    /// </summary>
    public interface IGlobalControllerListener
    {
        void Init(GlobalController controller);
        void Prepare();
        void DoUpdate();
        void SaveProfile();
    }
}
