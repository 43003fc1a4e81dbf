/*
 * Describes a role entity and seeds the three built-in roles. SeedData adds Admin, User and
 * Manager, saves, then grants the Admin role Full access to the full-access functionality and
 * saves again. Equality and hash codes use RoleId alone, so two unsaved roles that both still hold
 * 0 compare equal.
 */
using MathCore.Annotations;
using FendeVel.Utilities.Identity;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;

namespace FendeVel.Database.Identity
{
    public class Role : IRole, IEquatable<Role>
    {
        #region Свойства

        public int RoleId { get; set; }

        public string Name { get; set; }

        public virtual ICollection<User> Users { get; set; } = new List<User>();

        public virtual ICollection<ApplicationFunctionalityRoleAccess> FunctionalityAccess { get; set; } = new List<ApplicationFunctionalityRoleAccess>();

        #endregion

        #region Методы

        public static void SeedData([NotNull] FendeVelContext context)
        {
            // The Admin role marks a seeded database. When it exists the method returns at once,
            // so the access grant below is skipped as well.
            var data_already_exists = context.Roles.Any(role => role.Name == Admin);

            if (data_already_exists)
                return;

            // Keyed on Name, so a role whose name already exists is updated rather than added a
            // second time.
            context.Roles.AddOrUpdate(
                r => r.Name,
                new Role { Name = Admin },
                new Role { Name = Role.User },
                new Role { Name = Manager });

            context.SaveChanges();

            // The save above lets this query find the Admin row that was just inserted.
            var admin_role = context.Roles.First(r => r.Name == Admin);
            // First throws when no functionality has this name, so that row has to be seeded
            // before this method runs.
            var full_access = context.ApplicationFunctionality.First(f => f.Name == ApplicationFunctionality.FullAccess);

            var admin_has_access = admin_role.FunctionalityAccess.Any(access => access.Functionality.Name == full_access.Name);
            if (admin_has_access)
                return;

            admin_role.FunctionalityAccess.Add(new ApplicationFunctionalityRoleAccess
            {
                Role = admin_role,
                Functionality = full_access,
                Level = ApplicationFunctionalityAccessLevel.Full
            });

            context.SaveChanges();
        }

        #endregion

        #region IEquatable

        /// <inheritdoc />
        public bool Equals(Role other) => other != null && (ReferenceEquals(this, other) || this.RoleId == other.RoleId);

        /// <inheritdoc />
        public override bool Equals(object obj) => obj != null && (ReferenceEquals(this, obj) || this.Equals(obj as Role));

        /// <inheritdoc />
        public override int GetHashCode() => this.RoleId;

        #endregion


        #region Константы

        public const string Admin = "Admin";
        public const string User = "User";
        public const string Manager = "Manager";

        #endregion
    }
}
