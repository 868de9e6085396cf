/*
 * Carries one error text, set by the constructor and read-only afterwards.
 */
namespace Zendeza.Services.Dto
{
    /// <summary>
    /// One error message.
    /// </summary>
    public class ErrorDto
    {
        public ErrorDto(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
