/*
 * Holds one variation flat: its own catalogue id and its parent's, the platform as a bare Oid
 * instead of the nested PlataformaECommerceDto the product uses, and one set of measures.
 */
namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An e-commerce variation of the API Enterprise; CodigoCatalogoProdutoCapa is its parent's catalogue id.
    /// </summary>
    public class VariacaoProdutoECommerceDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? Codigo { get; set; }
        public int? CodigoCatalogo { get; set; }
        public int? CodigoCatalogoProdutoCapa { get; set; }
        public string CodigoProduto { get; set; }
        public int PlataformaECommerceOid { get; set; }
        public int OidStatusCatalogo { get; set; }
        public string Ean { get; set; }
        public string Referencia { get; set; }
        public string ModalidadeFrete { get; set; }
        /// <summary>
        /// Nullable while the measures default to 0. The update DTO names this field PrecoLista and
        /// the weight PesoParaFreteKg, so values are mapped field by field.
        /// </summary>
        public decimal? PrecoDeLista { get; set; }
        public decimal PesoKilos { get; set; }
        public decimal Altura { get; set; }
        public decimal Comprimento { get; set; }
        public decimal Largura { get; set; }
    }
}
