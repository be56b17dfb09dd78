using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo
{
    /// <summary>
    /// The Tray Varejo catalogue as an integrator repository.
    /// </summary>
    public interface ITrayVarejoRepository : IIntegradorRepository
    {
    }
}
