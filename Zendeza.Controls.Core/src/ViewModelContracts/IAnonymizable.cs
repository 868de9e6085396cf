namespace Zendeza.Controls.Core.ViewModelContracts
{
    /// <summary>
    /// A view model that can hide the patient's identity.
    /// </summary>
    public interface IAnonymizable
    {
        bool IsAnonymized { get; set; }
    }
}
