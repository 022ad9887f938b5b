/*
 * Drives the disc-copy main view. It owns a DiscCopyOperation: one is created on construction and
 * again on activation if disposal had cleared it. On first activation with empty device views it
 * is filled with all optical devices, and its progress is watched to switch on an upgrade
 * advertisement during burning or image-writing sub-phases. While a copy is active it blocks
 * closing of the main window and offers to cancel where the operation allows it. Activation
 * subscribes to the operation's PropertyChanged and deactivation unsubscribes, so the two must
 * stay paired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Nero.Framework.Burn.ViewModel;
using Nero.Library;
using Nero.Library.Extensions;
using Olymp.Plugins.DiscCopy.Model;
using Olymp.Plugins.DiscCopy.Plugin;

using Olymp.Sdk.ViewModels;
using Olymp.Sdk.Attributes;
using Olymp.Sdk.Helper;
using Olymp.Sdk.Dialogs;
using Nero.License;
using System.Diagnostics.CodeAnalysis;
using Olymp.Sdk.Burning;
using Nero.Framework.MediaLibrary;
using Olymp.Plugins.DiscCopy.Resources;

namespace Olymp.Plugins.DiscCopy.ViewModels
{
    /// <summary>
    /// Exported both under the default view mode and under ContractName, so MEF can resolve it by
    /// either key.
    /// </summary>
    [Export]
    [ExportViewModel(ViewModes.Default)]
    [ExportViewModel(ContractName)]
    public class DiscCopyViewModel : MainViewModelBase
    {
        public const string ContractName = "DiscCopy.DiscCopyViewModel";

        /// <summary>
        /// Two separate link ids let the upgrade button and the advertising graphic open different
        /// targets.
        /// </summary>
        private const WebLinkId DiscCopyUpgradeButtonLinkID = WebLinkId.DiscCopyAdvertiseUpgradeButtonGeneric;
        private const WebLinkId DiscCopyAdvGraphicLinkID = WebLinkId.DiscCopyAdvertiseGraphicGeneric;

        /// <summary>
        /// This HashSet defines in which BurnPhases advertising 
        /// for adv. functionality in Disc Copy should be displayed
        /// </summary>
        private static readonly HashSet<SubBurnPhase> subBurnPhaseShowAdvertisement = new HashSet<SubBurnPhase> { SubBurnPhase.Burning, SubBurnPhase.ReadDataIsoFile, SubBurnPhase.DvdIsoWrite };

        /// <summary>
        /// Set to null by Dispose; OnActivated builds a new one in that case, so code outside those
        /// paths should not assume it is non-null.
        /// </summary>
        public DiscCopyOperation DiscCopyOperation { get; set; }

        public override string Title { get { return Strings.IDS_DISCCOPYPLUGIN_TITLE; } }

        public override bool HasTaskbarCenterButtonCutout
        {
            get
            {
                return false;
            }
        }

        public override bool HasTaskbarMenuButtonCutout
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Null because this view is not backed by a media library.
        /// </summary>
        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return null;
            }
        }

        public override bool IsBackNavigationSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsBrowsingView { get { return false; } }

        /// <summary>
        /// The closing handler is removed again in Dispose.
        /// </summary>
        public DiscCopyViewModel() : base()
        {
            EntryPoint.MainWindowClosing += EntryPoint_MainWindowClosing;

            DiscCopyOperation = new DiscCopyOperation(this);
        }

        /// <summary>
        /// Reset to false on every activation; the setter raises a change only when the value
        /// actually differs.
        /// </summary>
        private bool canFadeInfoMessage;

        public bool CanFadeInfoMessage
        {
            get
            {
                return canFadeInfoMessage;
            }
            set
            {
                if (canFadeInfoMessage != value)
                {
                    canFadeInfoMessage = value;
                    ReportPropertyChanged(nameof(CanFadeInfoMessage));
                }
            }
        }

        /// <summary>
        /// A newly activated serial number can change the license result that
        /// IsAdvertiseAdvancedCopyFeaturesActive reads on each get, so bindings are told to read it
        /// again.
        /// </summary>
        protected override void OnAppStoreSerialNumberActivated(ActivationEventArgs e)
        {
            base.OnAppStoreSerialNumberActivated(e);

            ReportPropertyChanged(nameof(IsAdvertiseAdvancedCopyFeaturesActive));
        }

        /// <summary>
        /// Acts only when no other handler has already cancelled and a copy is running. In both
        /// branches the close is cancelled, so even after the user agrees to abort, the window
        /// stays open while the cancel proceeds.
        /// </summary>
        private void EntryPoint_MainWindowClosing(object sender, CancelEventArgs e)
        {
			//3351318    Copy Disc: Disabled closing of dialog must be reason-aware

            if (!e.Cancel && DiscCopyOperation.IsActive)
            {
                var icon = BitmapFrame.Create(new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_warning_24.png"), BitmapCreateOptions.None, BitmapCacheOption.Default);

                // When cancelling is not possible the user only gets an OK notice and nothing is
                // executed.
                if (!DiscCopyOperation.CancelCommand.CanExecute(null))
                {
                    UXMessageBox.Show(Sdk.Resources.Strings.IDS_CANNOT_CLOSE_CANNOT_ABORT, System.Windows.Application.Current.MainWindow.Title, MessageBoxButton.OK, icon, MessageBoxResult.OK);
                }
                else
                {
                    // The task is cancelable
                    MessageBoxResult boxResult = UXMessageBox.Show(Sdk.Resources.Strings.IDS_CANNOT_CLOSE_BUT_CAN_ABORT, System.Windows.Application.Current.MainWindow.Title, MessageBoxButton.YesNo, icon, MessageBoxResult.No);

                    // CanExecute is checked again because the operation may have changed state
                    // while the modal box was open.
                    if (boxResult == MessageBoxResult.Yes && DiscCopyOperation.CancelCommand.CanExecute(null))
                    {
                        // For MP Elementary, abort does not raise a warning message box, but for the platform the command will notify us that the skip is taking place with the parameter of "SkipWarningOnCancel"
                        DiscCopyOperation.CancelCommand.Execute("SkipWarningOnCancel");
                    }
                }

                // Always cancel the closing of the window
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The order matters: the operation must exist before devices are added and before its own
        /// OnActivated runs. The PropertyChanged subscription comes last, after the advertisement
        /// flag is reset. Setting that flag to false always stores false, whether or not a copy is
        /// active.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            if (DiscCopyOperation == null)
            {
                DiscCopyOperation = new DiscCopyOperation(this);
            }

            // Devices are added only when both views are empty, so activating the view again does
            // not add the same drives twice.
            if (DiscCopyOperation != null && DiscCopyOperation.SourceDevicesView.IsNullOrEmpty() && DiscCopyOperation.TargetDevicesView.IsNullOrEmpty())
            {
                // OfType keeps only the OpticalDevice entries from the factory's result.
                DiscCopyOperation.AddDevices(BurnApi.Engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.All, false).OfType<OpticalDevice>());
            }

            DiscCopyOperation.OnActivated();

            CanFadeInfoMessage = false;

            IsAdvertiseAdvancedCopyFeaturesActive = false;

            DiscCopyOperation.PropertyChanged += DiscCopyOperation_PropertyChanged;
        }
		
        /// <summary>
        /// Unsubscribing here matters because OnActivated subscribes again each time; without it
        /// the handler would be attached once per activation and keep reacting while the view is
        /// hidden.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            if (DiscCopyOperation != null)
            {
                DiscCopyOperation.PropertyChanged -= DiscCopyOperation_PropertyChanged;
            }
        }

        /// <summary>
        /// Only switches the advertisement on, never off; it is cleared again by OnActivated. All
        /// conditions must hold: a copy is active, there is a current action of type Burn or
        /// DataIso, the current sub-phase is in subBurnPhaseShowAdvertisement, and CurrentProgress
        /// exceeds 1. For example, a progress of 1 in the Burning sub-phase leaves it off, while 2
        /// turns it on.
        /// </summary>
        private void DiscCopyOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (nameof(DiscCopyOperation.CurrentProgress) == e.PropertyName)
            {
                if (DiscCopyOperation.IsActive && DiscCopyOperation.BurnContext.CurrentAction != null)
                {
                    // Burn and DataIso actions alike qualify only in the sub-phases of the set.
                    if ((ActionType.Burn == DiscCopyOperation.BurnContext.CurrentAction.ActionType || DiscCopyOperation.BurnContext.CurrentAction.ActionType == ActionType.DataIso)
                        && subBurnPhaseShowAdvertisement.Contains(DiscCopyOperation.BurnContext.CurrentSubBurnPhase))
                    {
                        if (DiscCopyOperation.CurrentProgress > 1)
                        {
                            // We want to start showing the advertising when the burn/copy process has started
                            // For instance during transcoding nothing is show
                            IsAdvertiseAdvancedCopyFeaturesActive = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backing value only; the public getter also requires the license check to pass.
        /// </summary>
        private bool isAdvertiseAdvancedCopyFeaturesActive;

        /// <summary>
        /// Queried on every call rather than cached, so a license change takes effect at the next
        /// read.
        /// </summary>
        private static bool CanAdvertiseAdvancedFeatures
        {
            get
            {
                // In all modes except "Elementary" feature will always be available
                // But the Licensing platform returns that adv. def. feature is hidden when we are in FreeMode
                // Therefore we should show the adv. def. always.
                return LicenseHelper.IsFeatureAvailable(LicenseLimitationId.ModeElementaryBurnAdvancedDef);
            }
        }

        /// <summary>
        /// Each get returns a new command instance; it can only run when the license check in
        /// CanAdvertiseAdvancedFeatures passes.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ICommand LookingForAdvancedCopyFeaturesCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => CanAdvertiseAdvancedFeatures,
                    ExecuteCallback = (e) => WebLinkHelper.AdvertiseAdvancedBurnFeatures(DiscCopyUpgradeButtonLinkID)
                };
            }
        }

        /// <summary>
        /// Always executable, unlike the upgrade button command, and opens the graphic's own link
        /// id.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ICommand BurnAdvertisingGraphicCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => true,
                    ExecuteCallback = (e) => WebLinkHelper.AdvertiseAdvancedBurnFeatures(DiscCopyAdvGraphicLinkID)
                };
            }
        }

        /// <summary>
        /// Reads false whenever the license check fails, whatever the stored field holds. The
        /// setter raises a change on every assignment, even an unchanged one.
        /// </summary>
        public bool IsAdvertiseAdvancedCopyFeaturesActive
        {
            get { return isAdvertiseAdvancedCopyFeaturesActive && CanAdvertiseAdvancedFeatures; }
            set
            {
                if (value && DiscCopyOperation.IsActive || !DiscCopyOperation.IsActive)
                {
                    isAdvertiseAdvancedCopyFeaturesActive = value;
                }
                else
                {
                    isAdvertiseAdvancedCopyFeaturesActive = false;
                }

                ReportPropertyChanged(nameof(IsAdvertiseAdvancedCopyFeaturesActive));
            }
        }

        /// <summary>
        /// The operation is nulled after disposal so a later OnActivated creates a fresh one
        /// instead of using a disposed instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EntryPoint.MainWindowClosing -= EntryPoint_MainWindowClosing;

                if (DiscCopyOperation != null)
                {
                    DiscCopyOperation.Dispose();
                    DiscCopyOperation = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Executable only when the license limitation is visible and the external burning
        /// application is installed; this uses IsLimitationVisible, not the IsFeatureAvailable
        /// check used by the advertisement.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public ICommand EditWithBurningRomCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => LicenseHelper.IsLimitationVisible(LicenseLimitationId.ModeElementaryBurnAdvancedDef) && SolutionExplorerHelper.IsNeroBurningROMInstalled(),
                    ExecuteCallback = (e) =>
                    {
                        // Launched with a single empty-string argument; a false result is reported
                        // to the user rather than thrown.
                        bool success = SolutionExplorerHelper.LaunchNeroBurningROM(new string[] { string.Empty });
                        if (!success)
                        {
                            UXMessageBox.Show(Sdk.Resources.Strings.IDS_BURNING_ROM_APP_NOT_OPENED);
                        }
                    }
                };
            }
        }
    }
}
