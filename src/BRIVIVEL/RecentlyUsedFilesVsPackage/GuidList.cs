/*
 * Holds the identifier strings that tie the package, its command set and its tool window to their
 * registration attributes, plus one parsed Guid used to build command IDs.
 */
using System;

namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    internal static class GuidList
    {
        public const string guidRecentlyUsedFilesVsPackagePkgString = "b9081440-4c33-4c84-ad07-b0d47be46df6";
        public const string guidRecentlyUsedFilesVsPackageCmdSetString = "c9eacfff-7549-477f-8b55-082ad1b84a16";
        /// <summary>
        /// The Guid attribute of MyToolWindow.
        /// </summary>
        public const string guidToolWindowPersistanceString = "7a764dcf-65d1-49f5-9454-ade23a36caaf";
        public static readonly Guid guidRecentlyUsedFilesVsPackageCmdSet = new Guid(guidRecentlyUsedFilesVsPackageCmdSetString);
    };
}
