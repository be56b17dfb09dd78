namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// An image to add to a product or variation: its catalogue URL and its bytes in Base64.
    /// </summary>
    public class ImagemAtualizacaoDto
    {
        public string UrlImagemCatalogo { get; set; }
        public string Imagem { get; set; }
    }
}
