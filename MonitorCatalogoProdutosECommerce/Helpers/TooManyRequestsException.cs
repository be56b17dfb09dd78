using System;

namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// The API answered 429: too many requests.
    /// </summary>
    public class TooManyRequestsException : Exception
    {
        public TooManyRequestsException(string message) : base(message)
        {
        }
    }
}
