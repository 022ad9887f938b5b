using System;
using System.Collections.Specialized;
using System.IO;
using Nero.Framework.Burn.ViewModel;
using Nero.License;
using Olymp.Plugins.DiscCopy.Properties;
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
        private const string SkipWarningOnCancel = "SkipWarningOnCancel";

        [Fact]
        public void CopiesTheSourceDiscToABlankDiscInAnotherDrive()
        {
            var source = Drive(NewDisc(200000));
            var target = Drive(NewDisc(0));
            var page = OpenPage(source, target);
            var operation = page.DiscCopyOperation;
            operation.TargetDevice = target;
            var leftover = Path.GetTempFileName();
            Settings.Default.LastTempFiles = new StringCollection() { leftover };

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL, operation.InfoMessage);
            Assert.Equal(File.ReadAllBytes(source.CurrentDiscInDrive.FilePath), File.ReadAllBytes(target.CurrentDiscInDrive.FilePath));
            Assert.False(File.Exists(leftover) || File.Exists(operation.BurnContext.ImageFile));
            Assert.Empty(Settings.Default.LastTempFiles);
            Assert.True(page.CanFadeInfoMessage);

            page.Deactivate();
            page.Activate();
            Assert.Null(operation.InfoMessage);
            Assert.Equal(0, operation.CurrentProgress);
        }

        [Fact]
        public void EachFurtherCopyWaitsForABlankDisc()
        {
            var source = Drive(NewDisc(100000));
            var target = Drive(NewDisc(0));
            var firstCopy = target.CurrentDiscInDrive;
            var operation = OpenPage(source, target).DiscCopyOperation;
            operation.TargetDevice = target;
            operation.NumberOfCopies = 2;

            operation.CopyCommand.Execute(null);
            Assert.Null(target.CurrentDiscInDrive);
            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_WAITING_FOR_TARGET_DISC, operation.InfoMessage);

            target.CurrentDiscInDrive = NewDisc(10);
            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_WRITABLE, operation.InfoMessage);

            target.CurrentDiscInDrive = NewDisc(0);
            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL, operation.InfoMessage);
            var data = File.ReadAllBytes(source.CurrentDiscInDrive.FilePath);
            Assert.Equal(data, File.ReadAllBytes(firstCopy.FilePath));
            Assert.Equal(data, File.ReadAllBytes(target.CurrentDiscInDrive.FilePath));
        }

        [Theory]
        [InlineData(-1L, 0L, MediaType.DVD, "INSERT_SOURCE_DISC")]
        [InlineData(0L, 0L, MediaType.DVD, "ERROR_DISC_EMPTY_SOURCE")]
        [InlineData(1L << 42, 0L, MediaType.DVD, "ERROR_NOT_ENOUGH_SPACE_FOR_TEMP_IMAGE")]
        [InlineData(10L, -1L, MediaType.DVD, "INSERT_TARGET_DISC")]
        [InlineData(10L, 10L, MediaType.DVD, "ERROR_DISC_NOT_WRITABLE")]
        [InlineData(10L, 0L, MediaType.CD, "ERROR_DISC_FORMAT_IS_INCOMPATIBLE")]
        [InlineData(1L << 21, 0L, MediaType.DVD, "ERROR_DISC_LOWER_CAPACITY")]
        public void RefusesDiscsThatDontFitBeforeReading(long sourceLength, long targetLength, MediaType targetType, string message)
        {
            var target = Drive(NewDisc(targetLength, targetType));
            var operation = OpenPage(Drive(NewDisc(sourceLength)), target).DiscCopyOperation;
            operation.TargetDevice = target;

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.ResourceManager.GetString("IDS_DISCCOPYPLUGIN_" + message), operation.InfoMessage);
            Assert.False(operation.IsActive);
        }

        [Fact]
        public void AnUnreadableSourceEndsTheCopyWithoutBurning()
        {
            var source = Drive(NewDisc(10));
            var target = Drive(NewDisc(0));
            var operation = OpenPage(source, target).DiscCopyOperation;
            operation.TargetDevice = target;
            // The disc turns unreadable once the checks have passed.
            operation.PropertyChanged += (sender, e) => File.Delete(source.CurrentDiscInDrive.FilePath);

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_READABLE_OR_COPY_PROTECTED, operation.InfoMessage);
            Assert.Equal(0, target.CurrentDiscInDrive.Size);
        }

        // Eject stands for the wait for a blank disc, which is cancelled before one is inserted.
        [Theory]
        [InlineData(ActionType.DataIso, "COPY_USER_ABORT")]
        [InlineData(ActionType.Eject, "BURN_USER_ABORT")]
        [InlineData(ActionType.Burn, "BURN_USER_ABORT")]
        public void CancelEndsTheCopy(ActionType cancelledAction, string message)
        {
            var drive = Drive(NewDisc(300000));
            var operation = OpenPage(drive).DiscCopyOperation;
            operation.PropertyChanged += (sender, e) =>
            {
                if (operation.CurrentProgress > 0 && operation.BurnContext.CurrentAction.ActionType == cancelledAction)
                {
                    operation.CancelCommand.Execute(SkipWarningOnCancel);
                }
            };

            operation.CopyCommand.Execute(null);
            if (cancelledAction == ActionType.Eject)
            {
                operation.CancelCommand.Execute(SkipWarningOnCancel);
            }

            drive.CurrentDiscInDrive = NewDisc(0);

            Assert.Equal(Strings.ResourceManager.GetString("IDS_DISCCOPYPLUGIN_" + message), operation.InfoMessage);
            Assert.False(operation.CancelCommand.CanExecute(null));
            Assert.False(File.Exists(operation.BurnContext.ImageFile));
        }

        [Fact]
        public void TheStartPageTaskOpensThePageThatSaysThereIsNoDrive()
        {
            BurnApi.Engine.Devices.Clear();
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            var operation = ((DiscCopyViewModel)host.Open(host.GetExport<StartPageTask>().Proxy)).DiscCopyOperation;

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_NO_DRIVES, operation.InfoMessage);
            Assert.False(operation.CopyCommand.CanExecute(null));
        }

        [Fact]
        public void TheBurningApplicationThatIsNotInstalledIsReportedUnopened()
        {
            var page = OpenPage();
            var output = new StringWriter();
            Console.SetOut(output);

            page.EditWithBurningRomCommand.Execute(null);

            Assert.False(page.EditWithBurningRomCommand.CanExecute(null));
            Assert.Contains(Sdk.Resources.Strings.IDS_BURNING_ROM_APP_NOT_OPENED, output.ToString());
        }

        // The test's handler runs before the page's, so that reading never advertises and burning
        // runs in burnPhase.
        [Theory]
        [InlineData(false, SubBurnPhase.Burning, false)]
        [InlineData(true, SubBurnPhase.Idle, false)]
        [InlineData(true, SubBurnPhase.Burning, true)]
        public void AdvertisesWhenLicensedAndBurning(bool licensed, SubBurnPhase burnPhase, bool advertised)
        {
            var target = Drive(NewDisc(0));
            var page = OpenPage(Drive(NewDisc(200000)), target);
            var operation = page.DiscCopyOperation;
            operation.TargetDevice = target;
            page.Deactivate();
            operation.PropertyChanged += (sender, e) =>
            {
                var context = operation.BurnContext;
                if (e.PropertyName == nameof(operation.CurrentProgress) && context.CurrentAction != null)
                {
                    context.CurrentSubBurnPhase = context.CurrentAction.ActionType == ActionType.Burn ? burnPhase : SubBurnPhase.Idle;
                }
            };
            page.Activate();
            LicenseHelper.AvailableFeatures.Clear();
            if (licensed)
            {
                LicenseHelper.AvailableFeatures.Add(LicenseLimitationId.ModeElementaryBurnAdvancedDef);
            }

            operation.CopyCommand.Execute(null);

            Assert.Equal(advertised, page.IsAdvertiseAdvancedCopyFeaturesActive);
            Assert.Equal(licensed, page.LookingForAdvancedCopyFeaturesCommand.CanExecute(null));
            LicenseHelper.AvailableFeatures.Clear();
        }

        [Theory]
        [InlineData(true, DiscRecognitionStatus.Ready, 0L, "Image disc")]
        [InlineData(false, DiscRecognitionStatus.Updating, 0L, "Analyzing...")]
        [InlineData(false, DiscRecognitionStatus.Ready, 0L, "DVD Empty")]
        [InlineData(false, DiscRecognitionStatus.Ready, 10L, "DVD Non empty")]
        public void ToDebugInfoAppendsTheDriveState(bool isImageRecorder, DiscRecognitionStatus status, long length, string label)
        {
            var name = "Drive: ";
            new OpticalDevice() { IsImageRecorder = isImageRecorder, DiscRecognitionStatus = status, CurrentDiscInDrive = NewDisc(length) }.ToDebugInfo(ref name);
            Assert.Equal("Drive: " + label, name);
        }

        private static OpticalDevice Drive(Disc disc)
        {
            return new OpticalDevice() { CurrentDiscInDrive = disc };
        }

        // A disc of 1 MB capacity, whose file holds length bytes; null for a negative length.
        private static Disc NewDisc(long length, MediaType mediaType = MediaType.DVD)
        {
            if (length < 0)
            {
                return null;
            }

            var path = Path.GetTempFileName();
            using (var file = File.OpenWrite(path))
            {
                var data = Guid.NewGuid().ToByteArray();
                file.Write(data, 0, (int)Math.Min(length, data.Length));
                file.SetLength(length);
            }

            return new Disc(mediaType, 1 << 20, path);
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
