/*
 * Declares the identity contracts: marker interfaces for users and roles, a login record tied to a
 * user with a default implementation, store and manager interfaces for roles, and a password
 * hasher that works with byte-array hashes.
 */
using System;
using System.Collections.Generic;

namespace FendeVel.Utilities.Identity
{
    /// <summary>Пользователь</summary>
    public interface IUser { }

    /// <summary>Роль пользователя</summary>
    public interface IRole { }

    /// <summary>Сведения о входе пользователя</summary>
    public interface ILoginInfo<TUser> where TUser : class, IUser
    {
        int LoginInfoId { get; set; }

        DateTime LoginTime { get; set; }

        TUser User { get; set; }
    }

    /// <summary>Сведения о входе пользователя</summary>
    public class LoginInfo<TUser> : ILoginInfo<TUser> where TUser : class, IUser
    {
        public int LoginInfoId { get; set; }

        public DateTime LoginTime { get; set; }

        /// <summary>
        /// The property is virtual so that a derived type can override the navigation to the user.
        /// </summary>
        public virtual TUser User { get; set; }
    }

    /// <summary>Хранилище ролей</summary>
    public interface IRoleStore<TRole> : IDisposable where TRole : class, IRole { }

    /// <summary>Менеджер ролей</summary>
    public interface IRoleManager<TRole> where TRole : class, IRole { }
}

namespace FendeVel.Domain.Identity
{
    /// <summary>Вычисление и проверка хеша пароля пользователя</summary>
    public interface IPasswordHasher<in TUser>
    {
        /// <summary>
        /// TUser is contravariant, so a hasher written for a base user type can be used where a
        /// hasher for a derived user type is expected.
        /// </summary>
        byte[] HashPassword(TUser User, string Password);

        bool VerifyHashedPassword(TUser User, byte[] PasswordHash, string Password);
    }
}
