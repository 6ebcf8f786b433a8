using System;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// The login code dialog with a timeout, its User field starting with the given username.
    /// </summary>
    public class UsernameDialog
        : LoginCodeDialog
    {
        public UsernameDialog(String userMessage, String job, TimeSpan timeout, String username)
        {
            UserMessage = userMessage;
            Job = job;
            Timeout = timeout;
            Code = username;
        }
    }
}
