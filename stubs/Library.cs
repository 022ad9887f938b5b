// A plain stand-in for the host's libraries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Nero.Library
{
    public class GenericCommand : ICommand
    {
        public Func<object, bool> CanExecuteCallback { get; set; }

        public Action<object> ExecuteCallback { get; set; }

        public event EventHandler CanExecuteChanged
        {
            // WPF asks again whenever its input suggests that the answer changed.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteCallback(parameter);
        }

        public void Execute(object parameter)
        {
            ExecuteCallback(parameter);
        }
    }
}

namespace Nero.Library.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}

namespace Nero.License
{
    public enum LicenseLimitationId
    {
        ModeElementaryBurnAdvancedDef
    }

    public class ActivationEventArgs : EventArgs
    {
    }

    // An unpaid licence: no feature is available until a test adds it.
    public static class LicenseHelper
    {
        public static readonly HashSet<LicenseLimitationId> AvailableFeatures = new HashSet<LicenseLimitationId>();

        public static bool IsFeatureAvailable(LicenseLimitationId id)
        {
            return AvailableFeatures.Contains(id);
        }

        public static bool IsLimitationVisible(LicenseLimitationId id)
        {
            return !AvailableFeatures.Contains(id);
        }
    }
}

namespace Nero.Framework.MediaLibrary
{
    // The host's media library, which this plug-in doesn't use.
    public class LibraryAdapter
    {
    }
}
