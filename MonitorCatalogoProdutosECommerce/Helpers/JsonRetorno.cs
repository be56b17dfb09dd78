namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// Receives the body that a JsonHttpClient call got back.
    /// </summary>
    public class JsonRetorno
    {
        public string Json { get; set; }
    }
}
