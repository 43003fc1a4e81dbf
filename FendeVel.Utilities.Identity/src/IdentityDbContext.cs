using FendeVel.Utilities.Identity;
using System.Data.Common;
using System.Data.Entity;

namespace FendeVel.Utilities.Identity
{
    /// <summary>
    /// Wrapper class for Entity Container to represent as Identity DbContext for User, Role, and Login Info.
    /// </summary>
    /// <typeparam name="TUser">Custom User</typeparam>
    /// <typeparam name="TRole">Custom Role</typeparam>
    /// <typeparam name="TLoginInfo">Custom Login Info</typeparam>
    public abstract partial class IdentityDbContext<TUser, TRole, TLoginInfo> : DbContext
        where TUser : class, IUser
        where TRole : class, IRole
        where TLoginInfo : class, ILoginInfo<TUser>
    {
        /// <summary>
        /// Default.
        /// </summary>
        protected IdentityDbContext() { }

        /// <summary>
        /// With connection string.
        /// </summary>
        /// <param name="ConnectionString">Connection string.</param>
        protected IdentityDbContext(string ConnectionString) 
            : base(ConnectionString) { }
        
        /// <summary>
        /// With existing connection.
        /// </summary>
        /// <param name="Connection">Database connection.</param>
        /// <param name="ContextOwnConnection">Boolean value to represent if context owns the connection.</param>
        protected IdentityDbContext(DbConnection Connection, bool ContextOwnConnection) 
            : base(Connection, ContextOwnConnection) { }

        /// <summary>
        /// Represent model creation of Entity Framework.
        /// </summary>
        /// <param name="model"><see cref="DbModelBuilder"/></param>
        protected override void OnModelCreating(DbModelBuilder model)
        {
            // Entity Framework builds the model once per derived context type and caches it, so
            // this runs on first use rather than for every instance; changes here never follow
            // per-connection settings. Derived contexts that override this method should still
            // call it so that configuration added at this level keeps applying to their users,
            // roles and login records.
            base.OnModelCreating(model);
        }
    }
}
