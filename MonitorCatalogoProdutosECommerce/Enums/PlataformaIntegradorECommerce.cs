/*
 * Platforms Main can start workers for; each member's name appears in the worker's XmlMonitor
 * entry name.
 */
namespace MonitorCatalogoProdutosECommerce.Enums
{
    public enum PlataformaIntegradorECommerce
    {
        CiaShop = 38730,
        Ideris = 39598,
        SkyHub = 38731,
        TrayCorp = 39215,
        TrayVarejo = 39338,
        VTEX = 38729
    }
}
