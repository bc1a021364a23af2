namespace GALREVAN.Framework.Common.Configs
{
    /// <summary>
    /// Settings of the JWT token provider
    /// </summary>
    public class TokenProviderSettings
    {
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public string Key { get; set; }
    }
}
