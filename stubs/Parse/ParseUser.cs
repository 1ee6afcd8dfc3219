// Stand-in for the Parse .NET SDK (and the Parse server it talks to): ParseUser, a row of the
// "_User" class. The server keeps a salted hash of the password (PBKDF2), never its text, in a
// hidden field; the device keeps the signed-in user in ParseServer.CurrentUserFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser : ParseObject
    {
        private const string HashKey = "_hashed_password";

        private static ParseUser current;
        private static bool currentRead;
        private string password;

        public ParseUser() : base("_User")
        {
        }

        public string Username
        {
            get => Field("username");
            set => this["username"] = value;
        }

        public string Email
        {
            get => Field("email");
            set => this["email"] = value;
        }

        /// <summary>Sent with the next sign-up or save; it cannot be read back.</summary>
        public string Password
        {
            set => password = value;
        }

        /// <summary>The signed-in user of this device, or null; read from its file after a restart.</summary>
        public static ParseUser CurrentUser
        {
            get
            {
                lock (ParseServer.Gate)
                {
                    if (!currentRead)
                    {
                        current = ReadCurrent();
                        currentRead = true;
                    }
                    return current;
                }
            }
        }

        /// <summary>Faults with UsernameMissing, PasswordMissing or UsernameTaken; else signs the user in.</summary>
        public Task SignUpAsync()
        {
            lock (ParseServer.Gate)
            {
                ParseException.ErrorCode? error =
                    string.IsNullOrEmpty(Username) ? ParseException.ErrorCode.UsernameMissing :
                    string.IsNullOrEmpty(password) ? ParseException.ErrorCode.PasswordMissing :
                    FindRow(Username) != null ? ParseException.ErrorCode.UsernameTaken : null;
                if (error != null)
                    return Task.FromException(new ParseException(error.Value, $"Cannot sign up '{Username}': {error}"));
                var saved = base.SaveAsync();
                if (!saved.IsFaulted)
                {
                    StorePassword();
                    SetCurrent(this);
                }
                return saved;
            }
        }

        /// <summary>A user never signed up is signed up; the signed-in user's file follows the save.</summary>
        public override Task SaveAsync()
        {
            lock (ParseServer.Gate)
            {
                if (string.IsNullOrEmpty(ObjectId))
                    return SignUpAsync();
                var saved = base.SaveAsync();
                if (!saved.IsFaulted && password != null)
                    StorePassword();
                if (!saved.IsFaulted && this == current)
                    SetCurrent(this);
                return saved;
            }
        }

        /// <summary>Faults with ObjectNotFound when the name or the password is wrong.</summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            lock (ParseServer.Gate)
            {
                var row = FindRow(username);
                if (row == null || password == null || !Matches(password, row.GetValueOrDefault(HashKey) as string))
                    return Task.FromException<ParseUser>(ParseServer.NotFound("Invalid username/password."));
                var user = (ParseUser)FromRow("_User", row);
                SetCurrent(user);
                return Task.FromResult(user);
            }
        }

        public static void LogOut()
        {
            lock (ParseServer.Gate)
            {
                current = null;
                currentRead = true;
                if (File.Exists(ParseServer.CurrentUserFile))
                    File.Delete(ParseServer.CurrentUserFile);
            }
        }

        /// <summary>Drops the user held in memory (the file setting changed).</summary>
        internal static void Forget()
        {
            current = null;
            currentRead = false;
        }

        private string Field(string key)
        {
            try
            {
                return Get<string>(key);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        private static Dictionary<string, object> FindRow(string username)
        {
            return ParseServer.Rows("_User").Find(r => Equals(r.GetValueOrDefault("username"), username));
        }

        private void StorePassword()
        {
            ParseServer.Rows("_User").Find(r => Equals(r["objectId"], ObjectId))[HashKey] = Hash(password, RandomNumberGenerator.GetBytes(16));
            password = null;
            ParseServer.Save();
        }

        private static void SetCurrent(ParseUser user)
        {
            current = user;
            currentRead = true;
            ParseServer.WriteRowFile(ParseServer.CurrentUserFile, user.ToRow());
        }

        private static ParseUser ReadCurrent()
        {
            if (!File.Exists(ParseServer.CurrentUserFile))
                return null;
            return (ParseUser)FromRow("_User", ParseServer.ReadRowFile(ParseServer.CurrentUserFile));
        }

        private static string Hash(string password, byte[] salt)
        {
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
        }

        private static bool Matches(string password, string stored)
        {
            return stored != null && Hash(password, Convert.FromBase64String(stored.Split(':')[0])) == stored;
        }
    }
}
