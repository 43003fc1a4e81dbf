/*
 * Role manager that keeps the role store passed to its constructor. Disposing the manager disposes
 * that store, so the store's lifetime ends with the manager's.
 */
using FendeVel.Utilities.Identity;
using System;

namespace FendeVel.Database.Identity
{
    internal class RoleManager : IRoleManager<Role>, IDisposable
    {
        #region Поля

        private readonly IRoleStore<Role> _RoleStore;

        #endregion

        #region Конструктор

        /// <summary>Инициализация нового экземпляра менеджера ролей</summary>
        /// <param name="RoleStore">Хранилище ролей</param>
        public RoleManager(IRoleStore<Role> RoleStore) => _RoleStore = RoleStore;

        #endregion

        /// <inheritdoc />
        public void Dispose() => _RoleStore.Dispose();
    }
}
