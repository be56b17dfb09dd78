/*
 * Lists the platforms to monitor and returns each platform's repository; Main reads the list once
 * and asks for a repository before every run.
 */
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using System.Collections.Generic;

namespace MonitorCatalogoProdutosECommerce.Business.Interfaces
{
    public interface IDictionaryIntegrationService
    {
        IIntegradorRepository ObterRepositorioIntegrador(PlataformaIntegradorECommerce tipoIntegrador);

        IList<PlataformaIntegradorECommerce> ObterListaIntegradoresMonitor();
    }
}
