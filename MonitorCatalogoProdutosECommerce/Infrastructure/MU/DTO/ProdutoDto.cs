namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// A product of the ERP; Unidade1 is its sales unit.
    /// </summary>
    public class ProdutoDto
    {
        public string CodigoProduto { get; set; }
        public string Unidade1 { get; set; }
    }
}
