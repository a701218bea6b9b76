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

		public event CopyCompleteEventHandler CopyComplete;
		public event CopyErrorEventHandler CopyError;

		public void StartCopy ( DirectoryInfo source, DirectoryInfo destination ) {
			cancel = false;
			Thread worker = new Thread ( delegate () {
				Copy ( source, destination );
				if ( CopyComplete != null ) CopyComplete ( this, new CopyCompleteEventArgs () );
			} );
			worker.IsBackground = true;
			worker.Start ();
		}

		public void CancelCopy () {
			cancel = true;
		}

		private void Copy ( DirectoryInfo source, DirectoryInfo destination ) {
			DirectoryInfo[] folders;
			FileInfo[] files;
			// The source is listed before the destination is made, so a folder pasted inside itself
			// does not copy its own copy.
			try {
				folders = source.GetDirectories ();
				files = source.GetFiles ();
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
