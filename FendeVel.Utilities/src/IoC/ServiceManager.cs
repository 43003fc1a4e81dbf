using System;
using System.Collections.Concurrent;

namespace FendeVel.Utilities.IoC
{
    /// <summary>Менеджер сервисов: реестр фабрик по типу сервиса</summary>
    public class ServiceManager
    {
        /// <summary>Менеджер сервисов по умолчанию (общий для программы)</summary>
        public static ServiceManager Default { get; } = new ServiceManager();

        private readonly ConcurrentDictionary<Type, Func<object>> _Services = new ConcurrentDictionary<Type, Func<object>>();

        /// <summary>Регистрация сервиса, создаваемого заново при каждом запросе</summary>
        public ServiceManager Register<T>(Func<T> Factory) where T : class
        {
            if (Factory is null) throw new ArgumentNullException(nameof(Factory));
            _Services[typeof(T)] = () => Factory();
            return this;
        }

        /// <summary>Удаление регистрации сервиса</summary>
        public bool Unregister<T>() => _Services.TryRemove(typeof(T), out _);

        /// <summary>Получить сервис, либо null, если он не зарегистрирован</summary>
        public T Get<T>() where T : class => _Services.TryGetValue(typeof(T), out var factory) ? (T)factory() : null;

        /// <summary>Получить сервис; если он не зарегистрирован - исключение</summary>
        public T GetRequired<T>() where T : class =>
            Get<T>() ?? throw new InvalidOperationException($"Сервис {typeof(T)} не зарегистрирован");

        /// <summary>Доступ к сервису: каждое чтение ServiceRequired получает сервис заново</summary>
        public ServiceAccessor<T> ServiceAccessor<T>() where T : class => new ServiceAccessor<T>(this);
    }

    /// <summary>Объект доступа к сервису</summary>
    public class ServiceAccessor<T> where T : class
    {
        private readonly ServiceManager _Manager;

        public ServiceAccessor(ServiceManager Manager) => _Manager = Manager ?? throw new ArgumentNullException(nameof(Manager));

        /// <summary>Сервис; если он не зарегистрирован - исключение</summary>
        public T ServiceRequired => _Manager.GetRequired<T>();
    }
}
