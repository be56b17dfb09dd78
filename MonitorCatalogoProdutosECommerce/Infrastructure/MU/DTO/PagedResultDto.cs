using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// One page of a list read from the API Enterprise.
    /// </summary>
    public class PagedResultDto<T>
    {
        public List<T> Entities { get; set; }
        public int RowsCount { get; set; }
        public bool IsLastPage { get; set; }
    }
}
