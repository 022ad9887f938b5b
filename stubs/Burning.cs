// A plain stand-in for the host's burn engine: each disc keeps its data in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Olymp.Sdk.Burning
{
    public static class BurnApi
    {
        public static readonly BurnEngine Engine = new BurnEngine();

        public static BurnEngine Model { get { return Engine; } }
    }

    public class BurnEngine
    {
        public enum DevicesFilterMode
        {
            All
        }

        // The drives that the host registers.
        public List<OpticalDevice> Devices { get; } = new List<OpticalDevice>();

        public IEnumerable OpticalDevicesViewFactory(DevicesFilterMode mode, bool includeImageRecorders)
        {
            return Devices.Where(d => includeImageRecorders || !d.IsImageRecorder).ToList();
        }
    }

    public enum DiscRecognitionStatus
    {
        Ready,
        Updating
    }

    public enum MediaType
    {
        CD,
        DVD
    }

    public class OpticalDevice
    {
        private Disc currentDiscInDrive;

        public event EventHandler CurrentDiscChanged;

        public bool IsImageRecorder { get; set; }

        public DiscRecognitionStatus DiscRecognitionStatus { get; set; }

        public Disc CurrentDiscInDrive
        {
            get
            {
                return currentDiscInDrive;
            }
            set
            {
                currentDiscInDrive = value;
                CurrentDiscChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    // A disc whose data is the file at FilePath: one session and one track unless it is blank.
    public class Disc
    {
        public Disc(MediaType mediaType, long capacity, string filePath)
        {
            CurrentMediaType = mediaType;
            Capacity = capacity;
            FilePath = filePath;
        }

        public MediaType CurrentMediaType { get; }

        public long Capacity { get; }

        public string FilePath { get; }

        public long Size
        {
            get
            {
                return File.Exists(FilePath) ? new FileInfo(FilePath).Length : 0;
            }
        }

        public IList<string> Sessions
        {
            get
            {
                return Size > 0 ? new[] { FilePath } : new string[0];
            }
        }

        public IList<string> Tracks
        {
            get
            {
                return Sessions;
            }
        }
    }
}

namespace Nero.Framework.Burn.ViewModel
{
    using Olymp.Sdk.Burning;

    public enum ActionType
    {
        Eject,
        DataIso,
        Burn
    }

    public enum SubBurnPhase
    {
        Idle,
        Burning,
        ReadDataIsoFile,
        DvdIsoWrite
    }

    public class BurnContext
    {
        public BurnContext(BurnEngine model)
        {
            Actions = new BurnActions(this);
        }

        public OpticalDevice SourceDevice { get; set; }

        public OpticalDevice TargetDevice { get; set; }

        public string ImageFile { get; set; }

        public BurnAction CurrentAction { get; set; }

        public SubBurnPhase CurrentSubBurnPhase { get; set; }

        public BurnActions Actions { get; }
    }

    public class BurnActions
    {
        public readonly BurnAction Eject;
        public readonly BurnAction DataIso;
        public readonly BurnAction Burn;

        public BurnActions(BurnContext context)
        {
            Eject = new BurnAction(context, ActionType.Eject, SubBurnPhase.Idle, null, null);
            DataIso = new BurnAction(context, ActionType.DataIso, SubBurnPhase.ReadDataIsoFile, () => context.SourceDevice.CurrentDiscInDrive.FilePath, () => context.ImageFile);
            Burn = new BurnAction(context, ActionType.Burn, SubBurnPhase.Burning, () => context.ImageFile, () => context.TargetDevice.CurrentDiscInDrive.FilePath);
        }
    }

    // Copies the file that source names to the one that target names, or with no source, ejects.
    public class BurnAction
    {
        private const int ChunkSize = 64 * 1024;

        private readonly BurnContext context;
        private readonly SubBurnPhase phase;
        private readonly Func<string> source;
        private readonly Func<string> target;
        private bool aborted;

        public BurnAction(BurnContext context, ActionType actionType, SubBurnPhase phase, Func<string> source, Func<string> target)
        {
            this.context = context;
            ActionType = actionType;
            this.phase = phase;
            this.source = source;
            this.target = target;
        }

        public event Action<int> ProgressChanged;

        // False when the action failed or was aborted.
        public event Action<bool> Completed;

        public ActionType ActionType { get; }

        public void Start()
        {
            aborted = false;
            context.CurrentAction = this;
            context.CurrentSubBurnPhase = phase;

            bool success = true;
            if (source == null)
            {
                context.TargetDevice.CurrentDiscInDrive = null;
            }
            else
            {
                success = Copy(source(), target());
            }

            Completed?.Invoke(success);
        }

        public void Abort()
        {
            aborted = true;
        }

        private bool Copy(string from, string to)
        {
            try
            {
                using (var input = File.OpenRead(from))
                using (var output = File.Create(to))
                {
                    var buffer = new byte[ChunkSize];
                    int read;
                    while (!aborted && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        ProgressChanged?.Invoke((int)(100 * input.Position / input.Length));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }

            return !aborted;
        }
    }
}
