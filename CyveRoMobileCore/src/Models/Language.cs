/*
 * Language entry compared by Id only, so collections treat two instances with one Id as the same
 * language. ToString gives Value, or an empty string when Value is null.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using Newtonsoft.Json;
using DMA.Common.Models.Symbol;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSLanguages")]
	public class Language : LanguageMobile, IBusinessEntity
	{
		public override bool Equals(object obj)
		{  
			var b = obj as Language;
			if (b == null)
				return false;

			return Object.Equals(Id, b.Id);
		}

		public override int GetHashCode()
		{
			// A null Id hashes to 0, matching Equals.
			return Id != null ? Id.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return (Value != null) ? Value : string.Empty;
		}
	}
}
