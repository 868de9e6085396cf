namespace Zendeza.Framework.Settings.Abstractions
{
    /// <summary>
    /// Базовый класс объекта для настройки
    /// </summary>
    public abstract class ValueSetting
    {
        /// <summary>
        /// Включение/отключение параметра для установки из контролла
        /// </summary>
        public bool IsEnabled { get; set; }

        #region Dependent methods and properties

        /// <summary>
        /// Возвращает строковое представление значения
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// Возвращает числовое значение настройки. В общем случае, для bool - 0,1
        /// </summary>
        public abstract double ToNeutralValue();

        #endregion
    }
}
