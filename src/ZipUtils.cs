/*
 * Packs files into ZIP archives with the Ionic.Zip library and reads archives back. Both packing
 * paths write to "<zip>.tmp" first and move that file over the target name only after writing
 * succeeds, so a failed run leaves any earlier archive under the final name untouched. The
 * recursive ProcessDir passes one read buffer and one ZipOutputStream through a ref parameter. It
 * opens the stream only when the first matching file appears, and the public overload disposes it.
 * Other helpers list the root entries, check for an UpdateInstaller.exe entry, read an entry date,
 * and extract an archive into a fresh directory, rejecting entries that resolve outside it.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Ionic.Zip;

namespace Belveza.Ftp4Elo.Configuration
{
    public class ZipUtils
    {
        public ZipUtils()
        {
            // FileShare.Read by default lets other readers share a source file while it is packed,
            // but opening fails if another process holds the file for writing.
            FileShareMode = FileShare.Read;
        }

        public FileShare FileShareMode { get; set; }

        /// <summary>
        /// Erstellt ein Zip-File mit der angegebenen Liste von Files
        /// </summary>
        /// <param name="files">Variable Anzahl an Dateiname der zu packenden Dateien</param>
        /// <param name="zipFileName">Dateiname der ZIP-Datei</param>
        public void ProcessFiles(string[] files, string zipFileName, string password)
        {
            // In dive Temp-Datein schreiben
            string tmpFile = zipFileName + ".tmp";

            try
            {
                ///// ZIP FILE
                using (ZipOutputStream zipFile = new ZipOutputStream(tmpFile))
                {
                    if (!string.IsNullOrEmpty(password))
                        zipFile.Password = password;

                    byte[] buffer = new byte[16384];
                    bool wholeFile = true;

                    foreach (string file in files)
                    {
                        // Only ProcessFiles uses FileShareMode; the recursive ProcessDir always
                        // opens files with FileShare.Read.
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShareMode)) // OPEN
                        {
                            FileInfo fi = new FileInfo(file);
                            // Entries use the bare file name, so two source files with the same
                            // name in different folders give two entries with the same name.
                            ZipEntry ze = zipFile.PutNextEntry(Path.GetFileName(file));
                            ze.LastModified = fi.LastWriteTime;
                            ze.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                            ze.CreationTime = fi.CreationTime; // Creation time


                            while (true)
                            {
                                // Read
                                int read = fs.Read(buffer, 0, buffer.Length);
                                // In De-Komprimierungsstream schreiben
                                if (read > 0)
                                {
                                    zipFile.Write(buffer, 0, read);
                                }
                                // wholeFile is always true here, so the loop copies each file in
                                // 16384-byte chunks until Read returns 0.
                                if (read <= 0 || wholeFile == false)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // The old archive is deleted while the temp stream is still open; its
                    // attributes are reset first so that a read-only file can be deleted.
                    if (File.Exists(zipFileName))
                    {
                        File.SetAttributes(zipFileName, FileAttributes.Normal);
                        File.Delete(zipFileName);
                    }
                }
                // ZIP-Datei rename
                File.Move(tmpFile, zipFileName);
            }
            catch (Exception)
            {
                // On any failure the partial temp file is removed and the exception is rethrown,
                // so an existing archive stays in place if the failure occurs before its deletion.
                if (File.Exists(tmpFile))
                {
                    File.Delete(tmpFile);
                }

                throw;
            }
        }



        /// <summary>
        /// Legt ein Zip-File an mit dem Inhalt des übergebenen Verzeichnisses
        /// </summary>
        /// <param name="baseDir">Basis-Verzeichnis für den relativen Pfad innerhalb der ZIP-Datei</param>
        /// <param name="inputDir">Verzeichnis von dem alle Dateien gezippt werden</param>
        /// <param name="extArray">Array mit den zulässigen Dateiendungen.
        ///     Wenn das Array null ist, dann werden alle Dateien gezippt.</param>
        /// <param name="so">Gibt an, ob Unterverzeichnisse mit eingepackt werden.</param>
        /// <param name="zipFileName">Dateiname des ZIP-Files</param>
        /// <param name="password">ZIP-Passwort. Wenn NULL, wird das Datei nicht verschlüsselt.</param>
        /// <param name="stm">Stream-Objekt. Wird zum Streamen der ZIP-Datei an die Aufrufende Instanz verwendet.
        ///     </param>
        public void ProcessDir(string baseDir, string inputDir, string[] extArray, SearchOption so,
            string zipFileName, string password = null, Stream stm = null)
        {
            // file read buffer
            byte[] buffer = new byte[16384];
            ZipOutputStream zipFile = null;

            // With no zipFileName there is no temp file and no rename; that case only makes sense
            // with stm, which receives the archive instead.
            string tmpFile = null;
            if (!string.IsNullOrEmpty(zipFileName))
                tmpFile = zipFileName + ".tmp";

            bool succeeded = false;
            try
            {
                // If no file matches, zipFile stays null and no archive is created, so an existing
                // zip is left as it was.
                ProcessDir(baseDir, inputDir, extArray, so, buffer, ref zipFile, tmpFile, password, true, stm);
                succeeded = true;
            }
            finally
            {
                // close open file handle
                if (zipFile != null)
                    zipFile.Dispose();

                // ZIP-Datei rename (only a complete temp file replaces the zip)
                if (succeeded && string.IsNullOrEmpty(tmpFile) == false && File.Exists(tmpFile))
                {
                    // The old archive is replaced only after the stream has been disposed above,
                    // so the moved file is complete.
                    if (File.Exists(zipFileName))
                        File.Delete(zipFileName);
                    File.Move(tmpFile, zipFileName);
                }
            }
        }


        /// <summary>
        /// Entry names are each file path with the first baseDir.Length characters removed, so
        /// inputDir must lie inside baseDir. For example, baseDir "C:\data\" and file
        /// "C:\data\sub\a.txt" give the entry "sub\a.txt". Without the trailing separator the entry
        /// would be "\sub\a.txt".
        /// </summary>
        public void ProcessDir(string baseDir, string inputDir, string[] extArray, SearchOption so, byte[] buffer, ref ZipOutputStream zipFile, string zipOutputFile, string password, bool wholeFile, Stream stm = null)
        {
            // enumerate all files in inputDir
            string[] files = Directory.GetFiles(inputDir);

            foreach (string file in files)
            {
                string fileNameOnly = Path.GetFileName(file);

                // pack only allowed extensions
                bool skipFile = false;
                // A null extArray packs every file; otherwise a file is packed only if one of the
                // patterns matches its name.
                if (extArray != null)
                {
                    skipFile = true;

                    for (int i = 0; i < extArray.Length; i++)
                    {
                        if (FilenameMatchesPattern(fileNameOnly, extArray[i]))
                        {
                            skipFile = false;
                            break;
                        }
                    }
                }

                if (skipFile)
                    continue;

                // open zip file
                if (zipFile == null)
                {
                    try
                    {
                        // The stream is opened once, on the first packed file, and then reused by
                        // every later file and every recursive call through the ref parameter.
                        if (stm != null)
                            zipFile = new ZipOutputStream(stm);
                        else
                            zipFile = new ZipOutputStream(zipOutputFile);

                        if (String.IsNullOrEmpty(password) == false)
                            zipFile.Password = password;

                        Console.WriteLine("Opening ZIP file {0}...", zipOutputFile);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Error while opening ZIP file " + zipOutputFile);
                        Console.Error.WriteLine(e.Message);
                        // An error while opening the archive is logged and rethrown, and it stops
                        // the whole run.
                        throw;
                    }
                }
                // add file to zip
                try
                {
                    Console.WriteLine("Adding file {0}...", file);

                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read)) // OPEN
                    {
                        FileInfo fi = new FileInfo(file);
                        ZipEntry ze = zipFile.PutNextEntry(file.Substring(baseDir.Length));
                        ze.LastModified = fi.LastWriteTime;
                        ze.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                        ze.CreationTime = fi.CreationTime;

                        while (true)
                        {
                            // Read
                            int read = fs.Read(buffer, 0, buffer.Length);
                            // In De-Komprimierungsstream schreiben
                            if (read > 0)
                            {
                                zipFile.Write(buffer, 0, read);
                            }
                            // When wholeFile is false, only the first buffer of each file, at most
                            // 16384 bytes, is written.
                            if (read <= 0 || wholeFile == false)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A file that cannot be added is logged and skipped, and packing continues
                    // with the next file.
                    Console.Error.WriteLine("Error while adding file: " + file + ", " + exc.Message);
                }
            } // files

            // rekursiv subdirs mitnehmen
            if (so == SearchOption.AllDirectories)
            {
                // enumerate subdirs
                string[] dirs = Directory.GetDirectories(inputDir);

                // Subdirectories are handled after the files of the current directory,
                // depth-first, with the same baseDir so that entry paths stay relative to it.
                foreach (string dir in dirs)
                {
                    ProcessDir(baseDir, dir, extArray, so, buffer, ref zipFile, zipOutputFile, password, wholeFile, stm);
                }
            }

        }


        /// <summary>
        /// Returns the distinct first path segment of each entry, in order of first appearance. For
        /// example, "Z00014Y2.DAT/Z00014Y2E.DAT" gives "Z00014Y2.DAT"; a file stored at the root
        /// contributes its own name.
        /// </summary>
        public List<string> GetZipRootDirs(string fileName)
        {
            List<string> bases = new List<string>();

            using (ZipFile archive = new ZipFile(fileName))
            {
                // Z00014Y2.DAT/
                // Z00014Y2.DAT/Z00014Y2.DAT
                // Z00014Y2.DAT/Z00014Y2E.DAT
                // Z00014Y2.DAT/Z00014Y2F.DAT
                // Z00014Y2.DAT/Z00014Y2I.DAT
                // Z00014Y2.DAT/Z00014Y2K.DAT
                // Z00014Y2.DAT/Z00014Y2T.DAT

                foreach (ZipEntry e in archive.Entries)
                {
                    // only root-level directories
                    string[] parts = e.FileName.Split(new char[] { '/' });
                    if (!bases.Contains(parts[0]))
                    {
                        bases.Add(parts[0]);
                    }
                }
            }

            return bases;
        }

        /*
         * Prüft, ob FileName auf das angegebene Pattern matched.
         * Hinweis: Dir File wird auch als passend gemuent, wenn der Name Teil von FileName ist
         */
        public bool FilenameMatchesPattern(string filename, string pattern)
        {
            //Wir wandeln das übergebene Pattern so, dass es als reguläres Pattern einsetzbar is
            StringBuilder p = new StringBuilder(pattern);
            // Replace changes every occurrence, and the loops repeat until none is left, so "***"
            // collapses to "*". Because "?*" also becomes "*", the requirement of at least one
            // character is lost.
            while (p.ToString().IndexOf("?*") != -1)
            {
                p.Replace("?*", "*");
            }

            while (p.ToString().IndexOf("*?") != -1)
            {
                p.Replace("*?", "*");
            }

            while (p.ToString().IndexOf("**") != -1)
            {
                p.Replace("**", "*");
            }

            // A lone "*" becomes ".*", which matches every name, including an empty one.
            if (p.ToString().Equals("*"))
                pattern = ".*";
            else
            {
                // Only '.' is escaped; other regex characters in the pattern, such as '+' or '(',
                // keep their regex meaning.
                p.Replace(".", "\\.");
                p.Replace("*", ".*");
                p.Replace("?", ".");
                // The match is wrapped in word boundaries but not anchored. So "*.txt" becomes
                // "\b.*\.txt\b" and, ignoring case, matches "a.TXT" and also "a.txt.bak".
                p.Insert(0, "\\b");
                p.Append("\\b");
                pattern = p.ToString();
            }
            // Matching
            Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
            return r.IsMatch(filename);
        }

        /// <summary>
        /// Returns the LastModified of the first entry only, because the loop breaks on its first
        /// pass, or null for an archive with no entries.
        /// </summary>
        public static DateTime? GetLastModifiedDate(string zipFileName)
        {
            DateTime? maxDate;

            maxDate = null;

            using (ZipFile archive = new ZipFile(zipFileName))
            {
                foreach (ZipEntry e in archive.Entries)
                {
                    if (maxDate == null || e.LastModified > maxDate)
                    {
                        maxDate = e.LastModified;
                        break; // takes way too long to enum all files, hence use the first one
                    }
                }
            }

            return maxDate;
        }

        /// <summary>
        /// An entry matches only if its full name equals "UpdateInstaller.exe", ignoring case, so
        /// the installer must sit at the archive root. An unreadable archive gives false.
        /// </summary>
        public bool IsAutoUpdatable(string fileName)
        {
            bool auto = false;

            try
            {
                using (ZipFile archive = new ZipFile(fileName))
                {
                    foreach (string file in archive.EntryFileNames)
                    {
                        if (string.Compare(file, "UpdateInstaller.exe", true) == 0)
                        {
                            auto = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // invalid zip file!
            }

            return auto;
        }

        /// <summary>
        /// Extracts next to the archive, into a folder named after it without its extension.
        /// </summary>
        public string UnzipFile(string fileName)
        {
            return UnzipFile(fileName, null);
        }

        /// <summary>
        /// Expand ZIP-file to the same base-directory with the base-directory as new name
        /// </summary>
        /// <param name="fileName">Fully-qualified name of ZIP-file</param>
        /// <returns>Name of target-directory, as fully-qualified name</returns>
        public string UnzipFile(string fileName, string targetDir)
        {
            // For example, "C:\in\pkg.zip" is extracted to "C:\in\pkg".
            if (string.IsNullOrEmpty(targetDir))
            {
                targetDir = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
            }

            // Any existing target directory is deleted with all its content before extraction
            // starts.
            if (Directory.Exists(targetDir))
            {
                Directory.Delete(targetDir, true);
            }
            Directory.CreateDirectory(targetDir);

            string targetRoot = Path.GetFullPath(targetDir);
            // The trailing separator keeps the prefix check below exact, so "C:\in\pkg2\x" does
            // not count as lying inside "C:\in\pkg".
            if (!targetRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                targetRoot += Path.DirectorySeparatorChar;
            }

            byte[] buffer = new byte[16384];
            using (ZipInputStream zip = new ZipInputStream(fileName))
            {
                while (true)
                {
                    ZipEntry entry = zip.GetNextEntry();
                    if (entry == null)
                    {
                        break;
                    }
                    // Directory entries are skipped; folders are created from the file paths
                    // instead.
                    if (entry.IsDirectory == true)
                    {
                        continue;
                    }
                    string filePath = Path.Combine(targetDir, entry.FileName.Replace('/', Path.DirectorySeparatorChar));
                    // An entry such as "../x.txt" resolves outside targetRoot and aborts
                    // extraction with InvalidDataException; files already extracted stay in place.
                    if (!Path.GetFullPath(filePath).StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Zip entry '" + entry.FileName + "' lies outside of the target directory.");
                    }
                    string baseDir = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(baseDir))
                    {
                        Directory.CreateDirectory(baseDir);
                    }
                    // FileMode.Create overwrites, so when an archive holds two entries with the
                    // same path, the later one wins.
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        while (true)
                        {
                            int read = zip.Read(buffer, 0, buffer.Length);
                            if (read > 0)
                                fs.Write(buffer, 0, read);
                            else
                                break;
                        }
                    }

                    // Restoring the entry's timestamp is best effort; a failure leaves the time of
                    // extraction on the file.
                    try
                    {
                        File.SetLastWriteTime(filePath, entry.LastModified);
                    }
                    catch (Exception) { }
                }
            }

            return targetDir;
        }
    }
}
