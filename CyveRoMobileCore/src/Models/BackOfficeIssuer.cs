/*
 * Back-office issuer that uses BackOfficeIssuerBody as its body type. Its Id is shared with
 * IBusinessEntity.
 */
using System.Globalization;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Issuer;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	[TypeToUrl("WSIssuer")]
	public class BackOfficeIssuer : BackOfficeIssuerMobile<BackOfficeIssuerBody>, IBusinessEntity, IDeltaSyncItem
	{
		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		public override string ToString()
		{
			// Formats as "LastName - FirstName". If only one name is set, the other side is blank,
			// since null formats as empty. If both are null or empty, it returns "--".
			return (!string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName)) ? string.Format(CultureInfo.CurrentCulture, "{0} - {1}", LastName, FirstName) : "--";
		}
	}
}
