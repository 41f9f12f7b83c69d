/*
 * Class attribute, at most one per class, that tags a type with an AppScreen value, readable
 * through AppScreenCode.
 */
using System;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Helpers
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AppScreenAttribute : Attribute
    {
        public AppScreenAttribute(AppScreen appScreenCode)
        {
            AppScreenCode = appScreenCode;
        }

        public AppScreen AppScreenCode { get; private set; }
    }
}
