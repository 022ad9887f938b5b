// A plain stand-in for the host's SDK, and for the part of the host that loads a plug-in.
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Nero.Framework.MediaLibrary;
using Nero.License;
using Olymp.Sdk.ViewModels;

namespace Olymp.Sdk
{
    // The contract a plug-in exports; the host calls Initialize once its main window shows.
    public interface IPlugin
    {
        void Initialize();
    }

    // Loads a plug-in's parts through MEF and opens the pages that they name.
    public class PluginHost
    {
        private readonly CompositionContainer container;

        public PluginHost(Assembly plugin)
        {
            Type[] types;
            try
            {
                types = plugin.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Where WPF is missing, the types that need it don't load; the rest still do.
                types = e.Types.Where(t => t != null).ToArray();
            }

            container = new CompositionContainer(new TypeCatalog(types));
        }

        public T GetExport<T>()
        {
            return container.GetExportedValue<T>();
        }

        public MainViewModelBase Open(ViewModelProxy proxy)
        {
            var page = container.GetExportedValue<MainViewModelBase>(proxy.ViewMode);
            page.Activate();
            return page;
        }
    }
}

namespace Olymp.Sdk.ViewModels
{
    public abstract class MainViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract string Title { get; }

        public abstract bool HasTaskbarCenterButtonCutout { get; }

        public abstract bool HasTaskbarMenuButtonCutout { get; }

        public abstract bool IsBackNavigationSupported { get; }

        public abstract bool IsBrowsingView { get; }

        protected abstract LibraryAdapter LibraryAdapter { get; }

        public void Activate()
        {
            OnActivated();
        }

        public void Deactivate()
        {
            OnDeactivated();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void OnAppStoreSerialNumberActivated(ActivationEventArgs e)
        {
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected void ReportPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ViewModelProxy
    {
        public ViewModelProxy(string viewMode)
        {
            ViewMode = viewMode;
        }

        public string ViewMode { get; }
    }

    // The stand-in shows no sidebar: it keeps only what opens the page.
    public abstract class SidebarCategory
    {
        public SidebarCategory(string id, string title, string iconUri, ViewModelProxy proxy)
        {
            Proxy = proxy;
        }

        public ViewModelProxy Proxy { get; }

        public bool IsChildlessRoot { get; set; }

        public abstract string AutomationId { get; }
    }

    // The stand-in shows no start page: it keeps only what opens the page.
    public class StartPageTask
    {
        public StartPageTask(string text, string toolTip, ViewModelProxy proxy)
        {
            Proxy = proxy;
        }

        public ViewModelProxy Proxy { get; }
    }
}

namespace Olymp.Sdk.Attributes
{
    public class ExportViewModelAttribute : ExportAttribute
    {
        public ExportViewModelAttribute(string contractName)
            : base(contractName, typeof(MainViewModelBase))
        {
        }
    }
}

namespace Olymp.Sdk.Dialogs
{
    // Writes each message to the console; a question gets its default answer.
    public static class UXMessageBox
    {
        public static void Show(string text)
        {
            Console.WriteLine(text);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, ImageSource icon, MessageBoxResult defaultResult)
        {
            Console.WriteLine(caption + ": " + text);
            return defaultResult;
        }
    }
}

namespace Olymp.Sdk.Resources
{
    public static class Strings
    {
        public const string IDS_CANNOT_CLOSE_CANNOT_ABORT = "A copy runs and can't be cancelled now.";
        public const string IDS_CANNOT_CLOSE_BUT_CAN_ABORT = "A copy runs. Cancel it?";
        public const string IDS_BURNING_ROM_APP_NOT_OPENED = "The burning application didn't open.";
    }
}

namespace Olymp.Sdk.Helper
{
    public enum WebLinkId
    {
        DiscCopyAdvertiseUpgradeButtonGeneric,
        DiscCopyAdvertiseGraphicGeneric
    }

    public static class WebLinkHelper
    {
        public static void AdvertiseAdvancedBurnFeatures(WebLinkId linkId)
        {
            Console.WriteLine("Web link: " + linkId);
        }
    }

    // The separate burning application is not installed here.
    public static class SolutionExplorerHelper
    {
        public static bool IsNeroBurningROMInstalled()
        {
            return false;
        }

        public static bool LaunchNeroBurningROM(string[] arguments)
        {
            return false;
        }
    }
}
