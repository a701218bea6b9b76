using System.Collections.Generic;
using System.Threading;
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

	public class IndexCompleteEventArgs : EventArgs { }
	public class CopyCompleteEventArgs : EventArgs { }
	public class ItemIndexedEventArgs : EventArgs { }
	public class ItemCopiedEventArgs : EventArgs { }

	public class CopyErrorEventArgs : EventArgs {
		/// <summary>
		/// Full path of the file or folder that could not be copied.
		/// </summary>
		public readonly string Source;

		public CopyErrorEventArgs ( string source ) {
			Source = source;
		}
	}

	/// <summary>
	/// Copies a whole folder tree on a worker thread. Each item that fails raises CopyError and the
	/// copy waits for its handler, then goes on unless CancelCopy was called. CopyComplete is
	/// raised on the worker thread when the copy ends.
	/// </summary>
	public class xDirectory {
		public bool Overwrite = false;
		private volatile bool cancel = false;
		// The whole tree is listed before anything is made, so a folder pasted inside itself is
		// copied as it was when the copy started.
		private Dictionary<string, DirectoryInfo[]> listedFolders = new Dictionary<string, DirectoryInfo[]> ();
		private Dictionary<string, FileInfo[]> listedFiles = new Dictionary<string, FileInfo[]> ();

		public event CopyCompleteEventHandler CopyComplete;
		public event CopyErrorEventHandler CopyError;

		public void StartCopy ( DirectoryInfo source, DirectoryInfo destination ) {
			cancel = false;
			Thread worker = new Thread ( delegate () {
				Index ( source );
				Copy ( source, destination );
				if ( CopyComplete != null ) CopyComplete ( this, new CopyCompleteEventArgs () );
			} );
			worker.IsBackground = true;
			worker.Start ();
		}

		public void CancelCopy () {
			cancel = true;
		}

		private void Index ( DirectoryInfo source ) {
			try {
				listedFiles[source.FullName] = source.GetFiles ();
				listedFolders[source.FullName] = source.GetDirectories ();
			} catch ( Exception ) {
				return;
			}
			foreach ( DirectoryInfo folder in listedFolders[source.FullName] ) Index ( folder );
		}

		private void Copy ( DirectoryInfo source, DirectoryInfo destination ) {
			DirectoryInfo[] folders;
			FileInfo[] files;
			// A folder that could not be listed has no entry and is reported here.
			try {
				folders = listedFolders[source.FullName];
				files = listedFiles[source.FullName];
				destination.Create ();
			} catch ( Exception ) {
				Error ( source );
				return;
			}
			foreach ( DirectoryInfo folder in folders ) {
				if ( cancel ) return;
				Copy ( folder, new DirectoryInfo ( Path.Combine ( destination.FullName, folder.Name ) ) );
			}
			foreach ( FileInfo file in files ) {
				if ( cancel ) return;
				try {
					file.CopyTo ( Path.Combine ( destination.FullName, file.Name ), Overwrite );
				} catch ( Exception ) {
					Error ( file );
				}
			}
		}

		private void Error ( FileSystemInfo item ) {
			if ( CopyError != null ) CopyError ( this, new CopyErrorEventArgs ( item.FullName ) );
		}
	}
}
