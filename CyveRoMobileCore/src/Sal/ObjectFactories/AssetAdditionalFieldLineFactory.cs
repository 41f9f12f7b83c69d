/*
 * Builds a display line from a back-office asset additional field. The line's value is a string
 * formatted according to the field type, using culture-aware number and date formatting and
 * translated yes/no labels.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Sal.ObjectFactories
{
    public class AssetAdditionalFieldLineFactory : IAssetAdditionalFieldLineFactory
    {
        private readonly ICultureAndGlobalizationService _cultureAndGlobalizationService;
        private readonly ITranslationsService _translationsService;

        public AssetAdditionalFieldLineFactory(ICultureAndGlobalizationService cultureAndGlobalizationService, ITranslationsService translationsService)
        {
            _cultureAndGlobalizationService = cultureAndGlobalizationService;
            _translationsService = translationsService;
        }

        public AssetAdditionalFieldLine GetAssetAdditionalFieldLine(BackOfficeAssetAdditionalField field)
        {
            // CanOpenBrowser is true only for Url fields; Id, Name and the type are copied
            // straight from the field.
            var newAssetAdditionalFieldLine = new AssetAdditionalFieldLine
            {
                CanOpenBrowser = field.AdditionalFieldType == AdditionalFieldType.Url,
                Id = field.Id,
                Name = field.Name,
                Type = field.AdditionalFieldType,
                Value = GetValueFromField(field)
            };
            return newAssetAdditionalFieldLine;
        }

        private string GetValueFromField(BackOfficeAssetAdditionalField c)
        {
            switch (c.AdditionalFieldType)
            {
                case AdditionalFieldType.Integer:
                    return c.IntegerValue.ToString();
                case AdditionalFieldType.TimeInMinutes:
                // IntegerValue is a count of minutes split into hours and minutes, each padded to
                // at least two digits. For example, 125 gives "02:05", 600 gives "10:00" and 6000
                // gives "100:00", since hours never wrap into days.
                case AdditionalFieldType.Duration:
                    var hours = c.IntegerValue / 60;
                    var hoursValue = hours.ToString();
                    if (hours < 10)
                    {
                        hoursValue = hours.ToString().PadLeft(2, '0');
                    }

                    var minutesValue = (c.IntegerValue % 60).ToString().PadLeft(2, '0');
                    return hoursValue + ":" + minutesValue;
                case AdditionalFieldType.Decimal:
                    // Decimal values are formatted by the culture service, so the decimal
                    // separator follows the current culture.
                    return _cultureAndGlobalizationService.NFormat(c.DecimalValue);

                case AdditionalFieldType.String:
                case AdditionalFieldType.Memo:
                case AdditionalFieldType.Url:
                    return c.StringValue;
                // Date fields read DateValue, while DateTime fields read DateTimeOffsetValue; each
                // goes through its own display method.
                case AdditionalFieldType.Date:
                    return _cultureAndGlobalizationService.DisplayDate(c.DateValue);

                case AdditionalFieldType.DateTime:
                    return _cultureAndGlobalizationService.DisplayDateAndTime(c.DateTimeOffsetValue);

                case AdditionalFieldType.Bool:
                    // Booleans are shown as the translated yes or no label rather than as true or
                    // false.
                    if (c.BoolValue)
                    {
                        return _translationsService.GetLabel(DMA.Common.Enums.Label.yes);
                    }
                    else
                    {
                        return _translationsService.GetLabel(DMA.Common.Enums.Label.no);
                    }
                case AdditionalFieldType.MeterType:
                    // MeterType joins the culture-formatted DecimalValue, a space and StringValue.
                    // For example, 12.5 and "h" give "12.5 h" in an English culture.
                    return _cultureAndGlobalizationService.NFormat(c.DecimalValue) + " " + c.StringValue;
                // Any type not listed above is shown as an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
