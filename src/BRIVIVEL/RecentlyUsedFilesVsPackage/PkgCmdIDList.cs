/*
 * Command IDs within the package's command set; only 0x101, the window command, is bound to a
 * handler in Initialize.
 */
namespace BRIVIVEL.RecentlyUsedFilesVsPackage
{
    internal static class PkgCmdIDList
    {
        public const uint cmdidRecentlyUsedFiles = 0x100;
        public const uint cmdidRecentlyUsedFilesWindow = 0x101;
    };
}
