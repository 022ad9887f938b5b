using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Olymp.Plugins.DiscCopy.Resources;
using Olymp.Plugins.DiscCopy.ViewModels;
using Olymp.Sdk;
using Olymp.Sdk.ViewModels;

namespace Olymp.Plugins.DiscCopy.Plugin
{
    /// <summary>
    /// The class that the host loads: it hands the host the sidebar category and the start-page
    /// task that open the Disc Copy page.
    /// </summary>
    [Export(typeof(IPlugin))]
    public class EntryPoint : IPlugin
    {
        /// <summary>
        /// Raised when the host's main window is about to close; a handler cancels it to keep the
        /// window open.
        /// </summary>
        public static event CancelEventHandler MainWindowClosing;

        [Export(typeof(SidebarCategory))]
        public SidebarCategory SidebarCategory
        {
            get
            {
                return new DiscCopySidebarCategory();
            }
        }

        [Export(typeof(StartPageTask))]
        public StartPageTask StartPageTask
        {
            get
            {
                return new StartPageTask(Strings.IDS_DISCCOPYPLUGIN_STARTPAGE_TASK, Strings.IDS_DISCCOPYPLUGIN_STARTPAGE_TASK_TOOLTIP, new ViewModelProxy(ViewModes.Default));
            }
        }

        public void Initialize()
        {
            Application.Current.MainWindow.Closing += (sender, e) => MainWindowClosing?.Invoke(sender, e);
        }
    }
}
