/*
 * Inventory state value whose equality rests on Id alone and whose text form is its Value, or a
 * shared placeholder when Value is empty.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Symbol;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
using Newtonsoft.Json;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSInventoryState")]
	public class InventoryState : InventoryStateMobile, IBusinessEntity
	{
		public override bool Equals(object obj)
		{
			var b = obj as InventoryState;
			if (b == null)
				return false;

			// Two states with the same Id are equal even if their Value differs, and two states
			// with null Ids also count as equal.
			return Object.Equals(Id, b.Id);
		}

		public override int GetHashCode()
		{
			// A null Id hashes to 0, which stays consistent with Equals treating two null Ids as
			// equal.
			return Id != null ? Id.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return !string.IsNullOrEmpty(Value) ? Value : StringHelper.EmptyPlaceHolder;
		}
	}
}
