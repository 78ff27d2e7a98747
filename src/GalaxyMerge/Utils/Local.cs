namespace GalaxyMerge.Utils
{
    /// <summary>
    /// Localisation: keys are the English texts, and English is the only language shipped, so a
    /// key is its own translation.
    /// </summary>
    public static class Local
    {
        public static string Translate(string key)
        {
            return key;
        }
    }
}
