using System.Data.Entity;

namespace FendeVel.Utilities.Identity
{
    public abstract partial class IdentityDbContext<TUser, TRole, TLoginInfo>
    {
        /// <summary>Пользователи</summary>
        public DbSet<TUser> Users { get; set; }

        /// <summary>Роли</summary>
        public DbSet<TRole> Roles { get; set; }

        /// <summary>Сведения о входах</summary>
        public DbSet<TLoginInfo> LoginInfos { get; set; }
    }
}
