/*
 * Two log kinds, one for products awaiting lookup and one for products awaiting registration.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum TipoLog
    {
        ProdutosAguardandoConsulta = 0,
        ProdutosAguardandoCadastramento = 1
    }
}
