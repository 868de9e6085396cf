namespace Zendeza.Framework.Settings.Abstractions
{
    /// <summary>
    /// Интерфейс для контейнеров настроек
    /// </summary>
    public interface ISettingsContainer
    {
        /// <summary>
        /// Инициировать сохранение
        /// </summary>
        void Save();

        /// <summary>
        /// Инициировать чтение
        /// </summary>
        void Load();
    }

    /// <summary>
    /// Интерфейс для контейнера с именем вкладки верхнего уровня и набора настроек
    /// </summary>
    public interface ISettingsCategory : ISettingsContainer
    {
        /// <summary>
        /// Имя вкладки
        /// </summary>
        string Title { get; }
    }
}
