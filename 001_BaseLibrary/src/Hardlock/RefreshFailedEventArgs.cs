using System;

namespace BaseLibrary.Hardlock
{
    /// <summary>
    /// Carries the message shown when the periodic dongle refresh failed.
    /// </summary>
    public class RefreshFailedEventArgs : EventArgs
    {
        public string Message { get; }

        public RefreshFailedEventArgs(string message)
        {
            Message = message;
        }
    }
}
