/*
 * Derives paths next to a configuration file: a Backup folder, a Lock folder holding a .lock file,
 * and a .changeinfo.json file. It also copies backups and writes change info to those paths. Each
 * path helper returns null for a blank name or a name without a directory part, and the methods
 * here treat null as "do nothing".
 */
using System;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
	public static class ConfigFileSyncHelper
	{
		public static String GetBackupDirectory(String fileName)
		{
			if (String.IsNullOrWhiteSpace(fileName))
				return null;

			String directory = Path.GetDirectoryName(fileName);
			if (String.IsNullOrWhiteSpace(directory))
				return null;

			return Path.Combine(directory, "Backup");
		}

		public static void BackupFile(String fileName)
		{
			if (String.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
				return;

			String backupDirectory = GetBackupDirectory(fileName);
			if (String.IsNullOrWhiteSpace(backupDirectory))
				return;

			if (!Directory.Exists(backupDirectory))
				Directory.CreateDirectory(backupDirectory);

			String extension = Path.GetExtension(fileName);
			String fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
			// The current local time, formatted yyyyMMddHHmmss, goes between the name and the
			// extension, so rules.xml becomes rules-<14 digits>.xml.
			String backupFileName = String.Format("{0}-{1}{2}",
				fileNameWithoutExtension,
				DateTime.Now.ToString("yyyyMMddHHmmss"),
				extension);
			String backupPath = Path.Combine(backupDirectory, backupFileName);

			// Overwriting is allowed, so a second backup in the same second replaces the first.
			File.Copy(fileName, backupPath, true);
		}

		public static String GetLockDirectory(String fileName)
		{
			if (String.IsNullOrWhiteSpace(fileName))
				return null;

			String directory = Path.GetDirectoryName(fileName);
			if (String.IsNullOrWhiteSpace(directory))
				return null;

			return Path.Combine(directory, "Lock");
		}

		public static String GetLockFilePath(String fileName)
		{
			String directory = GetLockDirectory(fileName);
			if (String.IsNullOrWhiteSpace(directory))
				return null;

			// For example, C:\cfg\rules.xml gives C:\cfg\Lock\rules.xml.lock.
			return Path.Combine(directory, Path.GetFileName(fileName) + ".lock");
		}

		public static String GetChangeInfoFilePath(String fileName)
		{
			if (String.IsNullOrWhiteSpace(fileName))
				return null;

			String directory = Path.GetDirectoryName(fileName);
			if (String.IsNullOrWhiteSpace(directory))
				return null;

			// For example, C:\cfg\rules.xml gives C:\cfg\rules.xml.changeinfo.json in the same
			// folder.
			return Path.Combine(directory, Path.GetFileName(fileName) + ".changeinfo.json");
		}

		public static void WriteChangeInfo(String fileName, String userName)
		{
			String changeInfoPath = GetChangeInfoFilePath(fileName);
			if (String.IsNullOrWhiteSpace(changeInfoPath))
				return;

			ConfigFileChangeInfo info = new ConfigFileChangeInfo();
			info.LastChangedBy = userName;
			// Local time, not UTC, is recorded.
			info.LastChangedTime = DateTime.Now;
			info.Save(changeInfoPath);
		}

		public static ConfigFileChangeInfo ReadChangeInfo(String fileName)
		{
			String changeInfoPath = GetChangeInfoFilePath(fileName);
			if (String.IsNullOrWhiteSpace(changeInfoPath))
				return null;

			return ConfigFileChangeInfo.FromFile(changeInfoPath);
		}
	}
}
