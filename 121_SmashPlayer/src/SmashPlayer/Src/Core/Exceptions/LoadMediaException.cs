using System;

namespace SmashPlayer.Src.Core.Exceptions
{
    /// <summary>
    /// Carries a load result back to the main thread. A null inner exception means success, and
    /// operationID says which load it belongs to.
    /// </summary>
    public class LoadMediaException : Exception
    {
        public int operationID { get; set; }

        /// <summary>
        ///     Load Media Exception.
        /// </summary>
        /// <param name="operationID">the ID of the load operation</param>
        /// <param name="innerException">the error occurred</param>
        public LoadMediaException(int operationID, Exception innerException)
            : base(string.Empty, innerException)
        {
            this.operationID = operationID;
        }
    }
}
