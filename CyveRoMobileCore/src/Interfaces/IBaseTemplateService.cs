/*
 * Generic contract that fetches an IEnumerable of T online from a given Uri.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBaseTemplateService<T>
    {
        Task<IEnumerable<T>> GetItemsOnline(Uri url);
    }
}
