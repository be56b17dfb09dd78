/*
 * Criar loads the data file into one JsonObject that the handlers read, and registrations add to
 * its arrays, so a new product or variant appears in later lists and reads while the server runs.
 * The first middleware trims a trailing slash from the path, then lets /auth and anything under
 * /imagens through without the access_token query value; UseRouting comes after it so routes match
 * the trimmed path. Product and variant lists filter on each query key outside NaoSaoFiltros as a
 * field of that name, brand and category lists match a case-insensitive substring of one field,
 * and Lista pages them all. Registrations start from fixed defaults, apply the body with Mesclar
 * and take the next id from ProximoId.
 */
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using static Replacements.Registros;

namespace Replacements
{
    /// <summary>
    /// Replacement of the Tray Varejo catalogue API: the endpoints TrayVarejoRepository calls, with
    /// the catalogue's JSON names, and the image files its products point to. A token comes from POST
    /// auth with the consumer key, secret and code of App.config, and every other call must send it
    /// as access_token. A path with "//" is not found. Errors answer {"message", "causes", "code"}.
    /// </summary>
    public static class CatalogoTrayVarejo
    {
        /// <summary>
        /// Query parameters that are not filters on a field of the same name.
        /// </summary>
        private static readonly string[] NaoSaoFiltros = { "access_token", "limit", "page", "attrs" };

        public static WebApplication Criar(Uri endereco, IDictionary<string, string> configuracao, string arquivoDados, string pastaImagens)
        {
            var app = CriarServidor(endereco);
            var dados = JsonNode.Parse(File.ReadAllText(arquivoDados)).AsObject();
            var tokens = new ConcurrentDictionary<string, DateTime>();

            app.Use(async (contexto, proximo) =>
            {
                var caminho = contexto.Request.Path.Value;
                contexto.Request.Path = caminho.Length > 1 ? caminho.TrimEnd('/') : caminho;

                if (contexto.Request.Path != "/auth" && !contexto.Request.Path.StartsWithSegments("/imagens") && !tokens.ContainsKey(contexto.Request.Query["access_token"].ToString()))
                {
                    await Erro(401, "Unauthorized", "Invalid access token").ExecuteAsync(contexto);
                    return;
                }

                await proximo();
            });
            app.UseRouting();

            app.MapPost("/auth", (JsonObject credenciais) =>
            {
                if ((string)credenciais["consumer_key"] != configuracao["CatalogoTrayVarejoConsumerKey"]
                    || (string)credenciais["consumer_secret"] != configuracao["CatalogoTrayVarejoConsumerSecret"]
                    || (string)credenciais["code"] != configuracao["CatalogoTrayVarejoCode"])
                    return Erro(401, "Unauthorized", "Invalid consumer key, consumer secret or code");

                var token = Guid.NewGuid().ToString("N");
                var expiracao = DateTime.Now.AddHours(3);
                tokens[token] = expiracao;

                return Json(new JsonObject
                {
                    ["code"] = 200,
                    ["message"] = "OK",
                    ["access_token"] = token,
                    ["date_expiration_access_token"] = expiracao.ToString("yyyy-MM-dd HH:mm:ss")
                });
            });

            app.MapGet("/products", (HttpRequest requisicao) =>
                EanInvalido(requisicao.Query) ?? Lista(Filtrar(dados, "Products", requisicao.Query), requisicao.Query, "Products", "Product"));

            app.MapGet("/products/variants", (HttpRequest requisicao) =>
                EanInvalido(requisicao.Query) ?? Lista(Filtrar(dados, "Variants", requisicao.Query), requisicao.Query, "Variants", "Variant"));

            app.MapGet("/products/{id:int}", (int id) =>
            {
                if (PorId(dados, "Products", id) is not JsonObject produto)
                    return Erro(404, "Not Found", $"Product {id} not found");

                var resposta = produto.DeepClone().AsObject();
                resposta["Variant"] = new JsonArray(Itens(dados, "Variants").Where(variante => (int)variante["product_id"] == id).Select(variante => new JsonObject { ["id"] = (int)variante["id"] }).ToArray());
                return Json(new JsonObject { ["Product"] = resposta });
            });

            app.MapGet("/products/variants/{id:int}", (int id) =>
                PorId(dados, "Variants", id) is JsonObject variante ? Json(new JsonObject { ["Variant"] = variante.DeepClone() }) : Erro(404, "Not Found", $"Variant {id} not found"));

            // A registered product or variant stays unavailable until the catalogue activates it.
            app.MapPost("/products", (JsonObject corpo) =>
            {
                if (corpo["Product"] is not JsonObject produto || string.IsNullOrWhiteSpace((string)produto["name"]))
                    return Erro(400, "Bad Request", "Product.name is required");

                return Cadastrar(dados, "Products", produto, new JsonObject { ["available"] = 0, ["ProductImage"] = new JsonArray() });
            });

            app.MapPost("/products/variants", (JsonObject corpo) =>
            {
                if (corpo["Variant"] is not JsonObject variante || PorId(dados, "Products", (int?)variante["product_id"] ?? 0) == null)
                    return Erro(400, "Bad Request", "Variant.product_id must be a product of the catalogue");

                return Cadastrar(dados, "Variants", variante, new JsonObject { ["available"] = 0, ["Sku"] = new JsonArray(), ["VariantImage"] = new JsonArray() });
            });

            app.MapGet("/products/brands", (HttpRequest requisicao) =>
                Lista(Contendo(dados, "Brands", "brand", requisicao.Query["brand"]), requisicao.Query, "Brands", "Brand"));

            app.MapGet("/categories", (HttpRequest requisicao) =>
                Lista(Contendo(dados, "Categories", "name", requisicao.Query["name"]), requisicao.Query, "Categories", "Category"));

            app.MapGet("/imagens/{arquivo}", (string arquivo) =>
            {
                var caminho = Path.Combine(pastaImagens, Path.GetFileName(arquivo));
                return File.Exists(caminho) ? Results.File(caminho, "image/png") : Erro(404, "Not Found", $"Image {arquivo} not found");
            });

            return app;
        }

