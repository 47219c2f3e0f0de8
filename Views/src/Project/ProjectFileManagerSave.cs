/*
 * Saves a project by writing each piece as an XML entry into a zip archive, then moving or copying
 * that archive onto the target path. Execute builds a SaveParameter and hands it to a
 * ProjectFileManager along with four functions: a pre step, a main step, a post step, and a mapper
 * from exceptions to alerts. A failure handler is attached as well. The pre step creates a work
 * directory and opens the archive in batch mode. The main step writes the axis models first, then
 * Project.xml and ProjectSetting.xml, and only then closes the archive and commits it to the
 * target. The post step removes the work directory and commits any file transaction, and the
 * failure handler rolls that transaction back. All steps share one SaveParameter, whose ZipFile
 * and Transaction are set and cleared as the save proceeds.
 */
using C1.C1Zip;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using ModelService;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Views.Common;

namespace Views.Project
{
	public static class ProjectFileManagerSave
	{
		public static Either<WrongCollection, string> Execute(string targetFile, ProjectManager prj)
		{
			// Disposing the parameter closes any archive still open and disposes any transaction
			// still held, whatever Invoke returned.
			using (var paramSave = new SaveParameter(targetFile, prj))
			{
				// The string result is the target path, produced by the last projection in
				// Process.
				var processUnit = new ProjectFileManager<SaveParameter, string>(
					sp => PreProcess(sp),
					sp => Process(sp),
					sp => PostProcess(sp),
					GetAlertNoByException)
				{
					FailProcess = FailProcess
				};

				return processUnit.Invoke(paramSave);
			}
		}

		private static Either<WrongCollection, object> PreProcess(SaveParameter paramSave)
		{
			// If opening the archive raises a file access error, HandleFileAccessError reports it
			// as SaveTempFileCreateFail.
			var result = Either.Or(
				ProjectFileManagerCommon.CreateWorkDirectory(paramSave),
				() => ProjectFileManagerCommon.HandleFileAccessError(() => paramSave.OpenZip(), ProjectFileManagerCommon.WrongNumber.SaveTempFileCreateFail));

			// Wraps a single Wrong on the left side in a WrongCollection, the error type every
			// step returns.
			return result.BindTrans(w => new WrongCollection(w));
		}

		private static Either<WrongCollection, string> Process(SaveParameter paramSave)
		{
			// The order matters: Zip closes the archive and clears ZipFile, so every Serialize
			// call must come before it. The final projection discards the step values and yields
			// the target path.
			var res = SaveCalculationModel(paramSave)
						.SelectMany(
							obj1 => SaveProject(paramSave),
							(obj1, obj2) => new { obj1, obj2 })
						.SelectMany(
							a => Zip(paramSave),
							(a, obj3) => paramSave.TargetFilePath);

			return res.BindTrans(w => new WrongCollection(w));
		}

		private static Either<WrongCollection, object> PostProcess(SaveParameter paramSave)
		{
			// Commit does nothing when no transaction was taken, which is the case when the target
			// did not exist.
			var res = Either.Or(
				ProjectFileManagerCommon.RemoveWorkDirectory(paramSave),
				() =>
			{
				paramSave.Commit();

				return Either<Wrong>.Right((object)ProjectFileManagerCommon.RightEmpty);
			});

			return res.BindTrans(w => new WrongCollection(w));
		}


		private static void FailProcess(SaveParameter paramSave)
		{
			FileRollback(paramSave);
		}

		/// <summary>
		/// Exceptions other than these two types, including other I/O errors, map to
		/// FileSaveUnknownError.
		/// </summary>
		private static AlertNo GetAlertNoByException(System.Exception ex)
		{
			if (ex is PathTooLongException)
				return AlertNo.FileSavePathTooLong;

			if (ex is System.UnauthorizedAccessException)
				return AlertNo.FileSaveUnauthorizedAccess;

			return AlertNo.FileSaveUnknownError;
		}


		/// <summary>
		/// Locks the target only when overwriting an existing file. The backup path is the work
		/// directory plus the target's file name; for a target named plan.prj it is
		/// WorkDirectoryPath joined with plan.prj. Errors map to SaveBackupFail.
		/// </summary>
		private static Either<Wrong, object> BackupFile(SaveParameter paramSave)
		{
			return ProjectFileManagerCommon.HandleFileAccessError(() =>
			{
				if (paramSave.IsOverwrite && File.Exists(paramSave.TargetFilePath))
				{
					var bkFile = Path.Combine(paramSave.WorkDirectoryPath, Path.GetFileName(paramSave.TargetFilePath));

					paramSave.LockTargetFile(bkFile);
				}
			}, ProjectFileManagerCommon.WrongNumber.SaveBackupFail);
		}

