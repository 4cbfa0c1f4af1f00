using System;

namespace ShredderUIWpf.FilesShreddingProgressModule.Exceptions
{
    /// <summary>
    /// A run that cannot start; the message tells the user why.
    /// </summary>
    public class ShreddingException : Exception
    {
        public ShreddingException(string message)
            : base(message)
        {
        }
    }
}
