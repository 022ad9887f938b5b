using System;
using System.IO;
using Olymp.Plugins.DiscCopy.ViewModels;
using Olymp.Sdk;
using Olymp.Sdk.Burning;
using Olymp.Sdk.ViewModels;

namespace Olymp.Plugins.DiscCopy.Example
{
    // The host's part: copies a disc whose data is the file args[0] to a blank disc that writes to args[1].
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var size = File.Exists(args[0]) ? new FileInfo(args[0]).Length : 0;
            var source = new OpticalDevice() { CurrentDiscInDrive = new Disc(MediaType.DVD, size, args[0]) };
            var target = new OpticalDevice() { CurrentDiscInDrive = new Disc(MediaType.DVD, size, args[1]) };
            BurnApi.Engine.Devices.AddRange(new[] { source, target });

            // EntryPoint.Initialize is not called: it needs a WPF main window, which Mono lacks.
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            var operation = ((DiscCopyViewModel)host.Open(host.GetExport<SidebarCategory>().Proxy)).DiscCopyOperation;
            operation.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(operation.InfoMessage) || e.PropertyName == nameof(operation.CurrentProgress))
                {
                    Console.WriteLine(operation.InfoMessage ?? operation.CurrentProgress + "%");
                }
            };

            operation.SourceDevice = source;
            operation.TargetDevice = target;
            operation.CopyCommand.Execute(null);
        }
    }
}
