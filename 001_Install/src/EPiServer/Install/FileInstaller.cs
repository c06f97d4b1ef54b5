/*
 * Copies one source file over a destination path as a reversible install step. Before copying, a
 * plain file that a "_template" destination would duplicate is renamed aside. A destination judged
 * identical by CRC32 is left untouched, and any other existing destination is first copied to a
 * ".bak" file. Commit deletes that backup, while Rollback moves the renamed file back, restores
 * the backup, or deletes a destination that did not exist before.
 */
using System;
using System.IO;
using ElektroPost.Win32;

namespace EPiServer.Install
{
	internal class FileInstaller : System.Configuration.Install.Installer
	{
		const string moveFilePrefix = "removed_";
		private string _sourceFile;
		private string _destinationFile;
		/// <summary>
		/// Backup of an existing destination, made only when it is about to be overwritten; Commit
		/// deletes it and Rollback copies it back.
		/// </summary>
		private string _destinationFileTemp;
		/// <summary>
		/// Stays true when the destination is skipped as identical, so Rollback then leaves it in
		/// place; false makes Rollback delete the copied file.
		/// </summary>
		private bool _haveExistingDestination;
		private string[] templateExtentions = new string[] { "_template.css", "_template.js" };
		/// <summary>
		/// Set together only when a template's plain counterpart was renamed, so Rollback can move
		/// it back.
		/// </summary>
		private string _movedFileOrg = null;
		private string _movedFileNew = null;

		public FileInstaller(string sourceFile, string destinationFile)
		{
			_sourceFile = sourceFile;
			_destinationFile = destinationFile;
			_destinationFileTemp = destinationFile + ".bak";
			_haveExistingDestination = true;
		}

		public string DestinationFile
		{
			get { return _destinationFile; }
		}

		public override void Install( System.Collections.IDictionary savedState )
		{
			base.Install (savedState);

			// For "x_template.css" or "x_template.js", an existing "x.css" or "x.js" is renamed
			// with the "removed_" prefix, replacing a file left under that name by an earlier install.
			foreach (string extention in templateExtentions)
			{
				if (_destinationFile.EndsWith(extention))
				{
					Context.LogMessage(string.Format("Found template file \"{0}\"", _destinationFile));
					// rename a possibly existing binary file so we dont have duplicates that will cause trouble runtime
					string origFileName = _destinationFile.Substring(0, _destinationFile.Length - extention.Length) + Path.GetExtension(extention);
					// E.g. "dir\a_template.css" gives "dir\a.css", which is moved to
					// "dir\removed_a.css".
					if (File.Exists(origFileName))
					{
						string movedFileName = Path.GetDirectoryName(origFileName) + "\\" + moveFilePrefix + Path.GetFileName(origFileName);
						Context.LogMessage(string.Format("Renaming non-template file \"{0}\"", origFileName));
						if (File.Exists(movedFileName))
							File.Delete(movedFileName);
						File.Move(origFileName, movedFileName);

						_movedFileOrg = origFileName;
						_movedFileNew = movedFileName;
					}
				}
			}
			
			if (File.Exists(_destinationFile))
			{
				// Returning here leaves no backup and keeps _haveExistingDestination true, so
				// Rollback neither restores nor deletes the file; any template rename above has
				// still happened.
				if (IsAlreadyCorrectFile())
				{
					Context.LogMessage(string.Format("Skipping upgrade of file \"{0}\", already identical with source.", _destinationFile));
					return;
				}

				// We cant overwrite an existing file thats readonly
				if (IsDestinationReadOnly())
					throw new UnauthorizedAccessException(string.Format("The file \"{0}\" is read-only", this._destinationFile));

                Context.LogMessage(string.Format("Temporary backing up file \"{0}\" to \"{1}\"", _destinationFile, _destinationFileTemp));
				// Overwrites any backup left from an earlier run.
				File.Copy(_destinationFile, _destinationFileTemp, true);
			}
			else
				_haveExistingDestination = false;

            Context.LogMessage(string.Format("Copying file \"{0}\" to \"{1}\"", _sourceFile, _destinationFile));
			File.Copy(_sourceFile,_destinationFile,true);
			// The timestamp is not touched if the copied file is read-only.
			if (!IsDestinationReadOnly())
				File.SetLastWriteTime(_destinationFile, DateTime.Now);
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);

            // Clean up possibly backed up file
            if (File.Exists(this._destinationFileTemp))
            {
                Context.LogMessage(string.Format("Removing backed up file \"{0}\"", this._destinationFileTemp));
                File.Delete(_destinationFileTemp);
            }
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);

			// Undone first, before the destination is restored or removed.
			if (_movedFileOrg != null && _movedFileNew != null)
				File.Move(_movedFileNew, _movedFileOrg);

			if (File.Exists(this._destinationFileTemp))
			{
                Context.LogMessage(string.Format("Restoring file \"{0}\" to its original state", _destinationFile));
				if (File.Exists(_destinationFile))
					File.Delete(_destinationFile);

				File.Copy(_destinationFileTemp, _destinationFile, true);
				File.Delete(_destinationFileTemp);
			}
		
			if (!this._haveExistingDestination)
			{
				Context.LogMessage(string.Format("Removing added file \"{0}\", did not exist before installation", _destinationFile));
				if (File.Exists(_destinationFile))
					File.Delete(this._destinationFile);
			}
		}

		public bool IsDestinationReadOnly()
		{
			if (File.Exists(_destinationFile))
			{
				FileAttributes fa = File.GetAttributes(_destinationFile);
				return ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
			}
			else
				return false;
		}

		private bool IsAlreadyCorrectFile()
		{
			try
			{
				FileInfo src = new FileInfo(_sourceFile);
				FileInfo dest = new FileInfo(_destinationFile);

				// Equal CRC32 checksums are taken as identical contents; no byte comparison
				// follows.
				return Crc32.Compute(src) == Crc32.Compute(dest);
			}
			catch
			{
				// If we neither could read crc32 nor if crc32 is different between the files, we don't have correct version
				return false;
			}
		}
	}
}
