/*
 * Local storage abstraction. It provides typed save and load by file name, and deletion of files,
 * folders or cached entries. It also writes raw bytes into a content folder or a temporary spot,
 * and handles existence checks, path lookup, text decompression and a freshness check on cached
 * files. UserViewModel saves itself under the name User.
 */
using SyraLix.Logic.Models;
using System.Threading.Tasks;

namespace SyraLix.Logic.Contracts
{
    public interface IFileService
    {
        Task SaveAsync<T>(string fileName, T content);

        Task<T> LoadAsync<T>(string filename);

        void Delete(string fileName);

        void DeleteFolder(string folderName);

        void SaveFile(byte[] byteArray, string fileName, string path, string contentFolder);

        void SaveFileTemporal(byte[] byteArray, string fileName);

        Task<byte[]> GetFile(string fileName, string contentFolder);

        Task<bool> FileExists(string fileName, string contentFolder);

        string GetPersonalPath(string contentFolder);

        void DeleteCache(string fileName);

        Task DeleteFiles(string contentFolder = null);

        string Decompress(string compressedText);


        bool ExistRecentCache(string fileName, int cacheTime);

        byte[] ReadAllBytes(string path);
    }
}
