/*
 * Persists app data as files under the user's documents folder, plus one writer for the temp
 * folder, and registers itself as the Xamarin.Forms dependency for IFileService. Every method
 * rebuilds its path from Environment.SpecialFolder.MyDocuments, sometimes under a content folder,
 * so calls with the same names reach the same files. SaveAsync and LoadAsync form a JSON round
 * trip, and LoadAsync calls FileExists with no content folder to check the documents root first.
 * Raw bytes go through SaveFile, GetFile and ReadAllBytes, while the delete methods clear single
 * files, name matches or whole folders. The async methods move blocking file work onto the thread
 * pool with Task.Run.
 */
using System;
using System.IO;
using SyraLix.Logic.Contracts;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;

[assembly: Xamarin.Forms.Dependency(typeof(SyraLix.Cross.Droid.Services.FileService))]

namespace SyraLix.Cross.Droid.Services
{
    public class FileService : IFileService
    {
        /// <summary>
        /// Serializes content with Json.NET and writes it to fileName in the documents root; an
        /// existing file is deleted first, so the file holds only the new JSON.
        /// </summary>
        public async Task SaveAsync<T>(string fileName, T content)
        {
            await Task.Run(() =>
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                var file = System.IO.Path.Combine(documentsPath, fileName);

                if(System.IO.File.Exists(file))
                    System.IO.File.Delete(file);

                string json = JsonConvert.SerializeObject(content);
                System.IO.File.WriteAllText(file, json);
            });
        }

        public async Task<TResponse> LoadAsync<TResponse>(string fileName)
        {
            try{
                // Runs on the thread pool, and the catch below turns any exception from the
                // existence check, the read or deserialization into default(TResponse), so a
                // missing, blank or unreadable file all give the same result.
                return await Task.Run(async () =>
                {
                    // A null content folder makes FileExists look in the documents root, the same
                    // place SaveAsync writes.
                    if (await FileExists(fileName, null))
                    {
                        var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                        var file = System.IO.Path.Combine(documentsPath, fileName);

                        string jsonPlainText = System.IO.File.ReadAllText(file);

                        // An empty object, a blank file or a serialized empty string count as no
                        // data, giving null for reference types or the zero value for value types.
                        if (jsonPlainText.Equals("{}") || string.IsNullOrEmpty(jsonPlainText.Trim()) || jsonPlainText.Equals("\"\""))
                        {
                            return default(TResponse);
                        }
                        else
                        {
                            return JsonConvert.DeserializeObject<TResponse>(jsonPlainText);
                        }
                    }
                    else
                    {
                        return default(TResponse);
                    }
                });
            }
            catch(Exception){
                return default(TResponse);
            }
        }

