namespace Olymp.Plugins.DiscCopy.ViewModels
{
    /// <summary>
    /// Defines the view modes of this plugin.
    /// </summary>
    internal static class ViewModes
    {
        /// <summary>
        /// Main view mode.
        /// </summary>
        public const string Default = "DiscCopy.Default";
    }
}
