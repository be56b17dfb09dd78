using System.Text.Json.Nodes;

namespace Replacements
{
    /// <summary>
    /// What both replacements share: the web host on 127.0.0.1, one request at a time, a line on the
    /// console for every change, and the records kept as JSON objects.
    /// </summary>
    public static class Registros
    {
        public static WebApplication CriarServidor(Uri endereco)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"{endereco.Scheme}://{endereco.Host}:{endereco.Port}");
            builder.Logging.ClearProviders();

            var app = builder.Build();
            var umaPorVez = new SemaphoreSlim(1);

            app.Use(async (contexto, proximo) =>
            {
                await umaPorVez.WaitAsync();
                try
                {
                    contexto.Request.EnableBuffering();
                    await proximo();

                    if (contexto.Request.Method != "GET")
                    {
                        contexto.Request.Body.Position = 0;
                        var corpo = await new StreamReader(contexto.Request.Body).ReadToEndAsync();
                        Console.WriteLine($"{endereco.Port} {contexto.Request.Method} {contexto.Request.Path} -> {contexto.Response.StatusCode} {(corpo.Length > 400 ? corpo[..400] + "..." : corpo)}");
                    }
                }
                finally
                {
                    umaPorVez.Release();
                }
            });

            return app;
        }

        public static IResult Json(JsonNode no, int status = 200)
        {
            return Results.Content(no.ToJsonString(), "application/json", null, status);
        }

        public static IEnumerable<JsonObject> Itens(JsonObject dados, string colecao)
        {
            return dados[colecao].AsArray().OfType<JsonObject>();
        }

        /// <summary>
        /// The value at a dotted path, such as "PlataformaECommerce.Oid", as text; null when absent.
        /// </summary>
        public static string Valor(JsonNode no, string caminho)
        {
            foreach (var parte in caminho.Split('.'))
                no = no?[parte];

            return no?.ToString();
        }

        /// <summary>
        /// Keeps the records whose field, named for each query parameter in campos, equals the
        /// parameter's value; parameters not in campos are not filters.
        /// </summary>
        public static IEnumerable<JsonObject> Filtrar(IEnumerable<JsonObject> itens, IQueryCollection query, IDictionary<string, string> campos)
        {
            foreach (var filtro in query.Where(parametro => campos.ContainsKey(parametro.Key)))
            {
                var campo = campos[filtro.Key];
                itens = itens.Where(item => string.Equals(Valor(item, campo), filtro.Value.ToString(), StringComparison.OrdinalIgnoreCase)).ToList();
            }

            return itens;
        }

        /// <summary>
        /// Writes every non-null field of origem into destino, objects field by field.
        /// </summary>
        public static void Mesclar(JsonObject destino, JsonObject origem)
        {
            foreach (var (campo, valor) in origem)
            {
                if (valor is JsonObject objeto && destino[campo] is JsonObject existente)
                    Mesclar(existente, objeto);
                else if (valor != null)
                    destino[campo] = valor.DeepClone();
            }
        }

        public static int ProximoId(JsonObject dados, string colecao, string campoId)
        {
            return Itens(dados, colecao).Select(item => (int)item[campoId]).DefaultIfEmpty(0).Max() + 1;
        }

        public static int Inteiro(IQueryCollection query, string nome, int padrao)
        {
            return int.TryParse(query[nome], out var valor) ? valor : padrao;
        }
    }
}
