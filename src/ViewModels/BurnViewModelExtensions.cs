using Nero.Framework.Burn.ViewModel;
using Olymp.Sdk.Burning;

namespace Olymp.Plugins.DiscCopy.ViewModels
{
    /// <summary>
    /// Contains tooling methods for MP5 bare minimum
    /// </summary>
    public static class BurnViewModelExtensions
    {
        // We needed a way to more smartly eject media, that doesn't exist in our infrastructure properly (no IEject for media)
        public static void Eject(this OpticalDevice device)
        {
            // A null device throws before any burn context is created, so no eject is started.
            if (device == null)
            {
                throw new System.ArgumentNullException(nameof(device));
            }

            // The current infra doesn't support Disk/Media eject or load well
            // When you eject a device with the current infra, it won't dispose things cleanly and you can get exceptions in the engine

            // Use this as a temporal solution
            var context = new BurnContext(BurnApi.Model) { TargetDevice = device };

            // The eject runs through a fresh BurnContext whose only setting is the target device,
            // not through the device itself.
            context.Actions.Eject.Start();
        }

        /// <summary>
        /// Appends a state label to name. Image recorders and discs still being analyzed get fixed
        /// text and stop there. Only a Ready disc adds its media type and Empty or Non empty.
        /// </summary>
        public static void ToDebugInfo(this OpticalDevice device, ref string name)
        {
            if (device == null)
            {
                throw new System.ArgumentNullException(nameof(device));
            }

            if (device.IsImageRecorder)
            {
                name += "Image disc";
                return;
            }

            if (device.DiscRecognitionStatus == DiscRecognitionStatus.Updating)
            {
                name += "Analyzing...";
                return;
            }

            if (DiscRecognitionStatus.Ready == device.DiscRecognitionStatus)
            {
                var mediaInDevice = device.CurrentDiscInDrive;

                // With recognition Ready but no disc in the drive, nothing is appended.
                if (mediaInDevice != null)
                {
                    name += mediaInDevice.CurrentMediaType.ToString();
                    // A disc counts as empty only when it has neither sessions nor tracks.
                    name += mediaInDevice.Sessions.Count == 0 && mediaInDevice.Tracks.Count == 0 ? " Empty" : " Non empty";
                }
            }
        }
    }
}
