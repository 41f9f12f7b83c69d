/*
 * A table section that can collapse and holds an untyped list of child rows.
 */
using System.Collections;

namespace CyveRo.Mobile.Core.UIHelper
{
    public interface ITableSection
    {
        IList Childs { get; }
        bool IsCollapsed { get; set; }
    }
}
