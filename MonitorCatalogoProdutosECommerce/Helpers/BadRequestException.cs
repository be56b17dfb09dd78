using System;

namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// The API answered 400: the request was refused.
    /// </summary>
    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message)
        {
        }
    }
}
