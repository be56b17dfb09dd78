/*
 * Registration service for waiting products; Main sets the platform repository, then calls
 * IntegrarProdutosAguardandoCadastro, both under one lock.
 */
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;

namespace MonitorCatalogoProdutosECommerce.Business.Interfaces
{
    public interface IIntegracaoProdutosAguardandoCadastroService
    {
        void SetIntegradorRepository(IIntegradorRepository integradorRepository);

        void IntegrarProdutosAguardandoCadastro();
    }
}
