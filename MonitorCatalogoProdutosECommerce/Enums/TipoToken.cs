/*
 * Three token kinds, one for each API named by the members.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum TipoToken
    {
        ApiEnterprise = 0,
        ApiCatalogo = 1,
        ApiECommerceCliente = 2
    }
}
