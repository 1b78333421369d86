// Stand-in for Velranex.Core's backend result: what a backend call hands to its success and error
// callbacks.
namespace Velranex.Core.Models.General
{
    /// <summary>
    /// Outcome of a backend call.
    /// </summary>
    public class BackendResult
    {
        /// <summary>True when the backend refused the request by its rules.</summary>
        public bool IsLogicError { get; set; }
    }

    /// <summary>
    /// Outcome of a backend call with its data.
    /// </summary>
    public class BackendResult<T> : BackendResult
    {
        /// <summary>The data of the outcome.</summary>
        public T Data { get; set; }
    }
}
