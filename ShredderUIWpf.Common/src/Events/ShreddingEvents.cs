using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
	/// <summary>
	/// Used to make shredding requests to any available Shredding engine
	/// </summary>
	public enum ShreddingRequestState
	{
		Start,
		Stop,
		/// <summary>
		/// PauseResume toggles the current state, while Pause and Resume each request one fixed
		/// direction.
		/// </summary>
		PauseResume,
		Pause,
		Resume,
		ReRun,
		Terminate
	}

	/// <summary>
	/// Used by the shredding engines to set the current state of the shredding service
	/// </summary>
	public enum ShreddingState
	{
		Began,
		Suspended,
		Resumed,
		Ended
	}

	/// <summary>
	/// Tells which kind of operation a shredding request or state belongs to.
	/// </summary>
	public enum ShreddingSource
	{
		FilesAndFolders,
		FreeDiskSpace,
		Recycle,
		RecoverScan,
		Recover,
		EntireDiskSpace
	}
}
