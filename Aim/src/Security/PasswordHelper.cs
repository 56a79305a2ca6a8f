/*
 * Generates random salts and passwords and makes salted SHA-384 hashes as Base64 text. HashMatch
 * rehashes the entered password with the stored salt through EncryptString and compares the result
 * with the stored hash.
 */
#region Using Directives

using System;
using System.Security.Cryptography;
using System.Text;

#endregion // Using Directives

namespace Aim.Security
{
  public static class PasswordHelper
  {
    public static string GenerateSalt()
    {
      // Six bytes encode to exactly eight Base64 characters with no padding, since 6 is a multiple
      // of 3.
      var buffer = new byte[6];

      var cspProvider = new RNGCryptoServiceProvider();
      cspProvider.GetBytes(buffer);

      return Convert.ToBase64String(buffer);
    }

    public static string GenerateRandomPassword()
    {
      var lettersOnly = @"^[A-Za-z]*$";

      var password = @"A";

      // The seed "A" forces at least one draw. Any draw made only of letters is drawn again, so
      // the result holds at least one digit, '+' or '/'.
      while (System.Text.RegularExpressions.Regex.IsMatch(password, lettersOnly))
      {
        var buffer = new byte[6];

        var cspProvider = new RNGCryptoServiceProvider();
        cspProvider.GetBytes(buffer);

        password = Convert.ToBase64String(buffer);
      }

      return password;
    }

    public static string EncryptString(string toEncrypt, string salt)
    {
      // The salt goes before the text, so HashMatch must hash in the same order to match.
      var toEncryptSalted = string.Concat(salt, toEncrypt);

      var encMgr = new UTF8Encoding();

      var originalBytes = encMgr.GetBytes(toEncryptSalted);

      var sha384 = new SHA384Managed();

      return Convert.ToBase64String(sha384.ComputeHash(originalBytes)); // encoded
    }

    public static bool HashMatch(string dbHashedPassword, string dbSalt, string enteredPassword)
    {
      // A missing stored hash or salt never matches.
      if (null == dbHashedPassword || null == dbSalt)
      {
        return false;
      }
      else
      {
        // A null entered password is hashed as the empty string.
        enteredPassword = enteredPassword ?? string.Empty;

        return dbHashedPassword.Equals(EncryptString(enteredPassword, dbSalt));
      }
    }
  }
}
