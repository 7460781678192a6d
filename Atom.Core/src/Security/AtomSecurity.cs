#region using directives

using System;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace Atom.Core.Security
{
  /// <summary>
  /// Security helpers. The licence members are in stubs/AtomSecurity (stand-in of the licence service).
  /// </summary>
  public static partial class AtomSecurity
  {
    /// <summary>
    /// SHA-1 of the UTF-8 text, as 40 lower-case hex digits (null is hashed as empty).
    /// </summary>
    public static string EncodeSha1(string text)
    {
      using (SHA1 sha1 = SHA1.Create())
      {
        byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
        var hex = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
          hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
      }
    }

    /// <summary>
    /// Encodes a Windows identity ("DOMAIN~user") for sending as credential: Base64 of its UTF-8 bytes.
    /// </summary>
    public static string EncodeWindowsAuthentication(string identity)
    {
      return Convert.ToBase64String(Encoding.UTF8.GetBytes(identity ?? string.Empty));
    }
  }
}
