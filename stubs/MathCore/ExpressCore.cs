// Stand-in for members of the MathCore package (not served here) that FendeVel.ExpressCore (007) and
// FendeVel.Configuration (004) call: Angle.ToRadians, IEnumerable.GetMin by a key, FileInfo MD5 string
// and CRC32 (sync and async). Only the called members, each doing the real work.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace MathCore
{
    /// <summary>Угловые константы</summary>
    public static class Angle
    {
        /// <summary>Множитель перевода градусов в радианы (π/180)</summary>
        public const double ToRadians = System.Math.PI / 180;
    }
}

namespace System.Linq
{
    public static class MathCoreGetMinExtensions
    {
        /// <summary>Элемент перечисления с наименьшим значением ключа (первый из равных); default для пустого</summary>
        public static T GetMin<T>(this IEnumerable<T> items, Func<T, double> Selector)
        {
            var result = default(T);
            var min = double.PositiveInfinity;
            var found = false;
            foreach (var item in items)
            {
                var v = Selector(item);
                if (found && !(v < min)) continue;
                result = item;
                min = v;
                found = true;
            }
            return result;
        }
    }
}

namespace System.IO
{
    public static class MathCoreFileInfoHashExtensions
    {
        /// <summary>MD5 содержимого файла строкой из шестнадцатеричных цифр (нижний регистр)</summary>
        public static string ComputeHashMD5String(this FileInfo file)
        {
            using (var md5 = MD5.Create())
            using (var stream = file.OpenRead())
                return ToHex(md5.ComputeHash(stream));
        }

        public static Task<string> ComputeHashMD5StringAsync(this FileInfo file, CancellationToken Cancel = default) =>
            Task.Run(() => file.ComputeHashMD5String(), Cancel);

        private static string ToHex(byte[] hash)
        {
            var result = new Text.StringBuilder(hash.Length * 2);
            foreach (var b in hash) result.Append(b.ToString("x2"));
            return result.ToString();
        }

        private static uint[] __Crc32Table;

        private static uint[] Crc32Table
        {
            get
            {
                if (__Crc32Table != null) return __Crc32Table;
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    var c = i;
                    for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                return __Crc32Table = table;
            }
        }

        /// <summary>CRC-32 (IEEE 802.3) содержимого файла, читаемого блоками заданной длины</summary>
        public static uint CRC32(this FileInfo file, int BufferLength = 4096)
        {
            var table = Crc32Table;
            var crc = 0xFFFFFFFFu;
            var buffer = new byte[BufferLength > 0 ? BufferLength : 4096];
            using (var stream = file.OpenRead())
            {
                int readed;
                while ((readed = stream.Read(buffer, 0, buffer.Length)) > 0)
                    for (var i = 0; i < readed; i++)
                        crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return ~crc;
        }

        public static Task<uint> CRC32Async(this FileInfo file, int BufferLength = 4096, CancellationToken Cancel = default) =>
            Task.Run(() => file.CRC32(BufferLength), Cancel);
    }
}
