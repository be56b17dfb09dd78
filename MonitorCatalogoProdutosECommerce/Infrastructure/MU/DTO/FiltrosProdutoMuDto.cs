/*
 * Holds the query values for listing products and variations a page at a time. No field is
 * nullable, so an unset filter holds 0, false, a null string or DateTime.MinValue rather than
 * being absent.
 */
using System;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// Filters of the API Enterprise's product and variation lists.
    /// </summary>
    public class FiltrosProdutoMuDto
    {
        public string CodigoProdutoErp { get; set; }
        public string Referencia { get; set; }
        public int OidPlataforma { get; set; }
        public int Codigo { get; set; }
        public int OidStatusCatalogo { get; set; }
        public DateTime DataAtualizacao { get; set; }
        public bool ConsiderarDesativados { get; set; }
        public int TamanhoPagina { get; set; }
        public int NumeroPagina { get; set; }
    }
}
