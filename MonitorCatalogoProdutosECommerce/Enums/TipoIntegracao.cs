/*
 * Task kinds whose names, followed by the platform in brackets, form the XmlMonitor entry names
 * Main builds.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum TipoIntegracao
    {
        ProdutosAguardandoConsultaCatalogo = 0,
        ProdutosAguardandoCadastramentoCatalago = 1,
        IntegrarMarcasCategorias = 2
    }
}
