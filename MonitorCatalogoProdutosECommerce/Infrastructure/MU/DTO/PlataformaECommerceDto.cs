namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU.DTO
{
    /// <summary>
    /// The e-commerce platform a record belongs to.
    /// </summary>
    public class PlataformaECommerceDto
    {
        public int Oid { get; set; }
    }
}
