namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// A product or a variation of the API Enterprise waiting for a catalogue step.
    /// </summary>
    public class ProdutosCatalogoECommerceDto
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int IdProduto { get; set; }
        public int OidStatusCatalogo { get; set; }
        public int? Codigo { get; set; }
        public string CodigoProdutoErp { get; set; }
        public int CodigoProdutoCatalogo { get; set; }
        public int CodigoProdutoCapaCatalogo { get; set; }
        public string Referencia { get; set; }
        public string Ean { get; set; }
        public bool VariacaoDeProduto { get; set; }
    }
}
