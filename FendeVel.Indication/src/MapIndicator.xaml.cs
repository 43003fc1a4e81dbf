/*
 * Map viewing window that sets up a file tile cache in "maps", keeping tiles at least 30 days,
 * before loading its XAML.
 */
using System.Runtime.Caching;
using System.Windows;
using MapControl;
using FendeVel.Indication.Cache;

namespace FendeVel.Indication
{
    /// <summary> Окно просмотра карт </summary>
    public partial class MapIndicator
    {
        public MapIndicator()
        {
            // The cache is static, so later windows keep an existing file cache.
            if (!(TileImageLoader.Cache is ImageFileCache))
            {
                TileImageLoader.Cache = new ImageFileCache("maps");
                TileImageLoader.MinimumCacheExpiration = System.TimeSpan.FromDays(30);
            }

            InitializeComponent();
        }
    }
}
