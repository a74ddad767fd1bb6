using System.Drawing;
using Studio.Projects.ALBEVO.Cacadu.Common.Decoding;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin
{
    /// <summary>
    /// Внешний прокси для возможности работы плагинов
    /// </summary>
    public interface IHost
    {
        /// <summary>
        /// Вызывается, когда плагин просит форму отобразить информацию по карте ДИТ (Регистрационному уостоверению лица)
        /// </summary>
        /// <param name="decodeResult">Результат операции декодирования</param>
        void SetRegistrationCardData(DecodeResultInfo decodeResult);

        /// <summary>
        /// Вызывается, когда плагин просит форму отобразить информацию по карте ДИТ (Регистрационному уостоверению лица)
        /// </summary>
        /// <param name="decodeResult">Результат операции декодирования</param>
        /// <param name="image">Изображение карты</param>
        void SetRegistrationCardData(DecodeResultInfo decodeResult, Bitmap image);
    }
}
