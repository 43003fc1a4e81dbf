using FendeVel.Utilities.IoC;

namespace FendeVel.Database
{
    /// <summary>Регистрация сервисов базы данных</summary>
    public static class DatabaseServices
    {
        /// <summary>
        /// Регистрирует контекст БД: каждый запрос <see cref="FendeVelContext"/> (AlgorithmsAirport, CheckAirports)
        /// получает новый контекст по текущему <see cref="WELVOTECDatabase.ConnectionName"/>.
        /// Без регистрации поиск аэропортов работает по файлу аэропортов.
        /// </summary>
        public static ServiceManager Register(ServiceManager Manager = null) =>
            (Manager ?? ServiceManager.Default).Register(() => WELVOTECDatabase.GetContext());
    }
}
