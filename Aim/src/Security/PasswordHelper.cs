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
      var buffer = new byte[6];

      var cspProvider = new RNGCryptoServiceProvider();
      cspProvider.GetBytes(buffer);

      return Convert.ToBase64String(buffer);
    }

    public static string GenerateRandomPassword()
    {
      var r = @"^[A-Za-z]*$";

      var hasLetters = @"A";

      while (System.Text.RegularExpressions.Regex.IsMatch(hasLetters, r))
      {
        var buffer = new byte[6];

        var cspProvider = new RNGCryptoServiceProvider();
        cspProvider.GetBytes(buffer);

        hasLetters = Convert.ToBase64String(buffer);
      }

      return hasLetters;
    }

    public static string EncryptString(string toEncrypt, string salt)
    {
      var toEncryptSalted = string.Concat(salt, toEncrypt);

      var encMgr = new UTF8Encoding();

      var originalBytes = encMgr.GetBytes(toEncryptSalted);

      var hmacSHA384Managed = new SHA384Managed();

      return Convert.ToBase64String(hmacSHA384Managed.ComputeHash(originalBytes)); // encoded
    }

    public static bool HashMatch(string dbHashedPassword, string dbSalt, string enteredPassword)
    {
      if (null == dbHashedPassword || null == dbSalt)
      {
        return false;
      }
      else
      {
        enteredPassword = enteredPassword ?? string.Empty;

        return dbHashedPassword.Equals(EncryptString(enteredPassword, dbSalt));
      }
    }
  }
}
