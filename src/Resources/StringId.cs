/*
 * Constant keys for the plugin's localized texts, grouped as dialog labels and prompts, cancel
 * captions and warnings, error messages and nine numbered advertising texts. Each value is the
 * exact same text as its constant's name. A key can therefore be searched for by either, and a
 * resource entry must use that exact text. Adding a text means adding both a constant here and a
 * matching resource entry.
 */
namespace Olymp.Plugins.DiscCopy.Resources
{
    /// <summary>
    /// Defines string ids that are used in this plugin.
    /// Note that all these string ids need to be defined within the resource file.
    /// </summary>
    internal static class StringId
    {
        /// <summary>
        /// Title, drive and disc labels, insert-disc prompts, result and abort messages and
        /// start-page task texts used by the copy dialog and its entry points.
        /// </summary>
        public const string IDS_DISCCOPYPLUGIN_TITLE = "IDS_DISCCOPYPLUGIN_TITLE";
        public const string IDS_DISCCOPYPLUGIN_COPY_DISC = "IDS_DISCCOPYPLUGIN_COPY_DISC";
        public const string IDS_DISCCOPYPLUGIN_SOURCE_DRIVE = "IDS_DISCCOPYPLUGIN_SOURCE_DRIVE";
        public const string IDS_DISCCOPYPLUGIN_TARGET_DRIVE = "IDS_DISCCOPYPLUGIN_TARGET_DRIVE";
        public const string IDS_DISCCOPYPLUGIN_DISC_NAME = "IDS_DISCCOPYPLUGIN_DISC_NAME";
        public const string IDS_DISCCOPYPLUGIN_INSERT_DISC = "IDS_DISCCOPYPLUGIN_INSERT_DISC";
        public const string IDS_DISCCOPYPLUGIN_INSERT_SOURCE_DISC = "IDS_DISCCOPYPLUGIN_INSERT_SOURCE_DISC";
        public const string IDS_DISCCOPYPLUGIN_INSERT_TARGET_DISC = "IDS_DISCCOPYPLUGIN_INSERT_TARGET_DISC";
        public const string IDS_DISCCOPYPLUGIN_START_DISC = "IDS_DISCCOPYPLUGIN_START_DISC";
        public const string IDS_DISCCOPYPLUGIN_NO_DRIVES = "IDS_DISCCOPYPLUGIN_NO_DRIVES";
        public const string IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL = "IDS_DISCCOPYPLUGIN_COPY_SUCCESSFUL";
        public const string IDS_DISCCOPYPLUGIN_COPY_NOT_SUCCESSFUL = "IDS_DISCCOPYPLUGIN_COPY_NOT_SUCCESSFUL";
        public const string IDS_DISCCOPYPLUGIN_BURN_USER_ABORT = "IDS_DISCCOPYPLUGIN_BURN_USER_ABORT";
        public const string IDS_DISCCOPYPLUGIN_COPY_USER_ABORT = "IDS_DISCCOPYPLUGIN_COPY_USER_ABORT";
        public const string IDS_DISCCOPYPLUGIN_LOOKING_FOR_ADVANCED_COPY_FEATURES = "IDS_DISCCOPYPLUGIN_LOOKING_FOR_ADVANCED_COPY_FEATURES";
        public const string IDS_DISCCOPYPLUGIN_WAITING_FOR_TARGET_DISC = "IDS_DISCCOPYPLUGIN_WAITING_FOR_TARGET_DISC";
        public const string IDS_DISCCOPYPLUGIN_NUMBER_OF_COPIES = "IDS_DISCCOPYPLUGIN_NUMBER_OF_COPIES";
        public const string IDS_DISCCOPYPLUGIN_STARTPAGE_TASK = "IDS_DISCCOPYPLUGIN_STARTPAGE_TASK";
        public const string IDS_DISCCOPYPLUGIN_STARTPAGE_TASK_TOOLTIP = "IDS_DISCCOPYPLUGIN_STARTPAGE_TASK_TOOLTIP";

        /// <summary>
        /// Captions and warning texts shown when the user cancels, kept separate for the burn step
        /// and the read step.
        /// </summary>
        public const string IDS_DISCCOPYPLUGIN_CANCEL_BURN_CAPTION = "IDS_DISCCOPYPLUGIN_CANCEL_BURN_CAPTION";
        public const string IDS_DISCCOPYPLUGIN_CANCEL_READ_CAPTION = "IDS_DISCCOPYPLUGIN_CANCEL_READ_CAPTION";
        public const string IDS_DISCCOPYPLUGIN_ABORT_WARNING = "IDS_DISCCOPYPLUGIN_ABORT_WARNING";
        public const string IDS_DISCCOPYPLUGIN_ABORT_READ_WARNING = "IDS_DISCCOPYPLUGIN_ABORT_READ_WARNING";

        /// <summary>
        /// Error texts for the reasons a copy can fail: an unreadable or protected source, an empty
        /// source, an incompatible format, too little space for the temporary image, a target that
        /// cannot be written or has lower capacity.
        /// </summary>
        public const string IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_READABLE_OR_COPY_PROTECTED = "IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_READABLE_OR_COPY_PROTECTED";
        public const string IDS_DISCCOPYPLUGIN_ERROR_DISC_EMPTY_SOURCE = "IDS_DISCCOPYPLUGIN_ERROR_DISC_EMPTY_SOURCE";
        public const string IDS_DISCCOPYPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE = "IDS_DISCCOPYPLUGIN_ERROR_DISC_FORMAT_IS_INCOMPATIBLE";
        public const string IDS_DISCCOPYPLUGIN_ERROR_NOT_ENOUGH_SPACE_FOR_TEMP_IMAGE = "IDS_DISCCOPYPLUGIN_ERROR_NOT_ENOUGH_SPACE_FOR_TEMP_IMAGE";
        public const string IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_WRITABLE = "IDS_DISCCOPYPLUGIN_ERROR_DISC_NOT_WRITABLE";
        public const string IDS_DISCCOPYPLUGIN_ERROR_DISC_LOWER_CAPACITY = "IDS_DISCCOPYPLUGIN_ERROR_DISC_LOWER_CAPACITY";

        /// <summary>
        /// Nine advertising texts numbered 1 to 9; adding a tenth needs a new constant here and a
        /// matching resource entry.
        /// </summary>
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_1 = "IDS_DISCCOPYPLUGIN_ADVERTISING_1";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_2 = "IDS_DISCCOPYPLUGIN_ADVERTISING_2";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_3 = "IDS_DISCCOPYPLUGIN_ADVERTISING_3";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_4 = "IDS_DISCCOPYPLUGIN_ADVERTISING_4";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_5 = "IDS_DISCCOPYPLUGIN_ADVERTISING_5";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_6 = "IDS_DISCCOPYPLUGIN_ADVERTISING_6";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_7 = "IDS_DISCCOPYPLUGIN_ADVERTISING_7";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_8 = "IDS_DISCCOPYPLUGIN_ADVERTISING_8";
        public const string IDS_DISCCOPYPLUGIN_ADVERTISING_9 = "IDS_DISCCOPYPLUGIN_ADVERTISING_9";
    }
}
