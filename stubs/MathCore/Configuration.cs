// Stand-in for members of the MathCore package (not served here) that FendeVel.Configuration (004)
// and others call: DictionaryKeySafe, LamdaDictionary, Distinct by key, Async, IProgress projection
// (Select) and YieldAwaitable.ConfigureAwait. Only the called members, each doing the real work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace MathCore
{
    /// <summary>Словарь, возвращающий значение по умолчанию для отсутствующего ключа; запись по индексу добавляет или заменяет</summary>
    public class DictionaryKeySafe<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _Dictionary;

        public DictionaryKeySafe() => _Dictionary = new Dictionary<TKey, TValue>();

        public DictionaryKeySafe(IDictionary<TKey, TValue> Dictionary) => _Dictionary = new Dictionary<TKey, TValue>(Dictionary);

        public TValue this[TKey key]
        {
            get => _Dictionary.TryGetValue(key, out var value) ? value : default;
            set => _Dictionary[key] = value;
        }

        public ICollection<TKey> Keys => _Dictionary.Keys;
        public ICollection<TValue> Values => _Dictionary.Values;
        public int Count => _Dictionary.Count;
        public bool IsReadOnly => false;
        public void Add(TKey key, TValue value) => _Dictionary[key] = value;
        public void Add(KeyValuePair<TKey, TValue> item) => _Dictionary[item.Key] = item.Value;
        public void Clear() => _Dictionary.Clear();
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_Dictionary).Contains(item);
        public bool ContainsKey(TKey key) => _Dictionary.ContainsKey(key);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index) => ((ICollection<KeyValuePair<TKey, TValue>>)_Dictionary).CopyTo(array, index);
        public bool Remove(TKey key) => _Dictionary.Remove(key);
        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_Dictionary).Remove(item);
        public bool TryGetValue(TKey key, out TValue value) => _Dictionary.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _Dictionary.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Словарь только для чтения, значения которого вычисляются функцией, а перечень пар - перечислителем</summary>
    public class LamdaDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Func<TKey, TValue> _Getter;
        private readonly Func<IEnumerable<KeyValuePair<TKey, TValue>>> _Enumerator;

        public LamdaDictionary(Func<TKey, TValue> Getter, Func<IEnumerable<KeyValuePair<TKey, TValue>>> Enumerator)
        {
            _Getter = Getter ?? throw new ArgumentNullException(nameof(Getter));
            _Enumerator = Enumerator ?? throw new ArgumentNullException(nameof(Enumerator));
        }

        public TValue this[TKey key] { get => _Getter(key); set => throw new NotSupportedException(); }

        public ICollection<TKey> Keys => this.Select(p => p.Key).ToArray();
        public ICollection<TValue> Values => this.Select(p => p.Value).ToArray();
        public int Count => _Enumerator().Count();
        public bool IsReadOnly => true;
        public bool ContainsKey(TKey key) => _Enumerator().Any(p => Equals(p.Key, key));
        public bool Contains(KeyValuePair<TKey, TValue> item) => _Enumerator().Contains(item);
        public bool TryGetValue(TKey key, out TValue value)
        {
            foreach (var pair in _Enumerator())
                if (Equals(pair.Key, key)) { value = pair.Value; return true; }
            value = default;
            return false;
        }
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index) => _Enumerator().ToArray().CopyTo(array, index);
        public void Add(TKey key, TValue value) => throw new NotSupportedException();
        public void Add(KeyValuePair<TKey, TValue> item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Remove(TKey key) => throw new NotSupportedException();
        public bool Remove(KeyValuePair<TKey, TValue> item) => throw new NotSupportedException();
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _Enumerator().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace System.Linq
{
    public static class MathCoreDistinctByKeyExtensions
    {
        /// <summary>Элементы с неповторяющимся ключом (первый из повторов)</summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> items, Func<T, TKey> KeySelector)
        {
            var keys = new HashSet<TKey>();
            foreach (var item in items)
                if (keys.Add(KeySelector(item)))
                    yield return item;
        }
    }
}

namespace System
{
    public static class MathCoreAsyncExtensions
    {
        /// <summary>Выполнить функцию над объектом в пуле потоков</summary>
        public static Task<TResult> Async<T, TResult>(this T obj, Func<T, TResult> function) => Task.Run(() => function(obj));

        /// <summary>Объект прогресса, переводящий значения типа TSource в значения исходного прогресса</summary>
        public static IProgress<TSource> Select<TSource, TTarget>(this IProgress<TTarget> progress, Func<TSource, TTarget> selector) =>
            new ProjectionProgress<TSource, TTarget>(progress, selector);

        private sealed class ProjectionProgress<TSource, TTarget> : IProgress<TSource>
        {
            private readonly IProgress<TTarget> _Progress;
            private readonly Func<TSource, TTarget> _Selector;
            public ProjectionProgress(IProgress<TTarget> Progress, Func<TSource, TTarget> Selector) { _Progress = Progress; _Selector = Selector; }
            public void Report(TSource value) => _Progress?.Report(_Selector(value));
        }
    }
}

namespace System.Threading.Tasks
{
    public static class MathCoreYieldAwaitableExtensions
    {
        /// <summary>Task.Yield() с выбором: продолжать в захваченном контексте или в пуле потоков</summary>
        public static ConfiguredYieldAwaitable ConfigureAwait(this YieldAwaitable _, bool ContinueOnCapturedContext) =>
            new ConfiguredYieldAwaitable(ContinueOnCapturedContext);
    }

    public readonly struct ConfiguredYieldAwaitable
    {
        private readonly bool _ContinueOnCapturedContext;
        public ConfiguredYieldAwaitable(bool ContinueOnCapturedContext) => _ContinueOnCapturedContext = ContinueOnCapturedContext;
        public Awaiter GetAwaiter() => new Awaiter(_ContinueOnCapturedContext);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly bool _ContinueOnCapturedContext;
            public Awaiter(bool ContinueOnCapturedContext) => _ContinueOnCapturedContext = ContinueOnCapturedContext;
            public bool IsCompleted => false;
            public void GetResult() { }

            public void OnCompleted(Action continuation)
            {
                if (_ContinueOnCapturedContext) default(YieldAwaitable).GetAwaiter().OnCompleted(continuation);
                else ThreadPool.QueueUserWorkItem(s => ((Action)s)(), continuation);
            }

            public void UnsafeOnCompleted(Action continuation)
            {
                if (_ContinueOnCapturedContext) default(YieldAwaitable).GetAwaiter().UnsafeOnCompleted(continuation);
                else ThreadPool.UnsafeQueueUserWorkItem(s => ((Action)s)(), continuation);
            }
        }
    }
}
