/*
 * Copies one source file over a destination path and keeps enough state to undo it. Install may
 * first move aside a sibling file derived from a suffixed destination name. It skips the copy when
 * the Crc32 values of both files match, refuses a read-only target, and otherwise backs up an
 * existing destination beside it before copying. Commit deletes the backup, while Rollback moves
 * the sibling back, restores the backup and deletes a destination that did not exist before.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using ElektroPost.Win32;

internal class FileDeployInstaller : Installer
{
    internal string SourceFilePath;

    internal string DestinationFilePath;

    internal string BackupFilePath;

    /// <summary>
    /// Starts true and is cleared only when Install finds no destination, which makes Rollback
    /// delete the copied file. It stays true when Install returns early because the files match.
    /// </summary>
    internal bool DestinationExisted;

    internal string[] PreviousVersionSuffixes = new string[2]
    {
        StringDecoder.DecodeString("ᓈᓝᓎᓖᓙᓕᓊᓝᓎᒗᓌᓜᓜ"),
        StringDecoder.DecodeString("ᓈᓝᓎᓖᓙᓕᓊᓝᓎᒗᓓᓜ")
    };

    internal string RenamedFromPath = null;

    internal string RenamedToPath = null;

    public string GetDestinationPath()
    {
        return DestinationFilePath;
    }

    public FileDeployInstaller(string sourceFile, string destinationFile)
    {
        SourceFilePath = sourceFile;
        DestinationFilePath = destinationFile;
        // The backup is the destination path plus a fixed suffix, so it sits in the destination's
        // folder.
        BackupFilePath = destinationFile + StringDecoder.DecodeString("ᒗᓋᓊᓔ");
        DestinationExisted = true;
    }

    public override void Install(IDictionary savedState)
    {
        base.Install(savedState);
        foreach (string suffix in PreviousVersionSuffixes)
        {
            // When the destination ends with one of these suffixes, a sibling path is formed by
            // dropping the suffix and adding its extension. If that file exists, it is moved aside
            // in the same directory, replacing a file left under that name by an earlier install.
            // Only the last rename is recorded for rollback.
            if (!DestinationFilePath.EndsWith(suffix))
            {
                continue;
            }
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒯᓘᓞᓗᓍᒉᓝᓎᓖᓙᓕᓊᓝᓎᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋ"), DestinationFilePath));
            // For a suffix "_s.ext" and destination "site_s.ext", dropping the suffix gives "site"
            // and adding the extension ".ext" gives "site.ext".
            string originalPath = DestinationFilePath.Substring(0, DestinationFilePath.Length - suffix.Length) + Path.GetExtension(suffix);
            if (File.Exists(originalPath))
            {
                string movedAsidePath = Path.GetDirectoryName(originalPath) + StringDecoder.DecodeString("ᓅᓛᓎᓖᓘᓟᓎᓍᓈ") + Path.GetFileName(originalPath);
                base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒻᓎᓗᓊᓖᓒᓗᓐᒉᓗᓘᓗᒖᓝᓎᓖᓙᓕᓊᓝᓎᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋ"), originalPath));
                // An older file at the moved-aside name is deleted first because File.Move throws
                // when its target exists.
                if (File.Exists(movedAsidePath))
                {
                    File.Delete(movedAsidePath);
                }
                File.Move(originalPath, movedAsidePath);
                RenamedFromPath = originalPath;
                RenamedToPath = movedAsidePath;
            }
        }
        if (File.Exists(DestinationFilePath))
        {
            // Matching content ends Install with no backup and no copy, so Commit and Rollback
            // find no backup; the rename above stays unless Rollback runs.
            if (AreFilesIdentical())
            {
                base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒼᓔᓒᓙᓙᓒᓗᓐᒉᓞᓙᓐᓛᓊᓍᓎᒉᓘᓏᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒕᒉᓊᓕᓛᓎᓊᓍᓢᒉᓒᓍᓎᓗᓝᓒᓌᓊᓕᒉᓠᓒᓝᓑᒉᓜᓘᓞᓛᓌᓎᒗ"), DestinationFilePath));
                return;
            }
            // A read-only existing destination throws before any backup is made.
            if (IsDestinationReadOnly())
            {
                throw new UnauthorizedAccessException(string.Format(StringDecoder.DecodeString("ᒽᓑᓎᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒉᓒᓜᒉᓛᓎᓊᓍᒖᓘᓗᓕᓢ"), DestinationFilePath));
            }
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒽᓎᓖᓙᓘᓛᓊᓛᓢᒉᓋᓊᓌᓔᓒᓗᓐᒉᓞᓙᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒉᓝᓘᒉᒋᓤᒚᓦᒋ"), DestinationFilePath, BackupFilePath));
            File.Copy(DestinationFilePath, BackupFilePath, overwrite: true);
        }
        else
        {
            DestinationExisted = false;
        }
        base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒬᓘᓙᓢᓒᓗᓐᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒉᓝᓘᒉᒋᓤᒚᓦᒋ"), SourceFilePath, DestinationFilePath));
        File.Copy(SourceFilePath, DestinationFilePath, overwrite: true);
        // The write time is updated only when the copied file is not marked read-only.
        if (!IsDestinationReadOnly())
        {
            File.SetLastWriteTime(DestinationFilePath, DateTime.Now);
        }
    }

    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);
        if (File.Exists(BackupFilePath))
        {
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒻᓎᓖᓘᓟᓒᓗᓐᒉᓋᓊᓌᓔᓎᓍᒉᓞᓙᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋ"), BackupFilePath));
            File.Delete(BackupFilePath);
        }
    }

    /// <summary>
    /// Undoes in this order: the sibling rename is reversed, the backup is copied back and deleted,
    /// and a destination that was absent before is deleted. After an early return on identical
    /// files, no backup exists and DestinationExisted is true, so the destination is left as it is.
    /// </summary>
    public override void Rollback(IDictionary savedState)
    {
        base.Rollback(savedState);
        if (RenamedFromPath != null && RenamedToPath != null)
        {
            // File.Move throws if a file now exists at the original path.
            File.Move(RenamedToPath, RenamedFromPath);
        }
        if (File.Exists(BackupFilePath))
        {
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒻᓎᓜᓝᓘᓛᓒᓗᓐᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒉᓝᓘᒉᓒᓝᓜᒉᓘᓛᓒᓐᓒᓗᓊᓕᒉᓜᓝᓊᓝᓎ"), DestinationFilePath));
            if (File.Exists(DestinationFilePath))
            {
                File.Delete(DestinationFilePath);
            }
            File.Copy(BackupFilePath, DestinationFilePath, overwrite: true);
            File.Delete(BackupFilePath);
        }
        if (!DestinationExisted)
        {
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒻᓎᓖᓘᓟᓒᓗᓐᒉᓊᓍᓍᓎᓍᒉᓏᓒᓕᓎᒉᒋᓤᒙᓦᒋᒕᒉᓍᓒᓍᒉᓗᓘᓝᒉᓎᓡᓒᓜᓝᒉᓋᓎᓏᓘᓛᓎᒉᓒᓗᓜᓝᓊᓕᓕᓊᓝᓒᓘᓗ"), DestinationFilePath));
            if (File.Exists(DestinationFilePath))
            {
                File.Delete(DestinationFilePath);
            }
        }
    }

    public bool IsDestinationReadOnly()
    {
        if (File.Exists(DestinationFilePath))
        {
            FileAttributes attributes = File.GetAttributes(DestinationFilePath);
            return (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }
        return false;
    }

    /// <summary>
    /// Compares the Crc32 values of the two files. Any exception, such as a missing or locked file,
    /// counts as different, so Install goes on to copy.
    /// </summary>
    internal bool AreFilesIdentical()
    {
        try
        {
            FileInfo sourceFile = new FileInfo(SourceFilePath);
            FileInfo destinationFile = new FileInfo(DestinationFilePath);
            return Crc32.Compute(sourceFile) == Crc32.Compute(destinationFile);
        }
        catch
        {
            return false;
        }
    }
}
