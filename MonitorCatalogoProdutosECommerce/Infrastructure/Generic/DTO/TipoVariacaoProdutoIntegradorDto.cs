namespace MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO
{
    /// <summary>
    /// One attribute of a variation, such as a colour or a size.
    /// </summary>
    public class TipoVariacaoProdutoIntegradorDto
    {
        public string Tipo { get; set; }
        public string Valor { get; set; }
    }
}
