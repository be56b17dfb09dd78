/*
 * Criar loads the data file once into one JsonObject that the handlers read, and the POST handlers
 * for logs and images add records straight to its arrays, so they show in later reads while the
 * server runs. The middleware lets a request through only when its path ends in /Token or its
 * Authorization value is a key of the token dictionary, and the routes sit in a group under the
 * address path. PATCH handlers find the record and apply the body to it with Mesclar before
 * answering it.
 */
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using static Replacements.Registros;

namespace Replacements
{
    /// <summary>
    /// Replacement of the API Enterprise: the endpoints MURepository and MURepositoryBase call. A
    /// token comes from POST Token with the login and password of App.config, and every other call
    /// must send it as the whole Authorization header. Errors answer {"mensagem": "..."}.
    /// </summary>
    public static class ApiEnterprise
    {
        private static readonly Dictionary<string, string> FiltrosProduto = new()
        {
            ["codigoProdutoErp"] = "CodigoProdutoErp",
            ["codigoProdutoIntegrador"] = "Referencia",
            ["oidPlataforma"] = "PlataformaECommerce.Oid",
            ["idProdutoIntegrador"] = "Codigo",
            ["oidStatusCatalogo"] = "OidStatusCatalogo"
        };

        private static readonly Dictionary<string, string> FiltrosVariacao = new(FiltrosProduto)
        {
            ["codigoProdutoErp"] = "CodigoProduto",
            ["oidPlataforma"] = "PlataformaECommerceOid"
        };

        private static readonly Dictionary<string, string> FiltrosMarca = new()
        {
            ["oidPlataforma"] = "PlataformaECommerceOid",
            ["id"] = "Id",
            ["codigo"] = "Codigo",
            ["codigoCatalogo"] = "CodigoCatalogo",
            ["nome"] = "Nome"
        };

        private static readonly Dictionary<string, string> FiltrosCategoria = new(FiltrosMarca) { ["idCategoriaPai"] = "CategoriaECommercePaiId" };

