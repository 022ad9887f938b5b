using System;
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
    /// Hands the host the sidebar category and the start-page task that open the page.
    /// </summary>
    [Export(typeof(IPlugin))]
    public class EntryPoint : IPlugin
    {
        // A handler cancels it to keep the host's main window open.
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

            // The page's view, which the host shows for DiscCopyViewModel.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/Olymp.Plugins.DiscCopy;component/Views/DiscCopyView.xaml", UriKind.Relative) });
        }
    }
}
