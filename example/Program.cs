using System;
using System.IO;
using Olymp.Plugins.DiscCopy.ViewModels;
using Olymp.Sdk;
using Olymp.Sdk.Burning;
using Olymp.Sdk.ViewModels;

namespace Olymp.Plugins.DiscCopy.Example
{
    /// <summary>
    /// Does the host's part: copies a disc whose data is the file named by the first argument to
    /// a blank disc that writes to the file named by the second.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var sourceFile = new FileInfo(args[0]);
            var size = sourceFile.Exists ? sourceFile.Length : 0;
            var source = new OpticalDevice() { CurrentDiscInDrive = new Disc(MediaType.DVD, size, args[0]) };
            var target = new OpticalDevice() { CurrentDiscInDrive = new Disc(MediaType.DVD, size, args[1]) };
            BurnApi.Engine.Devices.Add(source);
            BurnApi.Engine.Devices.Add(target);

            // EntryPoint.Initialize is not called: it needs a WPF main window, which Mono lacks.
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            var page = (DiscCopyViewModel)host.Open(host.GetExport<SidebarCategory>().Proxy);
            var operation = page.DiscCopyOperation;
            operation.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(operation.InfoMessage) && operation.InfoMessage != null)
                {
                    Console.WriteLine(operation.InfoMessage);
                }
                else if (e.PropertyName == nameof(operation.CurrentProgress))
                {
                    Console.WriteLine(operation.CurrentProgress + "%");
                }
            };

            operation.SourceDevice = source;
            operation.TargetDevice = target;
            operation.CopyCommand.Execute(null);
        }
    }
}
