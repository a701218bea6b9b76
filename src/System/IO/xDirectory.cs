using ThrottleExplorer.Util;

namespace System.IO {
	public delegate void IndexCompleteEventHandler ( object sender, IndexCompleteEventArgs e );
	public delegate void CopyCompleteEventHandler ( object sender, CopyCompleteEventArgs e );
	public delegate void ItemIndexedEventHandler ( object sender, ItemIndexedEventArgs e );
	public delegate void ItemCopiedEventHandler ( object sender, ItemCopiedEventArgs e );
	public delegate void CopyErrorEventHandler ( object sender, CopyErrorEventArgs e );

	/// <summary>
	/// Progress states reported while indexing and copying; folders and files are copied in
	/// separate phases.
	/// </summary>
	public enum xDirectoryStatus {
		Stopped,
		Started,
		Indexing,
		CopyingFolders,
		CopyingFiles,
	}
}
