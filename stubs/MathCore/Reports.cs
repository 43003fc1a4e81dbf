// Stand-in for members of the MathCore package (not served here) that FendeVel.Reports (010) and the
// document builder of FendeVel.Utilities (012) call: Factory<T> and the InitializeObject extension.
using System;

namespace MathCore
{
    /// <summary>Фабрика объектов: каждый вызов Create порождает новый объект делегатом-создателем</summary>
    public class Factory<T>
    {
        private readonly Func<T> _Creator;

        public Factory(Func<T> Creator) => _Creator = Creator ?? throw new ArgumentNullException(nameof(Creator));

        public T Create() => _Creator();
    }
}

namespace System
{
    public static class ObjectInitializeExtensions
    {
        /// <summary>Выполнить действие над объектом и вернуть этот объект (для цепочек в конструкторах)</summary>
        public static T InitializeObject<T>(this T obj, Action<T> Initializer)
        {
            Initializer?.Invoke(obj);
            return obj;
        }
    }
}
