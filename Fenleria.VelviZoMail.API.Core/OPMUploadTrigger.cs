using System;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// What started the filing tool: its arguments (index 0 the trigger keyword, index 1 the
    /// destination library URL when one is given) and the manifest's trigger source.
    /// </summary>
    public class OPMUploadTrigger
    {
        public OPMUploadTrigger(string[] startupArgs, string sourceApplication, string sourceOperation)
        {
            SourceApplication = sourceApplication;
            SourceOperation = sourceOperation;
            IsDestinationLibrarySpecified = startupArgs != null && startupArgs.Length > 1
                && Uri.IsWellFormedUriString(startupArgs[1], UriKind.Absolute);
        }

        public string SourceApplication { get; private set; }

        public string SourceOperation { get; private set; }

        /// <summary>
        /// Gets whether the arguments carry a library URL at index 1.
        /// </summary>
        public bool IsDestinationLibrarySpecified { get; private set; }
    }
}
