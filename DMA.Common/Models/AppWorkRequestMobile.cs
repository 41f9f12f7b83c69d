using System;
using System.Collections.Generic;
using DMA.Common.ModelsAbstractClass;

namespace DMA.Common.Models
{
    /// <summary>
    /// Work request created on the device.
    /// </summary>
    public class AppWorkRequestMobile<TRecipient> : AppWorkRequestMobileAbstract<TRecipient>
    {
        /// <summary>
        /// A work request is created on the device, so it gets its own identifier at once, and
        /// starts with no recipient lines.
        /// </summary>
        public AppWorkRequestMobile()
        {
            Id = Guid.NewGuid().ToString();
            Recipients = new List<TRecipient>();
        }
    }
}
