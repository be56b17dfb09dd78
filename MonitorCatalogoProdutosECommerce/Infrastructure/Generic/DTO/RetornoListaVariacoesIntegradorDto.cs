namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// A variation found in the platform's catalogue by a list search.
    /// </summary>
    public class RetornoListaVariacoesIntegradorDto
    {
        public long Id { get; set; }
    }
}
