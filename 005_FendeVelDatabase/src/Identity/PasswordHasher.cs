using System.Data.Entity;
using System.Text;
using System.Security.Cryptography;

namespace FendeVel.Database.Identity
{
  using Domain.Identity;
  using Utilities.Identity;

  class PasswordHasher : IPasswordHasher<User>
  {
    public byte[] HashPassword(User User, string Password)
    {
      return CalculateHash(User.Name, Password);
    }

    public bool VerifyHashedPassword(User User, byte[] PasswordHash, string Password)
    {
      return IsEquals(PasswordHash, CalculateHash(User.Name, Password));
    }


    static byte[] CalculateHash(string UserName, string Password)
    {
      byte[] Buffer = Encoding.UTF8.GetBytes(Password + UserName);
      SHA256Managed Sha256 = new SHA256Managed();
      return Sha256.ComputeHash(Buffer);
    }
    static bool IsEquals(byte[] a, byte[] b)
    {
      if (a == null || b == null || a.Length != b.Length)
        return false;
      for (int i = 0; i < a.Length; ++i)
        if (a[i] != b[i])
          return false;
      return true;
    }
  }
}
