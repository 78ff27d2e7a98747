using System;

namespace GalaxyMerge.View.UI
{
    // The developers' credits, opened from the settings; its texts are set in the scene.
    public class CreditsWindow : Window
    {
        protected override Type GetWindowType()
        {
            return typeof(CreditsWindow);
        }
    }
}
