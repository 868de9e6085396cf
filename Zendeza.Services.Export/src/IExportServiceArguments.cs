using System;

namespace Zendeza.Services.Export
{
    /// <summary>
    /// Proxy object for Progress Action<T> to handle progress updates from export services.
    /// </summary>
    public interface IExportServiceArguments
    {
        Action<Int32> Progress { get; set; }
    }
}
