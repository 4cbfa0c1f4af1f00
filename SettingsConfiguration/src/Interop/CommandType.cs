/*
 * Numbers the commands a shredder caller may request, with negative values for the separator and
 * unknown entries.
 */
namespace SettingsConfiguration.Interop
{
    public enum CommandType
    {
        Separator = -2,
        Unknown = -1,
        ShredSelected = 0,
        ShredderOptionsMenu = 1,
        AddToShredder = 2,
        AddToShredderMini = 3,
        FreeDiskSpaceToShredderMenu = 4,
        RecycledBinShredder = 5,
        UndeleterShredder = 6,
        SearchForDeletedFilesMenu = 7,
        /// <summary>
        /// Values jump from 7 to 1000 and then to 2000, leaving gaps.
        /// </summary>
        FreeDiskSpaceToShredderDisk = 1000,
        SearchForDeletedFiles = 2000,
        EntireDiskSpaceToShredderDisk = 2001
    }
}
