/*
 * Registers the disc-copy entry in the sidebar as a root category without children, with a fixed
 * id, the localized title, an icon pack URI and a proxy to the Default view mode.
 */
using Olymp.Sdk.ViewModels;
using Olymp.Plugins.DiscCopy.Resources;

namespace Olymp.Plugins.DiscCopy.ViewModels
{
    public class DiscCopySidebarCategory : SidebarCategory
    {
        public const string CategoryId = "SidebarCategory.DiscCopy";
        public const string AutomationIdString = "Sidebar.CopyDisc";

        private const string IconUri = "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_CopyDisc_16.png";

        public DiscCopySidebarCategory()
            : base(
            CategoryId,
            Strings.IDS_DISCCOPYPLUGIN_TITLE,
            IconUri,
            new ViewModelProxy(ViewModes.Default))
        {
            IsChildlessRoot = true;
        }

        /// <summary>
        /// Returns a constant rather than anything derived from the title, so the id stays the same
        /// across languages.
        /// </summary>
        public override string AutomationId
        {
            get
            {
                return AutomationIdString;
            }
        }
    }
}
