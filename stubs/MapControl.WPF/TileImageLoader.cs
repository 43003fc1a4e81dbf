// Stand-in for XAML Map Control's MapControl.TileImageLoader (MapControl.WPF package): only the
// static cache settings the program sets. No tiles are downloaded by this stand-in.
using System;
using System.Runtime.Caching;

namespace MapControl
{
    public static class TileImageLoader
    {
        /// <summary>Кэш изображений тайлов</summary>
        public static ObjectCache Cache { get; set; } = MemoryCache.Default;

        /// <summary>Минимальный срок хранения тайла в кэше</summary>
        public static TimeSpan MinimumCacheExpiration { get; set; } = TimeSpan.FromHours(1);
    }
}
