// Stands in for the framework's social sign-in interface (CodeWriter.Social): ISocialManager, SocialException, SocialErrorCode.
using System;
using CodeWriter.Async;

namespace CodeWriter.Social
{
    public enum SocialErrorCode
    {
        Cancelled,
        Internal
    }

    public class SocialException : Exception
    {
        public SocialException(SocialErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public SocialErrorCode ErrorCode { get; private set; }
    }

    public interface ISocialManager
    {
        bool isAuthenticated { get; }
        Future Authenticate(bool silent);
        Future<string> GetToken();
        Future LogOut();
    }
}
