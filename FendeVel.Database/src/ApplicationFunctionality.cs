/*
 * Entity Framework model of named application functions and the access levels granted on them to
 * roles and users. Each grant row links one functionality to a role or a user, and its required
 * functionality and level come from the shared abstract base. SeedData upserts the FullAccess
 * entry by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Migrations;
using System.Diagnostics;
using MathCore.Annotations;
using FendeVel.Database.Identity;

namespace FendeVel.Database
{
    [DebuggerDisplay("{" + nameof(Name) + "}")]
    public class ApplicationFunctionality : IEquatable<ApplicationFunctionality>
    {
        public const string FullAccess = "FullAccess";

        public int Id { get; set; }

        /// <summary>
        /// The length limit keeps the column bounded, so the unique index on Name can be created.
        /// Name is also the match key that SeedData uses.
        /// </summary>
        [Required, Index(IsUnique = true), StringLength(200)]
        public string Name { get; set; }

        public string Description { get; set; }

        public string MetaData { get; set; }

        public virtual ICollection<ApplicationFunctionalityRoleAccess> RolesAccess { get; set; }

        public virtual ICollection<ApplicationFunctionalityUserAccess> UsersAccess { get; set; }

        /// <summary>
        /// AddOrUpdate matches on Name, so repeated seeding updates the existing FullAccess row
        /// instead of adding a second one. Saving the changes is left to the caller.
        /// </summary>
        public static void SeedData([NotNull] FendeVelContext context)
        {
            var functionality = context.ApplicationFunctionality;
            functionality.AddOrUpdate(f => f.Name,
                new ApplicationFunctionality
                {
                    Name = FullAccess,
                    Description = "Полный доступ ко всем функциям приложения",
                });
        }

        /// <summary>
        /// Identity rests on Id alone: two unsaved instances that both have Id 0 are equal and
        /// share hash 0, whatever their names.
        /// </summary>
        public bool Equals(ApplicationFunctionality other) => other != null && (ReferenceEquals(this, other) || Id == other.Id);
        public override bool Equals(object obj) => obj != null && (ReferenceEquals(this, obj) || Equals(obj as ApplicationFunctionality));
        public override int GetHashCode() => Id;
    }

    [DebuggerDisplay("Role {Role.Name} - func:{Functionality.Name} - {Level}")]
    public class ApplicationFunctionalityRoleAccess : ApplicationFunctionalityAccess
    {
        public int Id { get; set; }

        [Required]
        public virtual Role Role { get; set; }

        public string MetaData { get; set; }
    }

    [DebuggerDisplay("User {User.Name} - func:{Functionality.Name} - {Level}")]
    public class ApplicationFunctionalityUserAccess : ApplicationFunctionalityAccess
    {
        public int Id { get; set; }

        [Required]
        public virtual User User { get; set; }

        public string MetaData { get; set; }
    }

    public abstract class ApplicationFunctionalityAccess
    {
        [Required] public virtual ApplicationFunctionality Functionality { get; set; }

        [Required] public ApplicationFunctionalityAccessLevel Level { get; set; }
    }
}