		private static Either<Wrong, object> SaveProject(SaveParameter paramSave)
		{
			// The header records the project's compatible version together with the application
			// and project version constants.
			var proj = new ProjectSerializeItem(paramSave.Project.CompatibleVersion.ToString());
			proj.ApplicationVersion = Versions.ReleaseVersion;
			proj.ProjectVersion = Versions.ProjectVersion.ToString();
			Serialize(writer => proj.Serialize(writer), "Project.xml", paramSave);

			SaveProjectSettingFile(paramSave);

			return Either<Wrong>.Right((object)ProjectFileManagerCommon.RightEmpty);
		}
		private static void SaveProjectSettingFile(SaveParameter paramSave)
		{
			// ChangeExtension turns "ProjectSetting" into "ProjectSetting.xml", placed at the
			// archive root.
			Serialize(writer => paramSave.Project.ProjectSetting.Serialize(writer), Path.ChangeExtension("ProjectSetting", "xml"), paramSave);
		}

		private static Either<Wrong, object> SaveCalculationModel(SaveParameter paramSave)
		{
			// Each top-level item is treated as a group with an empty parent id, so its entries
			// start at the group id.
			foreach (var ax in paramSave.Project)
			{
				SaveGroup(ax as MAxisGroup, string.Empty, paramSave);
			}

			return Either<Wrong>.Right((object)ProjectFileManagerCommon.RightEmpty);
		}

		/// <summary>
		/// parentId carries only the enclosing group's id, not the full chain. Take G1 at the root,
		/// holding G2, which holds axis A: G1's setting goes to G1/MAxisGroupSetting.xml, G2's to
		/// G1/G2/MAxisGroupSetting.xml, and A's to G1/G2/A/MAxisSetting.xml.
		/// </summary>
		private static void SaveGroup(MAxisGroup group, string parentId, SaveParameter paramSave)
		{
			SaveGroupSettingFile(group, parentId, paramSave);
			SaveGroupSizingModel(group, parentId, paramSave);

			foreach (var ax in group)
			{
				if (ax is MAxis)
				{
					// An axis receives this group's own parentId plus this group's id, giving the
					// path parent/group/axis.
					SaveAxisSettingFile(ax as MAxis, parentId, group.GroupSetting.GroupId.ToString(), paramSave);
					SaveSizingModel(ax as MAxis, parentId, group.GroupSetting.GroupId.ToString(), paramSave);
					continue;
				}

				SaveGroup(ax as MAxisGroup, group.GroupSetting.GroupId.ToString(), paramSave);
			}
		}

		private static void SaveGroupSettingFile(MAxisGroup grp, string parentId, SaveParameter paramSave)
		{
			var savePath = Path.Combine(parentId, grp.GroupSetting.GroupId.ToString(), Path.ChangeExtension("MAxisGroupSetting", "xml"));
			Serialize(writer => grp.GroupSetting.Serialize(writer), savePath, paramSave);
		}
		private static void SaveGroupSizingModel(MAxisGroup grp, string parentId, SaveParameter paramSave)
		{
			foreach (var item in grp.GroupSizingModel.ViewModelList)
			{
				// Writes one entry per sub view model, named after its runtime type, for example
				// MechanismViewModel.xml.
				var savePath = Path.Combine(parentId, grp.GroupSetting.GroupId.ToString(), Path.ChangeExtension(item.GetType().Name, "xml"));
				SaveViewModel(savePath, item, paramSave);
			}
		}

		private static void SaveAxisSettingFile(MAxis ax, string parentId, string grpId, SaveParameter paramSave)
		{
			var savePath = Path.Combine(parentId, grpId, ax.AxisSetting.AxisId.ToString(), Path.ChangeExtension("MAxisSetting", "xml"));
			Serialize(writer => ax.AxisSetting.Serialize(writer), savePath, paramSave);
		}
		private static void SaveSizingModel(MAxis axis, string parentId, string grpId, SaveParameter paramSave)
		{
			foreach (var item in axis.SizingModel.ViewModelList)
			{
				var savePath = Path.Combine(parentId, grpId, axis.AxisSetting.AxisId.ToString(), Path.ChangeExtension(item.GetType().Name, "xml"));
				SaveViewModel(savePath, item, paramSave);
			}
		}
		private static void SaveViewModel(string savePath, SubViewModelBase viewModel, SaveParameter paramSave)
		{
			var inf = new SizingModelSerializeItem();

			// The compatibility adjustment is applied to the object returned by Copy, not to the
			// live result list instance.
			if (viewModel is Result.ViewModel.ResultListViewModel)
			{
				inf.ViewModel = viewModel.Copy();
				(inf.ViewModel as Result.ViewModel.ResultListViewModel).EnsureForwardCompatibilityOfSaveProject();
			}
			else
			{
				inf.ViewModel = viewModel;
			}

			Serialize(writer => inf.Serialize(writer), savePath, paramSave);
		}

