using System;

namespace GalaxyMerge.View.UI
{
    /// <summary>
    /// The developers' credits, opened from the settings; its texts are set in the scene.
    /// </summary>
    public class CreditsWindow : Window
    {
        #region Protected
        protected override Type GetWindowType()
        {
            return typeof(CreditsWindow);
        }
        #endregion
    }
}
