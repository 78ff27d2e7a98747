/*
 * Debug window that only reports its own type to the window base.
 */
namespace GalaxyMerge.View.UI
{
    public class DebugWindow : Window
    {
        #region Protected
        protected override System.Type GetWindowType()
        {
            return typeof(DebugWindow);
        }
        #endregion

    }
}