		/// <summary>
		/// Serializes into memory first because an archive entry is added from a stream. Flush
		/// pushes the buffered XML into the stream, and resetting Position to 0 makes Add read the
		/// stream from its start.
		/// </summary>
		private static void Serialize(System.Action<XmlWriter> serializeAction, string path, SaveParameter paramSave)
		{
			using (var mstream = new MemoryStream())
			using (var writer = XmlWriter.Create(mstream, new XmlWriterSettings() { Indent = true, IndentChars = "\t", CloseOutput = false }))
			{
				serializeAction(writer);

				writer.Flush();

				mstream.Position = 0;
				paramSave.ZipFile.Entries.Add(mstream, path);
			}
		}


		/// <summary>
		/// Closes the archive before moving or copying it, so the file on disk is finished.
		/// IsOverwrite is captured when the parameter is built, so a file that appeared at the
		/// target since then makes the save fail with SaveCommitTargetExist.
		/// </summary>
		private static Either<Wrong, object> Zip(SaveParameter paramSave)
		{
			paramSave.ZipClose();

			var isTargetExists = File.Exists(paramSave.TargetFilePath);

			if (!paramSave.IsOverwrite && isTargetExists)
			{
				return Either<object>.Left<Wrong>(ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.SaveCommitTargetExist, AlertNo.FileSaveUnknownError));
			}

			var ret = BackupFile(paramSave);

			// The commit runs on BackupFile's result. Its own file errors map to SaveCommitFail,
			// and the projection keeps the commit step's value.
			return ret.SelectMany(obj1 => ProjectFileManagerCommon.HandleFileAccessError(() =>
			{
				if (!isTargetExists)
				{
					File.Move(paramSave.ZipFilePath, paramSave.TargetFilePath);
				}
				else
				{
					// Reaching this branch means the target existed and IsOverwrite was true, so
					// BackupFile has set Transaction and its lock stream receives the new archive
					// bytes.
					FileCopyToStream(paramSave.ZipFilePath, paramSave.Transaction.TargetLockStream);
				}

			}, ProjectFileManagerCommon.WrongNumber.SaveCommitFail), (obj1, obj2) => obj2);
		}

		/// <summary>
		/// A null Transaction means no target was locked, so there is nothing to undo. Exceptions
		/// accepted by MustCatchException are swallowed, so a rollback error does not escape the
		/// failure handler.
		/// </summary>
		private static void FileRollback(SaveParameter paramSave)
		{
			if (paramSave.Transaction == null)
				return;

			try
			{
				paramSave.Rollback();
			}
			catch (System.SystemException ex) when (ProjectFileManagerCommon.MustCatchException(ex))
			{

			}
			catch (System.ApplicationException ex) when (ProjectFileManagerCommon.MustCatchException(ex))
			{
			}

		}

		private static void FileCopyToStream(string sourceFilePath, System.IO.Stream destStream)
		{
			// Truncating first means that when the new archive is shorter than the old file, none
			// of the old bytes remain past its end.
			destStream.SetLength(0);//中身を空に

			//source file をオープンし、読み込ませながらdestに書き込む
			using (var sourceStream = File.Open(sourceFilePath, FileMode.Open, FileAccess.Read))
				sourceStream.CopyTo(destStream);
		}

		/// <summary>
		/// Carries the state shared by all save steps. ZipFile exists between OpenZip and ZipClose.
		/// Transaction exists between LockTargetFile and Commit, Rollback or Dispose.
		/// </summary>
		private class SaveParameter : BaseParameter, System.IDisposable
		{
			public SaveParameter(string targetFilePath, ProjectManager prj)
				: base(ProjectFileManagerCommon.SaveWorkDirectoryPath, "ProjectWork", targetFilePath)
			{
				Project = prj;
				// Records whether the target existed when the save began. Zip and BackupFile both
				// rely on this value.
				IsOverwrite = System.IO.File.Exists(targetFilePath);
			}


			public C1ZipFile ZipFile { get; private set; }
			public FileTransaction Transaction { get; private set; }
			public ProjectManager Project { get; }

			public bool IsOverwrite { get; }

			public void OpenZip()
			{
				ZipFile = new C1ZipFile(ZipFilePath, true);
				ZipFile.OpenBatch();
			}
			public void LockTargetFile(string backupFilePath)
			{
				Transaction = new FileTransaction(TargetFilePath, backupFilePath, true);
			}

			public void ZipClose()
			{
				// Sets ZipFile to null after closing it, so the later call from Dispose does
				// nothing once Zip has already closed the archive.
				if (ZipFile != null)
				{
					ZipFile.CloseBatch();
					ZipFile.Close();
					ZipFile = null;
				}
			}

			public void Commit()
			{
				if (Transaction != null)
				{
					// Commit is called before Dispose here. Rollback only disposes the
					// transaction.
					Transaction.Commit();
					Transaction.Dispose();
					Transaction = null;
				}
			}

			public void Rollback()
			{
				if (Transaction != null)
				{
					Transaction.Dispose();
					Transaction = null;
				}
			}
			public void Dispose()
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					ZipClose();
					if (Transaction != null)
					{
						Transaction.Dispose();
						Transaction = null;
					}
				}
			}
		}
	}
}
