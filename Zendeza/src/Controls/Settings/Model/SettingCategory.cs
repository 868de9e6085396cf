using System.Collections.Generic;
using Zendeza.Framework.Settings.Abstractions;

namespace Zendeza.Controls.Settings.Model
{
    /// <summary>
    /// Класс для описания вкладки с параметрами
    /// </summary>
    public class SettingCategory
    {
        /// <summary>
        /// Наименование вкладки
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Список параметров на вкладке
        /// </summary>
        public List<ValueSetting> Values { get; set; }
    }
}
