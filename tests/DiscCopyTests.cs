using System;
using System.IO;
using System.Linq;
using Olymp.Plugins.DiscCopy.Resources;
using Olymp.Plugins.DiscCopy.ViewModels;
using Olymp.Sdk;
using Olymp.Sdk.Burning;
using Olymp.Sdk.ViewModels;
using Xunit;

namespace Olymp.Plugins.DiscCopy.Tests
{
    public class DiscCopyTests
    {
        [Fact]
        public void CopiesTheSourceDiscToABlankDiscInAnotherDrive()
        {
            var source = Drive(new Disc(MediaType.DVD, 1 << 20, DataFile(200000)));
            var target = Drive(new Disc(MediaType.DVD, 1 << 20, Path.GetTempFileName()));
            var page = OpenPage(source, target);
            var operation = page.DiscCopyOperation;
            operation.TargetDevice = target;

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL, operation.InfoMessage);
            Assert.Equal(File.ReadAllBytes(source.CurrentDiscInDrive.FilePath), File.ReadAllBytes(target.CurrentDiscInDrive.FilePath));
            Assert.False(File.Exists(operation.BurnContext.ImageFile));
            Assert.True(page.CanFadeInfoMessage);
        }

        private static OpticalDevice Drive(Disc disc)
        {
            return new OpticalDevice() { CurrentDiscInDrive = disc };
        }

        private static string DataFile(int length)
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)i).ToArray());
            return path;
        }

        private static DiscCopyViewModel OpenPage(params OpticalDevice[] drives)
        {
            BurnApi.Engine.Devices.Clear();
            BurnApi.Engine.Devices.AddRange(drives);
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            return (DiscCopyViewModel)host.Open(host.GetExport<SidebarCategory>().Proxy);
        }
    }
}
