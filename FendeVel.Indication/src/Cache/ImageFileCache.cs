/*
 * Implements the ObjectCache contract on disk, mapping each key to a file under one root folder.
 * Every read goes through Get, which checks the expiry trailer and deletes the file once it has
 * expired. Contains, GetCacheItem, AddOrGetExisting, Remove and enumeration are all built on Get.
 * All Set overloads end in the one that takes an absolute expiration. Regions are rejected, and
 * only the null region is accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Caching;

namespace FendeVel.Indication.Cache
{
    /// <summary>
    /// Файловый кэш изображений тайлов карты: значение (только byte[]) хранится в файле, путь
    /// которого строится из ключа внутри корневого каталога. В конец файла дописываются 8 байт
    /// срока хранения (ticks UTC); просроченная запись при чтении удаляется.
    /// </summary>
    public class ImageFileCache : ObjectCache
    {
        private readonly string _RootFolder;

        public ImageFileCache(string RootFolder)
        {
            if (string.IsNullOrEmpty(RootFolder)) throw new ArgumentException("Не задан каталог кэша", nameof(RootFolder));
            // The full path is kept so that Keys can strip this exact prefix by its length.
            _RootFolder = Path.GetFullPath(RootFolder);
            Directory.CreateDirectory(_RootFolder);
        }

        public override string Name => _RootFolder;

        public override DefaultCacheCapabilities DefaultCacheCapabilities => DefaultCacheCapabilities.AbsoluteExpirations;

        /// <summary>
        /// The setter uses InfiniteAbsoluteExpiration, so an entry stored through the indexer never
        /// expires.
        /// </summary>
        public override object this[string key] { get => Get(key); set => Set(key, value, InfiniteAbsoluteExpiration); }

        private string GetPath(string key)
        {
            if (key is null) throw new ArgumentNullException(nameof(key));
            var invalid = Path.GetInvalidFileNameChars();
            // Each part separated by '/' or '\' has its invalid file-name characters replaced with
            // '_', and "." or ".." becomes "_". For example, "tiles/../a" maps to root/tiles/_/a.
            var parts = key.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => new string(p.Select(c => Array.IndexOf(invalid, c) >= 0 ? '_' : c).ToArray()))
                .Select(p => p == "." || p == ".." ? "_" : p)
                .ToArray();
            // The key is rejected when it is empty or consists only of separators, such as "//".
            if (parts.Length == 0) throw new ArgumentException("Пустой ключ", nameof(key));
            return Path.Combine(_RootFolder, Path.Combine(parts));
        }

        public override object Get(string key, string regionName = null)
        {
            CheckRegion(regionName);
            var path = GetPath(key);
            if (!File.Exists(path)) return null;
            var data = File.ReadAllBytes(path);
            // A file too short to hold the 8-byte trailer is treated as a missing entry.
            if (data.Length < sizeof(long)) return null;
            // The trailer is read with BitConverter in machine byte order, matching how Set writes
            // it.
            var expiration = BitConverter.ToInt64(data, data.Length - sizeof(long));
            if (expiration < DateTime.UtcNow.Ticks)
            {
                // A read of an expired entry deletes its file.
                File.Delete(path);
                return null;
            }
            var value = new byte[data.Length - sizeof(long)];
            Array.Copy(data, value, value.Length);
            return value;
        }

        /// <summary>
        /// Only the policy's AbsoluteExpiration is used; a null policy means no expiry.
        /// </summary>
        public override void Set(string key, object value, CacheItemPolicy policy, string regionName = null) =>
            Set(key, value, policy?.AbsoluteExpiration ?? InfiniteAbsoluteExpiration, regionName);

        public override void Set(string key, object value, DateTimeOffset absoluteExpiration, string regionName = null)
        {
            CheckRegion(regionName);
            if (value is not byte[] buffer) throw new NotSupportedException("Значение кэша должно быть массивом байт");
            var path = GetPath(key);
            // Creates the subfolders named by the key's parts.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create overwrites any existing entry, and its old trailer with it.
            using var stream = File.Create(path);
            stream.Write(buffer, 0, buffer.Length);
            stream.Write(BitConverter.GetBytes(absoluteExpiration.UtcTicks), 0, sizeof(long));
        }

        public override void Set(CacheItem item, CacheItemPolicy policy) => Set(item.Key, item.Value, policy, item.RegionName);

        public override CacheItem GetCacheItem(string key, string regionName = null) =>
            Get(key, regionName) is { } value ? new CacheItem(key, value) : null;

        public override bool Contains(string key, string regionName = null) => Get(key, regionName) != null;

        public override object AddOrGetExisting(string key, object value, CacheItemPolicy policy, string regionName = null)
        {
            // An entry that is present and not expired is returned without writing. A null return
            // means the value was added.
            if (Get(key, regionName) is { } existing) return existing;
            Set(key, value, policy, regionName);
            return null;
        }

        public override object AddOrGetExisting(string key, object value, DateTimeOffset absoluteExpiration, string regionName = null)
        {
            if (Get(key, regionName) is { } existing) return existing;
            Set(key, value, absoluteExpiration, regionName);
            return null;
        }

        public override CacheItem AddOrGetExisting(CacheItem item, CacheItemPolicy policy) =>
            new(item.Key, AddOrGetExisting(item.Key, item.Value, policy, item.RegionName), item.RegionName);

        public override object Remove(string key, string regionName = null)
        {
            // Reads before deleting, so an expired entry returns null but its file is still
            // removed.
            var value = Get(key, regionName);
            var path = GetPath(key);
            if (File.Exists(path)) File.Delete(path);
            return value;
        }

        public override IDictionary<string, object> GetValues(IEnumerable<string> keys, string regionName = null) =>
            keys.ToDictionary(k => k, k => Get(k, regionName));

        private IEnumerable<string> Keys() => Directory.Exists(_RootFolder)
            ? Directory.EnumerateFiles(_RootFolder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(_RootFolder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/'))
            : Enumerable.Empty<string>();

        public override long GetCount(string regionName = null)
        {
            CheckRegion(regionName);
            // Counts every file under the root, including expired files that no read has deleted
            // yet.
            return Keys().LongCount();
        }

        protected override IEnumerator<KeyValuePair<string, object>> GetEnumerator() =>
            Keys().Select(k => new KeyValuePair<string, object>(k, Get(k))).Where(p => p.Value != null).GetEnumerator();

        public override CacheEntryChangeMonitor CreateCacheEntryChangeMonitor(IEnumerable<string> keys, string regionName = null) =>
            throw new NotSupportedException("Файловый кэш не поддерживает наблюдение за записями");

        private static void CheckRegion(string regionName)
        {
            if (regionName != null) throw new NotSupportedException("Файловый кэш не поддерживает области");
        }
    }
}