        public void Delete(string fileName)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var file = System.IO.Path.Combine(documentsPath, fileName);
            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
        }

        /// <summary>
        /// Clears attributes so that read-only files can also be deleted, removes the folder's
        /// top-level files, then removes the folder; Directory.Delete with recursive false throws
        /// if subfolders remain.
        /// </summary>
        public void DeleteFolder(string folderName)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string folder = System.IO.Path.Combine(documentsPath, folderName);

            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                foreach (string fileNamePath in files)
                {
                    System.IO.File.SetAttributes(fileNamePath, FileAttributes.Normal);
                    System.IO.File.Delete(fileNamePath);
                }

                Directory.Delete(folder, false);
            }

        }

        public bool ExistRecentCache(string fileName, int cacheTime)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var file = System.IO.Path.Combine(documentsPath, fileName);

            if (System.IO.File.Exists(file))
            {
                // The TimeSpan arguments are days, hours, minutes and seconds, so cacheTime counts
                // hours: a file created at 10:00 with cacheTime 2 is recent until 12:00. Because
                // SaveAsync deletes before writing, creation time follows the last save.
                if (System.IO.File.GetCreationTime(file).Add(new TimeSpan(0, cacheTime, 0, 0)) > DateTime.Now)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes bytes into a nested folder chain under documents/contentFolder, creating each
        /// missing level in turn before descending into it.
        /// </summary>
        public void SaveFile(byte[] byteArray, string fileName, string path, string contentFolder)
        {
            List<string> folders = path.Split('/').ToList();

            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            documentsPath = System.IO.Path.Combine(documentsPath, contentFolder);

            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            foreach (string folder in folders)
            {
                // Empty segments from leading, trailing or doubled slashes are skipped: path
                // "img/2x/" splits into img, 2x and an empty string, giving
                // documents/contentFolder/img/2x/fileName.
                if (folder != string.Empty)
                {
                    string folderPath = System.IO.Path.Combine(documentsPath, folder);
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    documentsPath = System.IO.Path.Combine(documentsPath, folder);
                }
            }

            string filePath = System.IO.Path.Combine(documentsPath, fileName);


            File.WriteAllBytes(filePath, byteArray);

        }

        public void SaveFileTemporal(byte[] byteArray, string fileName)
        {
            var tempPath = System.IO.Path.GetTempPath();

            var filePath = System.IO.Path.Combine(tempPath, fileName);

            // Writes into the temp folder only when fileName is non-empty and does not name an
            // existing directory; otherwise it returns without writing.
            if (!Directory.Exists(filePath) && !fileName.Equals(string.Empty))
            {
                File.WriteAllBytes(filePath, byteArray);
            }
        }

        /// <summary>
        /// Returns null both when the file is missing and when reading it throws.
        /// </summary>
        public async Task<byte[]> GetFile(string fileName, string contentFolder)
        {
            return await Task.Run(() =>
            {
                try
                {
                    var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    documentsPath = System.IO.Path.Combine(documentsPath, contentFolder);

                    var filePath = System.IO.Path.Combine(documentsPath, fileName);

                    if (System.IO.File.Exists(filePath))
                    {
                        return System.IO.File.ReadAllBytes(filePath);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }

            });

        }

        public string GetPersonalPath(string contentFolder)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // The trailing slash lets callers append a file name by plain string concatenation.
            documentsPath = System.IO.Path.Combine(documentsPath, contentFolder + "/");
            return documentsPath;
        }

        public async Task<bool> FileExists(string fileName, string contentFolder)
        {
            return await Task.Run(() =>
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                if (contentFolder != null)
                {
                    documentsPath = System.IO.Path.Combine(documentsPath, contentFolder);
                }

                var filePath = System.IO.Path.Combine(documentsPath, fileName);


                return System.IO.File.Exists(filePath);
            });

        }

        public void DeleteCache(string fileName)
        {

            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // Only files directly in the documents root are scanned; subfolders are not searched.
            var filesInCache = Directory.EnumerateFiles(documentsPath);

            foreach (string filePath in filesInCache)
            {
                // Matching is a substring test on the full path, so any file whose path contains
                // fileName is deleted, not only exact names.
                if (filePath.Contains(fileName))
                {
                    System.IO.File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Deletes the top-level files of the given subfolder, or of the documents root when
        /// contentFolder is null or empty; subfolders and the folder itself are kept.
        /// </summary>
        public async Task DeleteFiles(string contentFolder = null)
        {
            await Task.Run(() =>
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                string path = documentsPath;

                if (!string.IsNullOrEmpty(contentFolder))
                {
                    path = System.IO.Path.Combine(documentsPath, contentFolder);
                }


                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path);
                    foreach (string fileNamePath in files)
                    {
                        System.IO.File.SetAttributes(fileNamePath, FileAttributes.Normal);
                        System.IO.File.Delete(fileNamePath);
                    }
                }

            });

        }

        /// <summary>
        /// Reverses a Base64 payload laid out as a 4-byte uncompressed length followed by a GZip
        /// stream, and decodes the output as UTF-8.
        /// </summary>
        public string Decompress(string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                // The length prefix is read in the machine's byte order and sets the size of the
                // output buffer.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];

                // Rewinds the stream so GZipStream reads from the first compressed byte rather
                // than the end position left by Write.
                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    int totalRead = 0;
                    int read;
                    // Read may return fewer bytes than asked, so the loop keeps filling until the
                    // buffer is full or the stream ends; with a prefix of 5 and only 3
                    // decompressed bytes, the last 2 bytes stay zero and decode as NUL characters.
                    while (totalRead < buffer.Length && (read = gZipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    {
                        totalRead += read;
                    }
                }

                return System.Text.Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Takes a full path, while the other methods resolve names against the documents folder.
        /// </summary>
        public byte[] ReadAllBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }
    }
}
