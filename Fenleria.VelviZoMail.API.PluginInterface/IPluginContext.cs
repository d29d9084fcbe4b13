namespace Fenleria.VelviZoMail.API.PluginInterface
{
    /// <summary>
    /// Represents the context object that the filing tool passes to IPlugin.PerformAction. A plugin casts it to the
    /// context of the trigger it handles, such as BeforeFilingWindowLoadContext.
    /// </summary>
    public interface IPluginContext
    {
    }
}
