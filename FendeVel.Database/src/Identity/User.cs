/*
 * Maps a program user to the Users table, with the name in the Username column and only a password
 * hash stored; SetPassword computes that hash from the plain text together with this User object.
 * Current is one static slot shared by the whole program.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using FendeVel.Utilities.Identity;

namespace FendeVel.Database.Identity
{
    /// <summary>Пользователь</summary>
    public class User : IUser
    {
        /// <summary>Текущий пользователь программы</summary>
        public static User Current { get; set; }

        public int UserId { get; set; }

        /// <summary>Имя пользователя (столбец Username)</summary>
        [Required, Column("Username")]
        public string Name { get; set; }

        /// <summary>Хеш пароля</summary>
        [Required]
        public byte[] Password { get; set; }

        public string Patronymic { get; set; }

        public string Surname { get; set; }

        public long AccessPermissions { get; set; }

        /// <summary>
        /// Both collections start as empty lists, so a new User can be given roles or access
        /// entries before EF loads or saves it.
        /// </summary>
        public virtual ICollection<Role> Roles { get; set; } = new List<Role>();

        public virtual ICollection<ApplicationFunctionalityUserAccess> FunctionalityAccess { get; set; } = new List<ApplicationFunctionalityUserAccess>();

        /// <summary>Установка пароля: сохраняется его хеш (зависит от имени пользователя)</summary>
        public void SetPassword(string Password) => this.Password = new PasswordHasher().HashPassword(this, Password);
    }
}
