using System;

namespace Fenleria.VelviZoMail.API.Core
{
    /// <summary>
    /// A SharePoint document library and a folder (if any) within it.
    /// </summary>
    public class OPMSharePointLocation
    {
        /// <param name="libraryUrl">The absolute http or https URL of the library.</param>
        /// <param name="folderUrl">Empty for the library's root; otherwise a folder path relative to the library,
        /// or an absolute URL within it.</param>
        /// <exception cref="ArgumentException">The library URL is not an absolute http(s) URL, or the folder
        /// URL lies outside the library.</exception>
        public OPMSharePointLocation(string libraryUrl, string folderUrl)
        {
            Uri library;
            if (!Uri.TryCreate(libraryUrl, UriKind.Absolute, out library) || (library.Scheme != Uri.UriSchemeHttp && library.Scheme != Uri.UriSchemeHttps))
            {
                throw new ArgumentException("The library URL must be an absolute http or https URL", "libraryUrl");
            }
            AbsoluteLibraryUrl = libraryUrl.TrimEnd('/');

            if (string.IsNullOrEmpty(folderUrl))
            {
                AbsoluteFolderUrl = string.Empty;
            }
            else if (Uri.IsWellFormedUriString(folderUrl, UriKind.Absolute))
            {
                if (!folderUrl.StartsWith(AbsoluteLibraryUrl + "/", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("The folder URL is not within the library", "folderUrl");
                }
                AbsoluteFolderUrl = folderUrl.TrimEnd('/');
            }
            else
            {
                AbsoluteFolderUrl = AbsoluteLibraryUrl + "/" + folderUrl.Trim('/');
            }
        }

        public string AbsoluteLibraryUrl { get; private set; }

        /// <summary>
        /// Gets the folder's absolute URL, or an empty string for the library's root.
        /// </summary>
        public string AbsoluteFolderUrl { get; private set; }
    }
}
