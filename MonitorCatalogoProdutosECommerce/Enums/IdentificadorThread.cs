/*
 * Selects the service, lock and flags a Main worker uses; its values parallel TipoIntegracao.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum IdentificadorThread
    {
        IntegrarProdutosAguardandoConsultaCatalogo = 0,
        IntegrarProdutosAguardandoCadastramentoCatalago = 1,
        IntegrarMarcasCategorias = 2
    }
}
