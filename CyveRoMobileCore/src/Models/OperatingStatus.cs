/*
 * Operating status compared by Id only, with matching hash codes. It displays as its Value, or as
 * "--" when Value is null or empty.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Symbol;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Helpers;
using Newtonsoft.Json;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSOperationgStatus")]
	public class OperatingStatus : OperatingStatusMobile, IBusinessEntity
	{
		public override bool Equals(object obj)
		{  
			var b = obj as OperatingStatus;
			if (b == null)
				return false;

			// Value is not compared, so a status whose label changed still equals its older copy.
			return Object.Equals(Id, b.Id);
		}

		public override int GetHashCode()
		{
			// Hashing only Id keeps hash-based collections consistent with Equals.
			return Id != null ? Id.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return !string.IsNullOrEmpty(Value) ? Value : "--";
		}
	}
}
