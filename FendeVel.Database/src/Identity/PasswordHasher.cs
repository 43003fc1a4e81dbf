/*
 * Hashes passwords with salted PBKDF2 and checks them against either that layout or the older
 * 32-byte SHA-256 form. HashPassword writes the header with WriteUInt32, then the salt, then the
 * derived key. VerifyHashedPassword chooses the form by length, reads the header back with
 * ReadUInt32, and derives a key again with the stored salt, iteration count and key length. It
 * then compares the two keys with IsEquals.
 */
using System;
using System.Data.Entity;
using System.Text;
using System.Security.Cryptography;

namespace FendeVel.Database.Identity
{
  using Domain.Identity;
  using Utilities.Identity;

  /// <summary>
  /// Stored form: 0x01, then the PRF (2 = HMAC-SHA512), the iteration count and the salt length as
  /// big-endian uint32, the random salt and the PBKDF2 key of the password followed by the user
  /// name. A 32-byte hash is the earlier unsalted SHA-256 form, which is still verified.
  /// </summary>
  class PasswordHasher : IPasswordHasher<User>
  {
    const int Prf = 2, Iterations = 100000, SaltLength = 16, KeyLength = 32;

    public byte[] HashPassword(User User, string Password)
    {
      var salt = new byte[SaltLength];
      using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
      // The header takes 13 bytes: one version byte and three 4-byte fields at offsets 1, 5 and 9.
      // With a 16-byte salt and a 32-byte key the total is 61 bytes.
      var result = new byte[13 + SaltLength + KeyLength];
      result[0] = 1;
      WriteUInt32(result, 1, Prf);
      WriteUInt32(result, 5, Iterations);
      WriteUInt32(result, 9, SaltLength);
      Array.Copy(salt, 0, result, 13, SaltLength);
      Array.Copy(CalculateHash(User.Name, Password, salt, Iterations, KeyLength), 0, result, 13 + SaltLength, KeyLength);
      return result;
    }

    public bool VerifyHashedPassword(User User, byte[] PasswordHash, string Password)
    {
      // Any 32-byte array is treated as the older form. The new layout is never that short, so
      // this test has to come first.
      if (PasswordHash?.Length == 32)
        return IsEquals(PasswordHash, CalculateHash(User.Name, Password));
      if (PasswordHash == null || PasswordHash.Length < 13 || PasswordHash[0] != 1 || ReadUInt32(PasswordHash, 1) != Prf)
        return false;
      var iterations = ReadUInt32(PasswordHash, 5);
      var salt_length = ReadUInt32(PasswordHash, 9);
      // The key is whatever follows the salt, for example 61 - 13 - 16 = 32. An oversized salt
      // length makes this small or negative, and the check below rejects it.
      var key_length = PasswordHash.Length - 13 - salt_length;
      if (iterations < 1 || salt_length < 8 || key_length < 16)
        return false;
      var salt = new byte[salt_length];
      var key = new byte[key_length];
      Array.Copy(PasswordHash, 13, salt, 0, salt_length);
      Array.Copy(PasswordHash, 13 + salt_length, key, 0, key_length);
      return IsEquals(key, CalculateHash(User.Name, Password, salt, iterations, key_length));
    }

    static byte[] CalculateHash(string UserName, string Password, byte[] Salt, int Iterations, int Length)
    {
      // The user name is part of the derived input, so changing User.Name stops the stored hash
      // from verifying.
      using (var pbkdf2 = new Rfc2898DeriveBytes(Password + UserName, Salt, Iterations, HashAlgorithmName.SHA512))
        return pbkdf2.GetBytes(Length);
    }

    static void WriteUInt32(byte[] Buffer, int Offset, int Value)
    {
      for (int i = 0; i < 4; ++i)
        Buffer[Offset + i] = (byte)(Value >> (24 - 8 * i));
    }

    static int ReadUInt32(byte[] Buffer, int Offset)
    {
      var value = 0;
      for (int i = 0; i < 4; ++i)
        value = value << 8 | Buffer[Offset + i];
      return value;
    }


    static byte[] CalculateHash(string UserName, string Password)
    {
      // The password and user name are joined in the same order as in the PBKDF2 path.
      byte[] Buffer = Encoding.UTF8.GetBytes(Password + UserName);
      SHA256Managed Sha256 = new SHA256Managed();
      return Sha256.ComputeHash(Buffer);
    }
    static bool IsEquals(byte[] a, byte[] b)
    {
      // Null arrays and arrays of different lengths count as a mismatch before any bytes are
      // compared.
      if (a == null || b == null || a.Length != b.Length)
        return false;
      for (int i = 0; i < a.Length; ++i)
        if (a[i] != b[i])
          return false;
      return true;
    }
  }
}
