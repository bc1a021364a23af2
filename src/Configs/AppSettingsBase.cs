namespace GALREVAN.Framework.Common.Configs
{
    /// <summary>
    /// General application settings
    /// </summary>
    public class AppSettingsBase
    {
        /// <summary>
        /// Both properties default to null until configuration binding fills them.
        /// </summary>
        public string DatabaseConnectionString { get; set; }
        public string Secret { get; set; }
    }
}
