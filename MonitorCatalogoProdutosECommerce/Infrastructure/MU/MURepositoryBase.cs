using MonitorCatalogoProdutosECommerce.Helpers;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic.DTO;
using System;
using System.Configuration;

namespace MonitorCatalogoProdutosECommerce.Infrastructure.MU
{
    /// <summary>
    /// Gets and keeps the API Enterprise token, logging in with loginApiEnterprise and
    /// senhaApiEnterprise at "&lt;apiEnterprise&gt;Token". MURepository sends the token as the
    /// whole Authorization header value.
    /// </summary>
    public class MURepositoryBase : IMURepositoryBase
    {
        private readonly string _urlBase = ConfigurationManager.AppSettings["apiEnterprise"];
        private readonly ComunicacaoHttp comunicacaoHttp = new ComunicacaoHttp();
        private TokenDto _token;

        public void Iniciar()
        {
            ObterTokenApi();
        }

        /// <summary>
        /// Logs in on the first call; later calls return the token kept.
        /// </summary>
        public TokenDto GetToken()
        {
            if (_token == null)
                ObterTokenApi();

            return _token;
        }

        /// <summary>
        /// Throws when the API Enterprise refuses the login or does not answer.
        /// </summary>
        public void ObterTokenApi()
        {
            var login = new
            {
                Login = ConfigurationManager.AppSettings["loginApiEnterprise"],
                Senha = ConfigurationManager.AppSettings["senhaApiEnterprise"]
            };

            var resposta = comunicacaoHttp.Post(new Uri(_urlBase + "Token"), login, "application/json");

            if (!resposta.Sucesso)
                throw new Exception($"Não foi possível obter o token da API Enterprise: {resposta.Erro}");

            _token = comunicacaoHttp.Deserialize<TokenDto>(resposta.TextoResposta);
        }
    }
}
