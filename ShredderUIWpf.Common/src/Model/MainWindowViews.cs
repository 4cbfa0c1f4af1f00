/*
 * Lists the eight views the main window can select, starting with Star.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum MainWindowViews { Star, Clock, Info, Home, Folder, FreeDiskSpace, Undeleter, EntireDiskSpace }
}
