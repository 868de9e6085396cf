using System.Collections.Generic;

namespace Zendeza.Services.Dto
{
    /// <summary>
    /// Result of an operation on many items: the errors met on the way.
    /// </summary>
    public class NotificationDto
    {
        public List<ErrorDto> Errors { get; } = new List<ErrorDto>();
    }
}
