// Stand-in for the Parse .NET SDK (and the Parse server it talks to): the error a faulted
// Parse task carries.
using System;

namespace Parse
{
    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            ObjectNotFound = 101,
            UsernameMissing = 200,
            PasswordMissing = 201,
            UsernameTaken = 202
        }

        public ErrorCode Code { get; }

        public ParseException(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }
}