        public static WebApplication Criar(Uri endereco, IDictionary<string, string> configuracao, string arquivoDados)
        {
            var app = CriarServidor(endereco);
            var dados = JsonNode.Parse(File.ReadAllText(arquivoDados)).AsObject();
            var tokens = new ConcurrentDictionary<string, DateTime>();
            var api = app.MapGroup(endereco.AbsolutePath.TrimEnd('/'));

            app.Use(async (contexto, proximo) =>
            {
                if (!contexto.Request.Path.Value.EndsWith("/Token") && !tokens.ContainsKey(contexto.Request.Headers.Authorization.ToString()))
                {
                    await Erro(401, "Token ausente ou inválido.").ExecuteAsync(contexto);
                    return;
                }

                await proximo();
            });

            api.MapPost("/Token", (JsonObject login) =>
            {
                if ((string)login["Login"] != configuracao["loginApiEnterprise"] || (string)login["Senha"] != configuracao["senhaApiEnterprise"])
                    return Erro(401, "Login ou senha inválidos.");

                var token = Guid.NewGuid().ToString("N");
                var expiracao = DateTime.Now.AddHours(8);
                tokens[token] = expiracao;

                return Json(new JsonObject { ["Token"] = token, ["Expiracao"] = expiracao.ToString("o") });
            });

            api.MapGet("/ProdutosECommerce/listar", (HttpRequest requisicao) =>
                Pagina(Filtrar(Itens(dados, "ProdutosECommerce"), requisicao.Query, FiltrosProduto), requisicao.Query));

            api.MapGet("/ProdutosECommerce/variacao/listar", (HttpRequest requisicao) =>
                Pagina(Filtrar(Itens(dados, "VariacoesProdutosECommerce"), requisicao.Query, FiltrosVariacao).Select(variacao => ComProduto(dados, variacao)), requisicao.Query));

            api.MapGet("/ProdutosECommerce/{id:int}", (int id) =>
                Produto(dados, id) is JsonObject produto ? Json(produto) : ProdutoNaoEncontrado(id));

            api.MapPatch("/ProdutosECommerce/{id:int}", (int id, JsonObject alteracao) =>
            {
                if (Produto(dados, id) is not JsonObject produto)
                    return ProdutoNaoEncontrado(id);

                Mesclar(produto, alteracao);
                return Json(produto);
            });

            api.MapGet("/ProdutosECommerce/{idProduto:int}/variacao/{id:int}", (int idProduto, int id) =>
                Variacao(dados, idProduto, id) is JsonObject variacao ? Json(ComProduto(dados, variacao)) : VariacaoNaoEncontrada(idProduto, id));

            api.MapPatch("/ProdutosECommerce/{idProduto:int}/variacao/{id:int}", (int idProduto, int id, JsonObject alteracao) =>
            {
                if (Variacao(dados, idProduto, id) is not JsonObject variacao)
                    return VariacaoNaoEncontrada(idProduto, id);

                Mesclar(variacao, alteracao);
                return Json(ComProduto(dados, variacao));
            });

            api.MapGet("/ProdutosECommerce/{id:int}/imagens", (int id) =>
                Produto(dados, id) == null ? ProdutoNaoEncontrado(id) : Imagens(dados, id, null));

            api.MapGet("/ProdutosECommerce/{idProduto:int}/variacao/{id:int}/imagens", (int idProduto, int id) =>
                Variacao(dados, idProduto, id) == null ? VariacaoNaoEncontrada(idProduto, id) : Imagens(dados, idProduto, id));

            api.MapPost("/ProdutosECommerce/{id:int}/imagem", (int id, JsonObject imagem) =>
                Produto(dados, id) == null ? ProdutoNaoEncontrado(id) : CadastrarImagem(dados, id, null, imagem));

            api.MapPost("/ProdutosECommerce/{idProduto:int}/variacao/{id:int}/imagem", (int idProduto, int id, JsonObject imagem) =>
                Variacao(dados, idProduto, id) == null ? VariacaoNaoEncontrada(idProduto, id) : CadastrarImagem(dados, idProduto, id, imagem));

            api.MapGet("/Produtos/{codigo}", (string codigo) =>
                Itens(dados, "Produtos").FirstOrDefault(produto => (string)produto["CodigoProduto"] == codigo) is JsonObject produto ? Json(produto) : Erro(404, $"Produto {codigo} não encontrado."));

            api.MapPost("/LogsCatalogoPadrao", (JsonObject log) =>
            {
                if (string.IsNullOrWhiteSpace((string)log["Mensagem"]))
                    return Erro(400, "Mensagem é obrigatória.");

                log["Id"] = ProximoId(dados, "LogsCatalogoPadrao", "Id");
                dados["LogsCatalogoPadrao"].AsArray().Add(log.DeepClone());
                return Json(log, 201);
            });

            api.MapGet("/MarcasECommerce/listar", (HttpRequest requisicao) =>
                Json(new JsonObject { ["Marcas"] = new JsonArray(Filtrar(Itens(dados, "MarcasECommerce"), requisicao.Query, FiltrosMarca).Select(marca => marca.DeepClone()).ToArray()) }));

            api.MapGet("/CategoriasECommerce/listar", (HttpRequest requisicao) =>
                Json(new JsonObject { ["Categorias"] = new JsonArray(Filtrar(Itens(dados, "CategoriasECommerce"), requisicao.Query, FiltrosCategoria).Select(categoria => categoria.DeepClone()).ToArray()) }));

            api.MapPatch("/MarcasECommerce/{id:int}", (int id, JsonObject alteracao) => Atualizar(dados, "MarcasECommerce", id, alteracao, "Marca"));

            api.MapPatch("/CategoriasECommerce/{id:int}", (int id, JsonObject alteracao) => Atualizar(dados, "CategoriasECommerce", id, alteracao, "Categoria"));

            return app;
        }

        private static IResult Erro(int status, string mensagem)
        {
            return Json(new JsonObject { ["mensagem"] = mensagem }, status);
        }

        private static IResult ProdutoNaoEncontrado(int id)
        {
            return Erro(404, $"Produto e-commerce {id} não encontrado.");
        }

