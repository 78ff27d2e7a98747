namespace GalaxyMerge.Controllers
{
    // Driven by GlobalController: Init on all, then Prepare on all, DoUpdate every frame,
    // SaveProfile on every save.
    public interface IGlobalControllerListener
    {
        void Init(GlobalController controller);
        void Prepare();
        void DoUpdate();
        void SaveProfile();
    }
}
