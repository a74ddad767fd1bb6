using System;
using System.Drawing;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin
{
    /// <summary>
    /// Основной интерфейс взаимодействия плагинов и программы
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Название плагина
        /// </summary>        
        string Name { get; }

        /// <summary>
        /// Описание плагина
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Компания разработчик плагина
        /// </summary>
        string Company { get; }

        /// <summary>
        /// Версия плагина
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Иконка плагина
        /// </summary>
        /// <remarks>Если иконка не была указана, будет использоваться системная</remarks>
        Bitmap Image { get; set; }

        /// <summary>
        /// Описание точек врезки плагина
        /// </summary>
        IMainFormInitialization MainFormInitialization { get; }
    }

}
