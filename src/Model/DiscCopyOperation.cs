/*
 * Reads the source disc into a temporary image file and burns that image onto blank target discs
 * until NumberOfCopies burns have succeeded. Copy runs the checks and starts reading, and the
 * Completed handlers drive every later step: DataIso_Completed leads to BurnNextCopy, which either
 * burns at once or ejects and waits for Device_CurrentDiscChanged, and Burn_Completed repeats that
 * or calls End. Cancel either ends a wait directly or aborts the running action, whose failed
 * completion then picks a user-abort message. Settings.Default.LastTempFiles persists the image
 * paths, so Copy and End can delete images that an earlier copy left behind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Nero.Framework.Burn.ViewModel;
using Nero.Library;
using Olymp.Plugins.DiscCopy.Properties;
using Olymp.Plugins.DiscCopy.Resources;
using Olymp.Plugins.DiscCopy.ViewModels;
using Olymp.Sdk.Burning;
using Olymp.Sdk.Dialogs;

namespace Olymp.Plugins.DiscCopy.Model
{
    /// <summary>
    /// Copies the source disc: reads it into a temporary image, then burns that once a copy.
    /// </summary>
    public class DiscCopyOperation : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// A CancelCommand parameter equal to this string cancels without asking first; any other
        /// parameter, null included, shows the confirmation question.
        /// </summary>
        private const string SkipWarningOnCancel = "SkipWarningOnCancel";

        /// <summary>
        /// The page whose CanFadeInfoMessage is switched off while a copy runs and switched back on
        /// in End.
        /// </summary>
        private readonly DiscCopyViewModel owner;

        private OpticalDevice sourceDevice;
        private OpticalDevice targetDevice;
        /// <summary>
        /// Burn_Completed tests the count only after a burn, so a value of 0 or less still gives
        /// one burn: copiesMade becomes 1, and 1 &lt; 0 is false, so End follows.
        /// </summary>
        private int numberOfCopies = 1;
        private string infoMessage;
        private int currentProgress;
        private bool isActive;

        // What the running copy checks target discs against, and how far it got.
        private Disc sourceDisc;
        /// <summary>
        /// Counts the successful burns of the running copy; Copy resets it to 0.
        /// </summary>
        private int copiesMade;
        /// <summary>
        /// True from ejecting the target until an acceptable disc is inserted. No action runs
        /// during that time, so Cancel ends the copy itself and Device_CurrentDiscChanged acts only
        /// while this is set.
        /// </summary>
        private bool isWaitingForTargetDisc;
        /// <summary>
        /// Set by Cancel and cleared in End. It makes the completion handlers report a user abort
        /// instead of an error, and it disables CancelCommand while the abort completes.
        /// </summary>
        private bool isCancelling;

        public DiscCopyOperation(DiscCopyViewModel owner)
        {
            this.owner = owner;

            // The same drive may be both source and target; only a missing drive or a running copy
            // disables copying.
            CopyCommand = new GenericCommand()
            {
                CanExecuteCallback = (e) => SourceDevice != null && TargetDevice != null && !IsActive,
                ExecuteCallback = (e) => Copy()
            };

            // The command parameter goes to Cancel as the skip-warning flag, by comparison with
            // SkipWarningOnCancel.
            CancelCommand = new GenericCommand()
            {
                CanExecuteCallback = (e) => IsActive && !isCancelling,
                ExecuteCallback = (e) => Cancel(SkipWarningOnCancel.Equals(e))
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<OpticalDevice> SourceDevicesView { get; } = new ObservableCollection<OpticalDevice>();

        public ObservableCollection<OpticalDevice> TargetDevicesView { get; } = new ObservableCollection<OpticalDevice>();

        public ICommand CopyCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Replaced by every Copy and kept after End, so ImageFile still names the last copy's
        /// image after it has been deleted.
        /// </summary>
        public BurnContext BurnContext { get; private set; }

        public OpticalDevice SourceDevice
        {
            get
            {
                return sourceDevice;
            }
            set
            {
                sourceDevice = value;
                ReportPropertyChanged(nameof(SourceDevice));
            }
        }

        public OpticalDevice TargetDevice
        {
            get
            {
                return targetDevice;
            }
            set
            {
                targetDevice = value;
                ReportPropertyChanged(nameof(TargetDevice));
            }
        }

        public int NumberOfCopies
        {
            get
            {
                return numberOfCopies;
            }
            set
            {
                numberOfCopies = value;
                ReportPropertyChanged(nameof(NumberOfCopies));
            }
        }

        public string InfoMessage
        {
            get
            {
                return infoMessage;
            }
            private set
            {
                infoMessage = value;
                ReportPropertyChanged(nameof(InfoMessage));
            }
        }

        /// <summary>
        /// Notifies only on a real change, so resetting a value that is already 0 raises no event.
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            private set
            {
                if (currentProgress != value)
                {
                    currentProgress = value;
                    ReportPropertyChanged(nameof(CurrentProgress));
                }
            }
        }

        /// <summary>
        /// True from the start of reading to the end of the copy.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            private set
            {
                isActive = value;
                ReportPropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// Every device goes into both lists and gets the disc-change handler. The first device
        /// becomes both source and target, so a single drive copies within itself. With no devices,
        /// both stay null, CopyCommand stays disabled and NO_DRIVES is shown.
        /// </summary>
        public void AddDevices(IEnumerable<OpticalDevice> devices)
        {
            foreach (var device in devices)
            {
                SourceDevicesView.Add(device);
                TargetDevicesView.Add(device);
                device.CurrentDiscChanged += Device_CurrentDiscChanged;
            }

            SourceDevice = SourceDevicesView.FirstOrDefault();
            TargetDevice = TargetDevicesView.FirstOrDefault();

            if (SourceDevice == null)
            {
                InfoMessage = Strings.IDS_DISCCOPYPLUGIN_NO_DRIVES;
            }
        }

        public void OnActivated()
        {
            // The last copy's outcome is not shown again; with no drive, NO_DRIVES stays.
            if (!IsActive && SourceDevicesView.Count > 0)
            {
                InfoMessage = null;
                CurrentProgress = 0;
            }
        }

        /// <summary>
        /// SourceDevicesView holds the same devices as TargetDevicesView, so unsubscribing here
        /// covers every device that AddDevices subscribed.
        /// </summary>
        public void Dispose()
        {
            foreach (var device in SourceDevicesView)
            {
                device.CurrentDiscChanged -= Device_CurrentDiscChanged;
            }
        }

        private void Copy()
        {
            // The messages of this copy must not fade before it ends.
            owner.CanFadeInfoMessage = false;

            // The setting starts out null. DeleteTempFiles and the Add below both need a list.
            if (Settings.Default.LastTempFiles == null)
            {
                Settings.Default.LastTempFiles = new StringCollection();
            }

            // Images that are still listed belong to a copy that never ended.
            DeleteTempFiles();

            // Target discs are checked against this snapshot and not against whatever is later in
            // the source drive.
            sourceDisc = SourceDevice.CurrentDiscInDrive;
            var refusal = CheckBeforeReading();
            // A refused copy never becomes active; the reason only goes into InfoMessage.
            if (refusal != null)
            {
                InfoMessage = refusal;
                return;
            }

            // Listed before reading, so that a copy that never ends leaves no image behind.
            var imageFile = Path.GetTempFileName();
            Settings.Default.LastTempFiles.Add(imageFile);
            // Saved at once, so a later run finds the path even if this process never reaches End.
            Settings.Default.Save();

            copiesMade = 0;
            InfoMessage = null;
            // Set before anything starts, which disables CopyCommand and enables CancelCommand for
            // the whole copy.
            IsActive = true;

            // Each copy gets a new context, so handlers attached for an earlier copy stay on the
            // old actions and never fire twice.
            BurnContext = new BurnContext(BurnApi.Model) { SourceDevice = SourceDevice, ImageFile = imageFile };
            // Reading and burning report into the same CurrentProgress; StartAction resets it to 0
            // before each phase.
            BurnContext.Actions.DataIso.ProgressChanged += (percent) => CurrentProgress = percent;
            BurnContext.Actions.Burn.ProgressChanged += (percent) => CurrentProgress = percent;
            BurnContext.Actions.DataIso.Completed += DataIso_Completed;
            BurnContext.Actions.Burn.Completed += Burn_Completed;

            // The rest of the copy continues from the Completed handlers attached above.
            StartAction(BurnContext.Actions.DataIso);
        }

        /// <summary>
        /// Returns the first reason that prevents reading, or null. Checks run in order: a ready
        /// source disc, a non-empty source, enough temp space, then the target drive's disc when it
        /// is not the source drive.
        /// </summary>
        private string CheckBeforeReading()
        {
            // A drive that is still recognising its disc counts as having none.
            if (sourceDisc == null || SourceDevice.DiscRecognitionStatus != DiscRecognitionStatus.Ready)
            {
                return Strings.IDS_DISCCOPYPLUGIN_INSERT_SOURCE_DISC;
            }

            if (sourceDisc.Sessions.Count == 0 && sourceDisc.Tracks.Count == 0)
            {
                return Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_EMPTY_SOURCE;
            }

            // Free space on the temp path's drive is compared with the bytes of data on the
            // source, not with its capacity.
            if (new DriveInfo(Path.GetTempPath()).AvailableFreeSpace < sourceDisc.Size)
            {
                return Strings.IDS_DISCCOPYPLUGIN_ERROR_NOT_ENOUGH_SPACE_FOR_TEMP_IMAGE;
            }

            // The source drive gets its target disc only after reading.
            if (TargetDevice == SourceDevice)
            {
                return null;
            }

            var targetDisc = TargetDevice.CurrentDiscInDrive;
            return targetDisc == null ? Strings.IDS_DISCCOPYPLUGIN_INSERT_TARGET_DISC : CheckTargetDisc(targetDisc);
        }

        /// <summary>
        /// Used before reading for a separate target drive and for each disc inserted while
        /// waiting. The disc must be blank, of the source's media type, and able to hold the
        /// source's data; for example, a 2 MiB source on a 1 MiB disc gives LOWER_CAPACITY, and
        /// equal sizes pass.
        /// </summary>
        private string CheckTargetDisc(Disc disc)
        {
            if (disc.Sessions.Count != 0 || disc.Tracks.Count != 0)
            {
                return Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_WRITABLE;
            }

            if (disc.CurrentMediaType != sourceDisc.CurrentMediaType)
            {
                return Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE;
            }

            return disc.Capacity < sourceDisc.Size ? Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_LOWER_CAPACITY : null;
        }

        private void StartAction(BurnAction action)
        {
            CurrentProgress = 0;
            action.Start();
        }

        /// <summary>
        /// A failed read never leads to a burn. The message depends only on whether Cancel asked
        /// for the failure.
        /// </summary>
        private void DataIso_Completed(bool success)
        {
            if (!success)
            {
                End(isCancelling ? Strings.IDS_DISCCOPYPLUGIN_COPY_USER_ABORT : Strings.IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_READABLE_OR_COPY_PROTECTED);
                return;
            }

            BurnNextCopy();
        }

        private void Burn_Completed(bool success)
        {
            if (!success)
            {
                End(isCancelling ? Strings.IDS_DISCCOPYPLUGIN_BURN_USER_ABORT : Strings.IDS_DISCCOPYPLUGIN_COPY_NOT_SUCCESSFUL);
                return;
            }

            // With NumberOfCopies 2, the first success gives 1 < 2 and the next burn follows; the
            // second gives 2, and End reports success.
            copiesMade++;
            if (copiesMade < NumberOfCopies)
            {
                BurnNextCopy();
            }
            else
            {
                End(Strings.IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL);
            }
        }

        private void BurnNextCopy()
        {
            // Only the first copy to another drive has its disc, checked before reading, ready.
            if (copiesMade == 0 && TargetDevice != SourceDevice)
            {
                Burn();
            }
            else
            {
                // Ejecting makes room for a new blank disc; for a single drive this ejects the
                // source disc once reading has finished.
                TargetDevice.Eject();
                isWaitingForTargetDisc = true;
                InfoMessage = Strings.IDS_DISCCOPYPLUGIN_WAITING_FOR_TARGET_DISC;
            }
        }

        /// <summary>
        /// Every device is subscribed, so events from other drives, and events while not waiting,
        /// are ignored. The null check skips the notification that the eject itself causes.
        /// </summary>
        private void Device_CurrentDiscChanged(object sender, EventArgs e)
        {
            var disc = TargetDevice.CurrentDiscInDrive;
            if (!isWaitingForTargetDisc || sender != TargetDevice || disc == null)
            {
                return;
            }

            var refusal = CheckTargetDisc(disc);
            if (refusal != null)
            {
                // A refused disc leaves the copy waiting, so the next insertion is checked again.
                InfoMessage = refusal;
                return;
            }

            // Cleared before burning, so a disc change during the burn is not taken as a new
            // target.
            isWaitingForTargetDisc = false;
            Burn();
        }

        private void Burn()
        {
            InfoMessage = null;
            // The burn writes to whichever drive is selected as target at this moment.
            BurnContext.TargetDevice = TargetDevice;
            StartAction(BurnContext.Actions.Burn);
        }

        /// <summary>
        /// While waiting, no action runs that could be aborted, so End is called here. Otherwise
        /// the abort makes the running action complete with false, and its handler ends the copy
        /// with isCancelling still set.
        /// </summary>
        private void Cancel(bool skipWarning)
        {
            if (!skipWarning && !ConfirmCancel())
            {
                return;
            }

            isCancelling = true;
            if (isWaitingForTargetDisc)
            {
                End(Strings.IDS_DISCCOPYPLUGIN_BURN_USER_ABORT);
            }
            else
            {
                BurnContext.CurrentAction.Abort();
            }
        }

        // Kept apart because it uses WPF types, which only the question needs.
        private bool ConfirmCancel()
        {
            // Reading is only true while the image is being read and not during a wait, which
            // selects the read-specific warning and caption.
            var reading = !isWaitingForTargetDisc && BurnContext.CurrentAction == BurnContext.Actions.DataIso;
            // No is passed as the default answer.
            var result = UXMessageBox.Show(
                reading ? Strings.IDS_DISCCOPYPLUGIN_ABORT_READ_WARNING : Strings.IDS_DISCCOPYPLUGIN_ABORT_WARNING,
                reading ? Strings.IDS_DISCCOPYPLUGIN_CANCEL_READ_CAPTION : Strings.IDS_DISCCOPYPLUGIN_CANCEL_BURN_CAPTION,
                MessageBoxButton.YesNo,
                null,
                MessageBoxResult.No);
            return result == MessageBoxResult.Yes;
        }

        private void End(string message)
        {
            isWaitingForTargetDisc = false;
            isCancelling = false;

            // Only this copy's image is listed by now.
            DeleteTempFiles();

            IsActive = false;
            InfoMessage = message;
            owner.CanFadeInfoMessage = true;
        }

        /// <summary>
        /// File.Delete does nothing for a path that no longer exists, so images already gone don't
        /// stop the rest. It needs a non-null list, which Copy creates before any call.
        /// </summary>
        private static void DeleteTempFiles()
        {
            foreach (var file in Settings.Default.LastTempFiles)
            {
                File.Delete(file);
            }

            Settings.Default.LastTempFiles.Clear();
            Settings.Default.Save();
        }

        private void ReportPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
