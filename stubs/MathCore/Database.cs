// Stand-in for MathCore members called by 005 (FendeVel.Database): LambdaEqualityComparer<T>,
// double.Round(digits), string.IsNotNullOrWhiteSpace(), IEnumerable<T>.AsBlockEnumerable(size)
// and DisposeAfterAsync. Placed in the namespaces the callers import.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MathCore
{
    /// <summary>Сравнитель на основе функций сравнения и хеширования</summary>
    public class LambdaEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _Comparer;
        private readonly Func<T, int> _Hash;

        public LambdaEqualityComparer(Func<T, T, bool> Comparer, Func<T, int> Hash)
        {
            _Comparer = Comparer ?? throw new ArgumentNullException(nameof(Comparer));
            _Hash = Hash ?? throw new ArgumentNullException(nameof(Hash));
        }

        public bool Equals(T x, T y) => _Comparer(x, y);

        public int GetHashCode(T obj) => _Hash(obj);
    }
}

namespace System
{
    public static class MathCoreDatabaseExtensions
    {
        /// <summary>Округление до заданного числа знаков после запятой</summary>
        public static double Round(this double x, int Digits) => Math.Round(x, Digits);

        public static bool IsNotNullOrWhiteSpace(this string str) => !string.IsNullOrWhiteSpace(str);

        /// <summary>Выполнить асинхронное действие с объектом и освободить его по завершении</summary>
        public static async Task<TResult> DisposeAfterAsync<T, TResult>(this T obj, CancellationToken Cancel, Func<T, CancellationToken, Task<TResult>> action)
            where T : IDisposable
        {
            using (obj) return await action(obj, Cancel).ConfigureAwait(false);
        }
    }
}

namespace System.Linq
{
    public static class MathCoreBlockEnumerableExtensions
    {
        /// <summary>Разбиение последовательности на блоки заданного размера (последний может быть короче)</summary>
        /// <param name="BlockSize">Размер блока</param>
        /// <param name="SkipEmpty">Не выдавать пустой последний блок</param>
        public static IEnumerable<T[]> AsBlockEnumerable<T>(this IEnumerable<T> items, int BlockSize, bool SkipEmpty = true)
        {
            if (items is null) throw new ArgumentNullException(nameof(items));
            if (BlockSize <= 0) throw new ArgumentOutOfRangeException(nameof(BlockSize));
            var block = new List<T>(BlockSize);
            foreach (var item in items)
            {
                block.Add(item);
                if (block.Count < BlockSize) continue;
                yield return block.ToArray();
                block.Clear();
            }
            if (block.Count > 0 || !SkipEmpty) yield return block.ToArray();
        }
    }
}