        private static IResult Erro(int codigo, string mensagem, string motivo)
        {
            return Json(new JsonObject { ["message"] = mensagem, ["causes"] = new JsonArray(motivo), ["code"] = codigo }, codigo);
        }

        /// <summary>
        /// An EAN holds digits only; any other is refused.
        /// </summary>
        private static IResult EanInvalido(IQueryCollection query)
        {
            var ean = query["ean"].ToString();
            return ean.Length > 0 && !ean.All(char.IsDigit) ? Erro(400, "Bad Request", $"Invalid parameter ean: {ean}") : null;
        }

        private static JsonObject PorId(JsonObject dados, string colecao, int id)
        {
            return Itens(dados, colecao).FirstOrDefault(item => (int)item["id"] == id);
        }

        private static IEnumerable<JsonObject> Filtrar(JsonObject dados, string colecao, IQueryCollection query)
        {
            return Registros.Filtrar(Itens(dados, colecao), query, query.Keys.Except(NaoSaoFiltros).ToDictionary(chave => chave));
        }

        private static IEnumerable<JsonObject> Contendo(JsonObject dados, string colecao, string campo, string texto)
        {
            return Itens(dados, colecao).Where(item => ((string)item[campo]).Contains(texto ?? "", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A page of at most limit items (30 when not given, 50 at most), each under its name;
        /// attrs such as "Product.id,Product.name" keeps only those fields.
        /// </summary>
        private static IResult Lista(IEnumerable<JsonObject> itens, IQueryCollection query, string colecao, string nome)
        {
            var lista = itens.ToList();
            var limite = Math.Clamp(Inteiro(query, "limit", 30), 1, 50);
            var pagina = Math.Max(1, Inteiro(query, "page", 1));
            var campos = query["attrs"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(attr => attr.Replace($"{nome}.", "")).ToList();

            JsonNode Campos(JsonObject item) => campos.Count == 0 ? item.DeepClone() : new JsonObject(item.Where(campo => campos.Contains(campo.Key)).Select(campo => KeyValuePair.Create(campo.Key, campo.Value?.DeepClone())));

            return Json(new JsonObject
            {
                ["paging"] = new JsonObject { ["total"] = lista.Count, ["page"] = pagina, ["offset"] = (pagina - 1) * limite, ["limit"] = limite, ["maxLimit"] = 50 },
                [colecao] = new JsonArray(lista.Skip((pagina - 1) * limite).Take(limite).Select(item => new JsonObject { [nome] = Campos(item) }).ToArray())
            });
        }

        private static IResult Cadastrar(JsonObject dados, string colecao, JsonObject registro, JsonObject padroes)
        {
            var novo = padroes;
            Mesclar(novo, registro);
            novo["id"] = ProximoId(dados, colecao, "id");
            dados[colecao].AsArray().Add(novo);

            return Json(new JsonObject { ["message"] = "Created", ["id"] = (int)novo["id"], ["code"] = 201 }, 201);
        }
    }
}
