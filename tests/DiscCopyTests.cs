/*
 * xUnit tests that open the plug-in through PluginHost as the host does, with each drive's disc
 * being a temporary file made by NewDisc. The stub actions copy synchronously, so
 * CopyCommand.Execute returns only once the copy has ended or is waiting for a disc.
 * PropertyChanged handlers inject events such as deletions and cancels in the middle of a copy.
 * Static state is shared between tests, so tests reset what they rely on before use:
 * BurnApi.Engine.Devices, Settings.Default.LastTempFiles and LicenseHelper.AvailableFeatures.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// Matches the operation's constant. Without it, the stub message box returns its default
        /// answer No, and the cancel would be declined.
        /// </summary>
        private const string SkipWarningOnCancel = "SkipWarningOnCancel";

        [Fact]
        public void CopiesTheSourceDiscOnceForEachBlankDisc()
        {
            var firstCopy = NewDisc(0);
            // The 200000-byte source fits the 1,048,576-byte capacity. The first burn goes
            // straight to the blank disc in the second drive, and the second copy needs an eject
            // and a new disc.
            var page = OpenPage(NewDisc(200000), firstCopy);
            var operation = page.DiscCopyOperation;
            var target = operation.TargetDevice;
            operation.NumberOfCopies = 2;
            var leftover = Path.GetTempFileName();
            // Stands for an image from a copy that never ended; Copy must delete it before
            // reading.
            Settings.Default.LastTempFiles = new StringCollection() { leftover };

            operation.CopyCommand.Execute(null);
            // Execute has returned in the wait for the second disc, with the target ejected.
            Assert.Null(target.CurrentDiscInDrive);
            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_WAITING_FOR_TARGET_DISC, operation.InfoMessage);
            // A 10-byte disc is not blank, so it is refused and the wait goes on.
            target.CurrentDiscInDrive = NewDisc(10);
            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_WRITABLE, operation.InfoMessage);
            // A blank disc is accepted, and the second burn and End run inside this assignment.
            target.CurrentDiscInDrive = NewDisc(0);

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL, operation.InfoMessage);
            var data = File.ReadAllBytes(operation.SourceDevice.CurrentDiscInDrive.FilePath);
            Assert.Equal(data, File.ReadAllBytes(firstCopy.FilePath));
            Assert.Equal(data, File.ReadAllBytes(target.CurrentDiscInDrive.FilePath));
            Assert.False(File.Exists(leftover) || File.Exists(operation.BurnContext.ImageFile));
            Assert.Empty(Settings.Default.LastTempFiles);
            Assert.True(page.CanFadeInfoMessage);

            page.Deactivate();
            // Opening the page again clears the finished copy's message and progress.
            page.Activate();
            Assert.Null(operation.InfoMessage);
            Assert.Equal(0, operation.CurrentProgress);
        }

        /// <summary>
        /// Lengths of -1 give no disc. 1L &lt;&lt; 42 bytes is more than the temp drive's free
        /// space. 1L &lt;&lt; 21 (2 MiB) passes the space check but exceeds the 1 MiB capacity.
        /// Each message is looked up by its resource name.
        /// </summary>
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
            var operation = OpenPage(NewDisc(sourceLength), NewDisc(targetLength, targetType)).DiscCopyOperation;

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.ResourceManager.GetString("IDS_DISCCOPYPLUGIN_" + message), operation.InfoMessage);
            Assert.False(operation.IsActive);
        }

        [Fact]
        public void AnUnreadableSourceEndsTheCopyWithoutBurning()
        {
            var operation = OpenPage(NewDisc(10), NewDisc(0)).DiscCopyOperation;
            var sourceFile = operation.SourceDevice.CurrentDiscInDrive.FilePath;
            // The disc turns unreadable once the checks have passed.
            operation.PropertyChanged += (sender, e) => File.Delete(sourceFile);

            operation.CopyCommand.Execute(null);

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_READABLE_OR_COPY_PROTECTED, operation.InfoMessage);
            Assert.Equal(0, operation.TargetDevice.CurrentDiscInDrive.Size);
        }

        // Eject stands for the wait for a blank disc, which is cancelled before one is inserted.
        [Theory]
        [InlineData(ActionType.DataIso, "COPY_USER_ABORT")]
        [InlineData(ActionType.Eject, "BURN_USER_ABORT")]
        [InlineData(ActionType.Burn, "BURN_USER_ABORT")]
        public void CancelEndsTheCopy(ActionType cancelledAction, string message)
        {
            // One drive serves as both source and target. 300000 bytes take five 64 KiB chunks, so
            // the first progress report, 21%, comes while the chosen action still has data left.
            var operation = OpenPage(NewDisc(300000)).DiscCopyOperation;
            operation.PropertyChanged += (sender, e) =>
            {
                // No action of type Eject ever runs, so for Eject this never cancels; the copy
                // reaches the wait, and the cancel below ends it there.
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

            // This disc starts the burn in the Burn case; after a cancel the copy has already
            // ended, so it is ignored.
            operation.TargetDevice.CurrentDiscInDrive = NewDisc(0);

            Assert.Equal(Strings.ResourceManager.GetString("IDS_DISCCOPYPLUGIN_" + message), operation.InfoMessage);
            // Once the copy has ended it is no longer active, which disables cancelling.
            Assert.False(operation.CancelCommand.CanExecute(null));
            Assert.False(File.Exists(operation.BurnContext.ImageFile));
        }

        [Fact]
        public void TheStartPageTaskOpensThePageThatSaysThereIsNoDrive()
        {
            // With no drives, the page reports NO_DRIVES and has no source, so copying is
            // disabled.
            BurnApi.Engine.Devices.Clear();
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            var operation = ((DiscCopyViewModel)host.Open(host.GetExport<StartPageTask>().Proxy)).DiscCopyOperation;

            Assert.Equal(Strings.IDS_DISCCOPYPLUGIN_NO_DRIVES, operation.InfoMessage);
            Assert.False(operation.CopyCommand.CanExecute(null));
        }

        [Fact]
        public void TheBurningApplicationIsReportedUnopened()
        {
            var page = OpenPage();
            var output = new StringWriter();
            // The stub SolutionExplorerHelper reports the application as neither installed nor
            // launched, and the stub message box writes to the console captured here.
            Console.SetOut(output);

            page.EditWithBurningRomCommand.Execute(null);

            Assert.False(page.EditWithBurningRomCommand.CanExecute(null));
            Assert.Contains(Sdk.Resources.Strings.IDS_BURNING_ROM_APP_NOT_OPENED, output.ToString());
        }

        // The copy runs in burnPhase, set by a handler that runs before the page's.
        [Theory]
        [InlineData(false, SubBurnPhase.Burning, false)]
        [InlineData(true, SubBurnPhase.Idle, false)]
        [InlineData(true, SubBurnPhase.Burning, true)]
        public void AdvertisesWhenLicensedAndBurning(bool licensed, SubBurnPhase burnPhase, bool advertised)
        {
            var page = OpenPage(NewDisc(200000), NewDisc(0));
            var operation = page.DiscCopyOperation;
            page.Deactivate();
            operation.PropertyChanged += (sender, e) =>
            {
                if (operation.BurnContext != null)
                {
                    operation.BurnContext.CurrentSubBurnPhase = burnPhase;
                }
            };
            page.Activate();
            // The licence feature set is static, so it is reset before the copy and again at the
            // end.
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
            // ToDebugInfo appends the label to the string passed by ref. An image recorder gives
            // its own label, a drive that is still updating gives "Analyzing...", and otherwise
            // the media type is followed by whether the disc has data.
            new OpticalDevice() { IsImageRecorder = isImageRecorder, DiscRecognitionStatus = status, CurrentDiscInDrive = NewDisc(length) }.ToDebugInfo(ref name);
            Assert.Equal("Drive: " + label, name);
        }

        // A disc of 1 MB capacity, whose file holds length bytes; null for a negative length.
        private static Disc NewDisc(long length, MediaType mediaType = MediaType.DVD)
        {
            if (length < 0)
            {
                return null;
            }

            // The file gets up to 16 bytes of a new Guid, and SetLength pads it with zeros to the
            // given length. Discs therefore differ in their first bytes, which makes the content
            // comparisons meaningful. A length of 0 leaves an empty file, which counts as a blank
            // disc.
            var path = Path.GetTempFileName();
            using (var file = File.OpenWrite(path))
            {
                var data = Guid.NewGuid().ToByteArray();
                file.Write(data, 0, (int)Math.Min(length, data.Length));
                file.SetLength(length);
            }

            return new Disc(mediaType, 1 << 20, path);
        }

        // Opens the page as the host does, with a drive for each disc; the last drive is the target.
        private static DiscCopyViewModel OpenPage(params Disc[] discs)
        {
            // The device list is static and shared, so it is cleared before the discs for this
            // test are registered.
            BurnApi.Engine.Devices.Clear();
            BurnApi.Engine.Devices.AddRange(discs.Select(disc => new OpticalDevice() { CurrentDiscInDrive = disc }));
            var host = new PluginHost(typeof(DiscCopyViewModel).Assembly);
            var page = (DiscCopyViewModel)host.Open(host.GetExport<SidebarCategory>().Proxy);
            // With one disc, source and target are the same drive; with none, the target is null.
            page.DiscCopyOperation.TargetDevice = BurnApi.Engine.Devices.LastOrDefault();
            return page;
        }
    }
}
