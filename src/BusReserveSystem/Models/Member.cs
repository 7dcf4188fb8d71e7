/*
 * A member account whose Password property holds Base64 of a 16-byte salt followed by a 20-byte
 * PBKDF2 hash with 10000 iterations.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;

namespace BusReserveSystem.Models
{
    public class Member
    {
        public int Id { get; set; }
        public string CNIC { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Love { get; set; }
        public string Name { get; set; }

        // A password is kept as a random salt and its PBKDF2 hash, together in Base64.
        public static string HashPassword(string password, byte[] salt = null)
        {
            // A Guid gives 16 bytes, and HasPassword depends on that exact salt length.
            salt = salt ?? Guid.NewGuid().ToByteArray();
            using (var hash = new Rfc2898DeriveBytes(password, salt, 10000))
            {
                return Convert.ToBase64String(salt.Concat(hash.GetBytes(20)).ToArray());
            }
        }

        public bool HasPassword(string password)
        {
            // This takes the first 16 decoded bytes as the salt, rehashes the candidate and
            // compares the Base64 strings, so a stored value that is not Base64 throws
            // FormatException.
            return Password == HashPassword(password, Convert.FromBase64String(Password).Take(16).ToArray());
        }
    }
}