        private static IResult VariacaoNaoEncontrada(int idProduto, int id)
        {
            return Erro(404, $"Variação {id} do produto e-commerce {idProduto} não encontrada.");
        }

        private static JsonObject Produto(JsonObject dados, int id)
        {
            return Itens(dados, "ProdutosECommerce").FirstOrDefault(produto => (int)produto["Id"] == id);
        }

        private static JsonObject Variacao(JsonObject dados, int idProduto, int id)
        {
            return Itens(dados, "VariacoesProdutosECommerce").FirstOrDefault(variacao => (int)variacao["Id"] == id && (int)variacao["IdProdutoECommerce"] == idProduto);
        }

        /// <summary>
        /// A variation as the API answers it: with its parent product and the parent's catalogue id.
        /// </summary>
        private static JsonObject ComProduto(JsonObject dados, JsonObject variacao)
        {
            var resposta = variacao.DeepClone().AsObject();
            var produto = Produto(dados, (int)variacao["IdProdutoECommerce"]);

            resposta["ProdutoECommerce"] = produto.DeepClone();
            resposta["CodigoCatalogoProdutoCapa"] = produto["CodigoCatalogo"]?.DeepClone();
            return resposta;
        }

        /// <summary>
        /// A page of the list; page size 0 gives every record on page 1.
        /// </summary>
        private static IResult Pagina(IEnumerable<JsonObject> itens, IQueryCollection query)
        {
            var lista = itens.ToList();
            var tamanho = Inteiro(query, "tamanhoPagina", 0);
            var numero = Math.Max(1, Inteiro(query, "numeroPagina", 1));
            var pagina = tamanho > 0 ? lista.Skip((numero - 1) * tamanho).Take(tamanho) : lista;

            return Json(new JsonObject
            {
                ["Entities"] = new JsonArray(pagina.Select(item => item.DeepClone()).ToArray()),
                ["RowsCount"] = lista.Count,
                ["IsLastPage"] = tamanho <= 0 || numero * tamanho >= lista.Count
            });
        }

        private static IResult Imagens(JsonObject dados, int idProduto, int? idVariacao)
        {
            var imagens = Itens(dados, "ImagensProdutosECommerce")
                .Where(imagem => (int)imagem["IdProdutoECommerce"] == idProduto && (int?)imagem["IdVariacaoProdutoECommerce"] == idVariacao)
                .Select(imagem => new JsonObject { ["Id"] = (int)imagem["Id"], ["UrlImagemCatalogo"] = (string)imagem["UrlImagemCatalogo"] });

            return Json(new JsonArray(imagens.ToArray()));
        }

        private static IResult CadastrarImagem(JsonObject dados, int idProduto, int? idVariacao, JsonObject imagem)
        {
            var bytes = new Span<byte>(new byte[((string)imagem["Imagem"] ?? "").Length]);

            if (!Convert.TryFromBase64String((string)imagem["Imagem"] ?? "", bytes, out var tamanho) || tamanho == 0)
                return Erro(400, "Imagem inválida: o conteúdo deve vir em Base64.");

            var registro = new JsonObject
            {
                ["Id"] = ProximoId(dados, "ImagensProdutosECommerce", "Id"),
                ["IdProdutoECommerce"] = idProduto,
                ["IdVariacaoProdutoECommerce"] = idVariacao,
                ["UrlImagemCatalogo"] = (string)imagem["UrlImagemCatalogo"],
                ["Imagem"] = (string)imagem["Imagem"]
            };
            dados["ImagensProdutosECommerce"].AsArray().Add(registro);

            return Json(new JsonObject { ["Id"] = (int)registro["Id"], ["UrlImagemCatalogo"] = (string)registro["UrlImagemCatalogo"] }, 201);
        }

        private static IResult Atualizar(JsonObject dados, string colecao, int id, JsonObject alteracao, string nome)
        {
            if (Itens(dados, colecao).FirstOrDefault(item => (int)item["Id"] == id) is not JsonObject registro)
                return Erro(404, $"{nome} {id} não encontrada.");

            Mesclar(registro, alteracao);
            return Json(registro);
        }
    }
}
