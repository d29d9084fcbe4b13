namespace Fenleria.VelviZoMail.API.PluginInterface
{
    /// <summary>
    /// Represents an interface that a custom plugin must implement in order to run within the VelviZoMail Advanced Filing Tool.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Gets the friendly name of the plugin.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Implements the interface between the Filing Tool and the plugin custom logic.
        /// </summary>
        /// <param name="context">The context object that gets passed to each implementation of the PerformAction method.</param>
        /// <remarks>
        /// This method is the main entry into the plugin and must accept an IPluginContext object as the only parameter.
        /// </remarks>
        /// <exception cref="InvalidPluginAssemblyException">Thrown when the runtime environment cannot use the plugin.
        /// This typically means that the plugin has been compiled using an incompatible  framework or does not implement
        /// the required "PerformAction" method signature of this interface.</exception>
        void PerformAction(IPluginContext context);
    }
}
