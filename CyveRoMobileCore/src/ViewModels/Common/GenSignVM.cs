/*
 * Extends GenFileVM with a signatory name and passes every other constructor argument on to the
 * base unchanged.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class GenSignVM : GenFileVM
    {
        private string _signatory;
        public string Signatory
        {
            get => _signatory;
            set => _signatory = value;
        }

        public GenSignVM(
            FileMobileAbstract genFile, 
            string signatory, 
            string name, 
            bool isEven, 
            Action<FileMobileAbstract> editAction, 
            bool canEdit,
            Func<FileMobileAbstract, Task> deleteAction, 
            bool candDelete
        ) : base(genFile, name, isEven, editAction, canEdit, deleteAction, candDelete)
        {
            // This is assigned after the base constructor has finished, so the signatory is not
            // yet set while the base constructor runs.
            Signatory = signatory;
        }
    }
}
