/*
 * Quick action that stores its argument and predicate lists as '|'-joined strings and exposes four
 * list views of them. The views are neither serialized nor stored. Each read builds a fresh list,
 * so editing a returned list leaves the flat string unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Symbol;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSQuickAction")]
	public class QuickAction:QuickActionMobile, IBusinessEntity
	{
		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		/// <summary>
		/// Both attributes keep this view out of JSON and SQLite, leaving ReadOnlyArgumentsFlat as
		/// the only persisted form.
		/// </summary>
		[JsonIgnore]
		[Ignore]
		public List<string> ReadOnlyArguments {
			get {
				// Null or empty gives an empty list. Otherwise "a|b" gives [a, b], and "a||b"
				// keeps an empty middle entry, since Split removes none.
				if (string.IsNullOrEmpty (ReadOnlyArgumentsFlat))
					return new List<string> ();
				else
					return this.ReadOnlyArgumentsFlat.Split('|').ToList();
			}
		}

		[JsonIgnore]
		[Ignore]
		public List<string> ReadOnlyPredicate {
			get {
				// Same splitting as the argument lists: a trailing '|' as in "x|" yields [x, ""].
				if (string.IsNullOrEmpty (ReadOnlyPredicateFlat))
					return new List<string> ();
				else
					return this.ReadOnlyPredicateFlat.Split('|').ToList();
			}
		}

		[JsonIgnore]
		[Ignore]
		public List<string> VisibleArguments {
			get {
				if (string.IsNullOrEmpty (VisibleArgumentsFlat))
					return new List<string> ();
				else
					return this.VisibleArgumentsFlat.Split('|').ToList();
			}
		}

		[JsonIgnore]
		[Ignore]
		public List<string> VisiblePredicate {
			get {
				if (string.IsNullOrEmpty (VisiblePredicateFlat))
					return new List<string> ();
				else
					return this.VisiblePredicateFlat.Split('|').ToList();
			}
		}

		/// <summary>
		/// Text for logs and debugging showing only Id, Visible and ReadOnly, formatted with the
		/// current culture.
		/// </summary>
		public override string ToString ()
		{
			return string.Format(CultureInfo.CurrentCulture,
								 "QuickAction: Id={0}, Visible={1}, ReadOnly={2}", Id, Visible, ReadOnly);
		}
	}
}
