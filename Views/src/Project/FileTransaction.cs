/*
 * Backs up a file when a transaction object is built and restores it on dispose unless Commit was
 * called first. The constructor copies the target to a backup path, by default a random name in
 * the temp folder, and can hold the target open as a lock stream for the whole transaction. Commit
 * only marks the state and releases the lock. Dispose calls Rollback only while the state is still
 * Active, then closes any stream that is still open.
 */
using System;
using System.IO;

namespace Views.Project {
	public class FileTransaction : IDisposable {
		#region Fields
		/// <summary>
		/// Active is set only after the backup succeeds, and only Active causes Dispose to restore
		/// the file.
		/// </summary>
		private enum TransactionState {
			None,
			Active,
			Commit,
			Rollback
		}
		private TransactionState state = TransactionState.None;
		#endregion
		#region Constructors
		/// <summary>
		/// The backup path comes from Path.GetRandomFileName, so each transaction gets its own file
		/// name in the temp folder.
		/// </summary>
		public FileTransaction ( string targetFilePath, bool isTargetLock = true )
			: this(targetFilePath, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), isTargetLock) {
		}

		public FileTransaction ( string targetFilePath, string backupPath, bool isTargetLock = true ) {
			TargetFilePath = targetFilePath;
			BackupFilePath = backupPath;

			Begin(isTargetLock);
		}
		#endregion
		#region Properties
		public string TargetFilePath { get; private set; }
		public string BackupFilePath { get; private set; }
		/// <summary>
		/// Opened in Begin with FileShare.Read, so other handles can read the target but not write
		/// it until this stream is closed.
		/// </summary>
		public Stream TargetLockStream { get; private set; }
		#endregion
		#region Methods
		/// <summary>
		/// Setting state to Commit stops Dispose from calling Rollback, so the target keeps its
		/// current content.
		/// </summary>
		public void Commit () {
			state = TransactionState.Commit;
			if (TargetLockStream != null) {
				TargetLockStream.Close();
				TargetLockStream = null;
			}
		}

		void Begin ( bool isLock ) {
			if (isLock) {
				// If this open throws, the exception leaves the constructor with state still None.
				TargetLockStream = File.Open(TargetFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}

			try {
				if (TargetLockStream != null) {
					using (var backup = File.Create(BackupFilePath)) {
						TargetLockStream.CopyTo(backup);
					}
				} else {
					File.Copy(TargetFilePath, BackupFilePath, true);
				}
			} catch {
				if (TargetLockStream != null) {
					TargetLockStream.Close();
					TargetLockStream = null;
				}
				throw;
			}


			state = TransactionState.Active;
		}

		void Rollback () {
			state = TransactionState.Rollback;
			if (TargetLockStream != null) {
				// Truncating first makes the restored file exactly the backup's length, even if
				// the target had grown.
				TargetLockStream.SetLength(0);
				using (var backup = File.Open(BackupFilePath, FileMode.Open, FileAccess.Read)) {
					backup.CopyTo(TargetLockStream);
				}

				TargetLockStream.Close();
				TargetLockStream = null;
			} else {
				File.Copy(BackupFilePath, TargetFilePath, true);
			}
		}
		#endregion
		#region IDispose
		public void Dispose () {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose ( bool disposing ) {
			//	Transaction中にException発生時はロールバック
			if (disposing) {
				try {
					if (state == TransactionState.Active) {
						Rollback();
					}
				} finally {
					if (TargetLockStream != null) {
						TargetLockStream.Close();
						TargetLockStream = null;
					}
				}
			}
		}
		#endregion
	}
}
